/*
 * A reusable text-prompt panel. A raiser of AskForInputEvt supplies an AskForInputObj. The handler
 * stores that object, fills the title and message, and shows the panel on top of the panel stack
 * while pausing media. OK or Enter passes the input field's text to ActOK, and Cancel or Escape
 * passes it to ActCcl. Hide pops the stack, calls Reset on the stored object and deactivates the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelInput : MonoBehaviour, IPanel {
    bool initiated;
    AskForInputObj myObj;
    Text txtTitle, txtMsg;
    Button btnOK, btnCcl;
    InputField IF;

    void Start () {
        Initiate();
        BindEvts();
        gameObject.SetActive(false);
    }

    void Initiate() {
        // The placeholder object means the buttons and Hide have something to act on before any
        // request arrives.
        myObj = new AskForInputObj();
        txtTitle = transform.Find("imgTitle").Find("Text").GetComponent<Text>();
        txtMsg = transform.Find("txtMsg").GetComponent<Text>();
        btnOK = transform.Find("btnOK").GetComponent<Button>();
        btnCcl = transform.Find("btnCcl").GetComponent<Button>();
        IF = transform.Find("IF").GetComponent<InputField>();
        btnOK.onClick.AddListener(btnOKOnClick);
        btnCcl.onClick.AddListener(btnCclOnClick);

        initiated = true;
    }

    void BindEvts () {
        MsgCenter.AskForInputEvt += MsgCenter_AskForInputEvt;
    }

    void OnDestroy() {
        // The static MsgCenter events outlive this object, so its handlers are removed from them.
        if (!initiated) return;
        btnOK.onClick.RemoveAllListeners();
        btnCcl.onClick.RemoveAllListeners();
        MsgCenter.AskForInputEvt -= MsgCenter_AskForInputEvt;
    }

    void Update () {
        // Update runs only while the panel is active, so these keys act only while the prompt is
        // shown.
        KeyActs();
    }

    void KeyActs () {
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return)) {
            btnOKOnClick();
        }
        if (Input.GetKeyDown(KeyCode.Escape)) {
            btnCclOnClick();
        }
    }

    void btnOKOnClick() {
        // A null callback is skipped, but the panel still hides.
        if (myObj.ActOK != null) myObj.ActOK(IF.text);
        Hide();
    }

    void btnCclOnClick() {
        if (myObj.ActCcl != null) myObj.ActCcl(IF.text);
        Hide();
    }

    void MsgCenter_AskForInputEvt(object o) {
        AskForInputObj obj = o as AskForInputObj;
        // The caller's object is kept by reference, so the Reset call in Hide acts on the caller's
        // instance.
        myObj = obj;
        txtTitle.text = obj.Title;
        txtMsg.text = obj.Msg;
        Show();
    }

    public void Show () {
        GM.ins.panelStack.Push(this);
        transform.SetSiblingIndex(transform.parent.childCount - 1);
        gameObject.SetActive(true);
        MsgCenter.RaiseMediaPlayPauseEvt(MediaPlayPause.pause);
    }

    public void Hide() {
        if (GM.ins.panelStack.Count > 0) GM.ins.panelStack.Pop();
        // Reset runs on whichever object the last request supplied.
        myObj.Reset();
        gameObject.SetActive(false);
    }
}
