/*
 * Unit tests for the FW helpers that need no scene: JSON save and load with FWStreamer, text
 * writing with both streamers, FWUtil's interpolation, encoding change, file and URL reading and
 * logging, FWFile path splitting, and FWMsg events. The folder field is a fresh temporary path for
 * each test instance, and the first write into it creates it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

public class FWLibraryTests
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "fw-" + Guid.NewGuid().ToString("N"));

    [Fact]
    public void TheStreamerSavesAndLoadsJsonAndWritesText()
    {
        string path = Path.Combine(folder, "sub", "data.json");
        FWStreamer.Save(new GameData { SoundVolumn = 0.7f, EncodingIndex = 4 }, path);
        // Save created the missing "sub" folder, since Load reads the values back.
        var back = FWStreamer.Load<GameData>(path);
        Assert.Equal((0.7f, 4), (back.SoundVolumn, back.EncodingIndex));
        // Load returns null both for a missing file and for a file that does not parse.
        Assert.Null(FWStreamer.Load<GameData>(Path.Combine(folder, "missing.json")));
        File.WriteAllText(path, "{broken");
        Assert.Null(FWStreamer.Load<GameData>(path));

        Assert.True(FWStreamer.WriteFileToPath(Path.Combine(folder, "out") + "/", "中文", "t.txt"));
        Assert.Equal("中文", FWStreamer.ReadFileFromPath(Path.Combine(folder, "out", "t.txt"), Encoding.UTF8));
        // Reading a missing file gives an empty string, not null.
        Assert.Equal("", FWStreamer.ReadFileFromPath(Path.Combine(folder, "none.txt"), Encoding.UTF8));
        Assert.True(Streamer.WriteFileToPath(Path.Combine(folder, "out2") + "/", "x", "s.srt"));
        Assert.Equal("x", Streamer.ReadFileFromPath(Path.Combine(folder, "out2", "s.srt"), Encoding.UTF8));
        // A folder without a trailing separator, and a name with a leading one, still meet.
        Assert.True(FWStreamer.WriteFileToPath(Path.Combine(folder, "out3"), "y", "u.txt"));
        Assert.True(FWStreamer.WriteFileToPath(Path.Combine(folder, "out3"), "z", "/v.txt"));
        Assert.True(Streamer.WriteFileToPath(Path.Combine(folder, "out3"), "w", "s.srt"));
        // The three writes land as three files directly in out3, so the folder and the name are
        // joined with exactly one separator.
        Assert.Equal(new[] { "s.srt", "u.txt", "v.txt" }, Directory.GetFiles(Path.Combine(folder, "out3")).Select(Path.GetFileName).OrderBy(n => n));
    }

    [Fact]
    public void UtilitiesInterpolateConvertReadAndLog()
    {
        // Linear maps 0.5 on 0..1 onto 10..20, giving 15.
        Assert.Equal(15f, FWUtil.Linear(0.5f, 0f, 1f, 10f, 20f));
        // Input outside the range is extrapolated, not clamped: -0.5 gives 5.
        Assert.Equal(5f, FWUtil.Linear(-0.5f, 0f, 1f, 10f, 20f));
        Assert.True(Enum.IsDefined(typeof(TokenType), FWUtil.Random<TokenType>()));
        Assert.Matches(@"^\d{14}$", FWUtil.GetCurTimeStr());

        Directory.CreateDirectory(folder);
        string file = Path.Combine(folder, "enc.txt");
        File.WriteAllText(file, "héllo\n", new UTF8Encoding(false));
        // "Unicode" produces UTF-16 little-endian with a byte order mark, so the file starts FF FE
        // followed by 'h' and a zero byte.
        FWUtil.ChangeEncoding(file, "Unicode");
        var bytes = File.ReadAllBytes(file);
        Assert.Equal(new byte[] { 0xFF, 0xFE, (byte)'h', 0 }, new[] { bytes[0], bytes[1], bytes[2], bytes[3] });
        Assert.Equal("héllo", File.ReadAllText(file).Trim());
        // The conversion leaves no ".proback" copy beside the file.
        Assert.False(File.Exists(file + ".proback"));

        Assert.Equal("héllo", FWUtil.ReadWebCtnt(new Uri(file).AbsoluteUri).Trim());
        // A URI to a file that does not exist gives null.
        Assert.Null(FWUtil.ReadWebCtnt(new Uri(file + "2").AbsoluteUri));

        string mark = Guid.NewGuid().ToString();
        FWUtil.WriteLog(mark);
        Assert.Contains(mark, File.ReadAllText(FWUtil.logPath));
    }

    [Fact]
    public void FilePartsComeFromBackslashOrSlashPaths()
    {
        var win = new FWFile(@"C:\a.b\c.srt");
        // Each part is split at the last separator and the last dot, and the folder keeps its
        // trailing backslash.
        Assert.Equal(("srt", "c.srt", @"C:\a.b\"), (win.Format, win.FileName, win.FolderPath));
        var unix = new FWFile("/x/y.txt");
        // Forward slashes come back as backslashes in the folder.
        Assert.Equal(("txt", "y.txt", @"\x\"), (unix.Format, unix.FileName, unix.FolderPath));
        // A name with no dot has a null Format.
        Assert.Null(new FWFile("name").Format);
        Assert.Equal(@"\x\", "/x/y.txt".GetFolder());
    }

    [Fact]
    public void MessagesReachOnlyTheirOwnHandlers()
    {
        int f = 0, fDown = 0;
        FWVoidNoArg onF = () => f++, onFDown = () => fDown++;
        FWMsg.KeyFEvt += onF;
        FWMsg.KeyFDownEvt += onFDown;
        FWMsg.RaiseFEvt();
        FWMsg.RaiseFEvt();
        FWMsg.RaiseFDownEvt();
        FWMsg.KeyFEvt -= onF;
        FWMsg.RaiseFEvt();
        FWMsg.KeyFDownEvt -= onFDown;
        // F was raised twice while subscribed and FDown once; the raise after unsubscribing adds
        // nothing.
        Assert.Equal((2, 1), (f, fDown));
        // Raising an event with no handler attached must not throw.
        FWMsg.RaiseMouse0Evt();

        var info = new UserLoginInfo("n", "7", "e@qq.com", "ok");
        Assert.Equal("Uid: 7, UserName: n, Email: e@qq.com, Msg: ok", info.MakeString());
        info.Clear();
        // Clear empties all four fields, and MakeString keeps its labels.
        Assert.Equal("Uid: , UserName: , Email: , Msg: ", info.MakeString());
    }
}
