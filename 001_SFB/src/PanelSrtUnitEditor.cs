/*
 * Edits one subtitle unit. ShowSrtEditorEvt passes an IDSrtUnit whose content and start and end
 * times fill three input fields, with the times formatted as SRT time codes. OK parses the times
 * back, stores the earlier one as start and the later as end, and reports the unit according to
 * myCallback: fromEdit raises SrtUnitEditbtnOKEvt with the IDSrtUnit, and fromAdd raises
 * BtnAddEditSuccessEvt with the SrtUnit. Unparsable times raise a warning whose callbacks reload
 * the selected unit and reopen the editor. Show and Hide push and pop the shared panel stack.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelSrtUnitEditor : MonoBehaviour, IPanel {
    private bool initiated;

    InputField if_Ctnt;
    InputField if_ST;
    InputField if_ET;

    Button btnCcl;
    Button btnOK;

    Text txtTitle;
    Text txtContent;
    Text txtStartTime;
    Text txtEndTime;
    IDSrtUnit myIdSrtUnit;
    WarningObject warnObj;

    /// <summary>
    /// Chooses which event OK raises. It is public, and every ShowSrtEditorEvt sets it back to
    /// fromEdit.
    /// </summary>
    public UnitEditorCallBack myCallback;


    void Start()
    {
        Initiate();
        BindEvts();
        Hide();
    }

    void Initiate()
    {
        // Returns early when already set up, so repeated calls do not add the button listeners
        // twice.
        if (initiated) { return; }

        if_Ctnt = transform.Find("if_Ctnt").GetComponent<InputField>();
        if_ST = transform.Find("if_ST").GetComponent<InputField>();
        if_ET = transform.Find("if_ET").GetComponent<InputField>();

        txtTitle = transform.Find("imgTitle").Find("Text").GetComponent<Text>();
        txtContent = if_Ctnt.transform.Find("Text").GetComponent<Text>();
        txtStartTime = if_ST.transform.Find("Text").GetComponent<Text>();
        txtEndTime = if_ET.transform.Find("Text").GetComponent<Text>();

        btnCcl = transform.Find("btnCcl").GetComponent<Button>();
        btnOK = transform.Find("btnOK").GetComponent<Button>();

        btnCcl.onClick.AddListener(btnCclOnClick);
        btnOK.onClick.AddListener(btnOKOnClick);

        myIdSrtUnit = new IDSrtUnit();
        warnObj = new WarningObject();

        if_Ctnt.ActivateInputField();

        myCallback = UnitEditorCallBack.fromEdit;
        initiated = true;
    }

    void BindEvts()
    {
        MsgCenter.ShowSrtEditorEvt += MsgCenter_ShowSrtEditorEvt;
        MsgCenter.WindowResizeEvt += MsgCenter_WindowResizeEvt;
    }


    void OnDestroy()
    {
        if (!initiated) { return; }

        btnCcl.onClick.RemoveAllListeners();
        btnOK.onClick.RemoveAllListeners();
        MsgCenter.ShowSrtEditorEvt -= MsgCenter_ShowSrtEditorEvt;
        MsgCenter.WindowResizeEvt -= MsgCenter_WindowResizeEvt;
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
            if (!GM.ins.panelStack.Peek().Equals(this))
            {
                return;
            }

            // Enter is left to the content field while it has focus, and does not confirm the
            // edit.
            if (if_Ctnt.isFocused)
            {
                return;
            }
            btnOKOnClick();
        }
    }

    void MsgCenter_WindowResizeEvt(object o)
    {
        // Font size is one twentieth of the screen width, for example 1920 / 20 = 96.
        int size = Screen.width / 20;
        txtContent.fontSize = size;
        txtStartTime.fontSize = size;
        txtEndTime.fontSize = size;
    }

    void MsgCenter_ShowSrtEditorEvt(object o)
    {
        myCallback = UnitEditorCallBack.fromEdit;
        txtTitle.text = "修改字幕";
        myIdSrtUnit = o as IDSrtUnit;
        if_Ctnt.text = myIdSrtUnit.SrtUnit.Content;
        if_ST.text = Util.TimeCodeSrtFromFloat(myIdSrtUnit.SrtUnit.StartTime);
        if_ET.text = Util.TimeCodeSrtFromFloat(myIdSrtUnit.SrtUnit.EndTime);
        Show();
    }

    void btnOKOnClick()
    {
        SrtUnit su = myIdSrtUnit.SrtUnit;
        su.Content = if_Ctnt.text;
        float st = Util.FloatFromTimeCodeSrt(if_ST.text);
        float et = Util.FloatFromTimeCodeSrt(if_ET.text);
        // A result of -1 is treated as a failed parse, and the times are changed only when both
        // parse.
        if (st != -1f && et != -1f)
        {
            // Reversed inputs are reordered. For example, st 5 and et 2 are stored as start 2 and
            // end 5.
            float minSt = Math.Min(st, et);
            float maxEt = Math.Max(st, et);

            su.StartTime = minSt;
            su.EndTime = maxEt;
        }
        else
        {
            // WarnCallBack is passed for both warning callbacks, so either answer reopens the
            // editor.
            warnObj.Change("起始时间或结束时间输入错误", WarnCallBack, WarnCallBack);
            MsgCenter.RaiseWarnEvt(warnObj);
        }

        switch (myCallback)
        {
            case UnitEditorCallBack.fromEdit:
                // The edited unit is stored back on the IDSrtUnit before it is sent with its id.
                myIdSrtUnit.SrtUnit = su;
                MsgCenter.RaiseSrtUnitEditbtnOKEvt(myIdSrtUnit);
                break;
            case UnitEditorCallBack.fromAdd:
                MsgCenter.RaiseBtnAddEditSuccessEvt(su);
                break;
        }
        Hide();
    }

    void btnCclOnClick()
    {
        Hide();
    }

    public void Show()
    {
        GM.ins.panelStack.Push(this);
        transform.SetSiblingIndex(transform.parent.childCount - 1);
        gameObject.SetActive(true);
        MsgCenter.RaiseMediaPlayPauseEvt(MediaPlayPause.pause);
    }

    public void Hide()
    {
        if (GM.ins.panelStack.Count > 0)
        {
            GM.ins.panelStack.Pop();
        }
        gameObject.SetActive(false);
    }

    void WarnCallBack()
    {
        // Reloads the unit at GM.selectedUnitIndex from GM.SrtUnits. The raised ShowSrtEditorEvt
        // then resets myCallback to fromEdit and refills the fields.
        myIdSrtUnit.Change(GM.selectedUnitIndex, GM.SrtUnits[GM.selectedUnitIndex]);
        MsgCenter.RaiseShowSrtEditorEvt(myIdSrtUnit);
    }
}
