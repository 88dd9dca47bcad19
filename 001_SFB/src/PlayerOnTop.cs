/// <summary>
/// Holds one flag per panel (unit editor, register, warning, offset, about) and answers whether
/// none is open, or whether exactly one named panel is open while the rest are closed.
/// </summary>
public struct PlayerOnTop
{
    public bool panelSrtUnitEditorIsOn;
    public bool panelRegisterIsOn;
    public bool panelWarningIsOn;
    public bool panelOffsetIsOn;
    public bool panelAboutIsOn;


    /// <summary>
    /// True only when all five flags are false.
    /// </summary>
    public bool IsOnTop()
    {
        return !panelSrtUnitEditorIsOn && !panelRegisterIsOn && !panelWarningIsOn && !panelOffsetIsOn && !panelAboutIsOn;
    }

    /// <summary>
    /// Each Only method needs its own flag true and the other four false, so with two panels open
    /// every Only method returns false.
    /// </summary>
    public bool OnlyEditor()
    {
        return panelSrtUnitEditorIsOn && !panelRegisterIsOn && !panelWarningIsOn && !panelOffsetIsOn && !panelAboutIsOn;
    }

    public bool OnlyRegister()
    {
        return !panelSrtUnitEditorIsOn && panelRegisterIsOn && !panelWarningIsOn && !panelOffsetIsOn && !panelAboutIsOn;
    }

    public bool OnlyWarning()
    {
        return !panelSrtUnitEditorIsOn && !panelRegisterIsOn && panelWarningIsOn && !panelOffsetIsOn && !panelAboutIsOn;
    }

    public bool OnlyOffset()
    {
        return !panelSrtUnitEditorIsOn && !panelRegisterIsOn && !panelWarningIsOn && panelOffsetIsOn && !panelAboutIsOn;
    }

    public bool OnlyAbout()
    {
        return !panelSrtUnitEditorIsOn && !panelRegisterIsOn && !panelWarningIsOn && !panelOffsetIsOn && panelAboutIsOn;
    }

}
