namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    /// <summary>
    /// Job that stops a read; its id is the id of the start job it stops.
    /// </summary>
    internal class StopReadJob : JobBase
    {
        public StopReadJob(uint hEddOmObject, OwnerInfo ownerInfo, ulong jobId)
            : this(hEddOmObject, ownerInfo, jobId, false)
        {
        }

        public StopReadJob(uint hEddOmObject, OwnerInfo ownerInfo, ulong jobId, bool internalJob)
            : base(hEddOmObject, internalJob, ownerInfo)
        {
            m_JobType = JobType.StopRead;
            JobId = jobId;
        }
    }
}
