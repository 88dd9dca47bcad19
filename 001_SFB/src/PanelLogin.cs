/*
 * A login form for authorization. ShowBBSLoginEvt activates it, and Start leaves it inactive until
 * then. Login copies the two input fields into AlwaysIn.authObj.Sys and calls ChkLog with the
 * current time string and a callback. A reply of "1" hides the form, shows a success warning,
 * saves the system data and raises PanelRegisterShowEvt(false). Any other reply is read as an
 * index into authObj.MSG, and that message is shown as a warning. Unlike the other panels, this
 * one does not use GM.ins.panelStack.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelLogin : MonoBehaviour{
    bool initiated;
    InputField IF_UID, IF_PWD;
    Button btnVipTitle, btnBBSLog, btnBBSReg, btnBBSCcl;

    void Start () {
        Initiate();
        BindEvts();
        gameObject.SetActive(false);
    }

    void Initiate() {
        // A second call returns early, so the fields are looked up only once.
        if (initiated) {
            return;
        }
        IF_UID = transform.FindByName<InputField>("IF_UID");
        IF_PWD = transform.FindByName<InputField>("IF_PWD");
        btnVipTitle = transform.FindByName<Button>("btnVipTitle");
        btnBBSLog = transform.FindByName<Button>("btnBBSLog");
        btnBBSReg = transform.FindByName<Button>("btnBBSReg");
        btnBBSCcl = transform.FindByName<Button>("btnBBSCcl");
        initiated = true;
    }

    void BindEvts () {
        MsgCenter.ShowBBSLoginEvt += MsgCenter_ShowBBSLoginEvt;

        btnVipTitle.onClick.AddListener(btnVipTitleOnClick);
        btnBBSLog.onClick.AddListener(btnBBSLogOnClick);
        btnBBSReg.onClick.AddListener(btnBBSRegOnClick);
        btnBBSCcl.onClick.AddListener(btnBBSCclOnClick);
    }

    void OnDestroy() {
        MsgCenter.ShowBBSLoginEvt -= MsgCenter_ShowBBSLoginEvt;
        btnVipTitle.onClick.RemoveListener(btnVipTitleOnClick);
        btnBBSLog.onClick.RemoveListener(btnBBSLogOnClick);
        btnBBSReg.onClick.RemoveListener(btnBBSRegOnClick);
        btnBBSCcl.onClick.RemoveListener(btnBBSCclOnClick);
    }

    void Update () {
    }

    /// <summary>
    /// Cancel only deactivates the form, and no event is raised.
    /// </summary>
    void btnBBSCclOnClick(){
        gameObject.SetActive(false);
    }

    void btnBBSLogOnClick() {
        AlwaysIn.authObj.Sys.A = IF_UID.text;
        AlwaysIn.authObj.Sys.P = IF_PWD.text;
        
        // The callback runs whenever ChkLog invokes it and uses this form's fields and state at
        // that time.
        AlwaysIn.authObj.ChkLog(AlwaysIn.authObj.GetCurTimeStr(), (str) => {
            if (str == "1") {
                gameObject.SetActive(false);
                AlwaysIn.warnObj.Change("授权成功！");
                MsgCenter.RaiseWarnEvt(AlwaysIn.warnObj);
                AlwaysIn.authObj.SaveSys();
                MsgCenter.RaisePanelRegisterShowEvt(false);
            } else {
                // Any reply other than "1" must be a numeric string that is a valid index into
                // MSG.
                int index = Convert.ToInt32(str);
                AlwaysIn.warnObj.Change(AlwaysIn.authObj.MSG[index]);
                MsgCenter.RaiseWarnEvt(AlwaysIn.warnObj);
            }
        });
    }

    void btnBBSRegOnClick() {
        Util.TryVisitWeb("http://www.velvivik.example/", "www.velvivik.example");
    }

    void btnVipTitleOnClick() {
        Util.TryVisitWeb("http://www.velvivik.example/thread-40-1-1.html", "www.velvivik.example");
    }

    void MsgCenter_ShowBBSLoginEvt() {
        gameObject.SetActive(true);
        transform.SetSiblingIndex(transform.parent.childCount);
    }
}
