/*
 * Exercises AuthObj against the licence-server stub that LicenceServer starts and points
 * FW_AUTH_SERVER at. Each test instance gets its own temporary folder, which holds the keys folder
 * and the saved account file at SysPath, so tests never see each other's files.
 */
using System.IO;
using Xunit;

public class AuthObjTests : IClassFixture<LicenceServer>
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "auth-" + System.Guid.NewGuid().ToString("N"));
    string SysPath => Path.Combine(folder, "s");

    AuthObj NewAuth() => new AuthObj(new[] { "srtgener", "vip" }, Path.Combine(folder, "keys"), SysPath);

    [Fact]
    public void AnUnlicensedObjectIsRefusedLocallyAndByTheServer()
    {
        var auth = NewAuth();
        // A fresh object has an empty account and password and a T of "0", and it writes the
        // account file straight away.
        Assert.Equal(("", "", "0"), (auth.Sys.A, auth.Sys.P, auth.Sys.T));
        Assert.True(File.Exists(SysPath));
        string result = null;
        auth.UseChk(r => result = r);
        Assert.Equal("未授权", result);

        auth.Sys.A = "someone";
        auth.Sys.P = "secret";
        // With an account set, ChkLog asks the stub server, which answers code "2"; MSG[2] holds
        // that code's message.
        auth.ChkLog(auth.GetCurTimeStr(), r => result = r);
        Assert.Equal("2", result);
        Assert.Equal("账号密码不符", auth.MSG[2]);
        Assert.False(auth.AuthNet);
        Assert.Equal("0", auth.Sys.T);
        // After the refusal, AuthNet stays false, T stays "0", and RefreshLocal finds no licence
        // either.
        Assert.False(auth.RefreshLocal());
        Assert.Matches(@"^\d{14}$", auth.GetCurTimeStr());
    }

    [Fact]
    public void TheSavedAccountIsReadBackAndABrokenFileStartsBlank()
    {
        var auth = NewAuth();
        auth.Sys.A = "someone";
        auth.SaveSys();
        // SaveSys writes the account to SysPath, and a new object loads it back in its
        // constructor.
        Assert.Equal("someone", NewAuth().Sys.A);
        File.WriteAllText(SysPath, "{not json");
        // A file that is not valid JSON is not fatal; the object starts with a blank account and T
        // "0".
        var blank = NewAuth();
        Assert.Equal(("", "0"), (blank.Sys.A, blank.Sys.T));
    }
}
