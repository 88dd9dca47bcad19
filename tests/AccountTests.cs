/*
 * Tests the forum-account side of FWMySQL against a live database that DbFixture connects to. Most
 * tests start by registering a fresh user through NewUser, then read rows back with the generic
 * GetValFromMySQL, GetAllValsFromTable and SetValFromMySQL helpers. Every name, email and product
 * name comes from DbFixture.Unique, so rows from earlier runs in the same database do not clash.
 * The tests cover registration, login and lookup, product activation, the product catalogue, and
 * the hash, salt and Unix time helpers.
 */
using System;
using System.Linq;
using Xunit;

public class AccountTests : IClassFixture<DbFixture>
{
    readonly FWMySQL db;
    public AccountTests(DbFixture fixture) { db = fixture.Db; }

    (string name, string email, int uid) NewUser(string password = "secret123")
    {
        // The email is built from the same unique name, so both the user name and the email
        // address are new to the database, and AddUser checks both.
        string name = DbFixture.Unique("u");
        int uid = db.AddUser(name, password, name + "@qq.com", "tests", out string msg);
        // Every test that calls this helper depends on registration succeeding here, so a failure
        // shows up first at this assertion.
        Assert.Equal("注册成功", msg);
        return (name, name + "@qq.com", uid);
    }

    [Fact]
    public void AddUserFillsEveryTable()
    {
        var user = NewUser();
        Assert.True(user.uid > 0);
        // A successful AddUser must leave one row keyed by the new uid in each of these ten
        // tables; an empty lookup would make the comparison fail.
        foreach (var table in new[] { "pre_ucenter_members", "pre_common_member", "pre_ucenter_memberfields", "pre_common_member_status",
            "pre_common_member_profile", "pre_common_member_field_forum", "pre_common_member_field_home", "pre_common_member_count",
            "my_register_info", "my_userprod_max" })
            Assert.Equal(user.uid.ToString(), db.GetValFromMySQL(table, "uid", user.uid.ToString(), "uid"));
        // A new member starts in group 10, and the register-info row records the app name that was
        // passed as AddUser's fourth argument.
        Assert.Equal("10", db.GetValFromMySQL("pre_common_member", "uid", user.uid.ToString(), "groupid"));
        Assert.Equal("tests", db.GetValFromMySQL("my_register_info", "uid", user.uid.ToString(), "fromapp"));
    }

    [Theory]
    [InlineData("ab", "secret123", "{0}@qq.com", "用户名长度必须在3-15之间")]
    [InlineData("a b{0}", "secret123", "x{0}@qq.com", "用户名包含非法字符")]
    [InlineData("TAKEN", "secret123", "y{0}@qq.com", "用户名已被注册")]
    [InlineData("{0}", "12345", "{0}@qq.com", "密码长度必须大于6")]
    [InlineData("{0}", "secret123", "no-at-sign", "不正确的邮箱地址")]
    [InlineData("{0}", "secret123", "{0}@example.com", "只能使用来自 qq.com 的邮件地址")]
    [InlineData("{0}", "secret123", "TAKEN", "邮箱已被注册")]
    public void AddUserRefusesBadInput(string name, string password, string email, string expected)
    {
        // A real account is registered first so the TAKEN cases have a user name and an email that
        // are already in use.
        var taken = NewUser();
        string fresh = DbFixture.Unique("n");
        // Each "{0}" is filled with a fresh unique string so only the rule under test can fail.
        // For example, "a b{0}" becomes a new name that contains a space, while "ab" has no
        // placeholder and stays two characters long.
        name = name == "TAKEN" ? taken.name : string.Format(name, fresh);
        email = email == "TAKEN" ? taken.email : string.Format(email, fresh);
        // AddUser returns -1 on refusal and puts the reason in msg, which must match the expected
        // text exactly.
        Assert.Equal(-1, db.AddUser(name, password, email, "tests", out string msg));
        Assert.Equal(expected, msg);
    }

    [Fact]
    public void AFailedStepLeavesNoHalfAccountAndNoOpenConnection()
    {
        // Counts the server's open connections for the application's database user with a COUNT(*)
        // over the process list.
        int Connections() => int.Parse(db.GetValFromMySQL("information_schema.PROCESSLIST", "USER", "bbs_velvivik_fun", "COUNT(*)"));
        string[] names = { DbFixture.Unique("h"), DbFixture.Unique("h"), DbFixture.Unique("h") };
        int before = Connections();
        // No app name: the register-info row refuses it after the member rows went in.
        foreach (var name in names)
        {
            // Passing a null app name makes AddUser fail at a late step, after the earlier inserts
            // have already run.
            Assert.Equal(-1, db.AddUser(name, "secret123", name + "@qq.com", null, out string failed));
            Assert.StartsWith("5:", failed);
            // An empty lookup result shows that no ucenter row was kept for the name, so nothing
            // is left half-registered.
            Assert.Equal("", db.GetValFromMySQL("pre_ucenter_members", "username", name, "uid"));
        }
        // The count may rise by at most one after three failures. If each failed registration kept
        // its connection open, the difference would be 3.
        Assert.InRange(Connections() - before, 0, 1);
        // The first name registers normally afterwards, which shows that the failed attempt left
        // nothing behind that would make it count as taken.
        Assert.True(db.AddUser(names[0], "secret123", names[0] + "@qq.com", "tests", out string msg) > 0);
        Assert.Equal("注册成功", msg);
    }

    [Fact]
    public void LoginAndLookUpByNameOrEmail()
    {
        var user = NewUser("right-pw");
        // A successful login returns the success message together with the uid as a string.
        var byName = db.CheckBBSlogin(user.name, "right-pw");
        Assert.Equal(("登录成功", user.uid.ToString()), (byName.Msg, byName.Uid));
        // Passing the email in place of the name logs in the same account.
        Assert.Equal(user.name, db.CheckBBSlogin(user.email, "right-pw").UserName);
        var wrong = db.CheckBBSlogin(user.name, "wrong-pw");
        // A wrong password gives the mismatch message and no user name.
        Assert.Equal(("密码不匹配", null), (wrong.Msg, wrong.UserName));

        Assert.Equal(user.email, db.GetUserInfo(user.name).Email);
        // GetUserInfo also accepts either the name or the email.
        Assert.Equal(user.name, db.GetUserInfo(user.email).UserName);
        var missing = db.GetUserInfo(DbFixture.Unique("none"));
        // An unknown name gives the not-found message and a null uid.
        Assert.Equal(("未找到该用户的注册信息", null), (missing.Msg, missing.Uid));
    }

    [Fact]
    public void ThePackActivatesItsProductsAndMovesTheGroupButNotAnAdmins()
    {
        var user = NewUser();
        string uid = user.uid.ToString();
        // Activating "vip" reports "success" through err. The product list it expands comes from
        // the pack file that DbFixture points FW_PACKS_URL at.
        db.ActiveUserProd(uid, true, out string err, "vip");
        Assert.Equal("success", err);
        var row = db.GetAllValsFromTable("my_userprod_max", "uid", uid);
        // The pack sets its own column and the srtgener column to "1", so one activation covers
        // both products.
        Assert.Equal(("1", "1"), (row["vip"], row["srtgener"]));
        // Activating the pack also moves the member from group 10 to group 21.
        Assert.Equal("21", db.GetValFromMySQL("pre_common_member", "uid", uid, "groupid"));
        // Deactivating the pack clears both columns again.
        db.ActiveUserProd(uid, false, out err, "vip");
        row = db.GetAllValsFromTable("my_userprod_max", "uid", uid);
        Assert.Equal(("0", "0"), (row["vip"], row["srtgener"]));

        var admin = NewUser();
        db.SetValFromMySQL("pre_common_member", "uid", admin.uid.ToString(), "groupid", "1");
        // A member put in group 1 by hand keeps group 1 after the same activation.
        db.ActiveUserProd(admin.uid.ToString(), true, out err, "vip");
        Assert.Equal("1", db.GetValFromMySQL("pre_common_member", "uid", admin.uid.ToString(), "groupid"));
        // A product that is no pack activates only itself.
        db.ActiveUserProd(uid, true, out err, "srtgener");
        row = db.GetAllValsFromTable("my_userprod_max", "uid", uid);
        Assert.Equal(("0", "1"), (row["vip"], row["srtgener"]));
    }

    [Fact]
    public void TheCatalogueGivesTokenTypesAndPrices()
    {
        // The four names get the tokens in order. "Other" is not a TokenType member, so its
        // product should come back as TokenType.none.
        string[] names = { DbFixture.Unique("p"), DbFixture.Unique("p"), DbFixture.Unique("p"), DbFixture.Unique("p") };
        string[] tokens = { "AEPlugin", "Tool", "Game", "Other" };
        for (int i = 0; i < 4; i++)
            db.InsertToMySQL("my_products", new[] { "softid", "litname", "token", "price" }, new[] { names[i] + "id", names[i], tokens[i], (10 + i).ToString() });
        var types = db.GetTokenTypes();
        // GetTokenTypes is keyed by litname, and each name maps to the TokenType its token parses
        // to.
        Assert.Equal(new[] { TokenType.AEPlugin, TokenType.Tool, TokenType.Game, TokenType.none }, names.Select(n => types[n]).ToArray());
        var prices = db.GetAllProductPrice("price");
        // GetAllProductPrice is keyed by softid instead, so the third product ("…id", price 10 +
        // 2) reads "12".
        Assert.Equal("12", prices[names[2] + "id"]);
        db.SetValFromMySQL("my_products", "litname", names[1], "token", "Retired");
        // MassQuerySet runs its statements in order, so the DELETE sees the prices the UPDATE just
        // zeroed and removes only the retired product.
        db.MassQuerySet("UPDATE my_products SET price = '0' WHERE token = 'Retired'", "DELETE FROM my_products WHERE token = 'Retired' AND price = '0'");
        Assert.False(db.GetTokenTypes().ContainsKey(names[1]));
        Assert.True(db.GetTokenTypes().ContainsKey(names[0]));
        // Cleanup retires every inserted product so one DELETE removes them all.
        foreach (var name in names) db.SetValFromMySQL("my_products", "litname", name, "token", "Retired");
        db.MassQuerySet("DELETE FROM my_products WHERE token = 'Retired'");
    }

    [Fact]
    public void HashesSaltsAndUnixTimes()
    {
        // Md5 returns the lowercase hex digest; this is the standard digest of "abc".
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", db.Md5("abc"));
        // A salt is six characters drawn from digits and lowercase letters.
        Assert.Matches("^[0-9a-z]{6}$", db.GenerateSalt());
        var now = new DateTime(2024, 3, 5, 7, 8, 9, DateTimeKind.Local);
        // Converting a local time to Unix seconds and back gives the same second.
        Assert.Equal(now, FWMySQL.GetTimeFromUnix(FWMySQL.GteUnixFromTime(now)));
        // The Unix epoch, expressed as local time, converts to 0, so the conversion accounts for
        // the local zone.
        Assert.Equal(0, FWMySQL.GteUnixFromTime(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime()));
    }
}
