namespace Siemens.Automation.Pdm.UI.UserActionManager
{
    /// <summary>
    /// Actions recorded in the change log.
    /// </summary>
    public enum ChangeLogActions
    {
        Send_to_Device,
        Call_Template
    }
}
