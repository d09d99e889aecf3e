/*
 * Describes a refresh job that counts start and stop requests for a timer. It calls the supplied
 * start and stop delegates only on the transitions to and from zero, and it also carries an
 * archive data factory object.
 */
using System.Windows.Forms;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;

namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    internal class RefreshActionJob : JobBase
    {
        private readonly MethodInvoker m_DlgStartTimer;
        private readonly MethodInvoker m_DlgStopTimer;
        private int m_TimerActive;

        public RefreshActionJob(
            uint hEddObject,
            bool internalJob,
            OwnerInfo ownerInfo,
            MethodInvoker dlgStartTimer,
            MethodInvoker dlgStopTimer,
            object archiveDataFactory)
            : base(hEddObject, internalJob, ownerInfo)
        
        {
            m_JobType = JobType.RefreshAction;
            m_DlgStartTimer = dlgStartTimer;
            m_DlgStopTimer = dlgStopTimer;
            ArchiveDataFactory = archiveDataFactory;
            // The count starts at 1, so the timer counts as running from construction. A first
            // StopTimer drops it to 0 and calls the stop delegate; a following StartTimer calls
            // the start delegate and brings it back to 1.
            m_TimerActive = 1;
        }

        public bool TimerActive
        {
            get { return m_TimerActive > 0; }
        }

        public object ArchiveDataFactory { get; }

        public void StartTimer()
        {
            if (m_DlgStartTimer != null)
            {
                if (m_TimerActive == 0)
                    m_DlgStartTimer();
                m_TimerActive++;
            }
        }
        public void StopTimer()
        {
            if (m_DlgStopTimer != null)
            {
                m_TimerActive--;
                if (m_TimerActive == 0)
                    m_DlgStopTimer();
            }
        }
    }
}
