/*
 * Scrolls a vertical list of UI_SrtUnit rows, one per subtitle unit, with a scroll bar handle kept
 * in step. The scroll position is contentPosYrate, from 0 to 1, where 1 is the top. The mouse
 * wheel, drags, bar clicks and a lerp toward targetContentPosYrate all change it and then call
 * PositionContent, which moves both the content and the handle. Rows are reused: a load hides
 * every row, refills existing rows in order and clones the inactive template for the rest, each
 * clone one row height below the last. Sizes come from the screen and the RectTransform anchors,
 * are shared through GM.ScrollSize and are recomputed on WindowResizeEvt.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_Scroller : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {
    private bool initiated;

    RectTransform Content;
    RectTransform myRect;
    RectTransform templateUnitRect;
    UI_SrtUnit templateUiSrtUnit;
    UI_ScrollerBar myBar;

    /// <summary>
    /// Local y of the last row; CreateUISrtUnit places each new row one row height below it.
    /// </summary>
    float curLowestUnitPosY;
    float dfltAchrMax;
    float dfltAchrMin;
    float uiSrtUnitHeight;
    float barHighestPoint;
    float barLowestPoint;
    /// <summary>
    /// 1 puts the first row at the top, and 0 scrolls the content up as far as it goes.
    /// </summary>
    float contentPosYrate;
    float scrollSpeed;
    float contentTotalHeight;
    /// <summary>
    /// LerpContent eases toward this value while canLerp is true.
    /// </summary>
    float targetContentPosYrate;
    /// <summary>
    /// Handle length as a fraction of the bar; loading a list sets it from the unit count.
    /// </summary>
    float barLengthRateShouldBe;

    public bool canLerp;
    IDSrtUnit idSrtUnit;
    List<UI_SrtUnit> uI_SrtUnits;

    void Start()
    {
        Initiate();
        BindEvts();
    }

    void Initiate()
    {
        scrollSpeed = 10f;
        contentPosYrate = 1f;
        Content = transform.Find("Content").GetComponent<RectTransform>();
        uI_SrtUnits = new List<UI_SrtUnit>();
        // Every child present at start, the template among them, becomes a reusable row. ShowUnits
        // fills these by index before cloning more.
        for (int i = 0; i < Content.childCount; i++)
        {
            var uI_SrtUnit = Content.GetChild(i).GetComponent<UI_SrtUnit>();
            uI_SrtUnits.Add(uI_SrtUnit);
        }

        templateUiSrtUnit = Content.Find("UI_SrtUnit").GetComponent<UI_SrtUnit>();
        myBar = transform.Find("ScrollerBar").GetComponent<UI_ScrollerBar>();
        myBar.myScroller = this;
        myRect = GetComponent<RectTransform>();
        GM.ScrollSize.y = Screen.height * (myRect.anchorMax.y - myRect.anchorMin.y);

        RefreshSize();

        templateUnitRect = templateUiSrtUnit.GetComponent<RectTransform>();
        // The template's position is where the row stack starts.
        curLowestUnitPosY = templateUnitRect.localPosition.y;
        templateUiSrtUnit.gameObject.SetActive(false);
        barLengthRateShouldBe = 1f;
        GetBarHighLowPoints();
        idSrtUnit = new IDSrtUnit();
        canLerp = false;
        initiated = true;
    }

    void BindEvts()
    {
        MsgCenter.LoadSRTGMCEvt += MsgCenter_LoadSRTGMCEvt;
        MsgCenter.BtnAddGMSuccessEvt += MsgCenter_LoadSRTGMCEvt;
        MsgCenter.WindowResizeEvt += MsgCenter_WindowResizeEvt;
        MsgCenter.BtnClearGMCEvt += MsgCenter_BtnClearGMCEvt;
        MsgCenter.BtnFUpGMCEvt += MsgCenter_BtnFUpGMCEvt;
        MsgCenter.SelectEvt += MsgCenter_SelectEvt;
        MsgCenter.RecordFinishEvt += MsgCenter_RecordFinishEvt;
    }


    void OnDestroy()
    {
        if (!initiated) { return; }
        MsgCenter.LoadSRTGMCEvt -= MsgCenter_LoadSRTGMCEvt;
        MsgCenter.BtnAddGMSuccessEvt -= MsgCenter_LoadSRTGMCEvt;
        MsgCenter.WindowResizeEvt -= MsgCenter_WindowResizeEvt;
        MsgCenter.BtnClearGMCEvt -= MsgCenter_BtnClearGMCEvt;
        MsgCenter.BtnFUpGMCEvt -= MsgCenter_BtnFUpGMCEvt;
        MsgCenter.SelectEvt -= MsgCenter_SelectEvt;
        MsgCenter.RecordFinishEvt -= MsgCenter_RecordFinishEvt;
    }

    void Update()
    {
        UpdateWhenMouseScroll();
        KeyAct();
        LerpContent();
    }

    public void UpdateWhenMouseScroll()
    {
        float scrollVal = Input.mouseScrollDelta.y;
        // Wheel input only counts while the cursor is within the list's width.
        if (scrollVal == 0 || Input.mousePosition.x >= GM.ScrollSize.x) { return; }
        // Each step moves the rate by scrollSpeed * deltaTime / unit count. With 50 units at 60
        // frames a second that is 1/50 * 10 * 0.0167, about 0.0033. Because the content span also
        // grows with the count, the distance per step in rows stays about the same for any list
        // length.
        contentPosYrate += 1f / GM.SrtUnits.Count * scrollVal * scrollSpeed * Time.deltaTime;
        contentPosYrate = contentPosYrate > 1 ? 1 : (contentPosYrate < 0 ? 0 : contentPosYrate);
        PositionContent(contentPosYrate);
    }

    void KeyAct()
    {
    }

    void LerpContent()
    {
        if (!canLerp) { return; }
        // Covers 10 percent of the remaining gap each frame, then snaps to the target and stops
        // once within 0.001.
        contentPosYrate = Mathf.Lerp(contentPosYrate, targetContentPosYrate, 0.1f);
        PositionContent(contentPosYrate);
        if (Mathf.Abs(contentPosYrate - targetContentPosYrate) <= 0.001f)
        {
            contentPosYrate = targetContentPosYrate;
            PositionContent(contentPosYrate);
            canLerp = false;
        }
    }

    void MsgCenter_RecordFinishEvt(object o)
    {
        canLerp = true;
        // After a recording finishes, the list glides back to the top.
        targetContentPosYrate = 1f;
    }

    void MsgCenter_SelectEvt(object o)
    {
        MoveContentToNext();
    }

    void MsgCenter_BtnFUpGMCEvt(object o)
    {
        idSrtUnit = o as IDSrtUnit;
        // Redraws only the changed row before moving toward the selection.
        uI_SrtUnits[idSrtUnit.Id].Show(idSrtUnit.SrtUnit, idSrtUnit.Id);
        MoveContentToNext();
    }


    void MsgCenter_BtnClearGMCEvt(object o)
    {
        ClearUnits();
    }


    void MsgCenter_LoadSRTGMCEvt(object o)
    {
        ClearUnits();
        List<SrtUnit> sus = o as List<SrtUnit>;
        contentTotalHeight = sus.Count * uiSrtUnitHeight;
        targetContentPosYrate = 1;
        // Sets the handle fraction from the unit count n. Up to 10 units the handle fills the bar.
        // From 11 to 19 it is 1/(n − 10), so 15 units give 1/5. From 20 units on it is 1/10.
        int barDivisor = sus.Count <= 10 ? 1 : (sus.Count >= 20 ? 10 : sus.Count - 10);
        barLengthRateShouldBe = 1f / barDivisor;
        canLerp = true;
        ShowUnits(sus);
    }

    public void OnScrollBarClicked(PointerEventData eventData)
    {
        // With 10 or fewer units the handle fills the bar, so clicks are ignored.
        if (GM.SrtUnits.Count <= 10) { return; }
        // Maps the pointer's screen y between the bar's lowest and highest points to 0 to 1,
        // clamped below.
        float rate = ((eventData.position.y - barLowestPoint) / (barHighestPoint - barLowestPoint));
        contentPosYrate = (rate > 1 ? 1 : (rate < 0 ? 0 : rate));
        PositionContent(contentPosYrate);
    }

    void MsgCenter_WindowResizeEvt(object o)
    {
        RefreshSize();
    }

    void CreateUISrtUnit(SrtUnit srtUnit, int index)
    {
        // Reads the current last row's y so the clone lands below it, even when that row is
        // hidden.
        curLowestUnitPosY = uI_SrtUnits[uI_SrtUnits.Count - 1].transform.localPosition.y;
        var g = Instantiate(templateUiSrtUnit.gameObject, Content);
        UI_SrtUnit uI_SrtUnit = g.GetComponent<UI_SrtUnit>();
        RectTransform rect = g.GetComponent<RectTransform>();
        curLowestUnitPosY -= uiSrtUnitHeight;
        rect.localPosition = rect.localPosition.With(null, curLowestUnitPosY, null);
        uI_SrtUnits.Add(uI_SrtUnit);
        uI_SrtUnit.Show(srtUnit, index);
    }

    void GetBarHighLowPoints()
    {
        // Bar bounds come from the anchors in screen pixels. For example, a height of 1000 with y
        // anchors 0.1 to 0.9 gives lowest 100 and highest 1000 − 100 = 900.
        float lowPoint = Screen.height * myRect.anchorMin.y;//低点s
        float gapAboveHighPoint = Screen.height * (1 - myRect.anchorMax.y);//高点s
        barHighestPoint = Screen.height - gapAboveHighPoint;
        barLowestPoint = lowPoint;
    }

    void PositionBarHandler(float rate)
    {
        // The handle's top anchor is mapped into the range from 1 to barLengthRateShouldBe and its
        // bottom into 1 − barLengthRateShouldBe to 0. Both ranges are offset by the handle length
        // at each end.
        float v1, v2;
        float start1 = 1f;
        float end1 = barLengthRateShouldBe;
        float start2 = 1f - barLengthRateShouldBe;
        float end2 = 0f;
        v1 = rate.FindRateValInRange(start1, end1);
        v2 = rate.FindRateValInRange(start2, end2);
        myBar.rectHandler.anchorMax = myBar.rectHandler.anchorMax.With2(null, v1);
        myBar.rectHandler.anchorMin = myBar.rectHandler.anchorMin.With2(null, v2);
    }

    void RefreshSize()
    {
        // List width in pixels; UpdateWhenMouseScroll takes wheel input only left of this x.
        GM.ScrollSize.x = Screen.width * GM.winSrtWidth * (myRect.anchorMax.x - myRect.anchorMin.x);
        GM.ScrollSize.y = Screen.height * (myRect.anchorMax.y - myRect.anchorMin.y);
        // Each row is a tenth of the visible height, so ten rows fill the view, which matches the
        // 10-unit thresholds used for the bar.
        uiSrtUnitHeight = GM.ScrollSize.y * 0.1f;
        contentTotalHeight = uiSrtUnitHeight * GM.SrtUnits.Count;
        GetBarHighLowPoints();
        MsgCenter.RaiseScrollSizeChangeEvt(GM.ScrollSize);
        Content.localPosition = Content.localPosition.With(0, null, null);
    }

    void ClearUnits()
    {
        // Rows are hidden rather than destroyed, so later loads reuse them.
        for (int i = 0; i < uI_SrtUnits.Count; i++)
        {
            uI_SrtUnits[i].Hide();
        }
    }

    void ShowUnits(List<SrtUnit> srtUnits)
    {
        for (int i = 0; i < srtUnits.Count; i++)
        {
            if (i < uI_SrtUnits.Count)
            {
                uI_SrtUnits[i].Show(srtUnits[i], i);
            }
            else
            {
                CreateUISrtUnit(srtUnits[i], i);
            }
        }
    }

    void PositionContent(float rate)
    {
        PositionBarHandler(rate);

        // When the rows overflow the view, rate 0 shifts the content up by the overflow. For
        // example, 30 rows of 50 pixels in a 500 pixel view give y = (1 − rate) * 1000.
        if (GM.SrtUnits.Count * uiSrtUnitHeight >= GM.ScrollSize.y)
        {
            Content.localPosition = Content.localPosition.With(null, (1 - rate) * (contentTotalHeight - GM.ScrollSize.y), null);
        }
        else
        {
            Content.localPosition = Content.localPosition.With(null, (1 - rate) * contentTotalHeight, null);
        }
    }

    void MoveContentToNext()
    {
        if (GM.SrtUnits.Count == 0) { return; }
        // Ignored while a glide is running. If the list fits in the view, the previous target is
        // kept.
        if (canLerp) { return; }
        if (GM.SrtUnits.Count * uiSrtUnitHeight > GM.ScrollSize.y)
        {
            // Targets the selected row: with 21 units and index 5, the target is (21 − 1 − 5) / 20
            // = 0.75.
            targetContentPosYrate = (GM.SrtUnits.Count - 1 - GM.selectedUnitIndex) / (GM.SrtUnits.Count - 1f);
        }
        canLerp = true;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }


    public void OnPointerUp(PointerEventData eventData)
    {
        OpenFile();
    }

    void OpenFile()
    {
        // Releasing the pointer over an empty list requests a file load.
        if (GM.SrtUnits.Count != 0) { return; }
        MsgCenter.RaiseRequestLoadSrtEvt(0);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (GM.SrtUnits.Count == 0) { return; }
        float f = eventData.delta.y;
        if (f == 0) { return; }
        // Only the sign of delta.y sets the direction, and the drag length scales the step.
        // Dragging upward lowers the rate and so moves toward the end of the list.
        float delta = (f / Mathf.Abs(f));
        float newRate = contentPosYrate + Time.deltaTime * delta * -1f * eventData.delta.magnitude * (1f / GM.SrtUnits.Count);
        contentPosYrate = newRate > 1f ? 1 : (newRate < 0 ? 0 : newRate);
        PositionContent(contentPosYrate);
    }
}
