/*
 * Gates use of the program on a licence held either as a locally saved record or as an account
 * checked against an HTTP server, and adds a path splitter and a static hub of input events.
 * AuthObj loads the account record (FWSys) from a file when it is built, creating the record with
 * time "0" if none loads, and reads the local licence state at once. UseChk is the per-use gate:
 * it trusts the local licence first, then the network flag, and asks the server again through
 * ChkLog once the saved timestamp is stale. Changes to the record stay in memory until SaveSys
 * writes them back. FWFile and FWMsg do not touch the licence code.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using Newtonsoft.Json;

public class AuthObj
{
    public bool AuthLocal;
    public bool AuthNet;
    /// <summary>
    /// True when either the local or the network licence flag is set.
    /// </summary>
    public bool Authed { get { return AuthLocal || AuthNet; } }
    public string pathLocal;
    public string pathNet;
    public string[] SoftwareIds;
    public string[] MSG;
    public FWSys Sys;
    //指定id, 文件夹路径, 文件路径
    public AuthObj(string[] SIDs, string _pathLocalFolder, string _pathFileNet)
    {
        pathLocal = _pathLocalFolder;
        pathNet = _pathFileNet;
        SoftwareIds = SIDs;
        MSG = new string[] { "", "登录成功", "账号密码不符", "获取产品信息失败", "未激活产品", "不能识别的结尾",
                             "不能识别的string", "成功移除", "不能移除未登录用户", "该用户已登录"
        };
        // A null load counts as no record; the default written back has T "0", which UseChk treats
        // as a first check.
        Sys = FWStreamer.Load<FWSys>(_pathFileNet);
        if (Sys == null)
        {
            Sys = new FWSys("", "", "0");
            FWStreamer.Save(Sys, pathNet);
        }
        // Running the local check here sets AuthLocal before the first UseChk; RefreshLocal
        // repeats it on demand.
        AuthLocal = AlwaysIn.CheckSavedAuthLocal(SIDs, _pathLocalFolder);
    }
    public bool RefreshLocal()
    {
        AuthLocal = AlwaysIn.CheckSavedAuthLocal(SoftwareIds, pathLocal);
        return AuthLocal;
    }
    /// <summary>
    /// Reports through the callback rather than a return value: "1" means allowed, "未授权" means
    /// neither flag is set, and after a recheck the server's raw reply is passed on. AuthNet is set
    /// only by ChkLog, so a new object with no local licence is refused until ChkLog has run once.
    /// </summary>
    public void UseChk(Action<string> action)// 使用前检查, 检查本地
    {
        if (AuthLocal)
        {
            action?.Invoke("1");
        }
        else if (AuthNet)
        {
            ulong lastT;
            bool suc = ulong.TryParse(Sys.T, out lastT);
            string curStr = GetCurTimeStr();
            ulong curT = Convert.ToUInt64(curStr);
            // A T that fails to parse, or equals 0, starts the clock at the current time and
            // allows use without contacting the server.
            if (!suc || lastT == 0) // 第一次检查, 赋值检查时间
            {
                Sys.T = curStr;
                action?.Invoke("1");
            }
            else
            {
                // Times are compared as 14-digit yyyyMMddHHmmss numbers, not seconds. Within one
                // hour, 12:10:00 to 12:16:00 gives 121600 - 121000 = 600, so no recheck, but
                // 12:59:00 to 13:00:00 gives 130000 - 125900 = 4100, so a recheck follows after
                // one minute. If the clock goes backwards, the unsigned subtraction wraps to a
                // huge value, which also triggers a recheck.
                ulong offset = curT - lastT;
                if (offset > 600)// 超出运行, 重建立连接
                {
                    // Sends the last stored time, not the current one.
                    ChkLog(Sys.T, action);
                }
                else
                {
                    action?.Invoke("1");
                }
            }
        }
        else
        {
            action?.Invoke("未授权");
        }
    }
    /// <summary>
    /// Synchronous POST of the account record, the first software id and the given time as a
    /// URL-encoded form, using the server from FW_AUTH_SERVER when that variable is set. Network or
    /// HTTP errors propagate out of this method, so the callback is not invoked and AuthNet keeps
    /// its previous value.
    /// </summary>
    public void ChkLog(string time, Action<string> action)// 检查网络版验证
    {
        // FW_AUTH_SERVER points the check at another licence server, e.g. "http://127.0.0.1:8765".
        string server = Environment.GetEnvironmentVariable("FW_AUTH_SERVER") ?? "https://auth.example";
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create($"{server}/SVR/initlog.php");
        req.Method = "post";
        req.ContentType = "application/x-www-form-urlencoded";
        // SoftwareIds must hold at least one entry; only element 0 is sent.
        string reqString = $"a={WebUtility.UrlEncode(Sys.A)}&pw={WebUtility.UrlEncode(Sys.P)}&pr={WebUtility.UrlEncode(SoftwareIds[0])}&t={WebUtility.UrlEncode(time)}";
        byte[] reqData = Encoding.UTF8.GetBytes(reqString);
        // ContentLength has to be set before the request stream is opened and written.
        req.ContentLength = reqData.Length;
        req.GetRequestStream().Write(reqData, 0, reqData.Length);
        using (var response = (HttpWebResponse)req.GetResponse())
        {
            using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                string s = sr.ReadToEnd();
                // Only a reply of exactly "1" counts as licensed; any other text, including "1"
                // with trailing whitespace, clears AuthNet.
                AuthNet = s.Equals("1");
                // T is restamped only on success, so after a failure the old T stays and the next
                // UseChk asks the server again.
                Sys.T = AuthNet ? GetCurTimeStr() : Sys.T;
                action?.Invoke(s);
            }
        }
    }
    /// <summary>
    /// Builds local time as year plus zero-padded two-digit month, day, hour, minute and second, so
    /// 9:05:03 contributes "090503" and a four-digit year gives 14 digits that UseChk parses as a
    /// ulong.
    /// </summary>
    public string GetCurTimeStr()
    {
        DateTime date = DateTime.Now;
        string month = date.Month >= 10 ? date.Month.ToString() : ("0" + date.Month.ToString());
        string day = date.Day >= 10 ? date.Day.ToString() : ("0" + date.Day.ToString());
        string hour = date.Hour >= 10 ? date.Hour.ToString() : ("0" + date.Hour.ToString());
        string minute = date.Minute >= 10 ? date.Minute.ToString() : ("0" + date.Minute.ToString());
        string second = date.Second >= 10 ? date.Second.ToString() : ("0" + date.Second.ToString());
        return date.Year.ToString() + month + day + hour + minute + second;
    }

    /// <summary>
    /// Persists the record, including any T updated by UseChk or ChkLog, to the file given at
    /// construction.
    /// </summary>
    public void SaveSys()
    {

        FWStreamer.Save(Sys, pathNet);
    }
}
/// <summary>
/// Serializable record that FWStreamer saves and loads; A and P go out as the "a" and "pw" form
/// fields and T holds the timestamp string that UseChk compares.
/// </summary>
[Serializable]
public class FWSys
{
    public string A;
    public string P;
    public string T;
    public FWSys(string a, string p, string t)
    {
        A = a;
        P = p;
        T = t;
    }
}
/// <summary>
/// Splits a path once in the constructor; the properties are settable later but are not recomputed
/// from each other.
/// </summary>
public class FWFile
{
    public string Format { get; set; }
    public string FileName { get; set; }
    public string FolderPath { get; set; }
    public FWFile(string path)
    {
        Format = GetFormat(path);
        FileName = GetFileName(path);
        FolderPath = GetFolderPath(path);
    }
    private string GetFormat(string path)
    {
        // Returns the text after the last dot of the last segment. For example, "C:\a.b\c.srt"
        // gives "srt", and "C:\a.b\c", with no dot after the last separator, gives null.
        if (path.LastIndexOf('.') > path.LastIndexOfAny(new[] { '\\', '/' }))
        {
            // Splitting the whole path on '.' is enough because the guard puts the last dot inside
            // the last segment, so the final piece is the extension.
            string[] strs = path.Split('.');
            return strs[strs.Length - 1];
        }
        return null;
    }
    private string GetFileName(string path)
    {
        // A path with no separator gives null; a path using only '/' is split on it.
        if (path.Contains("\\") || path.Contains("/"))
        {
            // Backslash wins when present, so "a/b\c" gives "c" but "a\b/c" gives "b/c".
            string[] strs = path.Split('\\');
            if (strs.Length == 1)
            {
                strs = path.Split('/');
            }
            return strs[strs.Length - 1];
        }
        return null;
    }
    /// <summary>
    /// Joins every segment except the last, each followed by a backslash even when the input used
    /// '/': "a/b/c.txt" gives "a\b\", a path with no separator gives "", and "a\b\" gives "a\b\"
    /// because its last segment is empty.
    /// </summary>
    private string GetFolderPath(string path)
    {
        char splitChar = '\\';
        string[] fsUrl = path.Split(splitChar);
        if (fsUrl.Length == 1)
        {
            splitChar = '/';
            fsUrl = path.Split(splitChar);
        }
        string toFolderPath = "";
        for (int i = 0; i < fsUrl.Length; i++)
        {
            if (i != fsUrl.Length - 1)
            {
                toFolderPath += fsUrl[i] + "\\";
            }
        }
        return toFolderPath;
    }
}
/// <summary>
/// Serializable holder whose constructor presets UNDLFKLD to a fixed literal and leaves HJKLIJDUIF
/// null.
/// </summary>
[Serializable]
public class FWHolder
{
    public string HJKLIJDUIF;
    public string UNDLFKLD;
    public FWHolder()
    {
        UNDLFKLD = "BFEBFBFF000906EAWDZHH1C9JJ032566472255";
    }
}
/// <summary>
/// Static event hub: each event is paired with a Raise method that invokes its subscribers
/// synchronously on the calling thread, and raising with no subscribers does nothing. Subscribers
/// stay attached until they unsubscribe, because the events are static.
/// </summary>
public static class FWMsg
{
    public static event FWVoidNoArg Mouse0DownEvt;
    public static void RaiseMouse0DownEvt() { Mouse0DownEvt?.Invoke(); }
    public static event FWVoidNoArg Mouse1DownEvt;
    public static void RaiseMouse1DownEvt() { Mouse1DownEvt?.Invoke(); }
    public static event FWVoidNoArg Mouse2DownEvt;
    public static void RaiseMouse2DownEvt() { Mouse2DownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyADownEvt;
    public static void RaiseADownEvt() { KeyADownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyBDownEvt;
    public static void RaiseBDownEvt() { KeyBDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyCDownEvt;
    public static void RaiseCDownEvt() { KeyCDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyDDownEvt;
    public static void RaiseDDownEvt() { KeyDDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyEDownEvt;
    public static void RaiseEDownEvt() { KeyEDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyFDownEvt;
    public static void RaiseFDownEvt() { KeyFDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyGDownEvt;
    public static void RaiseGDownEvt() { KeyGDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyHDownEvt;
    public static void RaiseHDownEvt() { KeyHDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyIDownEvt;
    public static void RaiseIDownEvt() { KeyIDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyJDownEvt;
    public static void RaiseJDownEvt() { KeyJDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyKDownEvt;
    public static void RaiseKDownEvt() { KeyKDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyLDownEvt;
    public static void RaiseLDownEvt() { KeyLDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyMDownEvt;
    public static void RaiseMDownEvt() { KeyMDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyNDownEvt;
    public static void RaiseNDownEvt() { KeyNDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyODownEvt;
    public static void RaiseODownEvt() { KeyODownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyPDownEvt;
    public static void RaisePDownEvt() { KeyPDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyQDownEvt;
    public static void RaiseQDownEvt() { KeyQDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyRDownEvt;
    public static void RaiseRDownEvt() { KeyRDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeySDownEvt;
    public static void RaiseSDownEvt() { KeySDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyTDownEvt;
    public static void RaiseTDownEvt() { KeyTDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyUDownEvt;
    public static void RaiseUDownEvt() { KeyUDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyVDownEvt;
    public static void RaiseVDownEvt() { KeyVDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyWDownEvt;
    public static void RaiseWDownEvt() { KeyWDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyXDownEvt;
    public static void RaiseXDownEvt() { KeyXDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyYDownEvt;
    public static void RaiseYDownEvt() { KeyYDownEvt?.Invoke(); }
    public static event FWVoidNoArg KeyZDownEvt;
    public static void RaiseZDownEvt() { KeyZDownEvt?.Invoke(); }
    /// <summary>
    /// A second family covers the same three mouse buttons and A–Z keys without "Down" in the name;
    /// the key raisers drop the "Key" prefix, so RaiseAEvt raises KeyAEvt.
    /// </summary>
    public static event FWVoidNoArg Mouse0Evt;
    public static void RaiseMouse0Evt() { Mouse0Evt?.Invoke(); }
    public static event FWVoidNoArg Mouse1Evt;
    public static void RaiseMouse1Evt() { Mouse1Evt?.Invoke(); }
    public static event FWVoidNoArg Mouse2Evt;
    public static void RaiseMouse2Evt() { Mouse2Evt?.Invoke(); }
    public static event FWVoidNoArg KeyAEvt;
    public static void RaiseAEvt() { KeyAEvt?.Invoke(); }
    public static event FWVoidNoArg KeyBEvt;
    public static void RaiseBEvt() { KeyBEvt?.Invoke(); }
    public static event FWVoidNoArg KeyCEvt;
    public static void RaiseCEvt() { KeyCEvt?.Invoke(); }
    public static event FWVoidNoArg KeyDEvt;
    public static void RaiseDEvt() { KeyDEvt?.Invoke(); }
    public static event FWVoidNoArg KeyEEvt;
    public static void RaiseEEvt() { KeyEEvt?.Invoke(); }
    public static event FWVoidNoArg KeyFEvt;
    public static void RaiseFEvt() { KeyFEvt?.Invoke(); }
    public static event FWVoidNoArg KeyGEvt;
    public static void RaiseGEvt() { KeyGEvt?.Invoke(); }
    public static event FWVoidNoArg KeyHEvt;
    public static void RaiseHEvt() { KeyHEvt?.Invoke(); }
    public static event FWVoidNoArg KeyIEvt;
    public static void RaiseIEvt() { KeyIEvt?.Invoke(); }
    public static event FWVoidNoArg KeyJEvt;
    public static void RaiseJEvt() { KeyJEvt?.Invoke(); }
    public static event FWVoidNoArg KeyKEvt;
    public static void RaiseKEvt() { KeyKEvt?.Invoke(); }
    public static event FWVoidNoArg KeyLEvt;
    public static void RaiseLEvt() { KeyLEvt?.Invoke(); }
    public static event FWVoidNoArg KeyMEvt;
    public static void RaiseMEvt() { KeyMEvt?.Invoke(); }
    public static event FWVoidNoArg KeyNEvt;
    public static void RaiseNEvt() { KeyNEvt?.Invoke(); }
    public static event FWVoidNoArg KeyOEvt;
    public static void RaiseOEvt() { KeyOEvt?.Invoke(); }
    public static event FWVoidNoArg KeyPEvt;
    public static void RaisePEvt() { KeyPEvt?.Invoke(); }
    public static event FWVoidNoArg KeyQEvt;
    public static void RaiseQEvt() { KeyQEvt?.Invoke(); }
    public static event FWVoidNoArg KeyREvt;
    public static void RaiseREvt() { KeyREvt?.Invoke(); }
    public static event FWVoidNoArg KeySEvt;
    public static void RaiseSEvt() { KeySEvt?.Invoke(); }
    public static event FWVoidNoArg KeyTEvt;
    public static void RaiseTEvt() { KeyTEvt?.Invoke(); }
    public static event FWVoidNoArg KeyUEvt;
    public static void RaiseUEvt() { KeyUEvt?.Invoke(); }
    public static event FWVoidNoArg KeyVEvt;
    public static void RaiseVEvt() { KeyVEvt?.Invoke(); }
    public static event FWVoidNoArg KeyWEvt;
    public static void RaiseWEvt() { KeyWEvt?.Invoke(); }
    public static event FWVoidNoArg KeyXEvt;
    public static void RaiseXEvt() { KeyXEvt?.Invoke(); }
    public static event FWVoidNoArg KeyYEvt;
    public static void RaiseYEvt() { KeyYEvt?.Invoke(); }
    public static event FWVoidNoArg KeyZEvt;
    public static void RaiseZEvt() { KeyZEvt?.Invoke(); }
}
