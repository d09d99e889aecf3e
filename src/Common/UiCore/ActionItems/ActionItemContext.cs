namespace Siemens.Automation.Pdm.Common.UiCore.ActionItems
{
    /// <summary>
    /// Context in which an action item acts.
    /// </summary>
    public enum ActionItemContext
    {
        NOT_APPLICABLE
    }
}
