// Stand-in for FWAuth, the licence class of the maker's FW library. Its key scheme is in none of
// these files and can't be had, so this stand-in keeps the check in force: every key is refused.
// The machine's ID is the one Linux keeps in /etc/machine-id.
public static class FWAuth
{
    /// <summary>
    /// This machine's ID from /etc/machine-id, upper-cased as Guid() gives its IDs, followed by the
    /// suffix. Where the machine has no such ID, isNull is true and only the suffix comes back.
    /// </summary>
    public static string GetId(string suffix, out bool isNull)
    {
        string id = System.IO.File.Exists("/etc/machine-id") ? System.IO.File.ReadAllText("/etc/machine-id").Trim().ToUpperInvariant() : "";
        isNull = id.Length == 0;
        return id + suffix;
    }

    public static string Guid()
    {
        return System.Guid.NewGuid().ToString("N").ToUpperInvariant();
    }

    /// <summary>"vip" is a debugVip token and every other ID a vfw one.</summary>
    public static TokenType GetTokenType(string softwareId)
    {
        return softwareId == "vip" ? TokenType.debugVip : TokenType.vfw;
    }

    /// <summary>Every key is refused.</summary>
    public static bool CheckKey(string key, string id, TokenType type)
    {
        return false;
    }
}
