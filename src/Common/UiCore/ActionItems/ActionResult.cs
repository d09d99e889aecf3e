namespace Siemens.Automation.Pdm.Common.UiCore.ActionItems
{
    /// <summary>
    /// Result of an action item.
    /// </summary>
    public enum ActionResult
    {
        NONE
    }
}
