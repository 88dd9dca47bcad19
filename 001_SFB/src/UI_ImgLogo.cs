/*
 * Turns pointer down, enter and exit on the logo image into the matching MsgCenter events, each
 * sent with a payload of 0. Subscribers decide what happens.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_ImgLogo : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        MsgCenter.RaiseImgLogoPointerDownEvt(0);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        MsgCenter.RaiseImgLogoPointerEnterEvt(0);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        MsgCenter.RaiseImgLogoPointerExitEvt(0);
    }

    // Use this for initialization
    void Start ()
    {		
	}
	
	// Update is called once per frame
	void Update ()
    {		
	}
}
