/*
 * Shows a modal choice dialog. An AskForSelectEvt delivers an AskForSelectObj whose title, message
 * and option list fill the panel. OK or Cancel then passes the dropdown's current index to the
 * object's ActOK or ActCcl callback and hides the panel. Row height is a size unit of one
 * thirtieth of the screen height, and WindowResizeEvt recomputes it. When the second option text
 * is UTF8, the list is treated as the encoding list and the dropdown reads and writes
 * GM.gameData.EncodingIndex.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSelect : MonoBehaviour, IPanel {
    private bool initiated;

    /// <summary>
    /// Holds the options and callbacks of the current request. Initiate gives it an empty object so
    /// the button and dropdown handlers have something to read before the first request arrives.
    /// </summary>
    AskForSelectObj myObj;

    Text txtTitle;
    Text txtMsg;
    public Text txtLog;
    Button btnOK;
    Button btnCcl;
    Dropdown dropdown;

    RectTransform rectTemplate;
    RectTransform rectContent;
    RectTransform rectItem;
    RectTransform rectCheckMark;
    RectTransform rectLabel;
    Text labelText;
    int sizeUnit;

    void Start()
    {
        Initiate();
        BindEvts();
        gameObject.SetActive(false);
    }


    void Initiate()
    {
        myObj = new AskForSelectObj();
        txtTitle = transform.Find("imgTitle").Find("Text").GetComponent<Text>();
        txtMsg = transform.Find("txtMsg").GetComponent<Text>();
        btnOK = transform.Find("btnOK").GetComponent<Button>();
        btnCcl = transform.Find("btnCcl").GetComponent<Button>();
        dropdown = transform.Find("Dropdown").GetComponent<Dropdown>();

        rectTemplate = dropdown.transform.Find("Template").GetComponent<RectTransform>();
        rectContent = rectTemplate.transform.Find("Viewport").Find("Content").GetComponent<RectTransform>();
        rectItem = rectContent.transform.Find("Item").GetComponent<RectTransform>();
        rectCheckMark = rectItem.transform.Find("Item Checkmark").GetComponent<RectTransform>();
        rectLabel = rectItem.transform.Find("Item Label").GetComponent<RectTransform>();

        labelText = rectLabel.GetComponent<Text>();

        // For example, a 1080 pixel high screen gives 1080 / 30 = 36 per option row, and the
        // option font is (int)(36 * 0.7f) = 25.
        sizeUnit = Screen.height / 30;
        labelText.fontSize = (int)(sizeUnit * 0.7f);

        btnOK.onClick.AddListener(btnOKOnClick);
        btnCcl.onClick.AddListener(btnCclOnClick);
        dropdown.onValueChanged.AddListener(dropdownOnValueChange);
        initiated = true;
    }



    void BindEvts()
    {
        MsgCenter.AskForSelectEvt += MsgCenter_AskForSelectEvt;
        MsgCenter.WindowResizeEvt += MsgCenter_WindowResizeEvt;
    }


    /// <summary>
    /// Removes the button listeners and, as the other panels do, its MsgCenter handlers.
    /// </summary>
    void OnDestroy()
    {
        if (!initiated) { return; }

        btnOK.onClick.RemoveAllListeners();
        btnCcl.onClick.RemoveAllListeners();
        MsgCenter.AskForSelectEvt -= MsgCenter_AskForSelectEvt;
        MsgCenter.WindowResizeEvt -= MsgCenter_WindowResizeEvt;
    }

    void Update()
    {
        KeyActs();
    }

    void KeyActs()
    {
        // These keys do not consult the panel stack, so Enter or Escape act whenever this panel is
        // active and updating.
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            btnOKOnClick();
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            btnCclOnClick();
        }
    }

    void MsgCenter_WindowResizeEvt(object o)
    {
        sizeUnit = Screen.height / 30;
        // Keeps each current width and sets only the height, to one size unit, on the content,
        // item, checkmark and label rects.
        Vector2 size = rectContent.sizeDelta;
        size.y = sizeUnit;
        rectContent.sizeDelta = size;
        rectItem.sizeDelta = size;
        rectCheckMark.sizeDelta = size;
        rectLabel.sizeDelta = size;
        labelText.fontSize = (int)(sizeUnit * 0.7f);
    }

    /// <summary>
    /// A change is written to the encoding setting only while the encoding list is shown.
    /// </summary>
    void dropdownOnValueChange(int arg0)
    {
        // Reading NameList[1] requires the current request to have at least two options.
        if (myObj.NameList[1].text == "UTF8")
        {
            GM.gameData.EncodingIndex = arg0;
        }
    }

    void btnOKOnClick()
    {
        if (myObj.ActOK != null)
        {
            // The callback receives the chosen index, not the option text.
            myObj.ActOK.Invoke(dropdown.value);
        }
        Hide();
    }

    void btnCclOnClick()
    {
        if (myObj.ActCcl != null)
        {
            myObj.ActCcl.Invoke(dropdown.value);
        }
        Hide();
    }

    void MsgCenter_AskForSelectEvt(object o)
    {
        AskForSelectObj obj = o as AskForSelectObj;
        myObj = obj;
        txtTitle.text = obj.Title;
        txtMsg.text = obj.Msg;

        // Options are replaced wholesale on each request, so nothing from an earlier list
        // survives.
        dropdown.ClearOptions();
        dropdown.AddOptions(obj.NameList);
        if (obj.NameList[1].text == "UTF8")
        {
            // Preselects the saved encoding. Setting value also fires onValueChanged, which writes
            // the same index back.
            dropdown.value = GM.gameData.EncodingIndex;
        }
        Vector2 tempSize = rectTemplate.sizeDelta;
        // The template grows to hold every option. For example, 5 options at a 36 pixel unit give
        // a height of 180.
        tempSize.y = sizeUnit * obj.NameList.Count;
        rectTemplate.sizeDelta = tempSize;

        Show();
    }


    public void Show()
    {
        GM.ins.panelStack.Push(this);
        transform.SetSiblingIndex(transform.parent.childCount - 1);
        gameObject.SetActive(true);
        MsgCenter.RaiseMediaPlayPauseEvt(MediaPlayPause.pause);
    }

    public void Hide()
    {
        if (GM.ins.panelStack.Count > 0)
        {
            GM.ins.panelStack.Pop();
        }

        // The request is reset only after any callback has run, so a callback still sees the full
        // request.
        myObj.Reset();
        gameObject.SetActive(false);
    }
}
