/*
 * Holds serializable data: GameData keeps a sound volume clamped to 0–1 and an encoding index, and
 * Holder's constructor fills UNDLFKLD.
 */
using System;

[Serializable]
public class Holder
{
    public string HJKLIJDUIF;
    public string UNDLFKLD;
    public Holder()
    {

        UNDLFKLD = "MACHINE_ID_PLACEHOLDER";
    }
}

[Serializable]
public class GameData
{
    float _volumn;
    public float SoundVolumn
    {
        get
        {
            return _volumn;
        }
        set
        {
            // For example, 1.3 becomes 1 and -0.2 becomes 0.
            _volumn = (value > 1) ? 1 : ((value < 0) ? 0 : value);
        }
    }

    public int EncodingIndex;

    public GameData()
    {
        _volumn = 0.15f;
        EncodingIndex = 0;
    }

}
