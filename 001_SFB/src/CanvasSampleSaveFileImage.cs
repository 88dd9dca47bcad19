/*
 * Lets the user save a fixed image. Awake paints a 100 by 100 solid red texture, keeps its PNG
 * encoding in _textureBytes and destroys the texture. A button click then opens a save dialog that
 * proposes sample.png and writes those bytes to the chosen path.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.IO;

[RequireComponent(typeof(Button))]  
public class CanvasSampleSaveFileImage : MonoBehaviour, IPointerDownHandler 
{
    // Such UI!
    public Text output;

    private byte[] _textureBytes;

    void Awake()
    {
        const int imgSize = 100;
        var tex = new Texture2D(imgSize, imgSize, TextureFormat.RGB24, false);
        for (int x = 0; x < imgSize; ++x)
        {
            for (int y = 0; y < imgSize; ++y)
            {
                tex.SetPixel(x, y, Color.red);
            }
        }
        tex.Apply();
        _textureBytes = tex.EncodeToPNG();
        Destroy(tex);
    }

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
        var path = SFB.StandaloneFileBrowser.SaveFilePanel("Title", "", "sample", "png");
        // A cancelled dialog returns an empty string, so nothing is written.
        if (!string.IsNullOrEmpty(path))
        {
            File.WriteAllBytes(path, _textureBytes);
        }
    }
}
