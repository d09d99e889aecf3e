namespace Siemens.Automation.Pdm.UI.Layout
{
    /// <summary>
    /// Kind of an EDD layout control.
    /// </summary>
    public enum ControlType
    {
        UNKNOWN,
        TEXT_DISPLAY,
        DOUBLE_DISPLAY,
        STATE_COLOR,
        ANALOG_BAR_GRAPHIC,
        ENUM_LIST_VARIABLE,
        USERVIEWURL,
        CHOICE_COMBOBOX_RW_ENUM
    }
}
