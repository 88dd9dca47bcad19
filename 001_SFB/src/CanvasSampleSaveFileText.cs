using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.IO;

[RequireComponent(typeof(Button))]  
public class CanvasSampleSaveFileText : MonoBehaviour, IPointerDownHandler 
{
    // Such UI!
    public Text output;

    // The same data is used for all saved files.
    private string _data = "Example text created by StandaloneFileBrowser";

    // Called by UI
    public void OnPointerDown(PointerEventData eventData)
    {
    }

    // Unity's Start method.
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    // When the Save File button is clicked.
    public void OnClick()
    {
        var path = SFB.StandaloneFileBrowser.SaveFilePanel("Title", "", "sample", "txt");
        // A null or empty path means no file was chosen, so nothing is written.
        if (!string.IsNullOrEmpty(path))
        {
            File.WriteAllText(path, _data);
        }
    }
}
