/*
 * Lets the user pick any number of files of any type, turns each chosen path into an absolute file
 * URI, then loads the files one after another in a coroutine and shows their text joined end to
 * end in the output label. Start wires the button's click to OnClick, and OnPointerDown does
 * nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

[RequireComponent(typeof(Button))]
public class CanvasSampleOpenFileTextMultiple : MonoBehaviour, IPointerDownHandler
{
    // Such UI!
    public Text output;

    // Called by the UI.
    public void OnPointerDown(PointerEventData eventData)
    {
    }

    // Unity's Start method.
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    // When the Open File button is clicked.
    void OnClick()
    {
        // An empty extension gives no filter, so the dialog lists all files; true allows picking
        // several.
        var paths = SFB.StandaloneFileBrowser.OpenFilePanel("Open File", "", "", true);

        if (paths.Length != 0)
        {
            var uris = new List<string>(paths.Length);
            for (int i = 0; i < paths.Length; ++i)
            {
                uris.Add(new Uri(paths[i]).AbsoluteUri);
            }

            StartCoroutine(OutputRoutine(uris.ToArray()));
        }
    }

    // Unity's output routine for the WWW call.
    private IEnumerator OutputRoutine(string[] urlArr)
    {
        string outputText = "";

        for (int i = 0; i < urlArr.Length; ++i)
        {
            string url = urlArr[i];
            var loader = new WWW(url);
            yield return loader;
            outputText += loader.text;
        }

        output.text = outputText;
    }
}
