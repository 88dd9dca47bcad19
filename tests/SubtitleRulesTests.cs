using System.Collections.Generic;
using Xunit;

public class SubtitleRulesTests
{
    [Fact]
    public void SrtTextGivesOneUnitPerEntryWithItsTimesAndFirstLine()
    {
        string srt = "1\r\n00:00:01,500 --> 00:00:03,250\r\n第一句\r\n\r\n2\r\n00:01:02,005 --> 01:00:00,000\r\nsecond\r\n";
        var units = Util.ReadSrtFileRegex(srt);
        Assert.Equal(2, units.Count);
        Assert.Equal(1, units[0].Order);
        Assert.Equal(1.5f, units[0].StartTime, 3);
        Assert.Equal(3.25f, units[0].EndTime, 3);
        Assert.Equal("第一句", units[0].Content.Trim());
        Assert.Equal(62.005f, units[1].StartTime, 3);
        Assert.Equal(3600f, units[1].EndTime, 3);
        Assert.Equal("second", units[1].Content.Trim());
        Assert.Empty(Util.ReadSrtFileRegex("no entries here"));
    }

    [Fact]
    public void TxtTextSplitsOnBlankLinesIntoTenthSecondSlots()
    {
        var units = Util.ReadTxtFile("one\r\n\r\ntwo\n   \n\n\n\n\nthree\n");
        Assert.Equal(new[] { "one", "two", "three" }, units.ConvertAll(u => u.Content).ToArray());
        Assert.Equal(3, units[2].Order);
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
        Assert.Equal(seconds, Util.FloatFromTimeCodeSrt(code), 3);
    }

    [Fact]
    public void BadTimeCodesGiveMinusOne()
    {
        Assert.Equal(-1f, Util.FloatFromTimeCodeSrt("12:34"));
        Assert.Equal(-1f, Util.FloatFromTimeCodeSrt(null));
    }

    [Fact]
    public void MakeStringWritesAnSrtEntry()
    {
        var unit = new SrtUnit(3, 1.5f, 2.25f, "hi");
        string nl = System.Environment.NewLine;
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
        units.SortAndResetOrders();
        Assert.Equal(new[] { "a", "b", "c" }, units.ConvertAll(u => u.Content).ToArray());
        Assert.Equal(new[] { 1, 2, 3 }, units.ConvertAll(u => u.Order).ToArray());
        Assert.Equal(1.051f, units[0].EndTime, 3);
        Assert.Equal(3f, units[1].EndTime, 3);
    }
}
