/*
 * Passes clicks and drags on the scroll bar to the UI_Scroller in myScroller, which does the
 * scrolling. A drag is handled as a series of clicks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_ScrollerBar : MonoBehaviour, IPointerDownHandler, IDragHandler
{
    public UI_Scroller myScroller;
    public RectTransform rectHandler;

    public void OnDrag(PointerEventData eventData)
    {
        OnPointerDown(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        myScroller.OnScrollBarClicked(eventData);
    }

    // Use this for initialization
    void Start ()
    {
        // Start looks up the Handler child, which replaces any value set for rectHandler in the
        // inspector.
        rectHandler = transform.Find("Handler").GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update () {
		
	}

    void MakeSureSelectedUnitInView()
    {
    }
}
