using System;
using System.IO;
using System.Text;

/// <summary>
/// Starts the subtitle tool as a standalone player would and reads commands from standard input,
/// one a line. Optional arguments: the data folder and the user's folder.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var output = new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true };
        string dataPath = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Player_Data");
        string userPath = args.Length > 1 ? args[1]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SubtitleTool");
        var player = new Player(Path.GetFullPath(dataPath), Path.GetFullPath(userPath), output);
        var input = new StreamReader(Console.OpenStandardInput(), new UTF8Encoding(false));
        string line;
        while (!player.Quitted && (line = input.ReadLine()) != null)
            player.Run(line);
        player.Quit();
    }
}
