/*
 * Releasing the pointer on this element switches GM between recording and not-recording modes. Any
 * other RecordState leaves the mode as it is.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_AutoState : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Pressing does nothing, so the toggle happens only on release.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        switch (GM.recordState)
        {
            case RecordState.notRecording:
                GM.SwitchToRecordMode();
                break;
            case RecordState.recording:
                GM.SwitchtoNotRecordMode();
                break;
            default:
                break;
        }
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
