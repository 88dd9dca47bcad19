/*
 * Drives the shared scene through opening a file and checks what the list, top bar, timeline
 * segments and clip-length label show afterwards. It covers SRT, TXT and LRC input, a cancelled
 * file dialog and an empty file. Each test opens a file through SceneFixture.Open, which clicks
 * the open button, picks an encoding, queues the dialog's answer and confirms. Results are read
 * back from the text dump of the screen with the Rows, Line and TextOf helpers. The collection
 * shares one scene, so GM's static state such as SrtUnits and the panel stack carries from test to
 * test, and each test opens its own file before it checks anything.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Joining the "scene" collection hands every test the one SceneFixture instance, and the
/// assembly-wide setting runs the tests one at a time.
/// </summary>
[Collection("scene")]
public class OpenFileTests
{
    readonly SceneFixture scene;
    public OpenFileTests(SceneFixture scene) { this.scene = scene; }

    [Fact]
    public void AnSrtFileFillsTheListTimelineAndClipLength()
    {
        // Three entries, the last of which ends at 6 s, which is the value the clip-length label
        // is expected to read.
        var show = scene.Open("a.srt", "1\n00:00:01,000 --> 00:00:02,000\nfirst\n\n2\n00:00:03,000 --> 00:00:04,500\nsecond\n\n3\n00:00:05,000 --> 00:00:06,000\nthird\n");
        Assert.Equal(new[] { "first", "second", "third" }, SceneFixture.Rows(show));
        Assert.Equal("共3句", SceneFixture.TextOf(show, "Canvas/UI/grpTop/txtCount"));
        Assert.Equal("a.srt", SceneFixture.TextOf(show, "Canvas/UI/grpTop/TextFile"));
        Assert.Equal("sprite spriteSrt", SceneFixture.Line(show, "Canvas/UI/grpTop/imgFileIcon"));
        Assert.Equal("6", SceneFixture.TextOf(show, "Canvas/UI/imgClipLength/txtClipLength"));
        Assert.EndsWith("anchors 0.5-0.75", SceneFixture.Line(show, "Canvas/UI/imgSubtitle/seg(Clone)"));
        var segment = scene.Player.Find("Canvas/UI/imgSubtitle/seg(Clone)").GetComponent<UI_Segment>();
        // Hiding the segment first means the Show call with the second unit, at index 1, must be
        // what makes the object active again.
        segment.Hide();
        segment.Show(GM.SrtUnits[1], 1);
        Assert.True(segment.gameObject.activeSelf);
    }

    [Fact]
    public void NewRowsShowTheAlertTintOfZeroLengthLinesAtOnce()
    {
        // Counts the rows the list already holds, so the file below can ask for more rows than
        // exist.
        int rows = scene.Player.Find("Canvas/UI/Scroller/Content").transform.childCount;
        // Each entry starts and ends at 1 s. With 12 existing rows, for example, this builds 14
        // zero-length entries, which forces 2 new rows to be created.
        string zero = string.Concat(Enumerable.Range(1, rows + 2).Select(i => $"{i}\n00:00:01,000 --> 00:00:01,000\nzero {i}\n\n"));
        // One frame after the load, before the first line is selected 0.1 s later.
        var tints = scene.Open("zero.srt", zero, settle: false).Split('\n')
            .Where(l => l.Contains("/Content/UI_SrtUnit") && l.Contains("/imgBG: ")).ToArray();
        // Every row, including the newly created ones, must already be in the dump with the dark
        // red tint in this first frame.
        Assert.Equal(rows + 2, tints.Length);
        Assert.All(tints, l => Assert.Contains("colour RGBA(0.3, 0, 0, 1)", l));
    }

    [Fact]
    public void ATxtFileBreaksAtBlankLines()
    {
        // A single blank line separates "one" from "two". "two" and "still two" have no blank line
        // between them and stay one unit. The double blank line before "three" must not produce an
        // empty unit.
        var show = scene.Open("b.txt", "one\r\n\r\ntwo\r\nstill two\r\n\r\n\r\nthree");
        // The row text shows the line break inside a unit as a backslash followed by n.
        Assert.Equal(new[] { "one", "two\\nstill two", "three" }, SceneFixture.Rows(show));
        Assert.Equal("sprite spriteTxt", SceneFixture.Line(show, "Canvas/UI/grpTop/imgFileIcon"));
        Assert.Equal("10", SceneFixture.TextOf(show, "Canvas/UI/imgClipLength/txtClipLength"));
    }

    [Fact]
    public void AnLrcFileGivesAUnitForEveryTimeTag()
    {
        // The [ti:song] tag carries no time and gives no unit. The line with two time tags gives
        // one unit per tag, and sorting by start puts "verse" at 1.25 s first.
        var show = scene.Open("c.lrc", "[ti:song]\n[00:03.00][00:05.50]chorus\n[00:01.25]verse\n");
        Assert.Equal(new[] { "verse", "chorus", "chorus" }, SceneFixture.Rows(show));
        Assert.Equal("共3句", SceneFixture.TextOf(show, "Canvas/UI/grpTop/txtCount"));
        Assert.Equal(new[] { 1.25f, 3f, 5.5f }, GM.SrtUnits.Select(u => u.StartTime).ToArray());
        // Each LRC unit ends 0.051 s after its start, for example 1.25 to 1.301.
        Assert.All(GM.SrtUnits, u => Assert.Equal(u.StartTime + 0.051f, u.EndTime, 3));
        Assert.Equal("10", SceneFixture.TextOf(show, "Canvas/UI/imgClipLength/txtClipLength"));
    }

    [Fact]
    public void ACancelledDialogLoadsNothingAndTheEncodingChoiceIsKept()
    {
        // Loads a file first so the cancelled open has something to keep.
        scene.Open("d.txt", "kept");
        // Encoding index 3 is picked before the dialog is answered, so it is the choice that must
        // survive the cancel.
        scene.Run("click Canvas/UI/grpTop/btnOpenSRT", "pick Canvas/PanelSelect/Dropdown 3");
        // A null answer makes the file dialog return no path, as when the user cancels it.
        Dialogs.AnswerNext(null);
        var show = scene.Run("click Canvas/PanelSelect/btnOK", "wait 0.3");
        Assert.Equal(new[] { "kept" }, SceneFixture.Rows(show));
        Assert.Equal("d.txt", SceneFixture.TextOf(show, "Canvas/UI/grpTop/TextFile"));

        // A pick in another list leaves the encoding choice alone.
        MsgCenter.RaiseAskForSelectEvt(new AskForSelectObj("t", "m", null, null,
            new List<Dropdown.OptionData> { new Dropdown.OptionData("a"), new Dropdown.OptionData("b") }));
        // Picks index 1 in a selection raised for another list. Confirming it must not overwrite
        // the stored encoding index 3.
        scene.Run("pick Canvas/PanelSelect/Dropdown 1", "click Canvas/PanelSelect/btnOK");
        show = scene.Run("click Canvas/UI/grpTop/btnOpenSRT");
        // Reopening the encoding panel lists the seven encodings with index 3 still selected.
        Assert.Equal("options [GB2312, UTF8, UTF32, UTF7, ASCII, Unicode, BigEndianUnicode] value 3",
            SceneFixture.Line(show, "Canvas/PanelSelect/Dropdown"));
        scene.Run("click Canvas/PanelSelect/btnCcl");
        // Cancel has to take the encoding panel off GM's panel stack, leaving it empty.
        Assert.Empty(GM.ins.panelStack);
    }

    [Fact]
    public void AClickOnTheEmptyListAsksForAFile()
    {
        // An SRT with no entries throws in GM's load handler (it needs one unit), which leaves the
        // encoding panel open; the list is empty all the same.
        scene.Open("empty.srt", "");
        Assert.Empty(GM.SrtUnits);
        // The first click closes the panel the failed load left open. The click on the empty list
        // then reopens the encoding panel.
        var show = scene.Run("click Canvas/PanelSelect/btnCcl", "click Canvas/UI/Scroller");
        Assert.Equal("选择编码", SceneFixture.TextOf(show, "Canvas/PanelSelect/imgTitle/Text"));
        // Escape closes the reopened panel, as the empty stack then shows.
        scene.Run("key Escape");
        Assert.Empty(GM.ins.panelStack);
    }
}
