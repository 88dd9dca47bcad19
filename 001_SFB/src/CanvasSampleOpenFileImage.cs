using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

[RequireComponent(typeof(Button))]
public class CanvasSampleOpenFileImage : MonoBehaviour, IPointerDownHandler
{
    // Such UI!
    public RawImage output;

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
        var path = SFB.StandaloneFileBrowser.OpenFilePanel("Title", "", ".png", false);

        if (path.Length != 0)
        {
            StartCoroutine(OutputRoutine(new Uri(path[0]).AbsoluteUri));
        }
    }

    // Unity's output routine for the WWW call.
    private IEnumerator OutputRoutine(string url)
    {
        var loader = new WWW(url);
        yield return loader;
        // Runs only after the load has finished yielding.
        output.texture = loader.texture;
    }
}
