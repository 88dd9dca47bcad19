/// <summary>
/// Token kinds, and callback delegates taking nothing or one object.
/// </summary>
public enum TokenType
{
    none,
    AEPlugin,
    Tool,
    Game,
    vfw,
    debugVip
}

public delegate void FWVoidNoArg();
public delegate void FWVoidObject(object o);
