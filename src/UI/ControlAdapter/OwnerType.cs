namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    /// <summary>
    /// Kind of the owner of a job.
    /// </summary>
    public enum OwnerType
    {
        ProcessValueSummaryControl,
        PdmObjectFactory,
        PdmViewController,
        PdmEditor
    }
}
