/// <summary>
/// A modal panel that joins GM.panelStack while it is shown.
/// </summary>
public interface IPanel
{
    void Show();
    void Hide();
}

public enum RecordState { recording, notRecording }

public enum MediaPlayPause { play, pause }

public enum Format { none, txt, srt }

public enum SrtSelect { selected, unselected }

public enum UnitEditorCallBack { fromEdit, fromAdd }
