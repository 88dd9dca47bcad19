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

    /// <summary>The text of the list's rows, in order.</summary>
    public static string[] Rows(string show) => show.Split('\n')
        .Where(l => l.Contains("/Content/UI_SrtUnit") && l.Contains("/txtContent: text "))
        .Select(l => l.Substring(l.IndexOf(": text ") + 8).TrimEnd('\r', '"')).ToArray();

    public static string TextOf(string show, string path) => show.Split('\n')
        .Where(l => l.StartsWith(path + ": text ")).Select(l => l.Substring(path.Length + 8).TrimEnd('\r', '"')).FirstOrDefault();
}

[CollectionDefinition("scene")]
public class SceneCollection : ICollectionFixture<SceneFixture> { }
