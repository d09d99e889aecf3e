/*
 * Runs a caller-supplied delegate on a BackgroundWorker each time an attribute-changed
 * notification arrives for an EDD object and identifier held in the job's variable info container.
 * The constructor wires the worker and registers the notification handler.
 * OnAttributeChangedNotify starts the worker, or marks the callback as skipped if a run is still
 * busy so that the completion handler reruns it once. Dispose, the notification handler and the
 * completion handler all use m_CallBackWorkerLock. If Dispose finds the worker busy, it sets
 * m_ToDispose and the completion handler finishes the teardown.
 */
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Edd.Base.TraceWrapper;
using Siemens.Automation.Pdm.Common.EddAccess.VariableInfo;
using Siemens.Automation.Pdm.UI.Basics.ControlAdapter;
using System;
using System.ComponentModel;

namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    /// <summary>
    /// This class contains the parameters for the delegate CyclicReadDelegate which
    /// is called within a BackgroundWorker thread.
    /// </summary>
    internal class StartCyclicReadJob : StartReadJob
    {
        /// <summary>
        /// Captures the handle, job id and delegate when a run starts, so DoWork still has a
        /// delegate if Dispose later sets m_CyclicCallBackDlg to null.
        /// </summary>
        private struct WorkerArgument
        {
            public uint EddObject { get; }
            public UInt64 JobId { get; }
            public CyclicReadDelegate Delegate { get; }

            public WorkerArgument(uint eddObject, UInt64 jobId, CyclicReadDelegate dlg)
            {
                EddObject = eddObject;
                JobId = jobId;
                Delegate = dlg;
            }
        }

        /// <summary>
        /// Lower bound for the cycle time, in milliseconds according to the trace text; for
        /// example, a requested 250 becomes Math.Max(250, 600) = 600.
        /// </summary>
        private const int c_MinCycleTime = 600;

        private CyclicReadDelegate m_CyclicCallBackDlg;
        private bool m_Disposed;
        private BackgroundWorker m_CallBackWorker;
        private readonly Object m_CallBackWorkerLock;
        /// <summary>
        /// Set when a notification arrives during a busy run. Any number of skipped notifications
        /// collapse into a single rerun after that run completes.
        /// </summary>
        private bool m_CallbackSkipped;
        /// <summary>
        /// Set when Dispose finds the worker busy; RunWorkerCompleted then calls Dispose again to
        /// finish the teardown.
        /// </summary>
        private bool m_ToDispose;

        /// <summary>
        /// (Public) constructor
        /// </summary>
        /// <param name="variableInfoContainer"></param>
        /// <param name="hEddOmObject"></param>
        /// <param name="ownerInfo"></param>
        /// <param name="dlg"></param> 
        /// <param name="cycleTime"></param>
        public StartCyclicReadJob(uint hEddOmObject, OwnerInfo ownerInfo, IVariableInfoContainer variableInfoContainer, CyclicReadDelegate dlg, int cycleTime)
            : this(hEddOmObject, ownerInfo, variableInfoContainer, false, dlg, cycleTime)
        {
        }

        /// <summary>
        /// (Public) constructor
        /// </summary>
        /// <param name="hEddOmObject"></param>
        /// <param name="ownerInfo"></param>
        /// <param name="variableInfoContainer"></param>
        /// <param name="internalJob"></param>
        /// <param name="dlg"></param>
        /// <param name="cycleTime"></param>
        public StartCyclicReadJob(uint hEddOmObject, OwnerInfo ownerInfo, IVariableInfoContainer variableInfoContainer, bool internalJob, CyclicReadDelegate dlg, int cycleTime)
            : base(hEddOmObject, ownerInfo, variableInfoContainer, internalJob, null)
        {
            // Only traces the warning; the clamping itself happens where CycleTime is assigned
            // below.
            if(cycleTime < c_MinCycleTime)
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.TRACE_LEVEL_WARNING, mEDD_Trace_FunctionType.TRACE_FUNCTIONMASK_ACCESS, "Basics", nameof(StartCyclicReadJob)+".ctor",
                    "The CycleTime was smaller then 600ms na was corrected to 600ms");
            }

            m_Disposed = false;
            m_CallbackSkipped = false;
            m_CallBackWorker = new BackgroundWorker();
            m_CallBackWorker.DoWork += EventHandler_BackWorker_DoWork;
            m_CallBackWorker.RunWorkerCompleted += EventHandler_BackWorker_RunWorkerCompleted;
            m_CallBackWorkerLock = new Object();
            CycleTime = Math.Max(cycleTime, c_MinCycleTime);
            HasCycleTime = true;
            m_CyclicCallBackDlg = dlg;
            m_JobType = JobType.StartCyclicRead;
            // Registering last means a notification that arrives at once already finds the worker,
            // lock and delegate set.
            CEddOMApiWrapper.EDD_RegisterAttributesChangedNotify(OnAttributeChangedNotify);
        }

        /// <summary>
        /// IDisposable - Dispose
        /// Gets called if the object gets disposed
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Calls after teardown do nothing. A deferred disposal still passes this check,
            // because only m_ToDispose was set.
            if(! m_Disposed)
            {
                lock(m_CallBackWorkerLock)
                {
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.TRACE_LEVEL_INFO, mEDD_Trace_FunctionType.TRACE_FUNCTIONMASK_ACCESS, "Basics", nameof(StartCyclicReadJob)+".Dispose",
                        "Disposing");
                    // With no worker, disposal completes without unregistering the notification
                    // handler.
                    if (null == m_CallBackWorker)
                    {
                        m_Disposed = true;
                        base.Dispose(disposing);
                        m_CyclicCallBackDlg = null;
                    }
                    else if (!m_CallBackWorker.IsBusy)
                    {
                        // Unregistering first stops new notifications from trying to start the
                        // worker. The worker's handlers are then detached before it is disposed.
                        CEddOMApiWrapper.EDD_UnregisterAttributesChangedNotify(OnAttributeChangedNotify);
                        m_CallBackWorker.DoWork -= EventHandler_BackWorker_DoWork;
                        m_CallBackWorker.RunWorkerCompleted -= EventHandler_BackWorker_RunWorkerCompleted;
                        m_CallBackWorker.Dispose();
                        m_CallBackWorker = null;
                        m_Disposed = true;
                        base.Dispose(disposing);
                        m_CyclicCallBackDlg = null;
                    }
                    else
                    {
                        // The worker is mid-run, so it can't be disposed yet. The flag makes
                        // DoWork skip the delegate if it hasn't reached the call, and
                        // RunWorkerCompleted calls Dispose once the run ends.
                        m_ToDispose = true;
                    }
                }
            }
        }

        #region Public members

        /// <summary>
        /// Get the cylce time for the suscription job
        /// </summary>
        public int CycleTime { get; }

        /// <summary>
        /// Gets flag whether the subscription has a cycle time
        /// </summary>
        public bool HasCycleTime { get; }

        /// <summary>
        /// Get the cyclic call back function
        /// </summary>
        /// <param name="hEddObject"></param>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public int CyclicCallBackFunction(uint hEddObject, int orderId)
        {
            // Returns 0 whatever the arguments; the cyclic delegate is run from the worker
            // instead.
            return 0;
        }
        #endregion

        /// <summary>
        /// The callback starts only when the object is in the container, its variable info is
        /// valid, has variables and lists the changed identifier, and the job is valid, not
        /// stopping, not disposed and has a delegate. Holding m_IsStoppingLock keeps the stopping
        /// state fixed while these checks run and the worker is started.
        /// </summary>
        private void OnAttributeChangedNotify(uint hEddObject, string identifier)
        {
            lock(m_IsStoppingLock)
            {
                if ((null != VariableInfoContainer) && VariableInfoContainer.ContainsEddObject(hEddObject))
                {
                    IVariableInfo vi = VariableInfoContainer.GetVariableInfo(hEddObject);
                    if ((null != vi) && vi.EddObjectValid && 
                        vi.HasVariables &&
                        vi.Identifiers.Contains(identifier) && 
                        Valid &&
                        (!IsStopping) && (!m_Disposed) &&
                        (null != m_CyclicCallBackDlg))
                    {
                        // Locks are taken in the order m_IsStoppingLock, then
                        // m_CallBackWorkerLock; code that takes both must keep this order.
                        lock (m_CallBackWorkerLock)
                        {
                            // A dispose on another thread may have ended the worker since the check
                            // above; then there is nothing to start.
                            if (m_Disposed)
                            {
                                return;
                            }
                            if (!m_CallBackWorker.IsBusy)
                            {
                                StartWorkerAsync();
                            }
                            else
                            {
                                // Suppose notifications A, B and C arrive while A's run is busy. B
                                // and C only set this flag, and a single rerun follows after A
                                // completes.
                                m_CallbackSkipped = true;
                                CTraceWrapper.TraceMessage(mEDD_Trace_Level.TRACE_LEVEL_WARNING, mEDD_Trace_FunctionType.TRACE_FUNCTIONMASK_ACCESS, "Basics", nameof(StartCyclicReadJob)+".CyclicCallBackFunction",
                                    "CallBack Skipped, execution of previous callback not yet completed");
                            }
                        }
                    }
                }
            }
        }

        private void EventHandler_BackWorker_RunWorkerCompleted(object sender,
            RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            lock (m_CallBackWorkerLock)
            {
                // Dispose re-enters m_CallBackWorkerLock on the same thread, which the reentrant
                // lock allows. IsBusy is already false while this event is raised, so Dispose
                // takes the full teardown branch.
                if (m_ToDispose)
                {
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.TRACE_LEVEL_INFO, mEDD_Trace_FunctionType.TRACE_FUNCTIONMASK_ACCESS, "Basics", nameof(StartCyclicReadJob)+".EventHandler_BackWorker_RunWorkerCompleted",
                        "Callbackworker completed, job invalidated --> Dispose it!");
                    Dispose();
                }
                else if ((m_CallbackSkipped) && (null != m_CyclicCallBackDlg) && (!m_CallBackWorker.IsBusy))
                {
                    // The flag is cleared before restarting, so a notification arriving during the
                    // new run sets it again and causes one more rerun.
                    m_CallbackSkipped = false;
                    StartWorkerAsync();
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.TRACE_LEVEL_INFO, mEDD_Trace_FunctionType.TRACE_FUNCTIONMASK_ACCESS, "Basics", nameof(StartCyclicReadJob)+".EventHandler_BackWorker_RunWorkerCompleted",
                        "Callbackworker completed, prev CallBack skipped --> do it again!");
                }
            }
        }

        private void StartWorkerAsync()
        {
            // RunWorkerAsync throws if the worker is busy, so every caller checks IsBusy under
            // m_CallBackWorkerLock first.
            m_CallBackWorker.RunWorkerAsync(new WorkerArgument(EddOmObject, JobId, m_CyclicCallBackDlg));
        }

        private void EventHandler_BackWorker_DoWork( object sender, DoWorkEventArgs doWorkEventArgs )
        {
            try
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.TRACE_LEVEL_INFO, mEDD_Trace_FunctionType.TRACE_FUNCTIONMASK_ACCESS, "Basics", nameof(StartCyclicReadJob)+".EventHandler_BackWorker_DoWork",
                    "Callbackworker starts working!");
                // Any other argument type makes the run end without calling anything.
                if (doWorkEventArgs.Argument is WorkerArgument)
                {
                    WorkerArgument workerArgument = (WorkerArgument) doWorkEventArgs.Argument;
                    uint eddOmObjectHandle = workerArgument.EddObject;
                    UInt64 callbackJobId = workerArgument.JobId;
                    CyclicReadDelegate dlg = workerArgument.Delegate;
                    // State is checked again on the worker thread, because Dispose may have been
                    // requested between starting the run and getting here. A zero handle or a zero
                    // job id also skips the delegate.
                    if (Valid && (!m_ToDispose) && (!m_Disposed) && 
                        (eddOmObjectHandle > 0) && (callbackJobId > 0) && 
                        dlg != null)
                    {
                        CTraceWrapper.TraceMessage(mEDD_Trace_Level.TRACE_LEVEL_INFO, mEDD_Trace_FunctionType.TRACE_FUNCTIONMASK_ACCESS, "Basics", nameof(StartCyclicReadJob)+".EventHandler_BackWorker_DoWork",
                            "---> Callback executing");
                        dlg(eddOmObjectHandle, callbackJobId);
                        CTraceWrapper.TraceMessage(mEDD_Trace_Level.TRACE_LEVEL_INFO, mEDD_Trace_FunctionType.TRACE_FUNCTIONMASK_ACCESS, "Basics", nameof(StartCyclicReadJob)+".EventHandler_BackWorker_DoWork",
                            "<--- Callback executing");
                    }
                }
            }
            catch (Exception)
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.TRACE_LEVEL_ERROR, mEDD_Trace_FunctionType.TRACE_FUNCTIONMASK_ACCESS, "Basics", nameof(StartCyclicReadJob)+".EventHandler_BackWorker_DoWork",
                    "Exception occured during Callback Execution");
                // Rethrowing hands the exception to BackgroundWorker, which reports it as the
                // Error of RunWorkerCompleted. The completion handler then still runs its dispose
                // or rerun logic.
                throw;
            }
        }
    }
}
