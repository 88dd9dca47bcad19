/*
 * Checks that settings survive a quit by running the built player as a separate mono process twice
 * on one fresh folder. RunPlayer passes the data and user folders as arguments, writes all the
 * commands to standard input at once and closes it. It then reads the output to the end.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

public class QuitTests
{
    /// <summary>Runs the player program, as a user starts it, on typed commands.</summary>
    static string RunPlayer(string folder, params string[] commands)
    {
        var exe = Path.Combine(Repo.Bin, "Player.exe");
        var start = new ProcessStartInfo("mono", $"\"{exe}\" \"{Path.Combine(folder, "data")}\" \"{Path.Combine(folder, "user")}\"")
        {
            UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true,
            StandardOutputEncoding = System.Text.Encoding.UTF8,
        };
        using (var p = Process.Start(start))
        {
            // Commands go one per line. Closing the input afterwards tells the player that no more
            // commands follow.
            p.StandardInput.Write(string.Join("\n", commands) + "\n");
            p.StandardInput.Close();
            // Reading all output before WaitForExit keeps the process from blocking on a full
            // output pipe.
            string output = p.StandardOutput.ReadToEnd();
            // Fails the test if the player is still running after 60 seconds.
            Assert.True(p.WaitForExit(60000));
            return output;
        }
    }

    [Fact]
    public void VolumeAndEncodingChoiceComeBackAfterAQuit()
    {
        // A new GUID-named folder means the first run starts with no saved data.
        string folder = Path.Combine(Path.GetTempPath(), "quit-" + System.Guid.NewGuid().ToString("N"));
        RunPlayer(folder, "wait 0.5", "click Canvas/UI/grpTop/imgTitle", "slide Canvas/PanelAbout/sldVolumn 0.6",
            "click Canvas/PanelAbout/btnCcl", "click Canvas/UI/grpTop/btnOpenSRT", "pick Canvas/PanelSelect/Dropdown 2",
            "click Canvas/PanelSelect/btnCcl", "quit");
        // The quit must have written both the data-folder file and the user-folder file.
        Assert.True(File.Exists(Path.Combine(folder, "data", "UserData.velvivik")));
        Assert.True(File.Exists(Path.Combine(folder, "user", "s")));

        // The second run opens the About and encoding panels so the dump shows the restored volume
        // and dropdown value.
        var show = RunPlayer(folder, "wait 0.5", "click Canvas/UI/grpTop/imgTitle", "click Canvas/UI/grpTop/btnOpenSRT", "show");
        Assert.Equal("slider 0.6", SceneFixture.Line(show, "Canvas/PanelAbout/sldVolumn"));
        Assert.EndsWith("value 2", SceneFixture.Line(show, "Canvas/PanelSelect/Dropdown"));
    }
}
