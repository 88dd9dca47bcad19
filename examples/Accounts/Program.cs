using System;
using System.Linq;

/// <summary>
/// Registers a user, logs in with the right and a wrong password, looks the user up by email,
/// activates the vip pack and shows the product columns, then lists token types and prices.
/// Usage: Accounts.exe USERNAME EMAIL PASSWORD, with FW_MYSQL_PASSWORD (and FW_MYSQL_SERVER,
/// FW_PACKS_URL) set.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 3)
        {
            Console.WriteLine("usage: Accounts.exe USERNAME EMAIL PASSWORD");
            return 2;
        }
        var db = new FWMySQL(Environment.GetEnvironmentVariable("FW_MYSQL_PASSWORD"));
        int uid = db.AddUser(args[0], args[2], args[1], "Accounts example", out string msg);
        Console.WriteLine($"register: {uid} {msg}");
        Console.WriteLine("login: " + db.CheckBBSlogin(args[0], args[2]).MakeString());
        Console.WriteLine("wrong password: " + db.CheckBBSlogin(args[0], args[2] + "x").MakeString());
        var info = db.GetUserInfo(args[1]);
        Console.WriteLine("by email: " + info.MakeString());
        if (info.Uid == null) return 1;
        db.ActiveUserProd(info.Uid, true, out string err, "vip");
        Console.WriteLine("activate vip: " + err);
        var products = db.GetAllValsFromTable("my_userprod_max", "uid", info.Uid);
        Console.WriteLine("products: " + string.Join(", ", products.Select(p => p.Key + "=" + p.Value)));
        Console.WriteLine("group: " + db.GetValFromMySQL("pre_common_member", "uid", info.Uid, "groupid"));
        Console.WriteLine("token types: " + string.Join(", ", db.GetTokenTypes().Select(p => p.Key + "=" + p.Value)));
        Console.WriteLine("prices: " + string.Join(", ", db.GetAllProductPrice("price").Select(p => p.Key + "=" + p.Value)));
        return 0;
    }
}
