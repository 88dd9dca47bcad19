/*
 * Shows one subtitle entry as a row in a scrolling list. The row displays the entry's text on a
 * background whose colour depends on selection state and on whether the entry is flagged normal.
 * Rows stack by Index whenever the scroll area resizes. A pointer release that stays within a few
 * pixels of its press selects the row through GM. Selection and edit messages carry index-tagged
 * payloads; a row acts on those naming its own Index and clears its highlight for any other
 * selection.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

public class UI_SrtUnit : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private bool initiated = false;
    private SrtUnit mySrtUnit;

    private Text txtContent;
    private Image imgBG;

    public SrtSelect mySele;

    private Color colorSelected;
    private Color colorUnselected;
    
    /// <summary>
    /// The alert pair replaces the normal pair whenever the entry's IsNormal is false.
    /// </summary>
    private Color colorSelectedAlert;
    private Color colorUnSelectedAlert;

    private RectTransform myRect;

    public int Index;

    private IDSrtUnit idSrtUnit = null;

    /// <summary>
    /// Press position, compared on release to tell a tap from a scroll drag.
    /// </summary>
    private Vector2 lastPointerVec;

    void Start()
    {
        Initiate();
        BindEvt();
    }

    /// <summary>
    /// SetContent can run before Start, so the child lookups and colours are guarded to happen only
    /// once.
    /// </summary>
    public void Initiate()
    {
        if (!initiated)
        {
            colorSelected = new Color(0f, 1f, 0f, 1);
            colorUnselected = new Color(0f, 0f, 0f, 0);
            colorSelectedAlert = Color.red;
            colorUnSelectedAlert = new Color(0.3f, 0f, 0, 1);
            idSrtUnit = new IDSrtUnit();
            // Needs children named txtContent and imgBG. Find returns null otherwise, and the
            // GetComponent call then throws.
            this.txtContent = transform.Find("txtContent").GetComponent<Text>();
            this.imgBG = transform.Find("imgBG").GetComponent<Image>();
            mySele = SrtSelect.unselected;
            this.myRect = this.GetComponent<RectTransform>();

            initiated = true;
        }
    }

    private void BindEvt()
    {
        MsgCenter.SelectEvt += MsgCenter_SelectEvt;
        MsgCenter.SrtUnitEditbtnOKEvt += MsgCenter_SrtUnitEditbtnOKEvt;
        MsgCenter.LoadSRTGMCEvt += MsgCenter_LoadSRTGMCEvt;
        
        MsgCenter.ScrollSizeChangeEvt += MsgCenter_ScrollSizeChangeEvt;
    }

    private void MsgCenter_ScrollSizeChangeEvt(object o)
    {
        Vector2 parentSize = (Vector2)o;
        // Each row is 90% of the parent's width and 10% of its height. For example, a 1000-high
        // parent gives 100-high rows.
        myRect.sizeDelta = new Vector2(parentSize.x * 0.9f, parentSize.y * 0.1f);
        // Rows hang down from the top by Index. With ScrollSize.y 1000 and row height 100, Index 2
        // sits at 500 - 50 - 200 = 250.
        myRect.localPosition = new Vector3(Screen.width * -0.039f, GM.ScrollSize.y / 2f - myRect.sizeDelta.y / 2 - Index * myRect.sizeDelta.y, myRect.localPosition.z);
    }

    void OnDestroy()
    {
        MsgCenter.SelectEvt -= MsgCenter_SelectEvt;
        MsgCenter.SrtUnitEditbtnOKEvt -= MsgCenter_SrtUnitEditbtnOKEvt;
        MsgCenter.LoadSRTGMCEvt -= MsgCenter_LoadSRTGMCEvt;
        MsgCenter.ScrollSizeChangeEvt -= MsgCenter_ScrollSizeChangeEvt;
    }


    void Update()
    {
        KeyAct();
    }

    private void KeyAct()
    {
    }

    public void SetContent(SrtUnit srtUnit)
    {
        Initiate();
        mySrtUnit = srtUnit;
        DisplayContent();
    }

    private void MsgCenter_LoadSRTGMCEvt(object o)
    {
        DeSelect(false);
    }

    private void MsgCenter_SrtUnitEditbtnOKEvt(object o)
    {
        // The payload must be an IDSrtUnit. The field is overwritten by every payload, even ones
        // for other rows, before the Id check.
        this.idSrtUnit = o as IDSrtUnit;
        if (this.idSrtUnit.Id != this.Index) return;
        this.mySrtUnit = idSrtUnit.SrtUnit;
        this.DisplayContent();
    }

    private void MsgCenter_SelectEvt(object o)
    {
        // Same toggle rule as the timeline bars: a matching boxed int flips the state, and any
        // other index deselects.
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
        lastPointerVec = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Movement over 3 pixels counts as a drag and is ignored. For example, a release at
        // (102,202) after a press at (100,200) moves about 2.83 and selects, while (104,200) moves
        // 4 and does nothing.
        if ((eventData.position - lastPointerVec).magnitude > 3)
        {
            return;
        }
        GM.selectedUnitIndex = Index;
        GM.Select(Index);
    }

    private void Select()
    {
        mySele = SrtSelect.selected;
        DisplayContent();
        // Unlike DeSelect(false), selecting also records this row as the global selection.
        GM.selectedUnitIndex = Index;
    }

    private void DeSelect(bool changeGM)
    {
        mySele = SrtSelect.unselected;
        DisplayContent();
        if (changeGM)
        {
            GM.selectedUnitIndex = -1;
        }
    }

    private void DisplayContent()
    {
        if (this.txtContent == null)
        {
            this.txtContent = transform.Find("txtContent").GetComponent<Text>();
        }
        if (mySrtUnit == null)
        {
            // A missing entry is replaced by an empty SrtUnit, so the colour and text lines below
            // always have an object to read.
            mySrtUnit = new SrtUnit();
        }
        switch (mySele)
        {
            case SrtSelect.unselected:
                txtContent.color = Color.white;
                // Unselected rows are transparent unless flagged, in which case they turn dark
                // red.
                imgBG.color = mySrtUnit.IsNormal ? colorUnselected : colorUnSelectedAlert;
                break;
            case SrtSelect.selected:
                txtContent.color = Color.black;
                imgBG.color = mySrtUnit.IsNormal ? colorSelected : colorSelectedAlert;
                break;
        }
        txtContent.text = mySrtUnit.Content;
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
    public void Show(SrtUnit srtUnit, int index)
    {
        // SetContent runs Initiate itself, so Show works on a row whose Start has not run yet;
        // Index is assigned after the content is drawn.
        this.SetContent(srtUnit);

        this.Index = index;
        this.gameObject.SetActive(true);
    }
}
