// Stand-in for FWAuth, the licence class of the maker's FW library. Its key scheme is in none of
// these files and can't be had, so this stand-in keeps the check in force: no hardware serial is
// read here, and every key is refused.
public static class FWAuth
{
    /// <summary>No hardware serial on these machines: isNull is true and only the suffix comes back.</summary>
    public static string GetId(string suffix, out bool isNull)
    {
        isNull = true;
        return suffix;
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
