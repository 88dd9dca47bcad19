/*
 * Builds a mirrored amplitude picture of the assigned clip in Start and shows it as the sprite of
 * the Image on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class AudioWave : MonoBehaviour {
    
    Image img;

    public AudioClip clip;

    RectTransform myRect;
    Color clearColor;
    void Start () {
        clearColor = new Color(0, 0, 0, 0);
        img = GetComponent<Image>();
        myRect = GetComponent<RectTransform>();

        // The texture is always 3000 by 50, whatever the rect size.
        Texture2D tex = PaintWaveformSpectrum(clip, 1f, 3000, 50, Color.white);
        img.overrideSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
    }

    public Texture2D PaintWaveformSpectrum(AudioClip audio, float saturation, int width, int height, Color col)
    {
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGBA32, false);
       
        // Reads samples*2 floats; packSize keeps one value per step. For example, 44100 samples
        // give 88200 floats, and 88200/3000+1 = 30, so 2940 columns are filled and the rest stay
        // zero.
        int samN = audio.samples * 2;
        float[] samples = new float[samN];
        float[] waveform = new float[width];
        audio.GetData(samples, 0);
        int packSize = (samN / width) + 1;
        int s = 0;
        for (int i = 0; i < samN; i += packSize)
        {
            waveform[s] = Mathf.Abs(samples[i]);
            s++;
        }

        // Clears the texture first, because a new Texture2D is not transparent by default.
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                tex.SetPixel(x, y, clearColor);
            }
        }
        //paint spectrum
        for (int x = 0; x < waveform.Length; x++)
        {
            // Bars grow both ways from the middle row. A zero amplitude still paints the centre
            // pixel, so silent or unfilled columns show as a one-pixel line.
            for (int y = 0; y <= waveform[x] * (height * .75f); y++)
            {
                tex.SetPixel(x, (height / 2) + y, col);
                tex.SetPixel(x, (height / 2) - y, col);
            }
        }

        // Apply uploads the SetPixel changes; without it the sprite would not show the drawn
        // pixels.
        tex.Apply();
        return tex;
    }
}
