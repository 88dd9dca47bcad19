/*
 * An about panel showing authorization state, a volume slider and web links. Start wires the
 * controls and MsgCenter events, then deactivates the panel, which stays subscribed while hidden.
 * PanelAboutShowEvt calls Show. Show pushes the panel onto GM.ins.panelStack, moves it to the
 * front, refreshes the auth display and pauses media. Hide pops the stack and deactivates the
 * panel. Moving the slider writes the volume to GM.gameData and GM.ins.asDee and plays that source
 * as a sample. Update stops the sample after a half-second timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelAbout : MonoBehaviour, IPanel {
    /// <summary>
    /// OnDestroy checks this flag so it never touches fields or handlers that Initiate never set
    /// up.
    /// </summary>
    bool initiated;
    Text txtAuth;
    Button btnCcl,  btnAuth, btnWeb;
    Image imgLight, imgQR;
    Slider sldVolumn;

    void Start () {
        Initiate();
        BindEvts();
        // Deactivation comes after BindEvts so the hidden panel still receives PanelAboutShowEvt.
        gameObject.SetActive(false);
    }

    void Initiate() {
        txtAuth = transform.Find("txtAuth").GetComponent<Text>();
        btnCcl = transform.Find("btnCcl").GetComponent<Button>();
        btnAuth = transform.Find("btnAuth").GetComponent<Button>();
        // The web button is found under the child name "txtWeb".
        btnWeb = transform.Find("txtWeb").GetComponent<Button>();
        imgLight = transform.Find("imgLight").GetComponent<Image>();
        imgQR = transform.Find("imgQR").GetComponent<Image>();
        sldVolumn = transform.Find("sldVolumn").GetComponent<Slider>();
        // The value is set before the listener is added, so this initial assignment does not play
        // the sample sound.
        sldVolumn.value = GM.ins.asDee.volume;
        sldVolumn.onValueChanged.AddListener(sldVolumnOnValChange);

        initiated = true;
    }

    void BindEvts () {
        MsgCenter.PanelAboutShowEvt += MsgCenter_PanelAboutShowEvt;
        MsgCenter.ImgLogoPointerDownEvt += MsgCenter_ImgLogoPointerDownEvt;
        MsgCenter.ImgLogoPointerEnterEvt += MsgCenter_ImgLogoPointerEnterEvt;
        MsgCenter.ImgLogoPointerExitEvt += MsgCenter_ImgLogoPointerExitEvt;
        MsgCenter.PanelRegisterShowEvt += MsgCenter_PanelRegisterShowEvt;

        btnCcl.onClick.AddListener(btnCclOnClick);
        btnAuth.onClick.AddListener(btnAuthOnClick);
        btnWeb.onClick.AddListener(btnWebOnClick);
    }

    void OnDestroy() {
        // The static MsgCenter events outlive this object, so its handlers are removed from them.
        if (!initiated) return;
        btnCcl.onClick.RemoveAllListeners();
        btnAuth.onClick.RemoveAllListeners();
        btnWeb.onClick.RemoveAllListeners();
        MsgCenter.PanelAboutShowEvt -= MsgCenter_PanelAboutShowEvt;
        MsgCenter.ImgLogoPointerDownEvt -= MsgCenter_ImgLogoPointerDownEvt;
        MsgCenter.ImgLogoPointerEnterEvt -= MsgCenter_ImgLogoPointerEnterEvt;
        MsgCenter.ImgLogoPointerExitEvt -= MsgCenter_ImgLogoPointerExitEvt;
        MsgCenter.PanelRegisterShowEvt -= MsgCenter_PanelRegisterShowEvt;
    }

    void Update () {
        KeyActs();
        SliderDelayTurnOffSound();
    }

    void KeyActs() {
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return)) {
            btnOKOnClick ();
        }
        if (Input.GetKeyDown(KeyCode.Escape)) {
            btnCclOnClick();
        }
    }
    /// <summary>
    /// Set by each slider change, and cleared once the sample has been stopped.
    /// </summary>
    bool sliderCanPlay;
    float sliderTimer;
    void SliderDelayTurnOffSound(){
        if (sliderCanPlay) {
            // New slider changes do not reset the timer. The sample therefore stops 0.5 s after
            // the change that started the timer, and a later change starts the cycle again. For
            // example, a drag lasting 1 s stops the sound at 0.5 s and then replays it on the next
            // change.
            sliderTimer += Time.deltaTime;
            if (sliderTimer >= 0.5f) {
                TurnOffDee();
                sliderTimer = 0;
                sliderCanPlay = false;
            }
        }
    }

    void btnWebOnClick(){
        Application.OpenURL("http://www.velvivik.example");
    }


    void sldVolumnOnValChange(float arg0) {
        // The volume is stored in game data as well as on the source, so OnEnable can restore the
        // slider from it.
        GM.gameData.SoundVolumn = arg0;
        GM.ins.asDee.volume = arg0;
        sliderCanPlay = true;
        GM.ins.asDee.Play();
    }

    /// <summary>
    /// Opening the register panel hides this panel when it is open.
    /// </summary>
    void MsgCenter_PanelRegisterShowEvt(object o) {
        // The panel hides only when active, so a hidden panel never pops an entry off the shared
        // stack.
        if (gameObject.activeSelf) Hide();
    }

    void btnAuthOnClick() {
        MsgCenter.RaisePanelRegisterShowEvt(true);
    }

    void MsgCenter_ImgLogoPointerExitEvt(object o) {
        imgQR.gameObject.SetActive(false);
    }

    void MsgCenter_ImgLogoPointerEnterEvt(object o) {
        imgQR.gameObject.SetActive(true);
    }

    void MsgCenter_ImgLogoPointerDownEvt(object o) {
        // Logo clicks open the site only while this panel is visible in the hierarchy.
        if (!gameObject.activeInHierarchy) return;
        System.Diagnostics.Process.Start("http://www.velvivik.example");
    }

    void MsgCenter_PanelAboutShowEvt(object o) {
        Show();
    }

    void btnOKOnClick() {
        Hide();
    }

    void btnCclOnClick() {
        Hide();
    }

    /// <summary>
    /// OnEnable runs before Start on the first activation, while sldVolumn is still null, so the
    /// refresh applies only on later activations.
    /// </summary>
    void OnEnable() {
        if (sldVolumn != null) {
            sldVolumn.value = GM.gameData.SoundVolumn;
        }
    }

    public void Show() {
        GM.ins.panelStack.Push(this);
        // Making the panel the last sibling draws it above the other UI children of its parent.
        transform.SetSiblingIndex(transform.parent.childCount - 1);
        FollowAuth();
        gameObject.SetActive(true);
        MsgCenter.RaiseMediaPlayPauseEvt(MediaPlayPause.pause);
    }

    public void Hide() {
        // The Count guard avoids popping an empty stack. Hide pops whichever entry is on top.
        if (GM.ins.panelStack.Count > 0) GM.ins.panelStack.Pop();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// When authorized, the auth button is hidden, one status text is shown and the light turns
    /// green. Otherwise the button is shown with the other text and a red light.
    /// </summary>
    void FollowAuth() {
        if (AlwaysIn.authObj.Authed) {  // 已经授权了。
            btnAuth.gameObject.SetActive(false);
            txtAuth.text = "已授权";
            imgLight.color = Color.green;
        } else {
            btnAuth.gameObject.SetActive(true);
            txtAuth.text = "未授权";
            imgLight.color = Color.red;
        }
    }

    public void TurnOffDee() {
        GM.ins.asDee.Stop();
    }
}
