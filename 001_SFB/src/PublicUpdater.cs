/*
 * Polls the screen size every frame and raises the window-resize event once for each change in
 * width or height.
 */
using UnityEngine;

/// <summary>
/// 公共的更新者，上面挂了一些公共的方法
/// </summary>
public class PublicUpdater : MonoBehaviour
{
    private Vector2 OldScreenSize;

    // Use this for initialization
    void Start()
    {
        // Recording the starting size keeps the first frame from reporting a resize.
        OldScreenSize = new Vector2(Screen.width, Screen.height);
    }

    // Update is called once per frame
    void Update()
    {
        UpDateCheckScreenSize();
    }

    #region screenSize change
    private void UpDateCheckScreenSize() {
        if (Screen.width != this.OldScreenSize.x || Screen.height != this.OldScreenSize.y)
        {
            this.OldScreenSize.x = Screen.width;
            this.OldScreenSize.y = Screen.height;
            MsgCenter.RaiseWindowResizeEvt(0);
        }
    }
    #endregion

}
