using System;

namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    /// <summary>
    /// Kind and result of a job that has been done.
    /// </summary>
    public class JobCompletedEventArgs : EventArgs
    {
        public JobCompletedEventArgs(JobType jobType, int result)
        {
            JobType = jobType;
            Result = result;
        }

        public JobType JobType { get; }

        /// <summary>
        /// 0 or more for success, else an error code.
        /// </summary>
        public int Result { get; }
    }
}
