/*
 * Keeps one object alive across scene loads and exposes shared static state through it: Awake
 * builds the auth object, and Start creates the warning object and the post-render action list
 * once. Start also routes each MsgCenter log message into txtLog. On quit the auth object is asked
 * to save. A static helper checks key files saved per software ID.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class AlwaysIn : MonoBehaviour {
    /// <summary>
    /// Set by the first instance to run Awake; later copies destroy their own game object.
    /// </summary>
    public static AlwaysIn ins;
    [HideInInspector]
    public static bool isGuid = false;
    public static FWSys mysys;
    public Text txtLog;

    private AlwaysIn() { }
    public static string Clipboard// 剪贴板内容
            {
        get { return GUIUtility.systemCopyBuffer; }
        set { GUIUtility.systemCopyBuffer = value; }
    }

    public static AuthObj authObj;

    public static WarningObject warnObj;
    private bool initiated;

    /// <summary>
    /// Created in Initiate, so it is null until Start has run.
    /// </summary>
    public List<System.Action> PostRenderActs;

    // Use this for initialization
    void Awake () {
        //确保本物体（游戏管理者）是不可以被摧毁的
        DontDestroyOnLoad(gameObject);
        //确保该物体是单一的
        if (ins != null && ins != this) {
            Destroy(gameObject);
        } else {
            ins = this;
        }
        Application.targetFrameRate = 30;

        //初始化各种数据
        {
            authObj = new AuthObj(Strings.SoftwareIDs, Strings.pathVelviVik, Strings.sysPath);
        }

    }

    void Start () {
        Initiate();
        BindEvts();
    }

    private void Initiate()
    {
        // Guards against a second call rebuilding the list and warning object and dropping what
        // they already hold.
        if(initiated ==true) { return; }
        PostRenderActs = new List<System.Action>();
        warnObj = new WarningObject();

        initiated = true;
    }

    private void BindEvts() {
        MsgCenter.LogEvt += MsgCenter_LogEvt;
    }

    /// <summary>
    /// Replaces the text rather than appending, so only the latest log message stays visible.
    /// </summary>
    private void MsgCenter_LogEvt(object o) {
        txtLog.text = o.ToString();
    }   
   
    void Update () {

    }

    private void OnApplicationQuit() {
        authObj.SaveSys();
    }

    //检查所有标识符
    public static bool CheckSavedAuthLocal(string[] SoftwareIDs, string localPath)
    {
        bool boo = false;
        for (int i = 0; i < SoftwareIDs.Length; i++)
        {
            string sid = SoftwareIDs[i];
            // Key files are named after the software ID, e.g. localPath "C:/a" and ID "x" give
            // "C:/a/x.txt".
            string path = localPath + "/" + sid + ".txt";
            if (File.Exists(path))
            {
                string str = FWStreamer.ReadFileFromPath(path, System.Text.Encoding.UTF8);
                bool success;
                string id = FWAuth.GetId(string.Empty, out success);
                TokenType token = FWAuth.GetTokenType(sid);
                // The key is checked against the machine ID joined with the software ID. One
                // passing file is enough, but the loop still checks every ID.
                if (FWAuth.CheckKey(str, id + sid, token))
                {
                    boo = true;
                }
            }
        }
       
        return boo;
    }
}
