/*
 * Pressing the pointer on this element opens Windows Explorer with the file at GM.CurSrtPath
 * selected. Nothing happens while that path is empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ImageBGFileName : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!GM.CurSrtPath.Equals(string.Empty))
        {
            // Quoting the path keeps a path with spaces as one argument, and /select highlights
            // the file in its folder instead of opening it.
            string argument = string.Format(@"/e, /select, ""{0}""", GM.CurSrtPath);
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = "explorer",
                Arguments = argument
            });
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    // Use this for initialization
    void Start ()
    {		
	}
	
	// Update is called once per frame
	void Update ()
    {		
	}
}
