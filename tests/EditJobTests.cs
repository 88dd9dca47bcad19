/*
 * Drives the subtitle editing jobs through SceneFixture's scripted input against the shared
 * "scene" collection, so tests run one at a time on one player. Each test opens a small SRT file,
 * sends clicks, keys and typing by object path, then checks what the dump shows and the state in
 * GM.SrtUnits and GM.ins.panelStack. Most tests finish with every panel closed so the next test
 * starts from an empty stack.
 */
using System.IO;
using System.Linq;
using UnityEngine.UI;
using Xunit;

[Collection("scene")]
public class EditJobTests
{
    readonly SceneFixture scene;
    public EditJobTests(SceneFixture scene) { this.scene = scene; }

    /// <summary>
    /// Two subtitle lines: "first" from 1 s to 2 s and "second" from 3 s to 4 s.
    /// </summary>
    const string Two = "1\n00:00:01,000 --> 00:00:02,000\nfirst\n\n2\n00:00:03,000 --> 00:00:04,000\nsecond\n";

    [Fact]
    public void TheEditorUpdatesALineSwapsReversedTimesAndReopensAfterBadOnes()
    {
        scene.Open("edit.srt", Two);
        // Down selects the second line, so the editor opens showing its start time of 3 s.
        var show = scene.Run("key Down", "click Canvas/UI/grpMiddleBtns/btnEdit");
        Assert.Equal("修改字幕", SceneFixture.TextOf(show, "Canvas/PanelSrtUnitEditor/imgTitle/Text"));
        Assert.Equal("input \"00:00:03,000\"", SceneFixture.Line(show, "Canvas/PanelSrtUnitEditor/if_ST"));
        // The start (5.5) is typed later than the end (4.5); after Enter the editor stores them
        // swapped, giving 4.5 to 5.5.
        show = scene.Run("type Canvas/PanelSrtUnitEditor/if_Ctnt changed", "type Canvas/PanelSrtUnitEditor/if_ST 00:00:05,500",
            "type Canvas/PanelSrtUnitEditor/if_ET 00:00:04,500", "key Enter");
        Assert.Equal(new[] { "first", "changed" }, SceneFixture.Rows(show));
        Assert.Equal(4.5f, GM.SrtUnits[1].StartTime, 3);
        Assert.Equal(5.5f, GM.SrtUnits[1].EndTime, 3);
        Assert.Null(SceneFixture.Line(show, "Canvas/PanelSrtUnitEditor/imgTitle/Text"));
        // The edited line's waveform segment is placed by the new times.
        Assert.EndsWith("anchors 1.125-1.375", SceneFixture.Line(show, "Canvas/UI/imgSubtitle/seg(Clone)"));

        // "soon" cannot be parsed as a time, so OK shows a warning and leaves the stored end time
        // at 5.5.
        show = scene.Run("click Canvas/UI/grpMiddleBtns/btnEdit", "type Canvas/PanelSrtUnitEditor/if_ET soon", "click Canvas/PanelSrtUnitEditor/btnOK");
        Assert.Equal("起始时间或结束时间输入错误", SceneFixture.TextOf(show, "Canvas/PanelWarning/txtMsg"));
        Assert.Equal(5.5f, GM.SrtUnits[1].EndTime, 3);
        show = scene.Run("click Canvas/PanelWarning/btnOK");
        // Dismissing the warning returns to the editor with the last valid end time back in the
        // field.
        Assert.Equal("input \"00:00:05,500\"", SceneFixture.Line(show, "Canvas/PanelSrtUnitEditor/if_ET"));
        show = scene.Run("key Escape");
        Assert.Null(SceneFixture.Line(show, "Canvas/PanelSrtUnitEditor/imgTitle/Text"));
        // Cancel discards the typed "dropped" text, so the rows are unchanged.
        show = scene.Run("click Canvas/UI/grpMiddleBtns/btnEdit", "type Canvas/PanelSrtUnitEditor/if_Ctnt dropped", "click Canvas/PanelSrtUnitEditor/btnCcl");
        Assert.Equal(new[] { "first", "changed" }, SceneFixture.Rows(show));
        Assert.Empty(GM.ins.panelStack);
    }

    [Fact]
    public void OffsetShiftsEveryTimeClampsAtZeroAndWarnsOnBadInput()
    {
        scene.Open("offset.srt", Two);
        var show = scene.Run("click Canvas/UI/grpMiddleBtns/btnOffset");
        Assert.Equal("输入全体偏移时长(秒)：", SceneFixture.TextOf(show, "Canvas/PanelInput/txtMsg"));
        // 1.5 is added to every time: 1 becomes 2.5, 2 becomes 3.5, and so on.
        scene.Run("type Canvas/PanelInput/IF 1.5", "click Canvas/PanelInput/btnOK");
        Assert.Equal(new[] { 2.5f, 3.5f, 4.5f, 5.5f }, new[] { GM.SrtUnits[0].StartTime, GM.SrtUnits[0].EndTime, GM.SrtUnits[1].StartTime, GM.SrtUnits[1].EndTime });
        // A shift of -10 through the panel does not push times below zero. The shift is limited to
        // the earliest start, 2.5, so 2.5, 3.5, 4.5 and 5.5 become 0, 1, 2 and 3.
        show = scene.Run("click Canvas/UI/grpMiddleBtns/btnOffset", "type Canvas/PanelInput/IF -10", "key Enter");
        Assert.Equal(new[] { 0f, 1f, 2f, 3f }, new[] { GM.SrtUnits[0].StartTime, GM.SrtUnits[0].EndTime, GM.SrtUnits[1].StartTime, GM.SrtUnits[1].EndTime });
        // The clip length then reads the last end time, 3.
        Assert.Equal("3", SceneFixture.TextOf(show, "Canvas/UI/imgClipLength/txtClipLength"));
        show = scene.Run("click Canvas/UI/grpMiddleBtns/btnOffset", "type Canvas/PanelInput/IF abc", "click Canvas/PanelInput/btnOK");
        Assert.Equal("未能成功偏移时间！", SceneFixture.TextOf(show, "Canvas/PanelWarning/txtMsg"));
        scene.Run("key Enter");

        // An empty file opens the select panel, which is cancelled before trying to offset with no
        // lines.
        scene.Open("nothing.srt", "");
        show = scene.Run("click Canvas/PanelSelect/btnCcl", "click Canvas/UI/grpMiddleBtns/btnOffset");
        Assert.Equal("无法偏移时间，因为没有任何字幕！", SceneFixture.TextOf(show, "Canvas/PanelWarning/txtMsg"));
        scene.Run("click Canvas/PanelWarning/btnCcl");
        Assert.Empty(GM.ins.panelStack);
    }

    [Fact]
    public void RedoAsksFirstThenZeroesEveryTime()
    {
        scene.Open("redo.srt", Two);
        // With recorded times present, Redo asks for confirmation first; Cancel keeps the first
        // start at 1.
        var show = scene.Run("key Down", "click Canvas/UI/grpMiddleBtns/btnRedo");
        Assert.Equal("有记录好的时间，确认放弃并重录？", SceneFixture.TextOf(show, "Canvas/PanelWarning/txtMsg"));
        show = scene.Run("click Canvas/PanelWarning/btnCcl");
        Assert.Equal(1f, GM.SrtUnits[0].StartTime);
        // After confirming, the short wait lets the reset finish; every time is zero and the first
        // line is selected.
        show = scene.Run("click Canvas/UI/grpMiddleBtns/btnRedo", "click Canvas/PanelWarning/btnOK", "wait 0.2");
        Assert.All(GM.SrtUnits, u => Assert.True(u.StartTime == 0 && u.EndTime == 0));
        Assert.Equal(0, GM.selectedUnitIndex);
        Assert.Equal("10", SceneFixture.TextOf(show, "Canvas/UI/imgClipLength/txtClipLength"));
        Assert.Empty(GM.ins.panelStack);
    }

    [Fact]
    public void ExportAndSaveToDataOpenTheRegisterPanelWhileUnlicensed()
    {
        scene.Open("export.srt", Two);
        // While unlicensed, the Save button, Ctrl+S and GM.SaveFileToData each open the register
        // panel in place of saving.
        var show = scene.Run("click Canvas/UI/grpMiddleBtns/btnSave");
        Assert.NotNull(SceneFixture.Line(show, "Canvas/PanelRegister/btnID/txtID"));
        scene.Run("click Canvas/PanelRegister/btnCcl");
        show = scene.Run("hold LeftControl", "key S", "release LeftControl");
        Assert.NotNull(SceneFixture.Line(show, "Canvas/PanelRegister/btnID/txtID"));
        scene.Run("click Canvas/PanelRegister/btnCcl");
        GM.SaveFileToData();
        show = scene.Run("wait 0.1");
        Assert.NotNull(SceneFixture.Line(show, "Canvas/PanelRegister/btnID/txtID"));
        scene.Run("click Canvas/PanelRegister/btnCcl");
        // None of the three attempts created the save folder under the user folder.
        Assert.False(Directory.Exists(Path.Combine(scene.Folder, "user", "VelviVikSave")));

        // Over an open prompt the register panel stacks on top, and the hidden about panel pops nothing.
        scene.Run("click Canvas/UI/grpMiddleBtns/btnOffset", "hold LeftControl", "key S", "release LeftControl");
        // The stack lists the top panel first, so the register panel sits above the still-open
        // input prompt.
        Assert.Equal(new[] { "PanelRegister", "PanelInput" }, GM.ins.panelStack.Select(p => p.GetType().Name));
        scene.Run("click Canvas/PanelRegister/btnCcl", "click Canvas/PanelInput/btnCcl");
        Assert.Empty(GM.ins.panelStack);

        // The licence check comes before the check for lines, so an empty list also gets the panel.
        scene.Open("no-lines.srt", "");
        show = scene.Run("click Canvas/PanelSelect/btnCcl", "click Canvas/UI/grpMiddleBtns/btnSave");
        Assert.NotNull(SceneFixture.Line(show, "Canvas/PanelRegister/btnID/txtID"));
        Assert.Null(SceneFixture.Line(show, "Canvas/PanelWarning/txtMsg"));
        scene.Run("click Canvas/PanelRegister/btnCcl");
        Assert.Empty(GM.ins.panelStack);
    }

    [Fact]
    public void TimeOffsetShiftsEveryTimeBelowZeroToo()
    {
        scene.Open("shift.srt", Two);
        // Calling TimeOffset directly applies the whole shift with no floor, so the first start, 1
        // - 2, becomes -1.
        GM.TimeOffset(-2f);
        Assert.Equal(new[] { -1f, 0f, 1f, 2f }, new[] { GM.SrtUnits[0].StartTime, GM.SrtUnits[0].EndTime, GM.SrtUnits[1].StartTime, GM.SrtUnits[1].EndTime });
    }

    [Fact]
    public void TheModeTogglesOnItsImageAndEscapeLeavesRecording()
    {
        scene.Open("mode.srt", Two);
        // A newly opened file starts in the recording state.
        Assert.Equal(RecordState.recording, GM.recordState);
        var show = scene.Run("click Canvas/UI/imgAutoState");
        // Each click on the state image toggles its label between preview and record.
        Assert.Equal("预览", SceneFixture.TextOf(show, "Canvas/UI/imgAutoState/Text"));
        show = scene.Run("click Canvas/UI/imgAutoState");
        Assert.Equal("记录", SceneFixture.TextOf(show, "Canvas/UI/imgAutoState/Text"));
        show = scene.Run("key Escape");
        Assert.Equal("预览", SceneFixture.TextOf(show, "Canvas/UI/imgAutoState/Text"));
    }

    [Fact]
    public void AResizeRescalesRowsPanelFontsAndTheBackground()
    {
        scene.OpenTwelve();
        scene.Run("resize 800 600");
        // The first row is sized from the window: 800 × 0.98 × 0.9 = 705.6 wide and 600 × 0.55 ×
        // 0.1 = 33 high.
        var row = (UnityEngine.RectTransform)scene.Player.Find("Canvas/UI/Scroller/Content/UI_SrtUnit(Clone)").transform;
        Assert.Equal(800 * 0.98f * 0.9f, row.sizeDelta.x, 2);
        Assert.Equal(600 * 0.55f * 0.1f, row.sizeDelta.y, 2);
        Assert.Equal(40, scene.Player.Find("Canvas/PanelSrtUnitEditor/if_Ctnt/Text").GetComponent<Text>().fontSize);
        // The dropdown item font is (int)(600 / 30 * 0.7); the integer division gives 20, and 20 ×
        // 0.7 gives 14.
        Assert.Equal((int)(600 / 30 * 0.7f), scene.Player.Find("Canvas/PanelSelect/Dropdown/Template/Viewport/Content/Item/Item Label").GetComponent<Text>().fontSize);
        // The background and the top margin scale with the aspect ratio 800 / 600, giving about
        // 13.333 and 0.01333.
        Assert.Equal(10f * 800 / 600, scene.Player.Find("QuadBG").transform.localScale.x, 3);
        Assert.Equal(0.01f * 800 / 600, GM.marginTop, 4);
        // The window is set to 360 × 760 afterwards so later tests in the shared scene do not run
        // at 800 × 600.
        scene.Run("resize 360 760");
    }
}
