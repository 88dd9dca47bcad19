/// <summary>
/// Pairs a time with a rate as two floats; the parameterless constructor sets both to zero.
/// </summary>
public class PlayingEvtObj
{
    public float time;
    public float rate;

    public PlayingEvtObj()
    {
        time = 0f;
        rate = 0f;
    }

    public PlayingEvtObj(float time, float rate)
    {
        this.time = time;
        this.rate = rate;
    }
}
