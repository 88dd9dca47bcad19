/*
 * A static event hub that lets UI panels and players talk without holding references to each
 * other. Each Raise method returns at once when its event has no subscribers; otherwise it calls
 * every handler in subscription order with its argument. For most events that argument is boxed to
 * object, so each handler must cast it back to the type its raiser passes. Because the events are
 * static, subscriptions outlive the objects that add them. Subscribers here therefore add handlers
 * in Start and remove them in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MsgCenter {
    /// <summary>
    /// A single object parameter gives every event one shared signature. Value types such as float,
    /// int, bool and Vector2 arrive boxed. For example, RaiseMediaTimeChangeEvt(0.25f) reaches a
    /// handler as an object that must be unboxed as float.
    /// </summary>
    public delegate void VoidDelegate (object o);

    /// <summary>
    /// PanelLogin listens here and becomes active when this is raised.
    /// </summary>
    public static void RaiseShowBBSLoginEvt () { if (ShowBBSLoginEvt == null) return; ShowBBSLoginEvt (); }
    
    public static event FWVoidNoArg ShowBBSLoginEvt;

    /// <summary>
    /// The raiser passes a MediaInfo, which handlers must cast back from object.
    /// </summary>
    public static void RaiseMediaGotEvt (MediaInfo info) { if (MediaGotEvt == null) return; MediaGotEvt (info); }
    public static event VoidDelegate MediaGotEvt;

    public static void RaiseMediaGotGMCEvt (MediaInfo info) { if (MediaGotGMCEvt == null) return; MediaGotGMCEvt (info); }
    public static event VoidDelegate MediaGotGMCEvt;

    /// <summary>
    /// A subscriber receives the ratio as a boxed float, not as a typed parameter.
    /// </summary>
    public static void RaiseMediaTimeChangeEvt(float ratio) { 
        if (MediaTimeChangeEvt == null) return;
        MediaTimeChangeEvt (ratio); 
    }
    public static event VoidDelegate MediaTimeChangeEvt;

    public static void RaiseMediaUpdateTimeEvt(float curTime) { 
        if (MediaUpdateTimeEvt == null) return;
        MediaUpdateTimeEvt(curTime); 
    }
    public static event VoidDelegate MediaUpdateTimeEvt;

    /// <summary>
    /// Both progress events pass the new rate as a boxed float.
    /// </summary>
    public static void RaiseProgressChangeToStopEvt (float newRate) { if (ProgressChangeToStopEvt == null) return; ProgressChangeToStopEvt (newRate); }
    public static event VoidDelegate ProgressChangeToStopEvt;

    public static void RaiseProgressChangeToPlayEvt (float newRate) { if (ProgressChangeToPlayEvt == null) return; ProgressChangeToPlayEvt (newRate); }
    public static event VoidDelegate ProgressChangeToPlayEvt;

    /// <summary>
    /// PanelAbout and PanelInput raise this with MediaPlayPause.pause whenever they are shown, so
    /// media stops behind an open panel.
    /// </summary>
    public static void RaiseMediaPlayPauseEvt(MediaPlayPause state) {
        if (MediaPlayPauseEvt == null) return;
        MediaPlayPauseEvt(state);
    }
    public static event VoidDelegate MediaPlayPauseEvt;

    public static void RaiseMediaReachEndEvt(object o) { if (MediaReachEndEvt == null) return; MediaReachEndEvt(o); }
    public static event VoidDelegate MediaReachEndEvt;

    /// <summary>
    /// LoadSRTEvt carries a LoadSrtObj, while the event below carries a List of SrtUnit. Handlers
    /// must cast to the matching type.
    /// </summary>
    public static void RaiseLoadSRTEvt(LoadSrtObj loadSrtObj) { if (LoadSRTEvt == null) return; LoadSRTEvt(loadSrtObj); }
    public static event VoidDelegate LoadSRTEvt;
    public static void RaiseLoadSRTGMCEvt(List<SrtUnit> srtUnits) { if (LoadSRTGMCEvt == null) return; LoadSRTGMCEvt(srtUnits); }
    public static event VoidDelegate LoadSRTGMCEvt;

    /// <summary>
    /// The index arrives as a boxed int.
    /// </summary>
    public static void RaiseSelectEvt(int index) { if (SelectEvt == null) return; SelectEvt(index); }
    public static event VoidDelegate SelectEvt;

    /// <summary>
    /// QuadBG rescales its quad on this event, and the argument it receives is ignored.
    /// </summary>
    public static void RaiseWindowResizeEvt(object o) { if (WindowResizeEvt == null) return; WindowResizeEvt(o); }
    public static event VoidDelegate WindowResizeEvt;

    public static void RaiseGMLogEvt(string s) { 
        if (GMLogEvt == null) return; 
        GMLogEvt (s); 
    }
    public static event VoidDelegate GMLogEvt;

    public static void RaiseBtnFDownEvt(object o) { if (BtnFDownEvt == null) return; BtnFDownEvt(o); }
    public static event VoidDelegate BtnFDownEvt;

    public static void RaiseBtnFUpEvt (object o) { if (BtnFUpEvt == null) return; BtnFUpEvt (o); }
    public static event VoidDelegate BtnFUpEvt;

    /// <summary>
    /// Several button events below carry an IDSrtUnit. Handlers cast the object back to that type.
    /// </summary>
    public static void RaiseBtnFDownGMCEvt(IDSrtUnit idSrtUnit) { 
        if (BtnFDownGMCEvt == null) return; 
        BtnFDownGMCEvt(idSrtUnit); 
    }
    public static event VoidDelegate BtnFDownGMCEvt;

    public static void RaiseBtnFDownGMCUpdateEvt(IDSrtUnit idSrtUnit){
        if (BtnFDownGMCUpdateEvt == null) return;
        BtnFDownGMCUpdateEvt(idSrtUnit);
    }
    public static event VoidDelegate BtnFDownGMCUpdateEvt;

    public static void RaiseBtnFUpGMCEvt(IDSrtUnit idSrtUnit) { if (BtnFUpGMCEvt == null) return; BtnFUpGMCEvt(idSrtUnit); }
    public static event VoidDelegate BtnFUpGMCEvt;

    public static void RaiseShowSrtEditorEvt(IDSrtUnit idSrtUnit) { if (ShowSrtEditorEvt == null) return; ShowSrtEditorEvt(idSrtUnit); }
    public static event VoidDelegate ShowSrtEditorEvt;

    public static void RaiseSrtUnitEditbtnOKEvt(IDSrtUnit idSrtUnit) { if (SrtUnitEditbtnOKEvt == null) return; SrtUnitEditbtnOKEvt(idSrtUnit); }
    public static event VoidDelegate SrtUnitEditbtnOKEvt;

    public static void RaiseBtnSaveEvt(object o) { if (BtnSaveEvt == null) return; BtnSaveEvt(o); }
    public static event VoidDelegate BtnSaveEvt;

    public static void RaiseBtnAddEditSuccessEvt(SrtUnit srtUnit) { if (BtnAddEditSuccessEvt == null) return; BtnAddEditSuccessEvt(srtUnit); }
    public static event VoidDelegate BtnAddEditSuccessEvt;

    public static void RaiseBtnAddGMSuccessEvt(List<SrtUnit> srtUnits) { if (BtnAddGMSuccessEvt == null) return; BtnAddGMSuccessEvt(srtUnits); }
    public static event VoidDelegate BtnAddGMSuccessEvt;

    public static void RaiseClickSegEvt(int index) { if (ClickSegEvt == null) return; ClickSegEvt(index); }
    public static event VoidDelegate ClickSegEvt;
    
    public static void RaiseMediaStartPlayEvt(object o) { if (MediaStartPlayEvt == null) return; MediaStartPlayEvt(o); }
    public static event VoidDelegate MediaStartPlayEvt;

    public static void RaiseImgLogoPointerEnterEvt(object o) { if (ImgLogoPointerEnterEvt == null) return; ImgLogoPointerEnterEvt(o); }
    public static event VoidDelegate ImgLogoPointerEnterEvt;
    public static void RaiseImgLogoPointerExitEvt(object o) { if (ImgLogoPointerExitEvt == null) return; ImgLogoPointerExitEvt(o); }
    public static event VoidDelegate ImgLogoPointerExitEvt;
    public static void RaiseImgLogoPointerDownEvt(object o) { if (ImgLogoPointerDownEvt == null) return; ImgLogoPointerDownEvt(o); }
    public static event VoidDelegate ImgLogoPointerDownEvt;

    /// <summary>
    /// PanelLogin calls Change on the shared AlwaysIn.warnObj and then passes that same instance
    /// here.
    /// </summary>
    public static void RaiseWarnEvt(WarningObject warnObj) { if (WarnEvt == null) return; WarnEvt(warnObj); }
    public static event VoidDelegate WarnEvt;

    /// <summary>
    /// PanelAbout raises this with true from its auth button, and PanelLogin raises it with false
    /// after a successful login. PanelAbout hides itself on either value, without reading doShow.
    /// </summary>
    public static void RaisePanelRegisterShowEvt(bool doShow) { if (PanelRegisterShowEvt == null) return; PanelRegisterShowEvt(doShow); }
    public static event VoidDelegate PanelRegisterShowEvt;

    public static void RaiseRestartEvt(object o) { if (RestartEvt == null) return; RestartEvt(o); }
    public static event VoidDelegate RestartEvt;

    public static void RaiseBtnClearGMCEvt(object o) { if (BtnClearGMCEvt == null) return; BtnClearGMCEvt(o); }
    public static event VoidDelegate BtnClearGMCEvt;

    public static void RaiseBtnOffsetEvt(float offsetAmt) { if (BtnOffsetEvt == null) return; BtnOffsetEvt(offsetAmt); }
    public static event VoidDelegate BtnOffsetEvt;

    /// <summary>
    /// This tests for a non-null event instead of returning early, which behaves the same. Its
    /// delegate type is FWVoidObject rather than VoidDelegate.
    /// </summary>
    public static void RaiseLogEvt(string s) {
        if (LogEvt != null) LogEvt(s);
    }
    public static event FWVoidObject LogEvt;

    public static void RaisePanelAboutShowEvt (object o) { if (PanelAboutShowEvt == null) return; PanelAboutShowEvt (o); }
    public static event VoidDelegate PanelAboutShowEvt;

    public static void RaiseRecordStartEvt(object o) { if (RecordStartEvt == null) return; RecordStartEvt(o); }
    public static event VoidDelegate RecordStartEvt;

    public static void RaiseRecordFinishEvt(object o) { if (RecordFinishEvt == null) return; RecordFinishEvt(o); }
    public static event VoidDelegate RecordFinishEvt;

    public static void RaiseGMRecordStateChangeEvt(RecordState recordState) { if (GMRecordStateChangeEvt == null) return; GMRecordStateChangeEvt(recordState); }
    public static event VoidDelegate GMRecordStateChangeEvt;

    public static void RaiseBtnRedoEvt(object o) { if (BtnRedoEvt == null) return; BtnRedoEvt(o); }
    public static event VoidDelegate BtnRedoEvt;

    public static void RaiseBtnRedoGMCEvt(object o) { if (BtnRedoGMCEvt == null) return; BtnRedoGMCEvt(o); }
    public static event VoidDelegate BtnRedoGMCEvt;

    /// <summary>
    /// PanelInput is a subscriber. It reads Title, Msg, ActOK and ActCcl from the argument, so the
    /// raiser must pass an AskForInputObj.
    /// </summary>
    public static void RaiseAskForInputEvt(object o) { if (AskForInputEvt == null) return; AskForInputEvt(o); }
    public static event VoidDelegate AskForInputEvt;

    public static void RaiseAskForSelectEvt(AskForSelectObj o) { if (AskForSelectEvt == null) return; AskForSelectEvt(o); }
    public static event VoidDelegate AskForSelectEvt;

    /// <summary>
    /// The size arrives as a boxed Vector2.
    /// </summary>
    public static void RaiseScrollSizeChangeEvt(Vector2 size) { if (ScrollSizeChangeEvt == null) return; ScrollSizeChangeEvt(size); }
    public static event VoidDelegate ScrollSizeChangeEvt;

    public static void RaiseRequestLoadSrtEvt(object o) { if (RequestLoadSrtEvt == null) return; RequestLoadSrtEvt(o); }
    public static event VoidDelegate RequestLoadSrtEvt;

    /// <summary>
    /// The new GUID arrives as a string inside the object parameter.
    /// </summary>
    public static void RaiseGUIDChangeEvt(string newGuid) { if (GUIDChangeEvt == null) return; GUIDChangeEvt(newGuid); }
    public static event VoidDelegate GUIDChangeEvt;
}
