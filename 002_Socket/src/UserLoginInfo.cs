/// <summary>
/// Result of a member lookup or login. Fields left null mean not found or not set: FWMySQL tests
/// Uid or UserName for null to detect success, and Msg carries the outcome text.
/// </summary>
public class UserLoginInfo
{
    public string UserName;

    public string Uid;

    public string Email;

    public string Msg;

    public UserLoginInfo()
    {
        UserName = null;
        Uid = null;
        Email = null;
        Msg = null;
    }

    public UserLoginInfo(string name, string id, string email, string msg)
    {
        this.UserName = name;
        this.Uid = id;
        this.Email = email;
        this.Msg = msg;
    }

    public void Clear()
    {
        UserName = null;
        Uid = null;
        Email = null;
        Msg = null;
    }

    public string MakeString()
    {
        return "Uid: " + Uid + ", UserName: " + UserName + ", Email: " + Email + ", Msg: " + Msg;
    }
}
