using System;

namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    /// <summary>
    /// The job that is executing or was executed.
    /// </summary>
    public class StartReadHandlerEventArgs : EventArgs
    {
        public StartReadHandlerEventArgs(IJob job, JobType jobType)
        {
            Job = job;
            JobType = jobType;
        }

        public IJob Job { get; }

        public JobType JobType { get; }
    }
}
