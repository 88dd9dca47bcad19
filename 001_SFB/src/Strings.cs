/*
 * Static file paths built from Unity's data folders, plus a list of software IDs. They are
 * initialized on first use of the class.
 */
using System.IO;
using UnityEngine;

public static class Strings {
    public static string holderPath = Path.Combine (Application.persistentDataPath, "sys1.dll");
    public static string sysPath = Path.Combine(Application.persistentDataPath, "s");
    /// <summary>
    /// This path is joined with a backslash separator rather than with Path.Combine.
    /// </summary>
    public static string pathVelviVik = Directory.GetParent(Application.dataPath) + @"\FunWorld";
    public static string[] SoftwareIDs = new[] {"srtgener", "vip"};
}
