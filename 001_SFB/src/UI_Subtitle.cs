/*
 * Shows a line of text on request and hides it when MsgCenter raises BtnFUpGMCEvt. The
 * subscription is kept while the object is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Subtitle : MonoBehaviour
{
    bool initiated;

    Text myText;

	// Use this for initialization
	void Start ()
    {
        Initiate();
        BindEvts();
    }

    void Initiate()
    {
        myText = transform.Find("Text").GetComponent<Text>();

        initiated = true;
    }

    void BindEvts()
    {
        MsgCenter.BtnFUpGMCEvt += MsgCenter_BtnFUpGMCEvt;
    }

    private void OnDestroy()
    {
        if (!initiated)
            return;
        MsgCenter.BtnFUpGMCEvt -= MsgCenter_BtnFUpGMCEvt;
    }

    // Update is called once per frame
    void Update ()
    {

    }

    private void MsgCenter_BtnFUpGMCEvt(object o)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// myText is assigned in Start, so Show works only after Start has run. Show activates the
    /// object before writing the text.
    /// </summary>
    public void Show(string str)
    {
        gameObject.SetActive(true);
        myText.text = str;
    }
}
