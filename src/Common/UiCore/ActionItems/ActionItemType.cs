namespace Siemens.Automation.Pdm.Common.UiCore.ActionItems
{
    /// <summary>
    /// Type of an action item.
    /// </summary>
    public enum ActionItemType
    {
        FORMBUTTON
    }
}
