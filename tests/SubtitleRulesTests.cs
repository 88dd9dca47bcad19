/*
 * Unit tests for the helpers behind subtitles, called directly without the scene. They cover SRT,
 * TXT and LRC parsing into SrtUnit lists, time codes in both directions, writing an SRT entry,
 * sorting and renumbering, and lookup by time. Path and string helpers, small extension methods,
 * the encoding list and saved settings are tested too. Only ExtensionHelpers builds objects in the
 * engine, and it destroys its own root when done.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class SubtitleRulesTests
{
    [Fact]
    public void SrtTextGivesOneUnitPerEntryWithItsTimesAndFirstLine()
    {
        // Checks both parts of a time code: 00:01:02,005 is 62.005 s and 01:00:00,000 is 3600 s.
        string srt = "1\r\n00:00:01,500 --> 00:00:03,250\r\n第一句\r\n\r\n2\r\n00:01:02,005 --> 01:00:00,000\r\nsecond\r\n";
        var units = Util.ReadSrtFileRegex(srt);
        Assert.Equal(2, units.Count);
        Assert.Equal(1, units[0].Order);
        Assert.Equal(1.5f, units[0].StartTime, 3);
        Assert.Equal(3.25f, units[0].EndTime, 3);
        // Content is trimmed before comparing because it may keep its line ending.
        Assert.Equal("第一句", units[0].Content.Trim());
        Assert.Equal(62.005f, units[1].StartTime, 3);
        Assert.Equal(3600f, units[1].EndTime, 3);
        Assert.Equal("second", units[1].Content.Trim());
        // Text with no entries gives an empty list rather than an error.
        Assert.Empty(Util.ReadSrtFileRegex("no entries here"));
    }

    [Fact]
    public void TxtTextSplitsOnBlankLinesIntoTenthSecondSlots()
    {
        // The whitespace-only line counts as blank, and a run of blank lines gives no empty units.
        var units = Util.ReadTxtFile("one\r\n\r\ntwo\n   \n\n\n\n\nthree\n");
        Assert.Equal(new[] { "one", "two", "three" }, units.ConvertAll(u => u.Content).ToArray());
        Assert.Equal(3, units[2].Order);
        // Unit n takes the slot from (n-1)/10 to n/10, so the third unit runs from 0.2 to 0.3 s.
        Assert.Equal(0.2f, units[2].StartTime, 3);
        Assert.Equal(0.3f, units[2].EndTime, 3);
        // Lines that follow each other with no blank line stay in one unit.
        Assert.Single(Util.ReadTxtFile("a\nb"));
    }

    [Theory]
    [InlineData(0f, "00:00:00,000")]
    [InlineData(3723.457f, "01:02:03,457")]
    [InlineData(59.05f, "00:00:59,050")]
    [InlineData(5.007f, "00:00:05,007")]
    public void TimeCodesGoBothWays(float seconds, string code)
    {
        Assert.Equal(code, Util.TimeCodeSrtFromFloat(seconds));
        // The reverse direction is compared to three decimal places.
        Assert.Equal(seconds, Util.FloatFromTimeCodeSrt(code), 3);
    }

    [Fact]
    public void BadTimeCodesGiveMinusOne()
    {
        // A code with only two fields, and a null code, both give -1.
        Assert.Equal(-1f, Util.FloatFromTimeCodeSrt("12:34"));
        Assert.Equal(-1f, Util.FloatFromTimeCodeSrt(null));
    }

    [Fact]
    public void MakeStringWritesAnSrtEntry()
    {
        var unit = new SrtUnit(3, 1.5f, 2.25f, "hi");
        string nl = System.Environment.NewLine;
        // An entry is the order, the time line, the text and a blank line, each ended with
        // Environment.NewLine.
        Assert.Equal("3" + nl + "00:00:01,500 --> 00:00:02,250" + nl + "hi" + nl + nl, unit.MakeString());
    }

    [Fact]
    public void SortAndResetOrdersSortsByStartRenumbersAndMendsShortUnits()
    {
        var units = new List<SrtUnit>
        {
            new SrtUnit(1, 5f, 6f, "c"),
            new SrtUnit(2, 1f, 1f, "a"),
            new SrtUnit(3, 2f, 3f, "b"),
        };
        // Sorting by start puts a, b, c in order and renumbers them 1 to 3. The zero-length unit
        // "a" (1 to 1 s) gets end 1 + 0.051 = 1.051, while "b" keeps its end.
        units.SortAndResetOrders();
        Assert.Equal(new[] { "a", "b", "c" }, units.ConvertAll(u => u.Content).ToArray());
        Assert.Equal(new[] { 1, 2, 3 }, units.ConvertAll(u => u.Order).ToArray());
        Assert.Equal(1.051f, units[0].EndTime, 3);
        Assert.Equal(3f, units[1].EndTime, 3);
    }

    [Fact]
    public void LrcTagsEachGiveAUnitAtTheirTime()
    {
        // "[ar:x]" and "no tag" give nothing. "[00:01]" without a fraction reads as 1 s, and
        // "[01:00.05]" reads as 60.05 s, so "a" appears twice.
        var units = Util.ReadLrcFileRegex("[ar:x]\r\n[00:02.50]b\r\n[00:01][01:00.05]a\r\nno tag\r\n");
        Assert.Equal(new[] { "a", "b", "a" }, units.ConvertAll(u => u.Content).ToArray());
        Assert.Equal(new[] { 1f, 2.5f, 60.05f }, units.ConvertAll(u => u.StartTime).ToArray());
        Assert.Equal(new[] { 1, 2, 3 }, units.ConvertAll(u => u.Order).ToArray());
        // An LRC unit ends 0.051 s after its start: 2.5 + 0.051 = 2.551.
        Assert.Equal(2.551f, units[1].EndTime, 3);
        // A three-digit fraction also reads: 1 min + 2.5 s = 62.5 s.
        Assert.Equal(62.5f, Util.FloatFromTimeCodeLrc("[01:02.500]"), 3);
        Assert.Empty(Util.ReadLrcFileRegex("plain text"));
    }

    [Fact]
    public void ContentByTimeTakesTheFirstUnitWhoseSpanHoldsTheTime()
    {
        var units = new List<SrtUnit> { new SrtUnit(1, 1f, 2f, "a"), new SrtUnit(2, 1.5f, 3f, "b") };
        // Start is inclusive and end exclusive. At 1.7 s both units overlap and the first, "a",
        // wins. At 2 s "a" has ended, so "b" is returned. At 3 s nothing covers the time and the
        // result is an empty string.
        Assert.Equal("a", Util.GetContentByTime(units, 1f));
        Assert.Equal("a", Util.GetContentByTime(units, 1.7f));
        Assert.Equal("b", Util.GetContentByTime(units, 2f));
        Assert.Equal("", Util.GetContentByTime(units, 3f));
    }

    [Fact]
    public void RecordsLatestTimeAndNormalUnits()
    {
        var zero = new List<SrtUnit> { new SrtUnit(1, 0, 0, "a"), new SrtUnit(2, 0, 0, "b") };
        // All-zero times count as no record, and the latest time is 0.
        Assert.False(zero.HasRecord());
        Assert.Equal(0f, zero.LatestTime());
        zero[1].EndTime = 4f;
        Assert.True(zero.HasRecord());
        Assert.Equal(4f, zero.LatestTime());
        // Negative times give a latest time of 0, not -1.
        Assert.Equal(0f, new List<SrtUnit> { new SrtUnit(1, -3, -1, "neg") }.LatestTime());
        // IsNormal needs a length above 0.05 s: 0.06 passes, exactly 0.05 fails, and a reversed
        // unit fails.
        Assert.True(new SrtUnit(1, 1f, 1.06f, "").IsNormal);
        Assert.False(new SrtUnit(1, 1f, 1.05f, "").IsNormal);
        Assert.False(new SrtUnit(1, 2f, 1f, "").IsNormal);
    }

    [Fact]
    public void UnitsAlignReversedTimesAndCompareByStart()
    {
        var a = new SrtUnit(1, 5f, 2f, "");
        // The unit's times are reversed (5 to 2). Aligning to the start sets end = 5 + 0.5 = 5.5,
        // and aligning to the end sets start = 2 - 0.5 = 1.5.
        a.AlignToStartTime(0.5f);
        Assert.Equal(5.5f, a.EndTime);
        var b = new SrtUnit(1, 5f, 2f, "");
        b.AlignToEndTime(0.5f);
        Assert.Equal(1.5f, b.StartTime);
        // The unit now runs from 5 to 5.5 s and is no longer reversed, so aligning to the end
        // leaves its start at 5.
        a.AlignToEndTime(9f);
        Assert.Equal(5f, a.StartTime);
        Assert.Equal(-1, new SrtUnit(1, 1f, 0, "").CompareTo(new SrtUnit(1, 2f, 0, "")));
        // CompareTo looks only at the start time; order and end time are ignored.
        Assert.Equal(0, new SrtUnit(1, 2f, 0, "").CompareTo(new SrtUnit(9, 2f, 5, "")));
    }

    [Fact]
    public void PathsSplitOnBackslashesFirst()
    {
        Assert.Equal("b.srt", Util.GetPathEnd(@"C:\a\b.srt"));
        Assert.Equal("c.txt", Util.GetPathEnd("/x/y/c.txt"));
        // GetPathStart turns forward slashes into backslashes and keeps the trailing separator. A
        // bare file name gives an empty string.
        Assert.Equal(@"\x\y\", Util.GetPathStart("/x/y/c.txt"));
        Assert.Equal("", Util.GetPathStart("c.txt"));
        // The extension comes back in lower case, and a dot in a folder name does not confuse it.
        Assert.Equal("srt", Util.GetPathFormat(@"C:\a.b\c.SRT"));
        Assert.Equal(".srt", Util.Format3("a.srt"));
        Assert.Equal(".json", Util.Format4("a.json"));
        // Whitespace, "-", "_" and "#" are removed.
        Assert.Equal("ab", Util.PuredStr(" a-b_#\r\n"));
    }

    [Fact]
    public void ACreationTimeWithinTwoSecondsEitherWay()
    {
        string file = System.IO.Path.GetTempFileName();
        var created = System.IO.File.GetCreationTime(file);
        // The window is strictly under 2 s either way, so exactly 2 s fails.
        Assert.True(Util.FileCreationTimeIsWithin2Seconds(file, created.AddSeconds(1.5)));
        Assert.True(Util.FileCreationTimeIsWithin2Seconds(file, created.AddSeconds(-1.5)));
        Assert.False(Util.FileCreationTimeIsWithin2Seconds(file, created.AddSeconds(2)));
    }

    [Fact]
    public void ExtensionHelpers()
    {
        // Only a non-empty string of spaces counts: the empty string and a tab both fail.
        Assert.True("   ".IsWhiteSpace());
        Assert.False("".IsWhiteSpace());
        Assert.False(" \t".IsWhiteSpace());
        var v = new UnityEngine.Vector3(1, 2, 3).With(y: 5);
        Assert.Equal((1f, 5f, 3f), (v.x, v.y, v.z));
        var queue = new Queue<int>(new[] { 1, 2 });
        // LoopResult dequeues the front and queues it again, so two items cycle 1, 2, 1.
        Assert.Equal(new[] { 1, 2, 1 }, new[] { queue.LoopResult(), queue.LoopResult(), queue.LoopResult() });
        var list = new List<int> { 1, 2, 3, 4, 5 };
        list.Shuffle();
        // Shuffle may reorder the list but must keep every element.
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, list.OrderBy(i => i).ToArray());
        // 0.25 of the way from 2 to 10 is 2 + 0.25 × 8 = 4.
        Assert.Equal(4f, 0.25f.FindRateValInRange(10, 2));
        bool flag = false;
        // Reverse flips the variable itself, not a copy.
        flag.Reverse();
        Assert.True(flag);

        var root = new UnityEngine.GameObject("root");
        var hidden = new UnityEngine.GameObject("hidden");
        hidden.transform.SetParent(root.transform);
        var target = new UnityEngine.GameObject("target");
        target.transform.SetParent(hidden.transform);
        target.AddComponent<UnityEngine.UI.Text>();
        // The target's parent is made inactive before the search, so FindByName must still reach
        // children of inactive objects.
        hidden.SetActive(false);
        Assert.Same(target.GetComponent<UnityEngine.UI.Text>(), root.transform.FindByName<UnityEngine.UI.Text>("target"));
        Assert.Null(root.transform.FindByName<UnityEngine.UI.Text>("missing"));
        // Destroying the root removes the whole test hierarchy.
        UnityEngine.Object.Destroy(root);
    }

    [Fact]
    public void EncodingsFollowTheDropdownOrderAndSettingsClampTheVolume()
    {
        var encoding = new MyEncoding();
        // The options follow the dropdown order: index 1 is UTF8, index 6 is BigEndianUnicode and
        // index 0 uses code page 936.
        Assert.Equal("UTF8", encoding.GetDropDownOptions()[1].text);
        Assert.Equal(System.Text.Encoding.BigEndianUnicode, encoding.GetEncoding(6));
        Assert.Equal(936, encoding.GetEncoding(0).CodePage);
        // SoundVolumn is clamped into 0 to 1 on set: 1.3 becomes 1 and -0.2 becomes 0.
        var data = new GameData { SoundVolumn = 1.3f };
        Assert.Equal(1f, data.SoundVolumn);
        data.SoundVolumn = -0.2f;
        Assert.Equal(0f, data.SoundVolumn);
        var info = new MediaInfo();
        info.TurnToAudio("song", 12f);
        // Reset puts back the default name and 30 s length after TurnToAudio changed them.
        info.Reset();
        Assert.Equal(("静默播放", 30f), (info.Name, info.Length));
        // With only the About panel on, OnlyAbout is true while IsOnTop is false.
        var top = new PlayerOnTop { panelAboutIsOn = true };
        Assert.True(top.OnlyAbout());
        Assert.False(top.IsOnTop());
    }
}
