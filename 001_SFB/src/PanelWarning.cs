/*
 * Runs a modal warning dialog that sets itself up and hides in Start, then waits for MsgCenter's
 * WarnEvt. The event carries a WarningObject, whose message is shown while media is paused. The OK
 * and Cancel buttons, or the Enter and Escape keys, run that object's optional callback and then
 * hide the dialog. Show pushes the panel onto GM.ins.panelStack and Hide pops it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelWarning : MonoBehaviour, IPanel
{
    bool initiated;
    WarningObject myObj;
    Text txtMsg;
    Button btnOK;
    Button btnCcl;
    Animator anim;

	void Start ()
    {
        Initiate();
        BindEvts();
        // The WarnEvt subscription made just before this stays active while the object is hidden,
        // so a warning can still reach this component and show it.
        gameObject.SetActive(false);
    }

    void Initiate()
    {
        myObj = new WarningObject();

        txtMsg = transform.Find("txtMsg").GetComponent<Text>();
        btnOK = transform.Find("btnOK").GetComponent<Button>();
        btnCcl = transform.Find("btnCcl").GetComponent<Button>();

        btnOK.onClick.AddListener(btnOKOnClick);
        btnCcl.onClick.AddListener(btnCclOnClick);

        anim = GetComponent<Animator>();

        initiated = true;
    }

    void BindEvts()
    {
        MsgCenter.WarnEvt += MsgCenter_WarnEvt;
    }

    private void OnDestroy()
    {
        if (!initiated)
            return;

        btnOK.onClick.RemoveAllListeners();
        btnCcl.onClick.RemoveAllListeners();
        MsgCenter.WarnEvt -= MsgCenter_WarnEvt;
    }

    void Update ()
    {
        KeyActs();
	}

    void KeyActs()
    {
        // Keys are checked only while the dialog is visible, because Update doesn't run on an
        // inactive object. Both Enter keys count as OK.
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
            btnOKOnClick();
        if (Input.GetKeyDown(KeyCode.Escape))
            btnCclOnClick();
    }

    void btnOKOnClick()
    {
        if (myObj.okAct != null)
            myObj.okAct();
        Hide();
    }

    void btnCclOnClick()
    {
        if (myObj.cclAct != null)
            myObj.cclAct();
        Hide();
    }

    void MsgCenter_WarnEvt(object o)
    {
        myObj = o as WarningObject;
        txtMsg.text = myObj.message;
        Show();

        MsgCenter.RaiseMediaPlayPauseEvt(MediaPlayPause.pause);
    }

    public void Show()
    {
        GM.ins.panelStack.Push(this);

        // Making it the last sibling draws it above every other child of the same parent.
        transform.SetSiblingIndex(transform.parent.childCount - 1);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        // Hide pops the top entry, which need not be this panel. With an empty stack it only
        // deactivates the object.
        if (GM.ins.panelStack.Count > 0)
            GM.ins.panelStack.Pop();
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // On the first activation OnEnable runs before Start has assigned anim, so no bump plays
        // then.
        if (anim == null)
            return;
        anim.SetTrigger("bump");
    }
}
