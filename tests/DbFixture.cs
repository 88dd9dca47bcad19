using System;
using System.IO;

/// <summary>
/// FWMySQL against the local MariaDB that .ci/run (or 002_Socket/setup_db.sh) sets up: the
/// server and pack list settings point at this machine, the password is FW_MYSQL_PASSWORD.
/// </summary>
public class DbFixture
{
    public readonly FWMySQL Db;
    public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

    public DbFixture()
    {
        if (Environment.GetEnvironmentVariable("FW_MYSQL_SERVER") == null)
            Environment.SetEnvironmentVariable("FW_MYSQL_SERVER", "127.0.0.1");
        Environment.SetEnvironmentVariable("FW_PACKS_URL", new Uri(Path.Combine(Repo.Root, "stubs", "json", "prodInclude.json")).AbsoluteUri);
        string password = Environment.GetEnvironmentVariable("FW_MYSQL_PASSWORD")
            ?? throw new InvalidOperationException("set FW_MYSQL_PASSWORD and run 002_Socket/setup_db.sh first");
        Db = new FWMySQL(password);
    }
}
