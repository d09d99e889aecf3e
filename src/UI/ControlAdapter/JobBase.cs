/*
 * Holds the state every job shares: the EDD object handle, owner info, job type, validity, a
 * unique id and whether the job is internal. Construction registers the job with the
 * StartReadHandler singleton, and Dispose removes it again, so a job stays in that handler's list
 * until it is disposed. Derived classes set m_JobType in their own constructors.
 */
using System;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;

namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    internal abstract class JobBase : IJob, IDisposable
    {
        protected JobType m_JobType;
        private bool m_Valid;
        private bool m_Disposed;

        protected JobBase(uint hEddObject, bool internalJob, OwnerInfo ownerInfo)
        {
            m_Disposed = false;
            InvalidByOwner = false;
            InternalJob = internalJob;
            m_Valid = true;
            EddOmObject = hEddObject;
            this.OwnerInfo = ownerInfo;
            // The id is drawn and the job is added before any derived constructor runs, so during
            // AddExistingJob JobType still holds its default value.
            JobId = StartReadHandler.GetInstanceInternal().GetUniqueId();
            StartReadHandler.GetInstanceInternal().AddExistingJob(this);
        }

        #region Dispose-Handling

        /// <summary>
        /// Free all resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Guards against repeated Dispose calls, so the job is removed from the handler and
            // marked invalid only once.
            if (!m_Disposed)
            {
                m_Disposed = true;
                m_Valid = false;

                StartReadHandler.GetInstanceInternal().RemoveExistingJob(this);
            }
        }

        #endregion Dispose-Handling

        public uint EddOmObject { get; }

        public UInt64 JobId { get; internal set;  }

        public bool Valid
        {
            get { return m_Valid; }
            internal set { m_Valid = value; }
        }

        public bool InvalidByOwner { get; internal set; }

        public bool InternalJob { get; }

        #region Implementation of IJob

        public JobType JobType
        {
            get { return m_JobType; }
        }

        public OwnerInfo OwnerInfo { get; }

        public override string ToString()
        {
            return string.Format(" StarReadHandler-Job <{0}> of Type {1} and EddObject {2}, valid: {3}",
                JobId, this.JobType, this.EddOmObject, this.Valid);
        }

        #endregion
    }
}
