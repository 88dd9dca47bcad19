/*
 * Exercises recording with F, playback with Space, the progress bar and navigation of the list on
 * the shared scene. Each test opens its own file and then sends key, mouse and wait commands. It
 * checks GM's static state and the dump that comes back. Fill takes the third space-separated word
 * of a dumped line as the fill amount, so "image fill 0.5 …" gives 0.5, parsed with the invariant
 * culture.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("scene")]
public class SubtitleJobTests
{
    readonly SceneFixture scene;
    public SubtitleJobTests(SceneFixture scene) { this.scene = scene; }

    /// <summary>
    /// Three TXT units separated by CR LF blank lines.
    /// </summary>
    const string Three = "one\r\n\r\ntwo\r\n\r\nthree";
    static float Fill(string show, string path) =>
        float.Parse(SceneFixture.Line(show, path).Split(' ')[2], System.Globalization.CultureInfo.InvariantCulture);

    [Fact]
    public void HoldingFRecordsEachLineAndTheLastReleaseFinishes()
    {
        scene.Open("rec.txt", Three);
        // Each hold and release of F records one line. After two of them the selection has moved
        // on to the third unit, index 2.
        scene.Run("hold F", "wait 0.5", "release F", "hold F", "wait 0.5", "release F");
        Assert.Equal(2, GM.selectedUnitIndex);
        Assert.Equal(0f, GM.SrtUnits[0].StartTime, 2);
        // The first line was held for 0.5 s from time 0, so its end must fall between 0.5 and 0.6
        // s to allow for frame timing.
        Assert.InRange(GM.SrtUnits[0].EndTime, 0.5f, 0.6f);
        Assert.True(GM.SrtUnits[1].StartTime >= GM.SrtUnits[0].EndTime);
        // Releasing F on the last line ends recording. The mode switches to preview, the selection
        // returns to 0 and the player stops.
        var show = scene.Run("hold F", "wait 0.5", "release F");
        float end = GM.SrtUnits[2].EndTime;
        Assert.Equal("预览", SceneFixture.TextOf(show, "Canvas/UI/imgAutoState/Text"));
        Assert.Equal(0, GM.selectedUnitIndex);
        Assert.False(GM.silentPlayer.isPlaying);
        // The clip-length label shows the last end time rounded to two places.
        Assert.Equal(end.ToFixed(2).ToString(), SceneFixture.TextOf(show, "Canvas/UI/imgClipLength/txtClipLength"));
        Assert.EndsWith("-1", SceneFixture.Line(show, "Canvas/UI/imgSubtitle/seg(Clone)#1"));
        // The first row's background is drawn fully filled in green.
        Assert.StartsWith("image fill 1 colour RGBA(0, 1, 0, 1)", SceneFixture.Line(show, "Canvas/UI/Scroller/Content/UI_SrtUnit/imgBG"));
    }

    [Fact]
    public void FWithNoLinesWarns()
    {
        scene.Open("none.srt", "");
        // The empty SRT loads nothing, and Cancel closes the encoding panel the failed load leaves
        // open.
        scene.Run("click Canvas/PanelSelect/btnCcl");
        var show = scene.Run("key F");
        // With no units, F opens the warning panel rather than recording. Its OK button then
        // empties the panel stack.
        Assert.Equal("F键记录失败，因为没有字幕", SceneFixture.TextOf(show, "Canvas/PanelWarning/txtMsg"));
        scene.Run("click Canvas/PanelWarning/btnOK");
        Assert.Empty(GM.ins.panelStack);
    }

    [Fact]
    public void PlayInPreviewShowsTheLineAtTheTimeAndStopsAtTheEnd()
    {
        // "alpha" runs from 0.1 to 0.4 s and "beta" from 0.5 to 0.9 s.
        scene.Open("play.srt", "1\n00:00:00,100 --> 00:00:00,400\nalpha\n\n2\n00:00:00,500 --> 00:00:00,900\nbeta\n");
        int starts = 0;
        // Counts StartPlayEvt raises. The handler is removed straight after the commands so it
        // does not outlive the test.
        MsgCenter.VoidDelegate onStart = o => starts++;
        GM.silentPlayer.StartPlayEvt += onStart;
        // The click switches to preview. Space starts play, and at about 0.2 s the subtitle shows
        // "alpha".
        var show = scene.Run("click Canvas/UI/imgAutoState", "key Space", "wait 0.2");
        GM.silentPlayer.StartPlayEvt -= onStart;
        Assert.Equal(1, starts);
        Assert.Equal("预览", SceneFixture.TextOf(show, "Canvas/UI/imgAutoState/Text"));
        Assert.Equal("alpha", SceneFixture.TextOf(show, "Canvas/UI/SubTitle/Text"));
        // At about 0.6 s playback is inside "beta".
        show = scene.Run("wait 0.4");
        Assert.Equal("beta", SceneFixture.TextOf(show, "Canvas/UI/SubTitle/Text"));
        // By about 1.1 s playback has passed the last end at 0.9 s, so the player has stopped and
        // the green bar is back to 0.
        show = scene.Run("wait 0.5");
        Assert.False(GM.silentPlayer.isPlaying);
        Assert.Equal(0f, Fill(show, "Canvas/UI/imgProgress/imgGreenBar"));

        // In record mode a second play stops the player and leaves recording.
        show = scene.Run("click Canvas/UI/imgAutoState", "key Space", "wait 0.2", "key Space");
        Assert.False(GM.silentPlayer.isPlaying);
        Assert.Equal("预览", SceneFixture.TextOf(show, "Canvas/UI/imgAutoState/Text"));
    }

    [Fact]
    public void TheProgressBarSeeksOnClickAndDragAndPreviewsOnHover()
    {
        // A single line from 1 to 9 s, so the bar spans 9 s.
        scene.Open("seek.srt", "1\n00:00:01,000 --> 00:00:09,000\nlong\n");
        scene.Run("key Space", "wait 0.3");
        // A click at the bar's centre pauses play and seeks to 0.5 × 9 = 4.5 s.
        var show = scene.Run("click Canvas/UI/imgProgress");
        Assert.False(GM.silentPlayer.isPlaying);
        Assert.Equal(0.5f, Fill(show, "Canvas/UI/imgProgress/imgGreenBar"), 2);
        Assert.Equal(4.5f, GM.silentPlayer.time, 2);
        // Dragging far past the left end clamps the position to 0.
        show = scene.Run("drag Canvas/UI/imgProgress -1000 0");
        Assert.Equal(0f, Fill(show, "Canvas/UI/imgProgress/imgGreenBar"));
        // Hovering shows the white bar at the pointer's position, here the centre. Leaving removes
        // it from the dump.
        show = scene.Run("enter Canvas/UI/imgProgress");
        Assert.Equal(0.5f, Fill(show, "Canvas/UI/imgProgress/imgWhiteBar"), 2);
        show = scene.Run("exit Canvas/UI/imgProgress");
        Assert.Null(SceneFixture.Line(show, "Canvas/UI/imgProgress/imgWhiteBar"));
    }

    [Fact]
    public void LinesAreSelectedByKeysRowsAndSegmentsAndEasedIntoView()
    {
        // Twelve rows are more than the view holds, so the list can scroll.
        scene.OpenTwelve();
        // The wait lets the list settle. Up from the first line wraps round to the last line,
        // index 11.
        scene.Run("wait 3", "key Up");
        Assert.Equal(11, GM.selectedUnitIndex);
        var show = scene.Run("wait 3");
        // A handle of size 0.5 means the view shows half of the rows' height.
        Assert.Equal("handle 0-0.5", SceneFixture.Line(show, "Canvas/UI/Scroller/ScrollerBar"));
        // Down from the last line wraps round to index 0.
        scene.Run("key Down");
        Assert.Equal(0, GM.selectedUnitIndex);
        scene.Run("click Canvas/UI/Scroller/Content/UI_SrtUnit(Clone)#2");
        Assert.Equal(3, GM.selectedUnitIndex);
        // A drag that starts on a row scrolls the list and leaves the selection at 3.
        scene.Run("drag Canvas/UI/Scroller/Content/UI_SrtUnit(Clone)#4 0 40");
        Assert.Equal(3, GM.selectedUnitIndex);
        // Clicking a timeline segment selects its unit. The segment then turns half-transparent
        // yellow and the matching row gets the green background.
        show = scene.Run("click Canvas/UI/imgSubtitle/seg(Clone)#6");
        Assert.Equal(7, GM.selectedUnitIndex);
        Assert.StartsWith("image fill 1 colour RGBA(1, 1, 0, 0.5)", SceneFixture.Line(show, "Canvas/UI/imgSubtitle/seg(Clone)#6"));
        Assert.StartsWith("image fill 1 colour RGBA(0, 1, 0, 1)", SceneFixture.Line(show, "Canvas/UI/Scroller/Content/UI_SrtUnit(Clone)#6/imgBG"));
    }

    [Fact]
    public void TheListScrollsByWheelDragAndScrollbar()
    {
        scene.OpenTwelve();
        // The wheel with the pointer over the list must move the handle.
        var show = scene.Run("wait 3", "mouse 100 400", "scroll -10");
        Assert.NotEqual("handle 0.5-1", SceneFixture.Line(show, "Canvas/UI/Scroller/ScrollerBar"));
        // A click on the scrollbar track moves the handle to 0.25-0.75.
        show = scene.Run("click Canvas/UI/Scroller/ScrollerBar");
        Assert.Equal("handle 0.25-0.75", SceneFixture.Line(show, "Canvas/UI/Scroller/ScrollerBar"));
        // Dragging far down clamps the handle to the end of the track, 0.5-1.
        show = scene.Run("drag Canvas/UI/Scroller/ScrollerBar 0 1000");
        Assert.Equal("handle 0.5-1", SceneFixture.Line(show, "Canvas/UI/Scroller/ScrollerBar"));
        // Dragging the list itself also scrolls it.
        show = scene.Run("drag Canvas/UI/Scroller 0 300");
        Assert.NotEqual("handle 0.5-1", SceneFixture.Line(show, "Canvas/UI/Scroller/ScrollerBar"));

        // In a wide window the wheel works over the whole width of the list.
        string before = SceneFixture.Line(scene.Run("resize 1000 400", "mouse 600 200"), "Canvas/UI/Scroller/ScrollerBar");
        show = scene.Run("scroll 10");
        // Puts the window back to 360×760 before asserting, so a failure does not leave the wide
        // layout for later tests.
        scene.Run("resize 360 760");
        Assert.NotEqual(before, SceneFixture.Line(show, "Canvas/UI/Scroller/ScrollerBar"));
    }
}
