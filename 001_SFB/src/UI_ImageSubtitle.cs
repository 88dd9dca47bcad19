/*
 * Keeps a pool of UI_Segment children, one for each subtitle unit, in step with MsgCenter events.
 * The child named seg is the template and the first pool entry. ShowSegs reuses pooled segments,
 * clones the template for any extra units and deactivates the rest. Load and add events redraw the
 * whole list. Edit-OK and F-button events move one segment, picked by index from an IDSrtUnit.
 * Clear hides every segment, and a window resize recomputes Size.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_ImageSubtitle : MonoBehaviour
{
    bool initiated;
    UI_Segment uiSegment;
    public RectTransform Rect;
    public Vector2 Size;
    List<UI_Segment> segments;

    IDSrtUnit idSrtUnit;

    // Use this for initialization
    void Start () {
        Initiate();
        BindEvts();
    }

    void Initiate()
    {
        idSrtUnit = new IDSrtUnit();
        // The seg child must exist when Start runs, because CreateSegment clones it.
        uiSegment = transform.Find("seg").GetComponent<UI_Segment>();
        segments = new List<UI_Segment>();
        segments.Add(uiSegment);

        initiated = true;
    }

    void BindEvts()
    {
        MsgCenter.LoadSRTGMCEvt += MsgCenter_LoadSRTGMCEvt;
        // Adding reuses the load handler, so this event's payload must also be a List<SrtUnit>,
        // and the whole list is redrawn.
        MsgCenter.BtnAddGMSuccessEvt += MsgCenter_LoadSRTGMCEvt;
        MsgCenter.WindowResizeEvt += MsgCenter_WindowResizeEvt;
        MsgCenter.SrtUnitEditbtnOKEvt += MsgCenter_SrtUnitEditbtnOKEvt;
        MsgCenter.BtnClearGMCEvt += MsgCenter_BtnClearGMCEvt;
        MsgCenter.BtnFDownGMCUpdateEvt += MsgCenter_BtnFDownGMCUpdateEvt;
        MsgCenter.BtnFUpGMCEvt += MsgCenter_BtnFUpGMCEvt;
    }

    private void OnDestroy()
    {
        if (!initiated)
            return;
        MsgCenter.LoadSRTGMCEvt -= MsgCenter_LoadSRTGMCEvt;
        MsgCenter.BtnAddGMSuccessEvt -= MsgCenter_LoadSRTGMCEvt;
        MsgCenter.WindowResizeEvt -= MsgCenter_WindowResizeEvt;
        MsgCenter.SrtUnitEditbtnOKEvt -= MsgCenter_SrtUnitEditbtnOKEvt;
        MsgCenter.BtnClearGMCEvt -= MsgCenter_BtnClearGMCEvt;
        MsgCenter.BtnFDownGMCUpdateEvt -= MsgCenter_BtnFDownGMCUpdateEvt;
        MsgCenter.BtnFUpGMCEvt -= MsgCenter_BtnFUpGMCEvt;
    }

    // Update is called once per frame
    void Update ()
    {		
	}

    private void MsgCenter_BtnClearGMCEvt(object o)
    {
        ClearSegs();
    }

    private void MsgCenter_MediaGotGMCEvt(object o)
    {
        ShowSegs(GM.SrtUnits);
    }

    private void MsgCenter_SrtUnitEditbtnOKEvt(object o)
    {
        idSrtUnit = o as IDSrtUnit;
        // Id indexes segments directly, so it must be lower than segments.Count, which means it
        // must fall within the last list shown.
        segments[idSrtUnit.Id].SetPos(idSrtUnit.SrtUnit);
    }

    private void MsgCenter_BtnFDownGMCUpdateEvt(object o)
    {
        idSrtUnit = o as IDSrtUnit;
        segments[idSrtUnit.Id].SetPos(idSrtUnit.SrtUnit);
    }

    private void MsgCenter_BtnFUpGMCEvt(object o)
    {
        idSrtUnit = o as IDSrtUnit;
        segments[idSrtUnit.Id].SetPos(idSrtUnit.SrtUnit);
    }

    private void MsgCenter_LoadSRTGMCEvt(object o)
    {
        var srtUnits = o as List<SrtUnit>;
        ShowSegs(srtUnits);
    }

    private void MsgCenter_WindowResizeEvt(object o)
    {
        RefreshSize();
    }

    void ShowSegs(List<SrtUnit> srtUnits)
    {
        // An empty list hides the segments from a previous load and returns early.
        if (srtUnits.Count == 0)
        {
            ClearSegs();
            return;
        }
        // Example: with 5 units and 8 pooled segments, segments 0 to 4 are refilled and 5 to 7 are
        // hidden. With 10 units and 8 pooled segments, two clones are added.
        int count = 0;
        for (int i = 0; i < srtUnits.Count; i++)
        {
            ++count;
            if (i < segments.Count)
            {
                segments[i].gameObject.SetActive(true);
                segments[i].Show(srtUnits[i], i);
            }
            else
            {
                // At this point i equals segments.Count, so the appended clone lands at index i,
                // and list position keeps matching unit index.
                var seg = CreateSegment();
                seg.Show(srtUnits[i], i);
            }
        }
        for (int i = count; i < segments.Count; i++)
        {
            segments[i].gameObject.SetActive(false);
        }
    }

    void ClearSegs()
    {
        for (int i = 0; i < segments.Count; i++)
            segments[i].Hide();
    }

    UI_Segment CreateSegment()
    {
        // The clone is parented to this transform and copies the template's current state.
        var newSeg = Instantiate(uiSegment.gameObject, this.transform).GetComponent<UI_Segment>();
        segments.Add(newSeg);
        return newSeg;
    }

    public void RefreshSize()
    {
        if (Rect == null)
            Rect = GetComponent<RectTransform>();
        // Size is the anchor span times the screen size. Example: anchors 0.1 to 0.9 on a
        // 1920-pixel-wide screen give 0.8 × 1920 = 1536. Offsets are ignored, so Size is the real
        // size only when the offsets are zero and the parent fills the screen.
        var xRate = Rect.anchorMax.x - Rect.anchorMin.x;
        var yRate = Rect.anchorMax.y - Rect.anchorMin.y;
        Size.x = xRate * Screen.width;
        Size.y = yRate * Screen.height;
    }
}
