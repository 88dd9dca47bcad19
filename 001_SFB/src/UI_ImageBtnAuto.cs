using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Only removes the button's click listeners when destroyed; a null button means Start never found
/// one.
/// </summary>
public class UI_ImageBtnAuto : MonoBehaviour {

    Button thisButton;

    // Use this for initialization
    void Start ()
    {		
        thisButton = GetComponent<Button>();
    }

    private void OnDestroy()
    {
        if (thisButton == null)
            return;
        thisButton.onClick.RemoveAllListeners();
    }

    // Update is called once per frame
    void Update ()
    {
		
	}
}
