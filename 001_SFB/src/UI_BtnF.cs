/*
 * Passes pointer down and pointer up on this element to the UIs instance in myUI, which must be
 * assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_BtnF : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public UIs myUI;
    public void OnPointerDown(PointerEventData eventData)
    {
        myUI.OnBtnFPointerDown();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        myUI.OnBtnFPointerUp();
    }
}
