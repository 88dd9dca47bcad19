using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Starts the licence-server stand-in (stubs/licence_server.py) on a free port and points
/// AuthObj at it through FW_AUTH_SERVER, as the README says to.
/// </summary>
public class LicenceServer : IDisposable
{
    readonly Process process;

    public LicenceServer()
    {
        process = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(Repo.Root, "stubs", "licence_server.py")}\" 0")
        {
            UseShellExecute = false, RedirectStandardOutput = true,
        });
        string line = process.StandardOutput.ReadLine();
        Environment.SetEnvironmentVariable("FW_AUTH_SERVER", line.Substring("listening on ".Length));
    }

    public void Dispose()
    {
        process.Kill();
        process.Dispose();
    }
}
