namespace Siemens.Automation.Pdm.UI.Basics
{
    /// <summary>
    /// Kind of the running program.
    /// </summary>
    public enum ApplicationType
    {
        PDM,
        SERVICE
    }
}
