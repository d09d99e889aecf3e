namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    /// <summary>
    /// Job that stops a cyclic read; its id is the id of the start job it stops.
    /// </summary>
    internal class StopCyclicReadJob : StopReadJob
    {
        public StopCyclicReadJob(uint hEddOmObject, OwnerInfo ownerInfo, ulong jobId)
            : this(hEddOmObject, ownerInfo, jobId, false)
        {
        }

        public StopCyclicReadJob(uint hEddOmObject, OwnerInfo ownerInfo, ulong jobId, bool internalJob)
            : base(hEddOmObject, ownerInfo, jobId, internalJob)
        {
            m_JobType = JobType.StopCyclicRead;
        }
    }
}
