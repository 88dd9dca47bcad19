/*
 * Drives a clickable progress bar made of two fill images. The green bar shows playback position
 * and the white bar previews the mouse position while the pointer hovers. Time-change and
 * silent-player playing events set the green fill, and media-got and reach-end events reset both
 * bars. Clicking or dragging turns pointer x into a rate from 0 to 1 and raises
 * ProgressChangeToStopEvt, and clear raises the same event with 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_ImgProgress : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    RectTransform myRect;
    Image imgWhiteBar;
    Image imgGreenBar;

    bool pointerHovering;

    /// <summary>
    /// The anchors give the bar's span as fractions of its parent. The rate calculations below
    /// treat that parent as the full screen width.
    /// </summary>
    float leftAnchorX { get { return myRect.anchorMin.x; } }
    float rightAnchorX { get { return myRect.anchorMax.x; } }
    float widthRate { get { return myRect.anchorMax.x - myRect.anchorMin.x; } }

    private void Start()
    {
        Initiate();
        BindEvents();
    }

    private void Update()
    {
        OnPointerHovering();
    }

    void Initiate()
    {
        myRect = GetComponent<RectTransform>();
        imgWhiteBar = transform.Find("imgWhiteBar").GetComponent<Image>();
        imgGreenBar = transform.Find("imgGreenBar").GetComponent<Image>();

        // The white preview bar stays hidden until the pointer enters.
        imgWhiteBar.enabled = false;
        ResetProgresses();
    }

    void BindEvents()
    {
        MsgCenter.MediaReachEndEvt += MsgCenter_MediaReachEndEvt;
        MsgCenter.MediaGotGMCEvt += MsgCenter_MediaGotGMCEvt;
        MsgCenter.MediaTimeChangeEvt += MsgCenter_MediaTimeChangeEvt;
        MsgCenter.BtnClearGMCEvt += MsgCenter_BtnClearGMCEvt;

        // GM.silentPlayer must already exist when Start runs.
        GM.silentPlayer.PlayingEvt += SilentPlayer_PlayingEvt;
    }

    void OnDestroy()
    {
        MsgCenter.MediaReachEndEvt -= MsgCenter_MediaReachEndEvt;
        MsgCenter.MediaGotGMCEvt -= MsgCenter_MediaGotGMCEvt;
        MsgCenter.MediaTimeChangeEvt -= MsgCenter_MediaTimeChangeEvt;
        MsgCenter.BtnClearGMCEvt -= MsgCenter_BtnClearGMCEvt;
        GM.silentPlayer.PlayingEvt -= SilentPlayer_PlayingEvt;
    }

    private void MsgCenter_BtnClearGMCEvt(object o)
    {
        MsgCenter.RaiseProgressChangeToStopEvt(0f);
    }

    private void MsgCenter_MediaTimeChangeEvt(object o)
    {
        // The payload must be a boxed float, because unboxing any other type throws.
        imgGreenBar.fillAmount = (float)o;
    }

    private void MsgCenter_MediaGotGMCEvt(object o)
    {
        ResetProgresses();
    }

    private void MsgCenter_MediaReachEndEvt(object o)
    {
        ResetProgresses();
    }

    void ResetProgresses()
    {
        imgGreenBar.fillAmount = 0;
        imgWhiteBar.fillAmount = 0;
    }

    void SilentPlayer_PlayingEvt(object o)
    {
        var obj = o as PlayingEvtObj;
        imgGreenBar.fillAmount = obj.rate;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Example: on a 1000-pixel screen with anchors 0.2 to 0.8, x = 500 gives (500 − 200) / 600
        // = 0.5.
        var rate = (eventData.position.x - Screen.width * leftAnchorX) / (Screen.width * widthRate);
        // Positions past the ends are clamped. For example, x = 900 gives about 1.17, which
        // becomes 1.
        rate = rate > 1 ? 1 : rate < 0 ? 0 : rate;
        // The green bar isn't set here. It moves only when a time-change or playing event arrives.
        MsgCenter.RaiseProgressChangeToStopEvt(rate);
    }

    /// <summary>
    /// 拖动进度条
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        // Each drag step repeats the click mapping, so seeking follows the pointer.
        OnPointerDown(eventData);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        pointerHovering = true;
        imgWhiteBar.enabled = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        pointerHovering = false;
        imgWhiteBar.enabled = false;
    }

    void OnPointerHovering()
    {
        if (pointerHovering)
        {
            // Uses the same mapping as OnPointerDown but reads Input.mousePosition, because Update
            // has no event data.
            float rate = (Input.mousePosition.x - Screen.width * leftAnchorX) / (Screen.width * widthRate);
            rate = rate > 1 ? 1 : rate < 0 ? 0 : rate;
            imgWhiteBar.fillAmount = rate;
        }
    }
}
