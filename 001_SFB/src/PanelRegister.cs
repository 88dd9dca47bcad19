/*
 * Runs a registration panel that shows the machine ID, copies it to the system clipboard on
 * request, and checks a typed key through Util.CheckAuthed. Start looks up the child widgets,
 * subscribes to MsgCenter events and then hides the panel. Show and Hide push and pop the shared
 * GM.ins.panelStack, and KeyAct peeks at that stack so Enter confirms only while this panel is on
 * top. An accepted key is written to a file named after the returned hash, and
 * AlwaysIn.authObj.AuthLocal is set.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class PanelRegister : MonoBehaviour, IPanel {
    /// <summary>
    /// Set at the end of Initiate. OnDestroy checks it before unbinding, and OnEnable checks it to
    /// avoid a second lookup.
    /// </summary>
    private bool initiated;

    Text txtKeyWord;
    Text txtID;
    Button btnID;
    Button btnOK;
    Button btnCcl;
    Button btnLogin;
    InputField if_Key;

    /// <summary>
    /// Reads and writes the operating system copy buffer through GUIUtility.systemCopyBuffer.
    /// </summary>
    public static string Clipboard
    {
        get => GUIUtility.systemCopyBuffer;
        set => GUIUtility.systemCopyBuffer = value;
    }

    void Start()
    {
        Initiate();
        BindEvts();
        // Hiding comes last, after the references and handlers exist, so events raised later can
        // still show the panel.
        gameObject.SetActive(false);
    }

    void Initiate()
    {
        btnID = transform.Find("btnID").GetComponent<Button>();
        btnOK = transform.Find("btnOK").GetComponent<Button>();
        btnCcl = transform.Find("btnCcl").GetComponent<Button>();
        btnLogin = transform.FindByName<Button>("btnLogin");
        txtKeyWord = transform.Find("txtKeyWord").GetComponent<Text>();
        txtKeyWord.text = GM.taobaoKeyWord;
        txtID = btnID.transform.Find("txtID").GetComponent<Text>();
        bool idState = false;
        txtID.text = FWAuth.GetId(GM.SoftwareID, out idState);
        if_Key = transform.Find("if_Key").GetComponent<InputField>();

        initiated = true;
    }

    void BindEvts()
    {
        MsgCenter.ImgLogoPointerEnterEvt += MsgCenter_ImgLogoPointerEnterEvt;
        MsgCenter.ImgLogoPointerExitEvt += MsgCenter_ImgLogoPointerExitEvt;
        MsgCenter.ImgLogoPointerDownEvt += MsgCenter_ImgLogoPointerDownEvt;
        MsgCenter.PanelRegisterShowEvt += MsgCenter_PanelRegisterShowEvt;
        MsgCenter.GUIDChangeEvt += MsgCenter_GUIDChangeEvt;

        btnID.onClick.AddListener(btnIDOnClick);
        btnOK.onClick.AddListener(btnOKOnClick);
        btnCcl.onClick.AddListener(btnCclOnClick);
        btnLogin.onClick.AddListener(btnLoginOnClick);
    }


    void OnDestroy()
    {
        // If Initiate never ran, the widget fields are null, so there is nothing to remove.
        if (!initiated) { return; }

        btnID.onClick.RemoveAllListeners();
        btnOK.onClick.RemoveAllListeners();
        btnCcl.onClick.RemoveAllListeners();
        btnLogin.onClick.RemoveListener(btnLoginOnClick);
        MsgCenter.ImgLogoPointerEnterEvt -= MsgCenter_ImgLogoPointerEnterEvt;
        MsgCenter.ImgLogoPointerExitEvt -= MsgCenter_ImgLogoPointerExitEvt;
        MsgCenter.ImgLogoPointerDownEvt -= MsgCenter_ImgLogoPointerDownEvt;
        MsgCenter.PanelRegisterShowEvt -= MsgCenter_PanelRegisterShowEvt;
        MsgCenter.GUIDChangeEvt -= MsgCenter_GUIDChangeEvt;
    }

    void Update()
    {
        KeyAct();
    }

    void KeyAct()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            Hide();
        }
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            // Enter is ignored unless this panel is on top of the panel stack, so a panel opened
            // above it keeps the key.
            if (!GM.ins.panelStack.Peek().Equals(this))
            {
                return;
            }
            btnOKOnClick();
        }
    }

    void btnLoginOnClick()
    {
        MsgCenter.RaiseShowBBSLoginEvt();
    }

    void MsgCenter_GUIDChangeEvt(object o)
    {
        // The event argument's string form replaces the displayed machine ID, so later copies use
        // the new value.
        txtID.text = o.ToString();
    }

    void MsgCenter_PanelRegisterShowEvt(object o)
    {
        // The argument is cast to bool: true shows the panel and false hides it.
        if ((bool)o)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    void btnIDOnClick()
    {
        Clipboard = txtID.text;
        AlwaysIn.warnObj.Change("已成功复制机器ID！", null, null);
        MsgCenter.RaiseWarnEvt(AlwaysIn.warnObj);
    }

    void btnOKOnClick()
    {
        // The typed key is passed through OnlyDigitAndLetter before the check. CheckAuthed also
        // returns idHash, which names the saved file.
        string key = if_Key.text.OnlyDigitAndLetter();
        string idHash = "";
        if (Util.CheckAuthed(key, out idHash))
        {
            // Directory.GetParent(Application.dataPath) is the folder that holds the data folder,
            // and the key file goes in a subfolder there.
            string parentPath = Directory.GetParent(Application.dataPath) + "/VelviVik";
            FWStreamer.WriteFileToPath(parentPath, key, "/" + idHash + ".txt");
            gameObject.SetActive(false);
            AlwaysIn.authObj.AuthLocal = true;
            AlwaysIn.warnObj.Change("授权成功，感谢使用！", null, null);
            MsgCenter.RaiseWarnEvt(AlwaysIn.warnObj);
        }
        else
        {
            AlwaysIn.warnObj.Change("授权码错误，请尝试管理员权限！", null, null);
            MsgCenter.RaiseWarnEvt(AlwaysIn.warnObj);
        }
    }

    void btnCclOnClick()
    {
        Hide();
    }

    void MsgCenter_ImgLogoPointerDownEvt(object o)
    {
        // The logo events reach this handler whether or not the panel is shown, so it acts only
        // while the panel is active in the hierarchy.
        if (!gameObject.activeInHierarchy) { return; }
        System.Diagnostics.Process.Start("https://shop.example");
    }

    void MsgCenter_ImgLogoPointerEnterEvt(object o)
    {
    }

    void MsgCenter_ImgLogoPointerExitEvt(object o)
    {
    }

    public void Show()
    {
        // Focuses the key field so typing goes straight into it.
        if_Key.ActivateInputField();

        GM.ins.panelStack.Push(this);
        // Making the panel the last sibling draws it above the other panels under the same parent.
        transform.SetSiblingIndex(transform.parent.childCount - 1);
        gameObject.SetActive(true);
        MsgCenter.RaiseMediaPlayPauseEvt(MediaPlayPause.pause);
    }

    public void Hide()
    {
        // Pops whatever entry is on top, without checking which panel it is.
        if (GM.ins.panelStack.Count > 0)
        {
            GM.ins.panelStack.Pop();
        }

        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // OnEnable can run before Start, so the widget references are looked up here when they are
        // not yet set.
        if (!initiated)
        {
            Initiate();
        }
    }
}
