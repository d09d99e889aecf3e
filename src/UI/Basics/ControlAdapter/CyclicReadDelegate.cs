namespace Siemens.Automation.Pdm.UI.Basics.ControlAdapter
{
    /// <summary>
    /// Called when the engine reported a changed attribute of a cyclic read job.
    /// </summary>
    public delegate void CyclicReadDelegate(uint hEddObject, ulong jobId);
}
