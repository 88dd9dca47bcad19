/*
 * Drives subtitle timing. Subtitle units, the selected index and the record state are kept in
 * static fields, and the class responds to MsgCenter events raised by the UI. Pressing F stamps
 * the selected unit's start at the silent player's time. While F is held, Update moves the end
 * time along each frame. Releasing F advances the selection, or ends recording after the last
 * unit. Saving builds SRT text from the sorted units behind an auth check. The small classes at
 * the end carry data inside event payloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class GM : MonoBehaviour
{
    public static GM ins;

    public static string Version = "V3.8";
    public static string SoftwareID = "srtgener";

    /// <summary>
    /// While any panel is on this stack, Escape does nothing.
    /// </summary>
    public Stack<IPanel> panelStack;
    private GM() { }

    //以下是各种数据资源
    public static LoadSrtObj loadSrtObj;

    /// <summary>
    /// Taken from the same object in Initiate. Its time is the source of every recorded start and
    /// end time.
    /// </summary>
    public static SilentPlayer silentPlayer;

    public static string AuthPath;
    public static string HolderPath;

    public static string DataPath;//存放用户数据
    public static string tempSaveFileName;
    public static string tempSaveFileContent;//存放当前要保存的文件的内容

    public AudioSource asDee;
    public AudioSource asLaser;
    public AudioSource asAuto;

    /// <summary>
    /// A reused wrapper that pairs the selected index with its unit for event payloads. An edit
    /// confirmation replaces it with the received object.
    /// </summary>
    private IDSrtUnit idSrtUnit;

    public static float marginLeft;
    public static float marginRight;
    public static float marginTop;
    public static float marginBtm;

    public static float winSrtWidth;

    public static List<SrtUnit> SrtUnits;
    public static List<SrtUnit> oldSrtUnits;
    /// <summary>
    /// -1 means nothing is selected. IncreaseIndex and ReduceIndex keep it in range or set it to -1
    /// for an empty list.
    /// </summary>
    public static int selectedUnitIndex;

    public static string CurSrtPath;

    public static string fileName;

    public static string KeyFilePath;
    public static string taobaoKeyWord;





    public static RecordState recordState;

    /// <summary>
    /// True between the F-down and F-up events; WhenBtnFDown reads it every frame.
    /// </summary>
    public static bool btnFIsDown = false;

    public static Vector2 ScrollSize;
    public static GameData gameData;

    private void Awake() {
        DontDestroyOnLoad(gameObject);
        if (ins != null && ins != this) {

            Destroy(gameObject);
            // Returning here means only the surviving instance runs Initiate, so the statics are
            // never reset by a duplicate.
            return;
        } else {
            ins = this;
        }
        Initiate();
    }

    public static string Clipboard // 剪贴板内容
    {
        get { return GUIUtility.systemCopyBuffer; }
        set { GUIUtility.systemCopyBuffer = value; }
    }

    // Use this for initialization
    void Start() {
        BindEvts();
        Screen.SetResolution(360, 760, FullScreenMode.Windowed);
        // If nothing loads from DataPath, default GameData is used, and its volume is applied to
        // the cue sound.
        gameData = FWStreamer.Load<GameData>(DataPath);
        if (gameData ==null) {
            gameData = new GameData();
        }

        asDee.volume = gameData.SoundVolumn;
    }

    // Update is called once per frame
    void Update() {
        KeyActs();
        WhenBtnFDown();
    }

    //按键
    private void KeyActs() {
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {
            // Ctrl+S runs the same handler as the save button; the 0 payload is ignored.
            if (Input.GetKeyDown(KeyCode.S)) {
                MsgCenter_BtnSaveEvt(0);
            }
        }


        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Escape leaves recording mode only when no panel is open.
            if(ins.panelStack.Count!=0) { return; }
            SwitchtoNotRecordMode();
        }

        
        if (Input.GetKeyDown(KeyCode.DownArrow)) {
            // Arrow keys move the selection with wrap-around and announce it.
            IncreaseIndex();
            Select(selectedUnitIndex);
        }
        if (Input.GetKeyDown(KeyCode.UpArrow)) {
            ReduceIndex();
            Select(selectedUnitIndex);
        }

    }

    private void WhenBtnFDown() {
        if (!btnFIsDown) { return; }
        // Called every frame while F is held. For example, pressing at 12.0 s and releasing at
        // 14.5 s leaves the unit spanning 12.0 to 14.5 s.
        SrtUnits[selectedUnitIndex].EndTime = silentPlayer.time;
        idSrtUnit.Change( selectedUnitIndex, SrtUnits[selectedUnitIndex]);
        MsgCenter.RaiseBtnFDownGMCUpdateEvt(idSrtUnit);
    }


    public static void Log(object o)
    {
        MsgCenter.RaiseGMLogEvt(o.ToString());
    }

    private void Initiate()
    {
        // Auth, holder and user-data files sit in the application data folder.
        AuthPath = Path.Combine(Application.dataPath, "Auth.resource");
        HolderPath = Path.Combine(Application.dataPath, "Holder.resource");

        DataPath = Path.Combine(Application.dataPath, "UserData.velvivik");

        silentPlayer = GetComponent<SilentPlayer>();
        loadSrtObj = new LoadSrtObj();

        // These are fractions; winSrtWidth becomes 0.99 - 0.01 = 0.98.
        marginLeft = 0.99f;
        marginRight = 0.01f;
        marginTop = 0.01f;
        marginBtm = 0.23f;
        winSrtWidth = marginLeft - 0.01f;

        SrtUnits = new List<SrtUnit>();
        oldSrtUnits = new List<SrtUnit>();
        selectedUnitIndex = -1;
        idSrtUnit = new IDSrtUnit();



        SwitchToRecordMode();

        SoftwareID = "srtgener";
        taobaoKeyWord = "velvivik字幕生成器";
        KeyFilePath = Path.Combine( Application.dataPath, @"..\");

        // Assumes at least three AudioSource components on this object, taken in component order.
        var audioSources = GetComponents<AudioSource>();
        asDee = audioSources[0];
        asLaser = audioSources[1];
        asAuto = audioSources[2];


        CurSrtPath = string.Empty;

        panelStack = new Stack<IPanel>();
    }

    private void BindEvts()
    {
        MsgCenter.BtnSaveEvt += MsgCenter_BtnSaveEvt;
        MsgCenter.LoadSRTEvt += MsgCenter_LoadSRTEvt;
        MsgCenter.BtnFDownEvt += MsgCenter_BtnFDownEvt;
        MsgCenter.BtnFUpEvt += MsgCenter_BtnFUpEvt;
        MsgCenter.MediaStartPlayEvt += MsgCenter_MediaStartPlayEvt;
        MsgCenter.SrtUnitEditbtnOKEvt += MsgCenter_SrtUnitEditbtnOKEvt;
        MsgCenter.BtnAddEditSuccessEvt += MsgCenter_BtnAddEditSuccessEvt;

        MsgCenter.LoadSRTGMCEvt += MsgCenter_LoadSRTGMCEvt;
        MsgCenter.BtnRedoEvt += MsgCenter_BtnRedoEvt;

        MsgCenter.ProgressChangeToStopEvt += MsgCenter_ProgressChangeToStopEvt;
        MsgCenter.ProgressChangeToPlayEvt += MsgCenter_ProgressChangeToPlayEvt;

        MsgCenter.BtnOffsetEvt += MsgCenter_BtnOffsetEvt;
        MsgCenter.MediaPlayPauseEvt += MsgCenter_MediaPlayPauseEvt;


    }

    private void MsgCenter_MediaPlayPauseEvt(object o) {
        if (((MediaPlayPause)o) == MediaPlayPause.play) {
            silentPlayer.Play();
        } else {
            silentPlayer.Pause();
        }
    }

    private void MsgCenter_BtnOffsetEvt(object o) {
        // Shifts every unit by the offset, but never moves the first unit below zero. For example,
        // a first start of 1.5 with offset -3 gives a true offset of -1.5. The first unit is
        // treated as the earliest, and at least one unit must exist.
        float ofst = (float)o;
        float trueOfst = 0;
        if (SrtUnits[0].StartTime + ofst < 0) {
            trueOfst = SrtUnits[0].StartTime * -1;

        } else {
            trueOfst = ofst;
        }

        for (int i = 0; i < SrtUnits.Count; i++) {
            SrtUnits[i].StartTime += trueOfst;
            SrtUnits[i].EndTime += trueOfst;
        }

        // The player length follows the latest unit time, then listeners get the new length and
        // the whole list.
        silentPlayer.Length = SrtUnits.LatestTime();
        silentPlayer.RaiseLengthChangeEvt();
        MsgCenter.RaiseLoadSRTGMCEvt(SrtUnits);
    }

    private void MsgCenter_ProgressChangeToStopEvt(object o) {
        float data = (float)o;
        // The payload is a 0 to 1 fraction of the length, e.g. 0.25 of 40 s seeks to 10 s. This
        // variant also pauses.
        silentPlayer.time = data * silentPlayer.Length;
        MsgCenter.RaiseMediaTimeChangeEvt(data);
        silentPlayer.Pause();
    }

    private void MsgCenter_ProgressChangeToPlayEvt(object o) {
        float data = (float)o;
        silentPlayer.time = data * silentPlayer.Length;
        MsgCenter.RaiseMediaTimeChangeEvt(data);
    }

    private void MsgCenter_BtnRedoEvt(object o) {
        // Zeroes every unit's times for re-recording and resets the player length to 10 s.
        for (int i = 0; i < SrtUnits.Count; i++) {
            SrtUnits[i].StartTime = 0;
            SrtUnits[i].EndTime = 0;
        }
        silentPlayer.Length = 10;
        silentPlayer.RaiseLengthChangeEvt();
        MsgCenter.RaiseLoadSRTGMCEvt(SrtUnits);
        MsgCenter.RaiseBtnRedoGMCEvt(0);


    }

    private void MsgCenter_LoadSRTGMCEvt(object o) {
        // Waits 0.1 s before raising the selection event.
        StartCoroutine(DelaySelect0());
    }

    private void MsgCenter_BtnAddEditSuccessEvt(object o) {
        // New units go to the end; the whole list is rebroadcast.
        SrtUnits.Add(o as SrtUnit);
        MsgCenter.RaiseBtnAddGMSuccessEvt(SrtUnits);
    }

    private void MsgCenter_SrtUnitEditbtnOKEvt(object o) {
        idSrtUnit = o as IDSrtUnit;
        // Replaces the unit at the received Id in place.
        SrtUnits[idSrtUnit.Id] = idSrtUnit.SrtUnit;
        
    }

    private void MsgCenter_MediaStartPlayEvt(object o) {
        silentPlayer.isPlaying = true;
    }

    private void MsgCenter_BtnFDownEvt(object o) {
        // Start and end both take the current time, so a tap produces a zero-length unit until
        // Update extends it.
        SrtUnits[selectedUnitIndex].StartTime = silentPlayer.time;
        SrtUnits[selectedUnitIndex].EndTime = silentPlayer.time;
        btnFIsDown = true;
        idSrtUnit.Change(selectedUnitIndex, SrtUnits[selectedUnitIndex]);

        silentPlayer.Play();
        asDee.Play();
        MsgCenter.RaiseBtnFDownGMCEvt(idSrtUnit);
    }

    private void MsgCenter_BtnFUpEvt(object o) {
        btnFIsDown = false;
        // After the last unit is recorded, the selection wraps to 0, playback stops and recording
        // mode ends. The player is then trimmed to the latest unit time if that is shorter.
        if (selectedUnitIndex == (SrtUnits.Count - 1) && SrtUnits.Count > 0) {
            selectedUnitIndex = 0;
            Select(0);
            silentPlayer.Stop();
            SwitchtoNotRecordMode();
            MsgCenter.RaiseRecordFinishEvt(0);

            if (SrtUnits.LatestTime() < silentPlayer.Length) {
                silentPlayer.Reset(SrtUnits.LatestTime());
            }
        }

        // While playback continues, the next unit is selected for the next F press.
        if (silentPlayer.isPlaying == true) {
            IncreaseIndex();
            Select(selectedUnitIndex);
        }

        // Sends the update only for a valid index, so nothing goes out when the selection is -1.
        if (SrtUnits.Count > selectedUnitIndex && selectedUnitIndex >= 0) {
            idSrtUnit.Change( selectedUnitIndex, SrtUnits[selectedUnitIndex]);
            asDee.Stop();
            MsgCenter.RaiseBtnFUpGMCEvt(idSrtUnit);
        }

        
    }

    private void MsgCenter_LoadSRTEvt(object o) {
        selectedUnitIndex = 0;
        Select(0);
        LoadSrtObj loadSrtobj = o as LoadSrtObj;
        // Takes the loaded list itself, not a copy, and trims the last unit's content. At least
        // one unit is expected.
        SrtUnits = loadSrtobj.SrtUnits;
        SrtUnits[SrtUnits.Count - 1].Content = SrtUnits[SrtUnits.Count - 1].Content.Trim();
        SwitchToRecordMode();
        // SRT input sets the length from its latest time; other formats get a 10 s placeholder.
        if (loadSrtobj.Format == Format.srt) {
            silentPlayer.Reset(SrtUnits.LatestTime());
        } else {
            silentPlayer.Reset(10);
        }


        MsgCenter.RaiseLoadSRTGMCEvt(SrtUnits);
        MsgCenter.RaiseWindowResizeEvt(0);
    }

    private void MsgCenter_BtnSaveEvt(object o) {
        // Stops playback and leaves recording mode before the save dialog opens.
        silentPlayer.Stop();
        SwitchtoNotRecordMode();
        
        SaveFileWin();
       
    }

    private void OnApplicationQuit() {
        FWStreamer.Save<GameData>(gameData, DataPath);
    }

    IEnumerator DelaySelect0() {
        yield return new WaitForSeconds(0.1f);
        Select(0);
    }

    public static void Select(int index) {
        // Raises the event with the stored selectedUnitIndex, so callers set that field before
        // calling.
        MsgCenter.RaiseSelectEvt(selectedUnitIndex);
    }

    //保存文件
    public static void SaveFileWin()
    {
        AlwaysIn.authObj.UseChk((str) =>
        {
            // Writing goes ahead only when the check returns "1"; any other result opens the
            // register panel.
            if(str.Equals("1")) {
                string tempText = string.Empty;
                if (SrtUnits.Count == 0) {
                    AlwaysIn.warnObj.Change("保存失败，没有任何字幕！", null, null);
                    MsgCenter.RaiseWarnEvt(AlwaysIn.warnObj);
                    return;
                } else {
                    // Sorting and renumbering come first, so the file lists units in time order.
                    SrtUnits.SortAndResetOrders();
                    for (int i = 0; i < SrtUnits.Count; i++) {
                        tempText += SrtUnits[i].MakeString();
                    }
                }

                var extensions = new[] {
             new SFB.ExtensionFilter("srt文件", "srt" )
                };

                string s = SFB.StandaloneFileBrowser.SaveFilePanel("保存文件", "", "", extensions);
                // An empty path means the dialog was cancelled, and nothing is written.
                if (s == string.Empty) {
                    return;
                }

                // The chosen path is split into folder and file name for Streamer.
                string filePathStart = Util.GetPathStart(s);//获取路径。
                string filePathEnd = Util.GetPathEnd(s);

                Streamer.WriteFileToPath(filePathStart, tempText, filePathEnd);
                return;
            } else {
                MsgCenter.RaisePanelRegisterShowEvt( true);
                return;
            }

        });
        return;


    }

    public static void SaveFileToData() {
        // Same content building as SaveFileWin, but it checks Authed directly and skips the file
        // dialog.
        if(!AlwaysIn.authObj.Authed) {
            MsgCenter.RaisePanelRegisterShowEvt(true);
            return;
        }
        if (SrtUnits.Count == 0) {
            AlwaysIn.warnObj.Change("保存失败，没有任何字幕！", null, null);
            MsgCenter.RaiseWarnEvt(AlwaysIn.warnObj);
            return;
        } else {
            SrtUnits.SortAndResetOrders();
            tempSaveFileContent = string.Empty;
            for (int i = 0; i < SrtUnits.Count; i++) {
                tempSaveFileContent += SrtUnits[i].MakeString();
            }
        }

        // The content also goes to the clipboard before the name prompt. The prompt's OK calls the
        // private overload with the entered name.
        GM.Clipboard = GM.tempSaveFileContent;
        MsgCenter.RaiseAskForInputEvt(new AskForInputObj("保存", "请输入要保存的文件名", SaveFileToData, null));
    }
    /// <summary>
    /// The entered name gets ".srt" appended and is written under persistentDataPath/VelviVikSave.
    /// </summary>
    private static void SaveFileToData(object fileName) {
        string path = Application.persistentDataPath + "/VelviVikSave/";
        string finalName = fileName.ToString() + ".srt";
        // A warning is raised on both success and failure.
        if (Streamer.WriteFileToPath(path, tempSaveFileContent, finalName)) {
            AlwaysIn.warnObj.Change("保存文档成功：" + finalName, null,null); 
        } else {
            AlwaysIn.warnObj.Change( "保存失败！" + path, null, null);

        }
        MsgCenter.RaiseWarnEvt(AlwaysIn.warnObj);
    }

    #region index操作

    /// <summary>
    /// 选中索引++
    /// </summary>
    public static void IncreaseIndex() {
        if (SrtUnits.Count > 0) {
            // With 3 units, index 2 wraps to 0; an empty list gives -1.
            if ((selectedUnitIndex + 1) < SrtUnits.Count) {
                selectedUnitIndex++;
            } else {
                selectedUnitIndex = 0;
            }
        } else {
            selectedUnitIndex = -1;
        }

    }

    /// <summary>
    /// 选中索引--
    /// </summary>
    public static void ReduceIndex() {
        if (SrtUnits.Count > 0) {
            // With 3 units, index 0 wraps to 2.
            if ((selectedUnitIndex - 1) >= 0) {
                selectedUnitIndex--;
            } else {
                selectedUnitIndex = SrtUnits.Count - 1;
            }
        } else {
            selectedUnitIndex = -1;
        }
    }

    #endregion index操作



    public static void TimeOffset(float amt)
    {
        for(int i=0; i<SrtUnits.Count;i++) {
            SrtUnits[i].StartTime += amt;
            SrtUnits[i].EndTime += amt;
        }
    }

    public static void SwitchToRecordMode() {
        // Both mode switches broadcast the new state so listeners can follow it.
        recordState = RecordState.recording;
        MsgCenter.RaiseGMRecordStateChangeEvt(recordState);

    }

    public static void SwitchtoNotRecordMode() {
        recordState = RecordState.notRecording;
        MsgCenter.RaiseGMRecordStateChangeEvt(recordState);
    }

}


/// <summary>
/// Reset restores the constructor defaults: a 30 s length, zero time and not playing. TurnToAudio
/// and TurnToVideo change only the name, length and playing flag, keeping Time and CurTimeRate.
/// </summary>
public class MediaInfo {
    public string Name;
    public float Length;
    public float CurTimeRate;
    public float Time;
    public bool isPlaying;
    public MediaInfo()
    {
        Name = "静默播放";
        Length = 30f;
        CurTimeRate = 0;
        Time = 0;
        isPlaying = false;
    }

    public void Reset() {
        Name = "静默播放";
        Length = 30f;
        CurTimeRate = 0;
        Time = 0;
        isPlaying = false;
    }

    public void TurnToAudio(string name, float length)
    {
        Name = name;
        Length = length;
        isPlaying = false;
    }

    public void TurnToVideo(string name, float length)
    {
        Name = name;
        Length = length;
        isPlaying = false;

    }
}


public class MyEncoding
{
    public List<Dropdown.OptionData> GetDropDownOptions()
    {
        List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();
        // This list and the array in GetEncoding share one order, so a dropdown index picks the
        // matching encoding.
        string[] strs = new string[]{    "GB2312", "UTF8", "UTF32","UTF7", "ASCII", "Unicode","BigEndianUnicode" };
        for (int i = 0; i < strs.Length; i++)
        {
            list.Add(new Dropdown.OptionData(strs[i]));
        }
        return list;
    }

    public Encoding GetEncoding(int i)
    {
        MsgCenter.RaiseLogEvt("a");
        Encoding[] encodings = new Encoding[] {
            Encoding.GetEncoding("GB2312"), Encoding.UTF8, Encoding.UTF32, Encoding.UTF7, Encoding.ASCII, Encoding.Unicode , Encoding.BigEndianUnicode };
        MsgCenter.RaiseLogEvt("b");
        // Any index outside 0 to 6 throws.
        return encodings[i];
    }
}



public class Moniter {
    public int curIndex;
    public void GetIndex(float time) {

    }

}


public class AskForInputObj {
    public string Title;
    public string Msg;
    public MsgCenter.VoidDelegate ActOK;
    public MsgCenter.VoidDelegate ActCcl;

    public AskForInputObj() {

    }
    /// <summary>
    /// The cancel action is optional and defaults to null.
    /// </summary>
    public AskForInputObj(string title,string msg, MsgCenter.VoidDelegate actOK, MsgCenter.VoidDelegate actCcl = null) {
        Title = title;
        Msg = msg;
        ActOK = actOK;
        ActCcl = actCcl;
    }
    public void Change(string title, string msg, MsgCenter.VoidDelegate actOK, MsgCenter.VoidDelegate actCcl) {
        Title = title;
        Msg = msg;
        ActOK = actOK;
        ActCcl = actCcl;
    }

    public void Reset()
    {
        Title = string.Empty;
        Msg = string.Empty;
        ActOK = null;
        ActCcl = null;
    }
}

public class AskForSelectObj {
    public string Title;
    public string Msg;
    public MsgCenter.VoidDelegate ActOK;
    public MsgCenter.VoidDelegate ActCcl;

    /// <summary>
    /// Reset empties this list object itself, not a copy, so the caller's list is emptied too. With
    /// the parameterless constructor it stays null until Change sets it.
    /// </summary>
    public List<UnityEngine.UI.Dropdown.OptionData> NameList;

    public AskForSelectObj() {

    }
    public AskForSelectObj(string title, string msg, MsgCenter.VoidDelegate actOK, MsgCenter.VoidDelegate actCcl, List<UnityEngine.UI.Dropdown.OptionData> nameList) {
        Title = title;
        Msg = msg;
        ActOK = actOK;
        ActCcl = actCcl;
        NameList = nameList;

    }
    public void Change(string title, string msg, MsgCenter.VoidDelegate actOK, MsgCenter.VoidDelegate actCcl, List<UnityEngine.UI.Dropdown.OptionData> nameList) {
        Title = title;
        Msg = msg;
        ActOK = actOK;
        ActCcl = actCcl;
        NameList = nameList;

    }

    public void Reset()
    {
        Title = string.Empty;
        Msg = string.Empty;
        ActOK = null;
        ActCcl = null;
        NameList.Clear();
    }
}


public class LoadSrtObj
{
    public List<SrtUnit> SrtUnits;
    public Format Format;

    public LoadSrtObj()
    {
        SrtUnits = new List<SrtUnit>();
        Format = Format.none;
    }

    /// <summary>
    /// Stores the given list by reference; GM later adopts that same list as its subtitle list.
    /// </summary>
    public void Change(List<SrtUnit> srtUnits, Format format)
    {
        SrtUnits = srtUnits;
        Format = format;
    }
}

public class IDSrtUnit
{
    public int Id;
    public SrtUnit SrtUnit;

    public IDSrtUnit()
    {
        SrtUnit = new SrtUnit();
    }

    public IDSrtUnit(int id, SrtUnit srtUnit)
    {
        Id = id;
        SrtUnit = srtUnit;
    }

    /// <summary>
    /// Lets one instance be reused for each event payload without allocating a new one.
    /// </summary>
    public void Change(int id, SrtUnit srtUnit)
    {
        Id = id;
        SrtUnit = srtUnit;
    }
}


/// <summary>
/// One shared instance is reused for every warning; Change overwrites all three fields, and omitted
/// actions become null.
/// </summary>
public class WarningObject
{
    public string message;
    public System.Action okAct;
    public System.Action cclAct;

    public void Change(string msg, System.Action actOK = null,System.Action actCcl = null)
    {
        message = msg;
        okAct = actOK;
        cclAct = actCcl;
    }
}
