using System;
using System.Linq;

public static class FWExtensions
{
    /// <summary>
    /// Rounds to the given number of decimals, halves away from zero.
    /// </summary>
    public static float ToFixed(this float value, int digits)
    {
        return (float)Math.Round(value, digits, MidpointRounding.AwayFromZero);
    }

    public static string OnlyDigitAndLetter(this string str)
    {
        return new string(str.Where(char.IsLetterOrDigit).ToArray());
    }

    /// <summary>
    /// The folder part of a path with its trailing separator, e.g. "a/b/c.txt" gives "a\b\".
    /// </summary>
    public static string GetFolder(this string path)
    {
        return Util.GetPathStart(path);
    }
}
