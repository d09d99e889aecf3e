namespace Siemens.Automation.Pdm.UI.Factory
{
    /// <summary>
    /// What happened to a form or dialog.
    /// </summary>
    public enum FormAction
    {
        Created,
        Closed
    }
}
