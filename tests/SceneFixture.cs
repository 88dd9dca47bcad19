using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The player's scene, built once for the test run (the scripts keep static state, as in the
/// engine), with its folders in a fresh temporary directory. What it showed 0.5 s after the start
/// is kept for the start test.
/// </summary>
public class SceneFixture
{
    public readonly Player Player;
    public readonly StringWriter Output = new StringWriter();
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "scene-" + Guid.NewGuid().ToString("N"));
    public readonly string AtStart;

    public SceneFixture()
    {
        Player = new Player(Path.Combine(Folder, "Player_Data"), Path.Combine(Folder, "user"), Output);
        Player.Run("wait 0.5");
        AtStart = Player.Show();
    }

    /// <summary>Runs the commands, then returns what the screen shows.</summary>
    public string Run(params string[] commands)
    {
        foreach (var c in commands) Player.Run(c);
        return Player.Show();
    }

    /// <summary>Runs the commands with the engine's log (standard error) caught.</summary>
    public string RunLogged(out string log, params string[] commands)
    {
        var caught = new StringWriter();
        var err = Console.Error;
        Console.SetError(caught);
        try { return Run(commands); }
        finally
        {
            Console.SetError(err);
            log = caught.ToString();
        }
    }

    /// <summary>Opens a file made for the test through the encoding choice and the file dialog;
    /// without settle, what shows one frame after the load.</summary>
    public string Open(string name, string content, int encoding = 1, bool settle = true)
    {
        string path = Path.Combine(Folder, name);
        File.WriteAllText(path, content, new System.Text.UTF8Encoding(false));
        Run("click Canvas/UI/grpTop/btnOpenSRT", "pick Canvas/PanelSelect/Dropdown " + encoding);
        Dialogs.AnswerNext(path);
        return settle ? Run("click Canvas/PanelSelect/btnOK", "wait 0.3") : Run("click Canvas/PanelSelect/btnOK");
    }

    /// <summary>Twelve short lines in a text file: more than the list's view holds. As on Windows, a
    /// blank line is CR LF CR LF.</summary>
    public string OpenTwelve() =>
        Open("twelve.txt", string.Join("\r\n\r\n", Enumerable.Range(1, 12).Select(i => "line " + i)));

    /// <summary>The text of the list's rows, in order.</summary>
    public static string[] Rows(string show) => show.Split('\n')
        .Where(l => l.Contains("/Content/UI_SrtUnit") && l.Contains("/txtContent: text "))
        .Select(l => l.Substring(l.IndexOf(": text ") + 8).TrimEnd('\r', '"')).ToArray();

    public static string Line(string show, string path) => show.Split('\n')
        .Where(l => l.StartsWith(path + ": ")).Select(l => l.Substring(path.Length + 2).TrimEnd('\r')).FirstOrDefault();

    public static string TextOf(string show, string path) => show.Split('\n')
        .Where(l => l.StartsWith(path + ": text ")).Select(l => l.Substring(path.Length + 8).TrimEnd('\r', '"')).FirstOrDefault();
}

/// <summary>Where the tests' build output and the repository are.</summary>
public static class Repo
{
    public static string Bin => Path.GetDirectoryName(typeof(Repo).Assembly.Location);

    public static string Root
    {
        get
        {
            var dir = new DirectoryInfo(Bin);
            while (!File.Exists(Path.Combine(dir.FullName, "All.slnx"))) dir = dir.Parent;
            return dir.FullName;
        }
    }
}

[CollectionDefinition("scene")]
public class SceneCollection : ICollectionFixture<SceneFixture> { }
