/*
 * Drives the main subtitle-timing screen. Start looks up child controls by path, hooks button
 * clicks, subscribes to MsgCenter events and, after 0.2 s, loads built-in help lines as pasted
 * text. Each frame it reads the F and Space keys, keeps the F button's wiggle animation going and
 * shows the subtitle matching the player's time. Clicks mostly raise MsgCenter events or open
 * prompts whose callbacks finish the work, while event handlers refresh labels, icons and the
 * record/preview badge. Shared state lives in static GM members such as SrtUnits,
 * selectedUnitIndex, recordState and silentPlayer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIs : MonoBehaviour
{
    #region FIELDS

    private Button btnSave;
    private Button btnPlay;
    private Button btnRedo;
    private Button btnOffset;
    private Button btnEdit;

    private Button btnOpenSRT;
    private Button btnTitle;
    private UI_BtnF btnF;

    private Animator animF;
    private Animator animAuto;
    private Animator animImageBottom;

    private InputField GMLog;

    /// <summary>
    /// Set only after Initiate has found every control and added its listeners. OnDestroy reads it
    /// so it does not touch null fields when setup threw part way.
    /// </summary>
    private Boolean initiated;

    /// <summary>
    /// isWiggle is the value written to the F animator's wiggle flag. canWiggle gates AnimFWiggle,
    /// so the flag is refreshed only between an F press and its release.
    /// </summary>
    private Boolean isWiggle;
    private Boolean canWiggle;

    public Sprite spritePlay;
    public Sprite spritePause;
    private Image imgPlay;

    private Image imgFileIcon;
    private Image imgWaterPrint;

    public Sprite spriteTxt;
    public Sprite spriteSrt;

    private Text txtFile;
    private Text txtCount;
    private Text txtClipLength;
    private Text txtAuto;
    #endregion
    #region 新对象
    /// <summary>
    /// Reused for every edit request; btnEditOnClick refills it with the selected index and unit
    /// before raising it.
    /// </summary>
    private IDSrtUnit idSrtUnit;
    /// <summary>
    /// Reused for the encoding prompt each time a file is opened.
    /// </summary>
    private AskForSelectObj selectObj;
    #endregion

     private UI_Subtitle uI_Subtitle;
     /// <summary>
     /// The player time that UpDateSubtitle compares against; Initiate sets it to 0.
     /// </summary>
     private float oldCurTime;
     /// <summary>
     /// Holds the last subtitle text looked up for the player's time.
     /// </summary>
     private String myStr;
    // Use this for initialization
    void Start() {
        // Controls are looked up before any event is subscribed, so every handler runs with its
        // fields already assigned.
        Initiate();
        BindEvents();

        AndroidProcess();

        StartCoroutine(StartPasteContent());
    }

    #region INITIATE

    /// <summary>
    /// Every lookup uses Transform.Find on fixed child names. A missing or renamed child makes Find
    /// return null and the following GetComponent call throw. That stops Initiate before initiated
    /// is set and before the click listeners are added.
    /// </summary>
    private void Initiate()
    {
        idSrtUnit = new IDSrtUnit();
        selectObj = new AskForSelectObj();

        btnF = transform.Find("btnF").GetComponent<UI_BtnF>();
        // Hands the F button a reference back to this component.
        btnF.myUI = this;
        animF = btnF.GetComponent<Animator>();

        animImageBottom = this.transform.Find("imgBGBtn").GetComponent<Animator>();

        btnSave = transform.Find("grpMiddleBtns").Find("btnSave").GetComponent<Button>();

        btnPlay = transform.Find("grpMiddleBtns").Find("btnPlay").GetComponent<Button>();

        btnRedo = transform.Find("grpMiddleBtns").Find("btnRedo").GetComponent<Button>();

        btnOffset = this.transform.Find("grpMiddleBtns").Find("btnOffset").GetComponent<Button>();

        btnEdit = this.transform.Find("grpMiddleBtns").Find("btnEdit").GetComponent<Button>();

        imgPlay = btnPlay.GetComponent<Image>();

        btnOpenSRT = transform.Find("grpTop").Find("btnOpenSRT").GetComponent<Button>();

        btnTitle = this.transform.Find("grpTop").Find("imgTitle").GetComponent<Button>();
        btnOpenSRT.onClick.AddListener(btnOpenSRTOnClick);
        btnTitle.onClick.AddListener(btnTitleOnClick);

        txtFile = this.transform.Find("grpTop").Find("TextFile").GetComponent<Text>();

        txtCount = transform.Find("grpTop").Find("txtCount").GetComponent<Text>();

        txtClipLength = transform.Find("imgClipLength").Find("txtClipLength").GetComponent<Text>();

        imgWaterPrint = transform.Find("Scroller").Find("imgWaterPrint").GetComponent<Image>();
        imgFileIcon = transform.Find("grpTop").Find("imgFileIcon").GetComponent<Image>();

        // The file-type icon stays hidden until a txt or srt load shows it.
        imgFileIcon.gameObject.SetActive(false);


        GMLog = transform.Find("GMLog").GetComponent<InputField>();

        animAuto = transform.Find("imgAutoState").GetComponent<Animator>();

        txtAuto = this.animAuto.transform.Find("Text").GetComponent<Text>();

        this.uI_Subtitle = this.transform.Find("SubTitle").GetComponent<UI_Subtitle>();

        this.myStr = string.Empty;
        this.oldCurTime = 0;

        // The subtitle overlay stays hidden until a recording finishes.
        uI_Subtitle.gameObject.SetActive(false);


        btnSave.onClick.AddListener(btnSaveOnClick);

        btnPlay.onClick.AddListener(btnPlayOnClick);

        btnRedo.onClick.AddListener(btnRedoOnClick);

        btnOffset.onClick.AddListener(btnOffsetOnClick);
        btnEdit.onClick.AddListener(btnEditOnClick);

        initiated = true;

    }



    /// <summary>
    /// Each subscription here has a matching removal in OnDestroy, and a handler added to one list
    /// must be added to the other. Otherwise the static events keep a reference to this destroyed
    /// component and keep calling it.
    /// </summary>
    private void BindEvents()
    {
        MsgCenter.GMLogEvt += MsgCenter_GMLogEvt;
        MsgCenter.MediaPlayPauseEvt += MsgCenter_PlayPauseEvt;
        MsgCenter.MediaReachEndEvt += MsgCenter_MediaReachEndEvt;
        MsgCenter.BtnFDownGMCUpdateEvt += MsgCenter_BtnFDownGMCUpdateEvt;
        MsgCenter.BtnFUpGMCEvt += MsgCenter_BtnFUpGMCEvt;

        MsgCenter.MediaGotGMCEvt += MsgCenter_MediaGotGMCEvt;

        MsgCenter.RecordFinishEvt += MsgCenter_RecordFinishEvt;
        MsgCenter.RecordStartEvt += MsgCenter_RecordStartEvt;

        MsgCenter.GMRecordStateChangeEvt += MsgCenter_GMRecordStateChangeEvt;
        MsgCenter.BtnClearGMCEvt += MsgCenter_BtnClearGMCEvt;
        MsgCenter.LoadSRTGMCEvt += MsgCenter_LoadSRTGMCEvt;
        // This event belongs to the player instance rather than MsgCenter, so GM.silentPlayer must
        // already exist when Start runs.
        GM.silentPlayer.LengthChangeEvt += SilentPlayer_LengthChangeEvt;

        MsgCenter.BtnRedoGMCEvt += MsgCenter_BtnRedoGMCEvt;

        MsgCenter.RequestLoadSrtEvt += MsgCenter_RequestLoadSrtEvt;
    }

    /// <summary>
    /// Waits 0.2 s, then joins the help lines into one string, each followed by four newlines. The
    /// string goes to PasteContent, which loads it as txt content.
    /// </summary>
    private IEnumerator StartPasteContent() {
        yield return new WaitForSeconds(0.2f);
        string[] contents = new string[] {
            "欢迎使用 VelviVik-欢乐字幕生成器",
            "本软件可以导入分行的txt文件",
            "操作以后导出标准化的srt文件",

            "请尝试按住下方F按钮（或键盘F键）",
            "它将记录持续按下的时间",
            "并应用于当前选中的这一句字幕",
            "若您点击【导出】按钮",
            "可以保存一个srt文件到指定目录",
            "srt格式的文件可以导入到AE或PR",
            "如此，快捷高效地帮您制作字幕",

            "还等什么呢亲",
            "快动手尝试一下吧~"
        };
        string con = "";
        for (int i = 0; i < contents.Length; i++) {
            con += contents[i] +"\n\n\n\n";
        }
        PasteContent(con);


        StopCoroutine(StartPasteContent());
    }


    #endregion


    /// <summary>
    /// The early return covers a failed Initiate, where button fields may still be null. Otherwise
    /// every listener and subscription added at start is removed.
    /// </summary>
    void OnDestroy()
    {
        if (!initiated)
            return;

        btnSave.onClick.RemoveAllListeners();
        btnPlay.onClick.RemoveAllListeners();
        btnRedo.onClick.RemoveAllListeners();
        btnOpenSRT.onClick.RemoveAllListeners();
        btnTitle.onClick.RemoveAllListeners();
        btnOffset.onClick.RemoveAllListeners();
        btnEdit.onClick.RemoveAllListeners();

        MsgCenter.GMLogEvt -= MsgCenter_GMLogEvt;
        MsgCenter.MediaPlayPauseEvt -= MsgCenter_PlayPauseEvt;
        MsgCenter.MediaReachEndEvt -= MsgCenter_MediaReachEndEvt;
        MsgCenter.BtnFDownGMCUpdateEvt -= MsgCenter_BtnFDownGMCUpdateEvt;
        MsgCenter.BtnFUpGMCEvt -= MsgCenter_BtnFUpGMCEvt;
        MsgCenter.MediaGotGMCEvt -= MsgCenter_MediaGotGMCEvt;
        MsgCenter.RecordFinishEvt -= MsgCenter_RecordFinishEvt;
        MsgCenter.RecordStartEvt -= MsgCenter_RecordStartEvt;
        MsgCenter.GMRecordStateChangeEvt -= MsgCenter_GMRecordStateChangeEvt;
        MsgCenter.BtnClearGMCEvt -= MsgCenter_BtnClearGMCEvt;
        MsgCenter.LoadSRTGMCEvt -= MsgCenter_LoadSRTGMCEvt;
        GM.silentPlayer.LengthChangeEvt -= SilentPlayer_LengthChangeEvt;
        MsgCenter.BtnRedoGMCEvt -= MsgCenter_BtnRedoGMCEvt;
        MsgCenter.RequestLoadSrtEvt -= MsgCenter_RequestLoadSrtEvt;
    }

    void Update()
    {
        KeyActs();
        AnimFWiggle();
        UpDateSubtitle();
    }
    /// <summary>
    /// Keys are ignored while GM.ins.panelStack holds any panel, so pressing F or Space in a dialog
    /// neither records nor plays. F down and F up take the same paths as the on-screen F button,
    /// and Space acts like a click on play.
    /// </summary>
    void KeyActs()
    {
        if (GM.ins.panelStack.Count != 0)
            return;

        if (Input.GetKeyDown(KeyCode.F))
        {
            OnBtnFPointerDown();
        }


        if (Input.GetKeyUp(KeyCode.F))
        {
            OnBtnFPointerUp();
        }

        if (Input.GetKeyDown(KeyCode.Space)) {
            btnPlayOnClick();
        }
    }

    /// <summary>
    /// Re-applies the wiggle flag every frame while F is held, but only while the player is
    /// running.
    /// </summary>
    void AnimFWiggle()
    {
        if (canWiggle)
        {
            if (GM.silentPlayer.isPlaying)
                animF.SetBool("wiggle", isWiggle);
        }
    }

    /// <summary>
    /// Looks up the line covering GM.silentPlayer.time in GM.SrtUnits. An empty result hides the
    /// overlay; any other text is passed to UI_Subtitle.Show.
    /// </summary>
    void UpDateSubtitle() {
        if (this.oldCurTime != GM.silentPlayer.time) {
            this.myStr = Util.GetContentByTime(GM.SrtUnits, GM.silentPlayer.time);
            if (this.myStr.Equals(string.Empty)) {
                this.uI_Subtitle.gameObject.SetActive(false);
            }
            else
                this.uI_Subtitle.Show(this.myStr);

        }
        
    }

    #region MSGHANDLE
    /// <summary>
    /// A load request from elsewhere goes through the same encoding prompt as the open button.
    /// </summary>
    private void MsgCenter_RequestLoadSrtEvt(object o) {
        this.btnOpenSRTOnClick();
    }

    private void btnTitleOnClick() {
        MsgCenter.RaisePanelAboutShowEvt(0);
    }

    /// <summary>
    /// The sprite flips before the state check, so it changes on every click in any record state.
    /// The player action then depends on GM.recordState.
    /// </summary>
    private void btnPlayOnClick() {
        imgPlay.sprite = (imgPlay.sprite == spritePause) ? spritePlay : spritePause;
        switch (GM.recordState)
        {
            case RecordState.notRecording:
                BtnPlayWhenNotRecording();
                break;
            case RecordState.recording:
                BtnPlayWhenRecording();
                break;
        }
    }

    /// <summary>
    /// Recorded timings exist when any line has a non-zero start or end. In that case the warning
    /// dialog asks first and calls BtnRedoConfirm only on confirmation; otherwise the redo starts
    /// at once.
    /// </summary>
    private void btnRedoOnClick() {
        if(Extensions.HasRecord(GM.SrtUnits))
        {
            AlwaysIn.warnObj.Change("有记录好的时间，确认放弃并重录？",BtnRedoConfirm);
            MsgCenter.RaiseWarnEvt(AlwaysIn.warnObj);
            return;
        }
        BtnRedoConfirm();
    }

    private void btnEditOnClick() {
        // With no line selected, as with an empty list, there is nothing to edit.
        if (GM.selectedUnitIndex < 0 || GM.selectedUnitIndex >= GM.SrtUnits.Count) return;
        // The shared idSrtUnit is refilled with the index and the unit, then raised for the
        // editor.
        idSrtUnit.Change(GM.selectedUnitIndex, GM.SrtUnits[GM.selectedUnitIndex]);
        MsgCenter.RaiseShowSrtEditorEvt(idSrtUnit);
    }

    /// <summary>
    /// Rewinds for a fresh take. The selection returns to the first line, the player stops and GM
    /// enters record mode. RecordStart (which hides the overlay here) and BtnRedo are then raised,
    /// in that order.
    /// </summary>
    private void BtnRedoConfirm() {
       
        if (GM.selectedUnitIndex != 0)
        {
            GM.selectedUnitIndex = 0;
            GM.Select(0);
        }
        GM.silentPlayer.Stop();
        GM.SwitchToRecordMode();
        MsgCenter.RaiseRecordStartEvt(0);
        MsgCenter.RaiseBtnRedoEvt(0);
    }

    private Button GetButton(string buttonName) {
        return this.transform.Find(buttonName).GetComponent<Button>();

    }

    /// <summary>
    /// Puts GM back into preview mode and hides the overlay.
    /// </summary>
    private void MsgCenter_BtnRedoGMCEvt(object o) {
        GM.SwitchtoNotRecordMode();
        this.uI_Subtitle.gameObject.SetActive(false);
    }

    /// <summary>
    /// The payload is the new RecordState. Recording makes the badge blink with 记录; any other state
    /// stops the blinking and shows 预览.
    /// </summary>
    private void MsgCenter_GMRecordStateChangeEvt(object o)
    {
        if ((RecordState)o == RecordState.recording)
        {
            animAuto.SetBool("blinking", true);
            txtAuto.text = "记录";
        }
        else
        {
            animAuto.SetBool("blinking", false);
            txtAuto.text = "预览";
        }
    }

    private void SilentPlayer_LengthChangeEvt(object o)
    {
        // The payload is unboxed as float, so a boxed value of any other type throws
        // InvalidCastException.
        txtClipLength.text = ((float)o).ToFixed(2).ToString();
    }

    private void MsgCenter_ClipLengthChangeEvt(object o)
    {
        float n = (float)o;
        txtClipLength.text = n.ToFixed(2).ToString();
    }
    private void MsgCenter_MediaGotGMCEvt(object o)
    {
        // The as cast yields null for a payload that is not MediaInfo, and the next line would
        // then throw.
        MediaInfo info = o as MediaInfo;
        txtClipLength.text = info.Length.ToFixed(2).ToString();
    }

    /// <summary>
    /// Opening a file takes two steps: this prompt picks an encoding from MyEncoding's options, and
    /// its callback opens the file dialog with that encoding.
    /// </summary>
    private void btnOpenSRTOnClick()
    {
        selectObj.Change("选择编码","请选择一种编码方式",EncodeSelectCallBack,null,new MyEncoding().GetDropDownOptions());
        MsgCenter.RaiseAskForSelectEvt(selectObj);
    }

    private void EncodeSelectCallBack(object selectIndex) {
        // The prompt returns the chosen dropdown index boxed as an int.
        int index = (int)selectIndex;
        this.OpenSrtFromOpenFile(new MyEncoding().GetEncoding(index));
    }

    /// <summary>
    /// Reads fileFormat, which PasteContent and OpenSrtFromOpenFile set before raising LoadSRTEvt.
    /// "lrc" and any other value match no case, so the icon keeps its previous state.
    /// </summary>
    private void MsgCenter_LoadSRTGMCEvt(object o)
    {
        
            switch (fileFormat)
            {
                case "txt":
                    FileIconShowTxt();
                    break;
                case "srt":
                    FileIconShowSrt();
                    break;
            }
            // A loaded document dims the watermark to alpha 0.05, and clearing restores it to 0.2.
            Color color = Color.white;
            color.a = 0.05f;
            imgWaterPrint.color = color;
    }

    private void MsgCenter_BtnClearGMCEvt(object o)
    {
        FileIconHide();
        txtFile.text = string.Empty;
        Color color = Color.white;
        color.a = 0.2f;
        imgWaterPrint.color = color;
    }

    /// <summary>
    /// The overlay is shown only outside recording: finishing a take shows it and starting one
    /// hides it.
    /// </summary>
    private void MsgCenter_RecordFinishEvt(object o)
    {
        this.uI_Subtitle.gameObject.SetActive(true);
    }

    private void MsgCenter_RecordStartEvt(object o)
    {
        this.uI_Subtitle.gameObject.SetActive(false);
    }

    private void MsgCenter_BtnFDownGMCUpdateEvt(object o)
    {
        isWiggle = true;
        canWiggle = true;
        animF.SetBool("wiggle", isWiggle);
    }

    /// <summary>
    /// Releasing F stops the wiggle and turns off the bottom highlight that btnFOnDown turned on.
    /// </summary>
    private void MsgCenter_BtnFUpGMCEvt(object o)
    {
        isWiggle = false;
        canWiggle = false;
        animF.SetBool("wiggle", isWiggle);
        animImageBottom.SetBool("isLight", false);
    }
    #endregion

    /// <summary>
    /// Public entry point for an F press; KeyActs also calls it.
    /// </summary>
    public void OnBtnFPointerDown()
    {
        btnFOnDown();
    }

    public void OnBtnFPointerUp()
    {
        if (GM.recordState == RecordState.notRecording) // 代表根本没有按下过F按钮
            return;
        // btnFOnDown leaves the record state unchanged when there are no lines, so the matching
        // release is dropped here as well.
        btnFOnUp();
    }

    /// <summary>
    /// With no lines there is nothing to shift, so a warning replaces the input prompt.
    /// </summary>
    private void btnOffsetOnClick() {
        if (GM.SrtUnits.Count == 0)
        {
            AlwaysIn.warnObj.Change("无法偏移时间，因为没有任何字幕！");
            MsgCenter.RaiseWarnEvt(AlwaysIn.warnObj);
        }
        else {
            AskForInputObj inputObj = new AskForInputObj("整体移时","输入全体偏移时长(秒)：",WhenInputTimeOffsetOK);
            MsgCenter.RaiseAskForInputEvt(inputObj);
        }
    }

    private void WhenInputTimeOffsetOK(object o)
    {
        float offSet = 0;
        // TryParse uses the current culture. For example, "1.5" or "-2" raises BtnOffsetEvt with
        // that value, while "abc" shows the failure warning.
        if (float.TryParse(o.ToString(), out offSet))
        {
            MsgCenter.RaiseBtnOffsetEvt(offSet);
        }
        else {
            AlwaysIn.warnObj.Change("未能成功偏移时间！");
            MsgCenter.RaiseWarnEvt(AlwaysIn.warnObj);
        }
    }

    private void MsgCenter_MediaReachEndEvt(object o)
    {
        // Reaching the end flips the play sprite the same way a click does.
        imgPlay.sprite = (imgPlay.sprite == spritePause) ? spritePlay : spritePause;
    }

    private void MsgCenter_PlayPauseEvt(object o)
    {
        // Unlike the toggles, this sets the sprite for the reported state. Values other than play
        // and pause leave it unchanged.
        switch ((MediaPlayPause)o) {
            case MediaPlayPause.play:
                imgPlay.sprite = spritePlay;
                break;
            case MediaPlayPause.pause:
                imgPlay.sprite = spritePause;
                break;
        }
       
    }

    private void MsgCenter_GMLogEvt(object o)
    {
        string s = o.ToString();
        GMLog.text = s;

    }

    #region OTHERMETHODS
    private void btnSaveOnClick()
    {
        MsgCenter.RaiseBtnSaveEvt(0);
    }
    /// <summary>
    /// Needs at least one line; otherwise it warns and returns before entering record mode. GM
    /// switches to record mode first, then BtnFDown is raised, and then the bottom highlight and
    /// wiggle flags are set for AnimFWiggle and the F release to read.
    /// </summary>
    private void btnFOnDown()
    {
        if (GM.SrtUnits.Count == 0)
        {
            AlwaysIn.warnObj.Change("F键记录失败，因为没有字幕");
            MsgCenter.RaiseWarnEvt(AlwaysIn.warnObj);
            return;
        }
        GM.SwitchToRecordMode();
        MsgCenter.RaiseBtnFDownEvt(0);

        animImageBottom.SetBool("isLight", true);

        isWiggle = true;
        canWiggle = true;
    }

    private void btnFOnUp()
    {
        MsgCenter.RaiseBtnFUpEvt(0);
    }

    private void FileIconShowTxt()
    {
        imgFileIcon.sprite = spriteTxt;
        imgFileIcon.gameObject.SetActive(true);
    }

    private void FileIconShowSrt()
    {
        imgFileIcon.sprite = spriteSrt;
        imgFileIcon.gameObject.SetActive(true);
    }

    private void FileIconHide()
    {
        imgFileIcon.gameObject.SetActive(false);
    }


    /// <summary>
    /// In preview mode, play toggles between pause and play.
    /// </summary>
    private void BtnPlayWhenNotRecording()
    {
        if (GM.silentPlayer.isPlaying)
        {
            GM.silentPlayer.Pause();
        }
        else
        {
            GM.silentPlayer.Play();
        }
    }
    /// <summary>
    /// In record mode, stopping is final: GM leaves record mode before the player stops. A stopped
    /// player simply starts.
    /// </summary>
    private void BtnPlayWhenRecording()
    {
        if (GM.silentPlayer.isPlaying)
        {
            GM.SwitchtoNotRecordMode();
            GM.silentPlayer.Stop();
        }
        else
        {
            GM.silentPlayer.Play();
        }
    }

    /// <summary>
    /// An empty string loads nothing. Pasted text has no file, so GM.CurSrtPath is cleared.
    /// fileFormat is set before the load event because MsgCenter_LoadSRTGMCEvt reads it.
    /// </summary>
    private void PasteContent(string fileContent)
    {
        if (fileContent == string.Empty)
            return;
        List<SrtUnit> srtUnits = Util.ReadTxtFile(fileContent);
        GM.loadSrtObj.Change(srtUnits, Format.txt);
        txtFile.text = "粘贴的内容";
        txtCount.text = "共" + srtUnits.Count.ToString() + "句";
        fileFormat = "txt";
        GM.CurSrtPath = string.Empty;
        MsgCenter.RaiseLoadSRTEvt(GM.loadSrtObj);

    }

    /// <summary>
    /// Holds the last loaded format, either as returned by Util.GetPathFormat or "txt" for pasted
    /// text. The loaders write it and MsgCenter_LoadSRTGMCEvt reads it.
    /// </summary>
    private string fileFormat = "";

    private void OpenSrtFromOpenFile(System.Text.Encoding encoding) {
        // The numbered log events mark progress through the dialog and loading steps.
        MsgCenter.RaiseLogEvt("1");
        SFB.ExtensionFilter[] extensionfilters = new SFB.ExtensionFilter[] {
                 new SFB.ExtensionFilter("txt文件", new string[]{ "txt" }),
                    new SFB.ExtensionFilter("lrc文件", new string[]{ "lrc" }),
                    new SFB.ExtensionFilter("srt文件", new string[]{ "srt" }) };
        MsgCenter.RaiseLogEvt("2");
        // 这个路径选择的可以在不同的操作系统上用，不至于有bu兼容问题
        string[] paths = SFB.StandaloneFileBrowser.OpenFilePanel("打开srt字幕文件", "", extensionfilters, false);
        MsgCenter.RaiseLogEvt("3");
        // An empty result means no file was chosen, and the method returns with the current
        // document unchanged.
        if (paths.Length == 0)
        {
            MsgCenter.RaiseLogEvt("4");
            return;
        }
        MsgCenter.RaiseLogEvt("5");
        // 2. 取得string[0]文件的内容
        string path = paths[0];
        // The format and path are stored before the content is read. An extension other than srt,
        // txt or lrc therefore leaves them updated while loading nothing.
        fileFormat = Util.GetPathFormat(path);
        GM.CurSrtPath = path;
        // ReadFileFromPath gives an empty string for a missing file, which is then parsed like any
        // other content.
        string myFileContent = Streamer.ReadFileFromPath(path, encoding);
        // 3. 字符串的处理，1.分componentUnit；2.子unit内部分出何时开始，何时结束，和中间的文字内容
        if (fileFormat.Equals("srt"))
        {
            List<SrtUnit> srtUnits = Util.ReadSrtFileRegex(myFileContent);
            GM.loadSrtObj.Change(srtUnits, Format.srt);
            txtFile.text = Util.GetPathEnd(path);
            txtCount.text = "共" + srtUnits.Count.ToString() + "句";
            MsgCenter.RaiseLoadSRTEvt(GM.loadSrtObj);
        }
        else if (fileFormat.Equals("txt"))
        {
            List<SrtUnit> srtUnits = Util.ReadTxtFile(myFileContent);
            GM.loadSrtObj.Change(srtUnits, Format.txt);
            txtFile.text = Util.GetPathEnd(path);
            txtCount.text = "共" + srtUnits.Count.ToString() + "句";
            MsgCenter.RaiseLoadSRTEvt(GM.loadSrtObj);
        }
        else if (fileFormat.Equals("lrc"))
        {
            List<SrtUnit> srtUnits = Util.ReadLrcFileRegex(myFileContent);
            // LRC lines are parsed by their own reader but loaded under Format.txt.
            GM.loadSrtObj.Change(srtUnits, Format.txt);
            txtFile.text = Util.GetPathEnd(path);
            txtCount.text = "共" + srtUnits.Count.ToString() + "句";
            MsgCenter.RaiseLoadSRTEvt(GM.loadSrtObj);
        }
    }

    private IEnumerator AndroidProcess() {
        yield return new WaitForSeconds(0.5f);
    }

    #endregion

}
