namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    /// <summary>
    /// Kind of a job of the StartReadHandler.
    /// </summary>
    public enum JobType
    {
        StartRead,
        StartReadWithCycleTime,
        StartCyclicRead,
        StopRead,
        StopCyclicRead,
        Transfer,
        PostReadActions,
        DoDiagnosis,
        DoMethod,
        RefreshAction,
        DO_TEMPLATE
    }
}
