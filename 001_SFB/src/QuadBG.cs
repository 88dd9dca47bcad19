/*
 * Stretches the quad to fill the main camera's view, on Start and on every WindowResizeEvt. It
 * maps three screen corners to world space and takes the x distance between the top corners as
 * width and the y distance between the right corners as height. It also sets GM.marginTop from
 * GM.marginRight and the aspect ratio. For example, at 1920×1080 with marginRight 0.02, marginTop
 * is about 0.0356.
 */
using UnityEngine;

public class QuadBG : MonoBehaviour {
	void Start () {
        BindEvts();
        // Calling the handler directly sizes the quad once before any resize event, and the
        // argument is ignored.
        MsgCenter_WindowResizeEvt(0);
	}
	
	void Update () {
	}

    void BindEvts() {
        MsgCenter.WindowResizeEvt += MsgCenter_WindowResizeEvt;
    }

    void OnDestroy() {
        MsgCenter.WindowResizeEvt -= MsgCenter_WindowResizeEvt;
    }

    void MsgCenter_WindowResizeEvt(object o) {
        Vector3 topLeft = new Vector3(0f, Screen.height);
        Vector3 topRight = new Vector3(Screen.width, Screen.height);
        Vector3 bottomRight = new Vector3(Screen.width, 0);
        Vector3 p1 = Camera.main.ScreenToWorldPoint(topLeft);
        Vector3 p2 = Camera.main.ScreenToWorldPoint(topRight);
        Vector3 p3 = Camera.main.ScreenToWorldPoint(bottomRight);
        float w = (p2 - p1).x.Abs();
        float h = (p2 - p3).y.Abs();

        var aspect = (float)Screen.width / Screen.height;
        GM.marginTop = GM.marginRight * aspect;

        // Only x and y are given, so the quad's z scale is left as passed to With.
        transform.localScale = transform.localScale.With(x:w, y:h);
    }
}
