namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    /// <summary>
    /// Kind of a job of the StartReadHandler; a second spelling of a kind is an alias of the same value.
    /// </summary>
    public enum JobType
    {
        StartRead,
        StartReadWithCyle,
        StartReadWithCycleTime = StartReadWithCyle,
        StartCyclicRead,
        CyclicReadJob = StartCyclicRead,
        StopRead,
        StopCyclicRead,
        Transfer,
        PostReadActions,
        PostReadActionsJob = PostReadActions,
        DoDiagnosis,
        DiagnosticsJob = DoDiagnosis,
        Diagnosis = DoDiagnosis,
        DoMethod,
        RefreshAction,
        DO_TEMPLATE
    }
}
