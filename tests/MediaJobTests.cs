/*
 * Checks the media and file-dialog jobs in the shared scene. The scene dumps images to PNG files,
 * which System.Drawing then reads, and Dialogs answers each native file dialog, which must be
 * armed before the click that opens it. The last test shows that opening Explorer fails on this
 * machine without changing the current file.
 */
using System;
using System.Drawing;
using System.IO;
using Xunit;

[Collection("scene")]
public class MediaJobTests
{
    readonly SceneFixture scene;
    public MediaJobTests(SceneFixture scene) { this.scene = scene; }

    string FileIn(string name) => Path.Combine(scene.Folder, name);

    [Fact]
    public void TheWaveformShowsTheClipMirroredAboutTheMiddle()
    {
        scene.Run("png Canvas/UI/imgWave " + FileIn("wave.png"));
        using (var bmp = new Bitmap(FileIn("wave.png")))
        {
            Assert.Equal((3000, 50), (bmp.Width, bmp.Height));
            // Counts the lit pixels from the middle row outwards in column x, checking that each
            // row above has a matching row below.
            int Height(int x)
            {
                // Texture row 25 (from the bottom) is the middle: row 24 of the picture.
                int n = 0;
                for (int k = 0; k <= 24; k++)
                {
                    bool up = bmp.GetPixel(x, 24 - k).A > 0;
                    Assert.Equal(up, bmp.GetPixel(x, 24 + k).A > 0);
                    if (up) n++;
                }
                return n;
            }
            // Column 5 is near the clip's edge, and columns 1400 to 1600 are around its middle.
            int peak = 0, edge = Height(5);
            for (int x = 1400; x < 1600; x++) peak = Math.Max(peak, Height(x));
            // The loudest part reaches at least 15 of the 24 rows above the middle, while the edge
            // stays within 1 to 3.
            Assert.InRange(peak, 15, 24);
            Assert.InRange(edge, 1, 3);
        }
    }

    [Fact]
    public void TheOpenSamplesShowTextsAndAnImage()
    {
        File.WriteAllText(FileIn("s1.txt"), "hello ");
        File.WriteAllText(FileIn("s2.txt"), "world");
        Dialogs.AnswerNext(FileIn("s1.txt"));
        var show = scene.Run("click Samples/btnOpenText", "wait 0.1");
        Assert.Equal("hello ", SceneFixture.TextOf(show, "Samples/txtOutput"));
        // Several files are given as quoted names separated by a space, and their texts are joined
        // in order.
        Dialogs.AnswerNext($"\"{FileIn("s1.txt")}\" \"{FileIn("s2.txt")}\"");
        show = scene.Run("click Samples/btnOpenTextMultiple", "wait 0.1");
        Assert.Equal("hello world", SceneFixture.TextOf(show, "Samples/txtOutput"));

        // Texture rows count from the bottom, so pixel (0, 0) of this 3×2 texture is pixel (0, 1)
        // of the two-row PNG.
        var tex = new UnityEngine.Texture2D(3, 2);
        tex.SetPixel(0, 0, UnityEngine.Color.green);
        File.WriteAllBytes(FileIn("pic.png"), tex.EncodeToPNG());
        Dialogs.AnswerNext(FileIn("pic.png"));
        show = scene.Run("click Samples/btnOpenImage", "wait 0.1", "png Samples/rawOutput " + FileIn("shown.png"));
        Assert.Equal("texture 3x2", SceneFixture.Line(show, "Samples/rawOutput"));
        using (var bmp = new Bitmap(FileIn("shown.png")))
            Assert.Equal(Color.FromArgb(255, 0, 255, 0), bmp.GetPixel(0, 1));

        Dialogs.AnswerNext(null);
        show = scene.Run("click Samples/btnOpenText", "wait 0.1");
        // Cancelling the dialog leaves the earlier output unchanged.
        Assert.Equal("hello world", SceneFixture.TextOf(show, "Samples/txtOutput"));
    }

    [Fact]
    public void TheSaveSamplesWriteTextAndARedSquare()
    {
        Dialogs.AnswerNext(FileIn("saved.txt"));
        scene.Run("click Samples/btnSaveText");
        Assert.Equal("Example text created by StandaloneFileBrowser", File.ReadAllText(FileIn("saved.txt")));
        Dialogs.AnswerNext(FileIn("red.png"));
        scene.Run("click Samples/btnSaveImage");
        using (var bmp = new Bitmap(FileIn("red.png")))
        {
            Assert.Equal((100, 100), (bmp.Width, bmp.Height));
            // The saved image is 100 × 100 and solid red at its centre.
            Assert.Equal(Color.FromArgb(255, 255, 0, 0), bmp.GetPixel(50, 50));
        }
        Dialogs.AnswerNext(null);
        scene.Run("click Samples/btnSaveImage");
        // A cancelled save writes no file.
        Assert.False(File.Exists(FileIn("sample.png")));
    }

    [Fact]
    public void TheFileNameStartsExplorerWhichThisMachineLacks()
    {
        scene.Open("shown.srt", "1\n00:00:01,000 --> 00:00:02,000\nx\n");
        scene.RunLogged(out string log, "click Canvas/UI/grpTop/imgBGFileName");
        Assert.Contains("Win32Exception", log);
        // The failed start leaves the current subtitle path unchanged.
        Assert.Equal(FileIn("shown.srt"), GM.CurSrtPath);
    }
}
