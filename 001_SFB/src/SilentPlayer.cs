/*
 * A timer that stands in for a media player without any audio. While isPlaying is set, Update
 * advances time by each frame's delta and raises PlayingEvt with time and the rate time/Length.
 * For example, at time 2.5 with Length 10 the rate is 0.25. The same PlayingEvtObj instance is
 * reused for every raise, so handlers must copy its values to keep them. Stop and Reset use that
 * object, which Start creates, so they need Start to have run first.
 */
using UnityEngine;

public class SilentPlayer : MonoBehaviour {
    public float time;
    public float Length;
    public bool isPlaying;
    public event MsgCenter.VoidDelegate StartPlayEvt;
    public event MsgCenter.VoidDelegate EndPlayEvt;
    public event MsgCenter.VoidDelegate PlayingEvt;
    public event MsgCenter.VoidDelegate LengthChangeEvt;
    PlayingEvtObj obj;

    void Start () {
        Initiate();
    }

    void Initiate() {
        time = 0f;
        Length = 10f;
        isPlaying = false;
        obj = new PlayingEvtObj();
    }

    void BindEvts () {
    }

    void Update () {
        if (isPlaying) {
            time += Time.deltaTime;
            if (time > Length) {
                // While recording, running past the end extends Length to the current time instead
                // of ending, and LengthChangeEvt reports the new length.
                if (GM.recordState == RecordState.recording) {  //说明是在录音状态
                    Length = time;
                    RaiseLengthChangeEvt();
                } else {
                    time = Length;
                    RaiseEndPlayEvt(0);
                    Stop();
                    obj.time = obj.rate = 0f;
                    // After Stop, the code below still runs in the same frame and raises
                    // PlayingEvt again with time 0 and rate 0.
                    RaisePlayingEvt(obj);
                    MsgCenter.RaiseMediaReachEndEvt(0);
                }
            } else if (time - Time.deltaTime <= 0.001f) {  // this frame began at the start
                RaiseStartPlayEvt(0);
            }

            obj.time = time;
            obj.rate = time / Length;
            RaisePlayingEvt(obj);
        }
    }

    public void Play() {
        isPlaying = true;
    }

    public void Pause() {
        isPlaying = false;
    }

    public void Stop() {
        isPlaying = false;
        time = 0f;
        obj.time = obj.rate = 0f;
        RaisePlayingEvt(obj);
    }

    void RaiseStartPlayEvt (object o) {
        if (StartPlayEvt == null) return;
        StartPlayEvt(o);
    }

    void RaiseEndPlayEvt (object o) {
        if (EndPlayEvt == null) return;
        EndPlayEvt(o);
    }

    void RaisePlayingEvt (PlayingEvtObj playingEvtObj) {
        if (PlayingEvt == null) return;
        PlayingEvt(playingEvtObj);
    }

    public void RaiseLengthChangeEvt () {
        if (LengthChangeEvt == null) return;
        LengthChangeEvt(Length);
    }

    public void Reset (float length) {
        time = 0f;
        isPlaying = false;
        // Reset only raises LengthChangeEvt. It does not raise PlayingEvt, even though it zeroes
        // the progress object.
        Length = length;
        obj.time = obj.rate = 0f;
        RaiseLengthChangeEvt();
    }
}
