/*
 * Draws one subtitle's time span as a coloured bar on a timeline. It stretches the bar's anchors
 * between the start and end fractions of the player's length and tints it by selection state.
 * Pointer presses only pass the index to GM. The bar changes colour when an index arrives through
 * the selection or segment-click messages, and it repositions whenever the player's length
 * changes.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;


public class UI_Segment : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    bool initiated = false;
    public int Index;
    public RectTransform myRect;
    Image img;
    Color colorD;
    Color colorS;
    /// <summary>
    /// Decides which of the two colours DisplayContent applies.
    /// </summary>
    public SrtSelect mySele;

    void Start()
    {
        this.Initiate();
        this.BindEvts();
    }

    void Initiate()
    {
        this.img = GetComponent<Image>();
        this.myRect = this.GetComponent<RectTransform>();

        // colorD is the resting tint and colorS the selected tint; both are half transparent so
        // the timeline shows through.
        this.colorD = new Color(0.7f, 0.7f, 1f, 0.5f);
        this.colorS = new Color(1f, 1f, 0f, 0.5f);
        this.img.color = this.colorD;

        this.initiated = true;
    }

    void BindEvts()
    {
        // Both messages share one handler, so either one toggles this bar in the same way.
        MsgCenter.SelectEvt += MsgCenter_ClickSegEvt;
        MsgCenter.ClickSegEvt += MsgCenter_ClickSegEvt;
        MsgCenter.LoadSRTGMCEvt += MsgCenter_LoadSRTGMCEvt;

        GM.silentPlayer.LengthChangeEvt += SilentPlayer_LengthChangeEvt;
    }

    void OnDestroy()
    {
        MsgCenter.SelectEvt -= MsgCenter_ClickSegEvt;
        MsgCenter.ClickSegEvt -= MsgCenter_ClickSegEvt;
        MsgCenter.LoadSRTGMCEvt -= MsgCenter_LoadSRTGMCEvt;
        GM.silentPlayer.LengthChangeEvt -= SilentPlayer_LengthChangeEvt;
    }

    void Update()
    {
    }

    private void MsgCenter_LoadSRTGMCEvt(object o)
    {
        DeSelect(false);
    }

    private void MsgCenter_ClickSegEvt(object o)
    {
        // The payload must be a boxed int or the cast throws. A matching index flips the state,
        // and any other index clears it.
        if ((int)o == Index)
        {
            switch (mySele)
            {
                case SrtSelect.unselected:
                    Select();
                    break;
                case SrtSelect.selected:
                    DeSelect(false);
                    break;
            }
        }
        else
        {
            DeSelect(false);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        GM.selectedUnitIndex = Index;
        GM.Select(Index);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    private void SilentPlayer_LengthChangeEvt(object o)
    {
        // Bounds check: a bar whose Index no longer has a unit keeps its old position instead of
        // indexing past the list.
        if (GM.SrtUnits.Count > this.Index)
        {
            this.SetPos(GM.SrtUnits[Index]);
        }
    }

    private void Select()
    {
        mySele = SrtSelect.selected;
        DisplayContent();
    }

    private void DeSelect(bool changeGM)
    {
        mySele = SrtSelect.unselected;
        DisplayContent();
        // Only true clears the global selection; every caller here passes false, so
        // GM.selectedUnitIndex is left as is.
        if (changeGM)
        {
            GM.selectedUnitIndex = -1;
        }
    }

    private void DisplayContent()
    {
        if (this.img == null)
        {
            this.img = GetComponent<Image>();
        }
        switch (mySele)
        {
            case SrtSelect.unselected:
                img.color = this.colorD;
                break;
            case SrtSelect.selected:
                img.color = this.colorS;
                break;
        }
    }

    public void SetPos(SrtUnit srtUnit)
    {
        // The anchors are fractions of the whole length. For example, StartTime 10 and EndTime 15
        // with Length 60 give anchors x from about 0.167 to 0.25.
        float start = srtUnit.StartTime / GM.silentPlayer.Length;
        float end = srtUnit.EndTime / GM.silentPlayer.Length;
        Vector2 min = myRect.anchorMin;
        Vector2 max = myRect.anchorMax;

        min.x = start;
        max.x = end;
        myRect.anchorMax = max;
        myRect.anchorMin = min;

        // Zero offsets make the rect fill exactly the span between its anchors, with no leftover
        // pixel margin.
        myRect.offsetMax = Vector2.zero;
        myRect.offsetMin = Vector2.zero;
    }

    public void Show(SrtUnit srtUnit, int index)
    {
        // Index is set before positioning and activation, so later messages compare against the
        // new index.
        this.Index = index;
        this.SetPos(srtUnit);
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
