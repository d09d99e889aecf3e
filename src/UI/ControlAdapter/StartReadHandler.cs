using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using Siemens.Automation.Edd.Base.TraceWrapper;
using Siemens.Automation.Pdm.UI.ApplicationViews;
using Siemens.Automation.Pdm.UI.Factory;
using Siemens.Automation.Pdm.UI.LayoutControls;
using Siemens.Automation.Pdm.UI.SubControls;
using Siemens.Automation.Pdm.UI.UserActionManager;
using Siemens.Automation.Pdm.UI.Basics;
using Siemens.Automation.Pdm.UI.Basics.ControlAdapter;

using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.EddAccess.VariableInfo;
using Siemens.Automation.Pdm.Common.EddAccess.Items;
using System.Threading;
using Siemens.Automation.Edd.Base.CatalogManagerWrapper;

namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
	/// <summary>
	/// The StartReadHandler provides methods to process StartRead 
	///  , StopRead and Transfer jobs
	/// </summary>
	public sealed class StartReadHandler : IStartReadHandler, IDisposable
	{
        #region Fields
        /// <summary>
        /// Singleton
        /// </summary>
        private static volatile IStartReadHandler s_Handler;
        /// <summary>
        /// Lock for creating the singleton
        /// </summary>
        private static readonly object s_SyncRoot = new object();
        #endregion
        #region Constants
		/// <summary>
		/// Module Name
		/// </summary>
		private const string c_StrModuleName = "Basics";
        #endregion Constants
		
        #region Events
        public event StartReadHandlerEventHandler JobExecuted;
        public event StartReadHandlerEventHandler JobExecuting;
        #endregion Events
		
		/// <summary>
		/// Returns a singleton instance of StartReadHandler.
		/// </summary>
		/// <returns>An <code>IStartReadHandler</code> implementation.</returns>
		public static IStartReadHandler GetInstance()
		{
			// The handler is created with double-checked locking. The field is volatile, so a
			// thread that sees a non-null value also sees a fully built handler.
			if (s_Handler == null)
			{
                lock (s_SyncRoot)
				{
					if (s_Handler == null)
					{
                        // The worker thread is started before the handler is published, so every
                        // caller gets a handler whose queue runs.
                        var handler = new StartReadHandler();
                        handler.InitStartReadHandler();
                        s_Handler = handler;
                    }
				}
			}

			return s_Handler;
		}

        /// <summary>
        /// Get instance as StartReadHandler type
        /// strongly typed used for operations at internal interface members
        /// </summary>
        /// <returns></returns>
        internal static StartReadHandler GetInstanceInternal()
        {
            // Job execution calls this to reach the private fields of the shared handler. A
            // different IStartReadHandler implementation cannot be stored here, so the cast always
            // succeeds.
            return GetInstance() as StartReadHandler;
        }

        /// <summary>
		/// Constructor
		/// </summary>
		private StartReadHandler()
		{
            // Only the tables and their locks are created here. The queue, the wake event and the
            // worker thread are created in InitStartReadHandler. Until that runs,
            // AddJobForExecution and AddForcedJob cannot use m_JobQueue or m_EventHandlerWait.
            m_ActiveCyclicJobs = new Dictionary<UInt64, IJob>();
            m_ActiveCyclicJobLock = new object();
            
            m_OpenJobs = new List<IJob>();
            m_OpenJobsLock = new object();


            this.m_ExistingJobs = new List<IJob>();
            this.m_ExistingJobsLock = new object();


            this.m_WorkerSuspendRequested = false;
            this.m_WorkerSuspended = false;            

            // Keyed by device object. While a key is present, ExecuteStartReadJob parks start jobs
            // for that object in the list instead of running them.
            m_SuspendedStartReadJobs = new Dictionary<UInt32, List<IJob>>();
            m_SuspendedStartReadJobsLocker = new object();

            // Each refresh action's timer is stopped and restarted around every device operation,
            // so timer-driven refreshes do not overlap worker communication.
            m_RefreshActionsJob = new Dictionary<UInt64, RefreshActionJob>();

            m_RefreshActionsJobLock = new object();
		}
     	/// <summary>
        /// Dispose the StartReadHandler
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Free other state (managed objects).
                if (m_EventHandlerWait != null)
                    m_EventHandlerWait.Dispose();
			}
		}
		
        /// <summary>
        /// Dispose the StartReadHandler
        /// </summary>
        public void Dispose()
		{
            // Do not change this code. Put dispose logic in Dispose(bool)
            Dispose(true);
            GC.SuppressFinalize(this);
		}
		
        /// <summary>
        /// Destructor
        /// </summary>
        ~StartReadHandler()
		{
            // Do not change this code. Put dispose logic in Dispose(bool)
            Dispose(false);
        }
		
		/// <summary>
        /// Initializes the start read handler.
        /// </summary>
        internal void InitStartReadHandler()
		{
            // The event is auto-reset: each Set wakes the worker for one pass, whether it is
            // waiting now or next.
            m_EventHandlerWait = new AutoResetEvent(false);
            m_QueueLocker = new object();               
            // Must be false before the thread starts, or DoJobs would leave its loop at once.
            m_IsDisposed = false;
            
            lock (m_QueueLocker)
            {
                // Creating the queue under the same lock that readers take makes sure the worker
                // sees the new queue.
                m_JobQueue = new Queue<IJob>();
            }

            m_HandlerThread = new System.Threading.Thread(DoJobs);
            m_HandlerThread.Name = "StartReadHandler";
            // A background thread does not keep the process alive if StopStartReadHandler is never
            // called.
            m_HandlerThread.IsBackground = true;
			m_HandlerThread.Start();
		}
		
        /// <summary>
		/// Stops the start read handler.
		/// </summary>
        internal void StopStartReadHandler()
		{
			// Guards against a second call. The flag is also the loop condition in DoJobs, so
			// setting it ends the worker after its current pass.
			if (!m_IsDisposed)
			{
				m_IsDisposed = true;

				if ((m_HandlerThread != null) && (m_HandlerThread.IsAlive))
				{
                    // Wakes the worker from its 30 s wait so it can see the disposed flag at once
                    // and not up to 30 s later.
                    m_EventHandlerWait.Set();
					// Maximal 30 Sekunden warten, ob der Thread ordnungsgemäß beendet wurde
					if (!m_HandlerThread.Join(30000))
					{
						// The worker can be blocked in a device call or a user-interface callback.
						// After 30 s it is ended by force so shutdown cannot hang.
						m_HandlerThread.Abort();
                        CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW, c_StrModuleName, "StartReadHandler.StopItemDisposer", "The StartReadHandler Thread is aborted");
					}
				}

				m_HandlerThread = null;

                if (m_EventHandlerWait != null)
				{
                    // The event is closed only after the thread has ended or been aborted, so
                    // DoJobs never waits on a closed handle.
                    m_EventHandlerWait.Close();
                    m_EventHandlerWait = null;
				}

                if (m_JobQueue != null)
				{
					lock (m_QueueLocker)
					{
                        // Jobs still queued are dropped without being run or disposed.
                        m_JobQueue.Clear();
                        m_JobQueue = null;
                    }
				}
			}
		}
		
        /// <summary>
		/// Does all startread jobes.
		/// </summary>
        private void DoJobs()
		{
            // Covers the worker being started before InitStartReadHandler created the wait event.
            if (null == m_EventHandlerWait)
			{
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW, c_StrModuleName, "StartReadHandler.DoJobs", "Stopping StartReadHandler: EventHandlerWait is NULL");
                return;
			}
            try
            {
                // Each pass drains the whole queue first, then runs the jobs, so jobs queued
                // during execution go to the next pass.
                while (!m_IsDisposed)
                {
                    List<IJob> lstJobs = new List<IJob>();

                    //All jobs that will be handled in this run
                    //are collected here. If all are collected Events are thrown
                    //so the GUI does not do conflicting handling while this 
                    // Worker is still processing jobs 
                    if (!this.WorkerSuspended)
                    {
                        lock (m_QueueLocker)
                        {
                            while ((0 != m_JobQueue.Count))
                            {
                                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                    c_StrModuleName, "StartReadHandler.DoJobs",
                                    "Dequeueing StartReadHandler Job, currently available Jobs: {0}", m_JobQueue.Count);

                                IJob job = m_JobQueue.Dequeue();

                                if (null != job)
                                {
                                    // Jobs marked invalid before they run are dropped here without
                                    // being disposed. They stay with their owner.
                                    if (job.Valid)
                                    {
                                        CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.DoJobs",
                                        "Adding Job with ID {0} and type {1} to executionlist", job.JobId, job.JobType);
                                        lstJobs.Add(job);
                                    }
                                    else
                                    {
                                        CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.DoJobs",
                                        "Skipping invalid Job with ID {0} and type {1}", job.JobId, job.JobType);
                                    }
                                }
                            }
                        }
                    }
                    if (lstJobs.Count > 0)
                    {
                        //Now sort Jobs by Type -
                        // distinguish Starts that directly operate on devices and
                        // cyclic Starts
                        //this is to keep track which operations were done in this run
                        Dictionary<uint, JobCollection<IJob>> jobsByType = new Dictionary<uint, JobCollection<IJob>>();
                        foreach (IJob job in lstJobs)
                        {
                            JobCollection<IJob> jobCollection;
                            // The key is the device object, not the job type, despite the name
                            // jobsByType.
                            if (!jobsByType.ContainsKey(job.EddOmObject))
                            {
                                jobCollection = new JobCollection<IJob>();
                                jobsByType.Add(job.EddOmObject, jobCollection);
                            }
                            else
                            {
                                jobCollection = jobsByType[job.EddOmObject];
                            }

                            switch (job.JobType)
                            {
                                // StartReadWithCycleTime shares the start list with plain StartRead.
                                // ExecuteStartReadJob tells them apart by JobType.
                                case JobType.StartRead:
                                case JobType.StartReadWithCycleTime:
                                    jobCollection.StartReadJobs.Add(job);
                                    break;
                                case JobType.StartCyclicRead:
                                    jobCollection.StartCyclicReadJobs.Add(job);
                                    break;
                                case JobType.StopRead:
                                    //If we are the process of starting -
                                    //and now someone wants to stop the start that haven't been performed yet
                                    //-
                                    //we can take the Go_Home to not necessarily do the start operation again
                                    //only to stop it again at this run
                                    IJob skipJob = null;
                                    // A stop carries the JobId of the start it ends. If that start
                                    // is still waiting in this same pass, both are dropped and
                                    // disposed, and the device is never contacted. Example:
                                    // StartRead 7 and StopRead 7 queued together cause no device
                                    // calls.
                                    foreach (IJob jobRunning in jobCollection.StartReadJobs)
                                    {
                                        if (job.JobId == jobRunning.JobId)
                                        {
                                            skipJob = jobRunning;
                                            break;
                                        }
                                    }
                                    if (null != skipJob)
                                    {
                                        // Only a start collected in this pass can be cancelled
                                        // this way. A start that ran in an earlier pass is listed
                                        // in m_ActiveCyclicJobs and goes through the normal stop
                                        // path.
                                        jobCollection.StartReadJobs.Remove(skipJob);
                                        
                                        //these jobs will not not be handled in DoJobs-Loop
                                        // so the owner can clean up here
                                        skipJob.Dispose();                                      
                                        job.Dispose(); 
                                    }
                                    else
                                    {
                                        jobCollection.StopReadJobs.Add(job);
                                    }
                                    break;
                                case JobType.StopCyclicRead:
                                    //If we are the process of starting -
                                    //and now someone wants to stop the start that haven't been performed yet
                                    //-
                                    //we can take the Go_Home to not necessarily do the start operation again
                                    //only to stop it again at this run
                                    IJob skipCyclicJob = null;
                                    // Same cancellation as above for cyclic reads. It matches only
                                    // against StartCyclicRead jobs of the same object in this
                                    // pass.
                                    foreach (IJob jobRunning in jobCollection.StartCyclicReadJobs)
                                    {
                                        if (job.JobId == jobRunning.JobId)
                                        {
                                            skipCyclicJob = jobRunning;
                                            break;
                                        }
                                    }
                                    if (null != skipCyclicJob)
                                    {
                                        jobCollection.StartCyclicReadJobs.Remove(skipCyclicJob);

                                        //these jobs will not not be handled in DoJobs-Loop
                                        // so the owner can clean up here
                                        skipCyclicJob.Dispose();
                                        job.Dispose();
                                    }
                                    else
                                    {
                                        jobCollection.StopCyclicReadJobs.Add(job);
                                    }
                                    break;
                                case JobType.Transfer:
                                    jobCollection.TransferJobs.Add(job);
                                    break;
                                case JobType.PostReadActions:
                                    jobCollection.PostReadActionsJobs.Add(job);
                                    break;
                                case JobType.DoDiagnosis:
                                    jobCollection.DoDiagnosticsJobs.Add(job);
                                    break;
                                // DoMethod and template jobs run from their own Add methods and
                                // never reach this queue. Any such job, or an unknown type, is
                                // only traced and is not disposed.
                                case JobType.DoMethod: //is an internal job for the framework - unused at this level
                                default:
                                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.DoJobs",
                                        "Handling for job with ID {0} and type {1} not implemented! ", job.JobId, job.JobType);
                                    break;
                            }
                        }

                        //Go! Let the job execute
                        foreach (UInt32 omObjectKey in jobsByType.Keys)
                        {
                            JobCollection<IJob> jobCollection = jobsByType[omObjectKey];
                            CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                c_StrModuleName, "StartReadHandler.DoJobs",                                
                                "StartReadHandler executes Jobs for EddObject <{0}>", omObjectKey);

                            // The order is fixed: cyclic stops, stops, transfers, post-read
                            // actions, diagnostics, then starts. A write or diagnosis therefore
                            // never runs while a read of the same object from this pass is still
                            // active, and new reads begin only after it.
                            foreach (IJob job in jobCollection.StopCyclicReadJobs)
                            {
                                // Both stop lists go through the same executor. It checks the type
                                // of the start job it finds, not of the stop job.
                                this.ExecuteStopReadJob(job as StopReadJob);
                            }

                            foreach (IJob job in jobCollection.StopReadJobs)
                            {
                                this.ExecuteStopReadJob(job as StopReadJob);
                            }

                            foreach (IJob job in jobCollection.TransferJobs)
                            {
                                ExecuteTransferJob(job as TransferJob);
                            }

                            foreach (IJob job in jobCollection.PostReadActionsJobs)
                            {
                                ExecutePostReadActionJob(job);
                            }

                            foreach (IJob job in jobCollection.DoDiagnosticsJobs)
                            {
                                ExecuteDoDiagnosticsJob(job);
                            }

                            foreach (IJob job in jobCollection.StartReadJobs)
                            {
                                ExecuteStartReadJob(job as StartReadJob);
                            }

                            foreach (IJob job in jobCollection.StartCyclicReadJobs)
                            {
                                // Cyclic starts use the same executor as plain starts. It branches
                                // on JobType.
                                ExecuteStartReadJob(job as StartReadJob);
                            }
                        }

                        //Dispose all created JobCollections
                        foreach (JobCollection<IJob> jobCollection in jobsByType.Values)
                        {
                            // Only the grouping lists are cleared here. The jobs themselves are
                            // disposed by their executors or kept by their owners.
                            jobCollection.Dispose();
                        }
                        jobsByType.Clear();

                        // A suspend request that arrives while jobs are running is honoured only
                        // at the end of the pass. ExecuteDoMethodJob waits on this.
                        if (this.m_WorkerSuspendRequested)
                        {
                            CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                    c_StrModuleName, "StartReadHandler.DoJobs",
                                    "Setting Suspended-Flag");
                            this.WorkerSuspended = true;
                        }
                    }
                    else //no job was available in this loop - save CPU Time
                    {
                        // The suspend request is acknowledged on an idle pass as well, so a
                        // requester is not blocked when the queue is empty.
                        if (this.m_WorkerSuspendRequested)
                        {
                            if (!this.WorkerSuspended)
                            {
                                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                    c_StrModuleName, "StartReadHandler.DoJobs",
                                    "Setting Suspended-Flag");
                                this.WorkerSuspended = true;
                            }
                        }
                        // Any enqueue or suspend/resume call wakes the worker early. Otherwise it
                        // checks again every 30 s.
                        m_EventHandlerWait.WaitOne(30000);	
                    }
                }
            }
            catch (Exception exc)
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW, c_StrModuleName,
                    "StartReadHandler.DoJobs", "StartReadHandler crashes with exception!!! \r\n {0}", exc);
                    
                // The exception is rethrown after tracing. It ends the worker thread and, being
                // unhandled on a thread, the process too.
                throw;
            }
		}

        /// <summary>
        /// Executes the start read job.
        /// </summary>
        /// <param name="job">The job.</param>
        private void ExecuteStartReadJob(IJob job)
        {
            // Every start, stop and transfer pauses the refresh timers for its own duration. The
            // finally block resumes them even when the job returns early or throws.
            StartReadHandler srh = GetInstanceInternal();
            try
            {
                srh.SuspendAllRefreshActions();

                // StartReadJob ?
                StartReadJob siJob = job as StartReadJob;
                if (null == siJob)
                {
                    throw new ArgumentException("The given job was not a StartReadJob");
                }

                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.ExecuteStartReadJob",
                                        "StartRead for jobtype {0}, JobID {1} at OmObject {2} for '{3}' variables",
                                        siJob.JobType, siJob.JobId, siJob.EddOmObject, siJob.IdentifierCount);
  
                // The job can be invalidated between being dequeued and being run, for example by
                // ExecuteStopReadJob on a non-internal stop.
                if (!job.Valid)
                {
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_WARN, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.ExecuteStartReadJob",
                                        "Job with ID {0} and type {1} already marked as invalid", siJob.JobId, siJob.JobType);
                    return;
                }

                bool omObjectSuspended = false;
                // While ExecuteDoMethodJob holds the object, the start is parked in its registered
                // list and is not run. That list is re-queued after the method ends. Contains
                // stops a job from being parked twice.
                lock (m_SuspendedStartReadJobsLocker)
                {
                    if (m_SuspendedStartReadJobs.ContainsKey(siJob.EddOmObject))
                    {
                        omObjectSuspended = true;
                        List<IJob> startReadJobs = m_SuspendedStartReadJobs[siJob.EddOmObject];
                        if (!startReadJobs.Contains(siJob))
                        {
                            startReadJobs.Add(siJob);
                        }                        
                    }
                }
                //Stop the StartRead execution? Nothing to do here
                //Start return after Resume was executed                 
                if (omObjectSuspended)
                {
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.ExecuteStartReadJob",
                                        "StartRead skipped for jobtype {0} at OmObject {1} for '{2}' variables",
                                        siJob.JobType, siJob.EddOmObject, siJob.IdentifierCount);
                    return;
                }

                List<StartReadJob.OrderIdInfo> listOrderIdInfo = new List<StartReadJob.OrderIdInfo>();
                int orderId = 0;
                mEDD_STATUS result = 0;
                bool invalidateRedundantCyclicJobsBoundToObject = false;

                // save to active start read jobs
                lock (m_ActiveCyclicJobLock)
                {
                    // Every executed start is recorded under its JobId, before the owner check and
                    // even if every device call fails. Dictionary.Add throws when the same JobId
                    // is already present, so a start must be stopped and removed before it runs
                    // again. The restart paths in transfer, post-read and method jobs depend on
                    // that.
                    m_ActiveCyclicJobs.Add(siJob.JobId, siJob);
                }

                // ensure that invalidation doesn't occur while determining the validity of the job
                bool owningEntityStillValid;
                // Reading InvalidByOwner under m_ExistingJobsLock means PrepareFormClose or
                // InvalidateExistingCyclicJobs cannot flip it halfway through this check.
                lock (m_ExistingJobsLock)
                {
                    owningEntityStillValid = !siJob.InvalidByOwner;
                    if (!owningEntityStillValid)
                    {
                        CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                                    c_StrModuleName, "StartReadHandler.ExecuteStartReadJob",
                                                    "The Job was invalideted of Owner before executing: JobID {0}, JobType {1}", siJob.JobId, siJob.JobType);
                    }
                }
                    
                if (owningEntityStillValid)
                {
                    //indicate incoming job action
                    siJob.IsStopping = false;
                    
                    switch (siJob.JobType)
                    {
                        case JobType.StartCyclicRead:
                            JobExecuting?.Invoke(this, new StartReadHandlerEventArgs(siJob, JobType.StartCyclicRead));

                            StartCyclicReadJob startCycJob = siJob as StartCyclicReadJob;

                            if ((null != startCycJob) && (null != startCycJob.VariableInfoContainer) && (null != startCycJob.VariableInfoContainer.VariableInfos))
                            {
                                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                                c_StrModuleName, "StartReadHandler.ExecuteStartReadJob",
                                                "PRE Executing StartCyclicRead {0}", siJob);

                                // The calls use a clone, so the container can change while the
                                // device calls run without breaking the iteration.
                                var variableInfosClone = startCycJob.VariableInfoContainer.CloneVariableInfos();
                                                                    
                                foreach (IVariableInfo variableInfo in variableInfosClone)
                                {
                                    result = (mEDD_STATUS)CEddOMApiWrapper.EDD_StartCyclicRead(variableInfo.EddObject,
                                                variableInfo.Identifiers, startCycJob.CycleTime,
                                                ref orderId, startCycJob.CyclicCallBackFunction);

                                    // A negative status is an error. Any value of zero or more
                                    // counts as started, and the returned order id is kept so the
                                    // read can be stopped later.
                                    if (result >= 0)
                                    {
                                        listOrderIdInfo.Add(new StartReadJob.OrderIdInfo() { EddOmObject = variableInfo.EddObject, OrderId = orderId });
                                    }
                                    else
                                    {
                                        //If returned with code 
                                        //Endpoint instance ID or topic ID is invalid
                                        //we need to trigger an open Download/Upload to be sure
                                        if (((int)result == -1876946843) ||
                                            ((int)result == -1876889563))
                                        {
                                            invalidateRedundantCyclicJobsBoundToObject = true;
                                        }

                                        CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                                                       c_StrModuleName, "StartReadHandler.ExecuteStartReadJob",
                                                                       "StartRead failed with reason {0}", result);
                                    }
                                    // Reset before the next call, so a failed call cannot leave
                                    // behind the previous variable's order id.
                                    orderId = 0;
                                }
                                                                    
                                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                                c_StrModuleName, "StartReadHandler.ExecuteStartReadJob",
                                                "POST Executing StartCyclicRead {0}", siJob);
                            }
                            JobExecuted?.Invoke(this, new StartReadHandlerEventArgs(job, JobType.StartCyclicRead));
                            break;

                        case JobType.StartRead:
                        case JobType.StartReadWithCycleTime:
                            JobExecuting?.Invoke(this, new StartReadHandlerEventArgs(job, job.JobType));
                            
                            // Pre-read actions run only the first time a job starts. Later
                            // restarts after a suspend, transfer or post-read step skip them.
                            if (!siJob.PreReadActionsExecuted)
                            {
                                siJob.PreReadActionsExecuted = true;                                    
                                foreach (IEddItemMenu eddItemMenu in siJob.MenuItems)
                                {
                                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                    c_StrModuleName, "StartReadHandler.ExecuteStartReadJob",
                                    "Trying to execute PRE_READ_ACTIONS for MenuItem: {0}", eddItemMenu);
                                
                                
                                    if (eddItemMenu.HasPreReadActions)
                                    {
                                        CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.ExecuteStartReadJob",
                                        "Executing PRE_READ_ACTIONS for MenuItem: {0}", eddItemMenu);

                                        eddItemMenu.BeginRead();
                                    }
                                }
                            }
                            
                            CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                            c_StrModuleName, "StartReadHandler.ExecuteStartReadJob",
                                            "PRE Executing StartRead {0}", siJob);

                            // A StartReadWithCycleTime job reads with the cyclic API. Its order ids
                            // must later be ended with EDD_StopCyclicRead, and the stop executor
                            // does this by JobType.
                            if (JobType.StartReadWithCycleTime == siJob.JobType)
                            {
                                StartReadWithCycleTimeJob srwct = siJob as StartReadWithCycleTimeJob;
                                if ((null != srwct) && (null != srwct.VariableInfoContainer) && (null != srwct.VariableInfoContainer.VariableInfos))
                                {
                                    var variableInfosClone = srwct.VariableInfoContainer.CloneVariableInfos();
                                    
                                    foreach (IVariableInfo variableInfo in variableInfosClone)
                                    {
                                        // A variable with no identifiers is not read. An ident
                                        // check is issued for its object instead, and no order id
                                        // is recorded.
                                        if (variableInfo.Identifiers.Count > 0)
                                        {
                                            result = (mEDD_STATUS)CEddOMApiWrapper.EDD_StartCyclicRead(variableInfo.EddObject,
                                                        variableInfo.Identifiers, srwct.CycleTime,
                                                        ref orderId, StartReadWithCycleTimeJob.CyclicCallBackFunction);

                                            if (result >= 0)
                                            {
                                                listOrderIdInfo.Add(new StartReadJob.OrderIdInfo() { EddOmObject = variableInfo.EddObject, OrderId = orderId });
                                            }
                                            else
                                            {
                                                //If returned with code 
                                                //Endpoint instance ID or topic ID is invalid
                                                //we need to trigger an open Download/Upload to be sure
                                                if (((int)result == -1876946843) ||
                                                    ((int)result == -1876889563))
                                                {
                                                    invalidateRedundantCyclicJobsBoundToObject = true;
                                                }

                                                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                                                           c_StrModuleName, "StartReadHandler.ExecuteStartReadJob",
                                                                           "StartRead failed with reason {0}", result);
                                            }
                                            orderId = 0;
                                        }
                                        else
                                        {
                                            CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                                c_StrModuleName, "StartReadHandler.ExecuteStartReadJob",
                                                "No Identifiers for given Object --> call  explicit EDD_IdentCheck {0}", siJob);
                                            int notForwarded = 0;
                                            result = (mEDD_STATUS)CEddOMApiWrapper.EDD_IdentCheck(variableInfo.EddObject, mEDD_IDENTCHECKMODE.mEDD_IDENTCHECKMODE_NORMAL, ref notForwarded);
                                            if (result < 0)
                                            {
                                                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                                c_StrModuleName, "StartReadHandler.ExecuteStartReadJob", "EDD_IdentCheck failed with reason {0}", result);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (null != siJob.VariableInfoContainer && null != siJob.VariableInfoContainer.VariableInfos)
                                {
                                    var variableInfosClone = siJob.VariableInfoContainer.CloneVariableInfos();
                                    
                                    foreach (IVariableInfo variableInfo in variableInfosClone)
                                    {
                                        if (variableInfo.Identifiers.Count > 0)
                                        {
                                            result = (mEDD_STATUS)CEddOMApiWrapper.EDD_StartRead(
                                                        variableInfo.EddObject, variableInfo.Identifiers,
                                                        variableInfo.Count, siJob.CallBackFunction, ref orderId);

                                            if (result >= 0)
                                            {
                                                listOrderIdInfo.Add(new StartReadJob.OrderIdInfo() { EddOmObject = variableInfo.EddObject, OrderId = orderId });
                                            }
                                            else
                                            {
                                                //If returned with code 
                                                //Endpoint instance ID or topic ID is invalid
                                                //we need to trigger an open Download/Upload to be sure
                                                if (((int)result == -1876946843) ||
                                                    ((int)result == -1876889563))
                                                {
                                                    invalidateRedundantCyclicJobsBoundToObject = true;
                                                }
                                                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                                                           c_StrModuleName, "StartReadHandler.ExecuteStartReadJob",
                                                                           "StartRead failed with reason {0}", result);
                                            }
                                            orderId = 0;
                                        }
                                        else //no identifier for some reason
                                        {
                                            int notForward = 0;
                                            result = (mEDD_STATUS)CEddOMApiWrapper.EDD_IdentCheck(variableInfo.EddObject, mEDD_IDENTCHECKMODE.mEDD_IDENTCHECKMODE_NORMAL, ref notForward);
                                            if (result < 0)
                                            {
                                                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                                    c_StrModuleName, "StartReadHandler.ExecuteStartReadJob", "EDD_IdentCheck faild with reason: {0}", result);
                                            }
                                        }
                                    }
                                }
                            }

                            CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                            c_StrModuleName, "StartReadHandler.ExecuteStartReadJob",
                                            "POST Executing StartRead {0}", siJob);
                            JobExecuted?.Invoke(this, new StartReadHandlerEventArgs(siJob, siJob.JobType));
                            break;

                        default:
                            CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                            c_StrModuleName, "StartReadHandler.ExecuteStartReadJob",
                                            "The given Job was not a CommunicationStart Job -->  {0}", siJob);
                            break;
                    }
                    // The order ids from this run replace any from an earlier run. The stop
                    // executor ends exactly these.
                    siJob.OrderIdsCommunication.Clear();

                    // When at least one read started, the endpoint-invalid flag is ignored. Other
                    // jobs of the object are invalidated only when nothing started.
                    if (listOrderIdInfo.Count > 0)
                    {
                        // to remember OrderId we add the command
                        siJob.OrderIdsCommunication.AddRange(listOrderIdInfo);
                    }
                    else
                    {
                        if (invalidateRedundantCyclicJobsBoundToObject)
                        {
                            //clean up all redundant still active cyclic-Jobs that have been bound to the device
                            InvalidateExistingCyclicJobs(siJob.EddOmObject);
                        }
                        CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                       c_StrModuleName, "StartReadHandler.ExecuteStartReadJob",
                                       "StartRead failed with reason {0}", result);
                    }
                    //finished after this command!
                } //if owningEntityStillValid
            }
            finally
            {
                // prio release - scope is only to not interrupt DoJobLoop
                srh.ResumeAllRefreshActions();
            }
        }

        /// <summary>
        /// Executes the stop read job from on by IJob.
        /// </summary>
        /// <param name="job">The job.</param>
        private void ExecuteStopReadJob(IJob job)
        {
            // Looks up the start job by the JobId carried in the stop. The stop's own type does
            // not decide how the device read is ended.
            StartReadHandler srh = GetInstanceInternal();

            //cast to get more information
            StopReadJob stopReadJob = job as StopReadJob;
            if (null == stopReadJob)
            {
                throw new ArgumentException("The given job was not a StopReadJob");
            }
            // A stop whose start never ran, or was already stopped, is only traced and disposed.
            if (!m_ActiveCyclicJobs.ContainsKey(job.JobId))
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_WARN, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.ExecuteStopReadJob(StopReadJob)",
                                        "StartReadJob doesn't exits for StopReadJob, EddObject {0} and JobId {1}", job.EddOmObject, job.JobId);
                job.Dispose();
                return;
            }
            //start read job that must be stop
            StartReadJob siJob = srh.m_ActiveCyclicJobs[stopReadJob.JobId] as StartReadJob;
            if (siJob != null)
            {
                // An external stop invalidates the start for good. An internal stop, as used by
                // method, transfer and post-read handling, leaves the start valid so it can be
                // restarted afterwards.
                if (!stopReadJob.InternalJob)
                { //not only an internal job - everything can remains as is
                    siJob.Valid = false;
                }
                ExecuteStopReadJob(siJob, stopReadJob.InternalJob);
            }
            //dispose the given job
            job.Dispose();
        }

        /// <summary>
        /// Executes the stop read job.
        /// ensures that jobs isn't processed in a loop externally 
        /// but will always be jumped over 
        /// i.e. directly runs the stop read job
        /// </summary>
        /// <param name="startReadJob">The start watch job.</param>
        private static void ExecuteStopReadJob(StartReadJob startReadJob, bool internalJob)
        {
            // Used both from the worker and directly by transfer and post-read jobs, which have
            // already paused the refresh timers. Suspend/resume calls nest, so the timers restart
            // once the inner call ends.
            StartReadHandler srh = GetInstanceInternal();
            try
            {
                srh.SuspendAllRefreshActions();
                
                int result;
                //check for cyclic job - Cylces must be handled using corresponding actions
                if (startReadJob.JobType == JobType.StartCyclicRead)
                {
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.ExecuteStoptReadJob(StartReadJob)",
                                        "StopCyclicRead for jobtype {0} of EddObject {1} and JobId {2}", startReadJob.JobType, startReadJob.EddOmObject, startReadJob.JobId);
                    
                    srh.JobExecuting?.Invoke(srh, new StartReadHandlerEventArgs(startReadJob, JobType.StopCyclicRead));

                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.ExecuteStoptReadJob(StartReadJob)",
                                        "PRE Executing StopCyclicRead {0}", startReadJob);
                    
                    // Set before the stop calls so callbacks arriving during the stop can be
                    // recognised as belonging to it.
                    startReadJob.IsStopping = true;
                    foreach (var item in startReadJob.OrderIdsCommunication)
                    {
                        result = CEddOMApiWrapper.EDD_StopCyclicRead(item.OrderId);
                        // A failed stop is only traced. The job is still removed from the active
                        // table below, so the handler treats it as stopped either way.
                        if (result < 0)
                        {
                            CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                 c_StrModuleName, "StartReadHandler.ExecuteStoptReadJob(StartReadJob)",
                                 "StopCyclicRead failed with reason {0}", (mEDD_STATUS)result);
                        }
                    }
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.ExecuteStoptReadJob(StartReadJob)",
                                        "POST Executing StopCyclicRead {0}", startReadJob);
                    lock (srh.m_ActiveCyclicJobLock)
                    {
                        srh.m_ActiveCyclicJobs.Remove(startReadJob.JobId);
                    }
                    srh.JobExecuted?.Invoke(srh, new StartReadHandlerEventArgs(startReadJob, JobType.StopCyclicRead));
                    
                }
                else //we handle the job as a Read job
                {
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.ExecuteStoptReadJob(StartReadJob)",
                                        "StopRead Job for EddObject {0} and JobId {1}", startReadJob.EddOmObject, startReadJob.JobId);
                    srh.JobExecuting?.Invoke(srh, new StartReadHandlerEventArgs(startReadJob, JobType.StopRead));
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.ExecuteStoptReadJob(StartReadJob)",
                                        "PRE Executing StopRead {0}", startReadJob);
                    
                    startReadJob.IsStopping = true;
                    //perform deferred end read command
                    switch (startReadJob.JobType)
                    {
                        case JobType.StartReadWithCycleTime:
                            foreach (var item in startReadJob.OrderIdsCommunication)
                            {
                                result = CEddOMApiWrapper.EDD_StopCyclicRead(item.OrderId);
                                if (result < 0)
                                {
                                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                            c_StrModuleName, "StartReadHandler.ExecuteStoptReadJob(StartReadJob)",
                                            "StopCyclicRead failed with reason {0}", (mEDD_STATUS)result);
                                }
                            }
                            break;
                        default:
                            foreach (var item in startReadJob.OrderIdsCommunication)
                            {
                                result = CEddOMApiWrapper.EDD_StopRead(item.EddOmObject, item.OrderId);
                                if (result < 0)
                                {
                                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                      c_StrModuleName, "StartReadHandler.ExecuteStoptReadJob(StartReadJob)",
                                      "StopRead failed with reason {0}", (mEDD_STATUS)result);
                                }
                            }
                            break;

                    }

                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.ExecuteStoptReadJob(StartReadJob)",
                                        "POST Executing StopRead {0}", startReadJob);
                    lock (srh.m_ActiveCyclicJobLock)
                    {
                        srh.m_ActiveCyclicJobs.Remove(startReadJob.JobId);
                    }
                    srh.JobExecuted?.Invoke(srh, new StartReadHandlerEventArgs(startReadJob, JobType.StopRead));
                }
                
                // Clearing the order ids means a second stop of the same job makes no device
                // calls.
                startReadJob.OrderIdsCommunication.Clear();

                //If the job was only executed for internal purpose
                //StartStopSwitch the parent job\ owner is responsible for disposal
                if (!internalJob)
                {
                    startReadJob.Dispose();
                }
            }
            finally
            {
                // prio release - scope is only to not interrupt DoJobLoop
                srh.ResumeAllRefreshActions();
            }
        }

        /// <summary>
		/// Executes the do method job.
        /// JobEvent before and after
		/// </summary>
		/// <param name="job">The job.</param>
		private void ExecuteDoMethodJob(IJob job)
		{
			DoMethodJob domJob = job as DoMethodJob;
			if (null == domJob)
			{
				throw new InvalidOperationException("Job was not a DoMethodJob!");
			}

            //is online object ?
            bool isOnlineObject = IsOnlineObject(domJob.EddOmObject);

            int result = 0;

		    // Stays true unless the ident check below fails with one of the listed codes. The
		    // method then does not run, the job is marked invalid, and the user sees the
		    // translated error.
		    bool executeUpload = true;

            //transfer the variables before the method only if there are any
            bool transferVariables = (null != domJob.VariableInfoContainer) && (0 < domJob.VariableInfoContainer.Count);
            // Jobs owned by the object factory never send variables to the device before the
            // method.
            if (domJob.OwnerInfo.OwnerType == OwnerType.PdmObjectFactory)
            {
                transferVariables = false;
            }

            // is connection ?
		    if (isOnlineObject && !IsConnected(domJob.EddOmObject))
            {
                int notForwarded = 0;
                mEDD_STATUS identCheckResult = (mEDD_STATUS)CEddOMApiWrapper.EDD_IdentCheck(domJob.EddOmObject, mEDD_IDENTCHECKMODE.mEDD_IDENTCHECKMODE_NORMAL, ref notForwarded);
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                    c_StrModuleName, "StartReadHandler.ExecuteTransferJob()", "EDD_IdentCheck returend with IDSE Code: {0}", identCheckResult);

                //make a upload of method only if it is an corresponding result of ident check
                int identCheckCode = (int)identCheckResult;
                // Only these exact statuses block the method. Any other result, including other
                // errors, lets it run.
                if (   identCheckCode == -1876946843
                    || identCheckCode == -1876938735
                    || identCheckCode == -1876938728
                    || identCheckCode == -1876938727
                    || identCheckCode == -1876938726
                    || identCheckCode == -1876938725
                    || identCheckCode == -1876938697
                    || identCheckCode == -1876938695
                    || identCheckCode == -1876938693
                    || identCheckCode == -1876938690
                    || identCheckCode == -1876938689
                    || identCheckCode == -1876938688
                    || identCheckCode == -1876938687
                    || identCheckCode == -1876938686
                    || identCheckCode == -1876938665
                    || identCheckCode == -1876938609
                    || identCheckCode == -1876938597
                    || identCheckCode == -1876938593
                    || identCheckCode == -1876889563) //identcheck not possible 
                {
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                        c_StrModuleName, "strFunctionName",
                        "EDD_IdentCheck failed --> Do not execute the DD-METHOD!");
                        executeUpload = false;
                        domJob.Valid = false;
                        lock (m_OpenJobsLock)
                        {	//Remove this job from Opened JobList, the method is not executed
                            m_OpenJobs.Remove(job);
                        }

                        int lineNr = 0;
                        int lineIdx = 0;
                        string errorList = string.Empty;
                        string errorNoTranslated = string.Empty;
                        // Turns the status into display text. Only the translated text is shown.
                        CEddOMApiWrapper.EDD_GetErrorInfo((int)identCheckResult, string.Empty, 0, string.Empty, 0, ref lineNr, ref lineIdx, ref errorNoTranslated, ref errorList);
                        MessageBoxService.GetInstance().ShowMessageBox(errorNoTranslated, domJob.MainForm, MessageBoxIcon.Error,
                                                MessageBoxButtons.OK, MessageBoxDefaultButton.Button1);
                }
            }

	        if (executeUpload)
	        {
	            StartReadHandler srh = GetInstanceInternal();
	            srh.JobExecuting?.Invoke(srh, new StartReadHandlerEventArgs(domJob, domJob.JobType));

	            // Perform all actions of suspending all that may access the same devices while executing job
	            // if an online object is affected
	            // inside that we need to do an online-executing
	            // so stop all running cyclic jobs addressing with some information inside that method
	            // based on two rules "a DD-Method never accesses RO-Variables for only graphical reasons"
	            // and "DD-Methods allowed to work on the variables that would be covered if any upload/download would be issued"
	            // thin means in the case that variable of Method will addressed a device something like a download/upload
	            // is the right structure for optimized handling

	            srh.SuspendAllRefreshActions();
	            //pay attention to access of list
	            IJob[] jobs = null;
	            List<IJob> jobsToResume = new List<IJob>();
	            // Starts true so that offline objects, and online ones with nothing to transfer,
	            // still run the method.
	            bool skipResultHandling = true;
	            
	            // perform all cyclic jobs
	            if (isOnlineObject)
	            {
	                // Step 1: ask the worker to pause after its current pass, then poll every 125
	                // ms until it confirms. From then on the queue is not drained, so the snapshot
	                // below is stable.
	                srh.SuspendWorker();
	                while (!srh.WorkerSuspended)
	                {
	                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
	                                        c_StrModuleName, "StartReadHandler.ExecuteTransferJob()",
	                                        "Waiting until all active Jobs of EddObject {0} are done", job.EddOmObject);

	                    Thread.Sleep(125);
	                }


	                lock (srh.m_ActiveCyclicJobLock)
	                {
	                    // Snapshot of all active jobs, not only those of this object. Every active
	                    // read in the handler is stopped and later restarted.
	                    jobs = srh.m_ActiveCyclicJobs.Values.ToArray();
	                }
	                // Step 2: from here on, starts for this object that reach ExecuteStartReadJob
	                // are parked in jobsToResume and are not run. The same list instance is kept
	                // in the table and read later.
	                srh.RegisterSuspendedJobList(job.EddOmObject, ref jobsToResume);
	                //then stop all and save all StartReadJobs
	                foreach (IJob jobToSuspend in jobs)
	                {
	                    StartReadJob srJob = jobToSuspend as StartReadJob;
	                    if (null != srJob)
	                    {
	                        // Marks the start as suspended. The stop issued next is internal, so
	                        // the start stays valid for the restart.
	                        srJob.Suspended = true;
	                    }

	                    IJob jobStop;
	                    // The kind of stop follows the kind of start. Both are queued as internal
	                    // stops, so the start jobs are not disposed.
	                    if (jobToSuspend.JobType == JobType.StartCyclicRead)
	                    {
	                        jobStop = new StopCyclicReadJob(jobToSuspend.EddOmObject, jobToSuspend.OwnerInfo, jobToSuspend.JobId, true);
	                    }
	                    else
	                    {
	                        jobStop = new StopReadJob(jobToSuspend.EddOmObject, jobToSuspend.OwnerInfo, jobToSuspend.JobId, true);
	                    }
                        CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                            c_StrModuleName, "StartReadHandler.ExecuteTransferJob()",
                                            "Stopping Job of EddObject {0} with ID {1}", job.EddOmObject, jobToSuspend.JobId);

                        // Step 3: queue the stops. The worker is still paused, so they are only
                        // collected here.
                        srh.AddForcedJob(jobStop);
                    }
	                // we are in run of the job - this avoids the DoJob-Processing
	                //this allows A really nice syncronized Stop of Evertything
	                srh.ResumeWorker();

	                // Waits until every active job of this object has been removed from the active
	                // table by its stop.
	                while (srh.ExistsCyclicJobForObject(job.EddOmObject))
	                {
	                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
	                                        c_StrModuleName, "StartReadHandler.ExecuteTransferJob()",
	                                        "Waiting for stopping all Cyclic Jobs of EddObject {0}", job.EddOmObject);

	                    Thread.Sleep(125);
	                }

	                if (transferVariables)
	                {
	                    //AddForcedTransfer
	                    TransferJob interlockTransfer = new TransferJob(domJob.EddOmObject, domJob.VariableInfoContainer, domJob.OwnerInfo, domJob.MainForm, null, true, domJob.CallBackMakeChangeLogEntry, null);
	                    srh.AddForcedJob(interlockTransfer);

	                    // The transfer executor sets Valid to false when it ends, so this polls
	                    // every 125 ms until then.
	                    while (interlockTransfer.Valid)
	                    {
	                        CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
	                                                c_StrModuleName, "StartReadHandler.ExecuteTransferJob()",
	                                                "Waiting until the transferjob of EddObject {0} is finisched", job.EddOmObject);

	                        Thread.Sleep(125);
	                    }

	                    // The method runs only when the transfer succeeded. A negative status, or
	                    // exactly 666, counts as failure, shows a message and skips the method.
	                    skipResultHandling = ((int)interlockTransfer.Result >= 0) && ((int)interlockTransfer.Result != 666);

	                    //Transfer failed handling
	                    if (!skipResultHandling)
	                    {
	                        int lineNr = 0;
	                        int lineIdx = 0;
	                        string errorList = string.Empty;
	                        string errorNoTranslated = string.Empty;
	                        CEddOMApiWrapper.EDD_GetErrorInfo((int)interlockTransfer.Result, string.Empty, 0, string.Empty, 0, ref lineNr,
	                            ref lineIdx, ref errorNoTranslated, ref errorList);
	                        MessageBoxService.GetInstance().ShowMessageBox("pdm_tranfer_failed_method_net_executed",
	                                                            new object[]{errorNoTranslated}, domJob.MainForm, MessageBoxIcon.Hand,
	                                                            MessageBoxButtons.OK, MessageBoxDefaultButton.Button1);
	                    }

	                    interlockTransfer.Dispose();
	                }
	            }

	            if (skipResultHandling && null != domJob.MethodItem)
	            {
	                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
	                                c_StrModuleName, "StartReadHandler.ExecuteTransferJob()",
	                                "PRE Executing Method", domJob.MethodItem);
	                // An exception inside the method, a null reference or any other, is traced and
	                // becomes an error status, so the restart and unlock below still run.
	                try
	                {
	                    result = domJob.MethodItem.DoMethod();
	                }
	                catch (NullReferenceException nullRefExc)
	                {
	                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
	                                        c_StrModuleName, "StartReadHandler.ExecuteTransferJob()",
	                                        "NullrefereneException occured during MethodExecution - {0}: {1}", domJob.MethodItem, nullRefExc.Message);
	                    result = -1876951039; // error 89300;
	                }
	                catch (Exception exc)
	                {
	                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
	                                        c_StrModuleName, "StartReadHandler.ExecuteTransferJob()",
	                                        "Exception occured during MethodExecution - {0}: {1}", domJob.MethodItem, exc.Message);
	                    result = -1876951039; // error 89300;
	                }
	                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
	                                        c_StrModuleName, "StartReadHandler.ExecuteTransferJob()",
	                                        "POST Executing Method", domJob.MethodItem);
	            }

	            if (isOnlineObject)
	            {
	                // Step 5: removes the parking list, so starts for this object run normally
	                // again.
	                srh.UnregisterSuspendedJobList(job.EddOmObject);
	                //restart -> add to execution list
	                foreach (IJob jobToResume in jobs)
	                {
	                    StartReadJob srJob = jobToResume as StartReadJob;
	                    if (null != srJob)
	                    {
	                        srJob.Suspended = false;
	                    }
                        CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
	                                        c_StrModuleName, "StartReadHandler.ExecuteTransferJob()",
	                                        "Restarting CyclicJob of EddObject {0} with ID {1}, Job valid: ", job.EddOmObject,
	                                        jobToResume.JobId, jobToResume.Valid);

	                    srh.AddForcedJob(jobToResume);
	                }
	                // Starts that arrived for this object during the method are queued after the
	                // snapshot's restarts.
	                foreach (IJob jobToResume in jobsToResume)
	                {
	                    StartReadJob srJob = jobToResume as StartReadJob;
	                    if (null != srJob)
	                    {
	                        srJob.Suspended = false;
	                    }
                        CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
	                                        c_StrModuleName, "StartReadHandler.ExecuteTransferJob()",
	                                        "Restarting suspended CyclicJob of EddObject {0} with ID {1}, Job valid: ", job.EddOmObject,
	                                        jobToResume.JobId, jobToResume.Valid);

	                    srh.AddForcedJob(jobToResume);
	                }
	            }

	            srh.ResumeAllRefreshActions();
                //Remove this job from Opened JobList
                lock (srh.m_OpenJobsLock)
                {
                    if (srh.m_OpenJobs.Contains(job))
	                    srh.m_OpenJobs.Remove(job);
                }
	            // this avoids a second run ...
	            domJob.Valid = false;
	              
	            srh.JobExecuted?.Invoke(srh, new StartReadHandlerEventArgs(domJob, domJob.JobType));
			}


            // Unlock GUI for non job-internal Jobs
            if (!domJob.InternalJob)
			{
				if (null != domJob.MainFormControl)
				{
				    IViewWorkingContext workingContext = domJob.ViewWorkingContext;
				    if (null != workingContext)
				    {
				        DelegateEnableMainFormWithContext enableMainFormWithContext = EnableMainForm;
				        // With a working context, EnableMainForm enables the context's own main
				        // form and clears its activity indicator, not the form passed in.
				        domJob.MainFormControl.BeginInvoke(enableMainFormWithContext, domJob.MainForm, true, workingContext, domJob.ActiveControl);
				    }
				    else
				    {
				        DelegateEnableMainForm enableMainForm = EnableFormsForAction;
				        domJob.MainFormControl.BeginInvoke(enableMainForm, domJob.MainFormControl, true, domJob.ActiveControl);
				    }
				}
				else
				{
				    EnableFormsForAction(null, true, domJob.ActiveControl as Control);
				}
            }

            // Set the Exit Code and call the delegate
            domJob.DelegateJobCompleted?.Invoke(this, new JobCompletedEventArgs(domJob.JobType, result));

            // Destroy the EDDJobDoMethod object
            domJob.Dispose();
		}

        /// <summary>
        /// Executes the transfer job.
        /// JobEvents before and after
        /// </summary>
        /// <param name="job">The job.</param>
        private void ExecuteTransferJob(IJob job)
        {
            TransferJob transferJob = job as TransferJob;
            if (null == transferJob)
            {
                throw new InvalidOperationException("Job was not a TransferJob!");
            }

            StartReadHandler srh = GetInstanceInternal();

            //This Job is directly processed external - we do not want any
            //direct and forced execution of on Jobs
            srh.SuspendAllRefreshActions();

            // get copy of startreadjobs
            IJob[] jobs;
            lock (srh.m_ActiveCyclicJobLock)
            {
                jobs = srh.m_ActiveCyclicJobs.Values.ToArray();
            }

            srh.JobExecuting?.Invoke(srh, new StartReadHandlerEventArgs(transferJob, JobType.Transfer));

            // transfer only if online
            if (IsOnlineObject(transferJob.EddOmObject) && (transferJob.VariableInfoContainer != null && transferJob.VariableInfoContainer.Count > 0))
            {
                // First - temporarly stop all running start read jobs for that object
                // ensure that all running jobs will be restarted after that - 
                // therefore the last state must be saved for all
                if (!transferJob.InternalJob)
                {
                    foreach (IJob startReadJob in jobs)
                    {
                        // Internal stops keep the start jobs alive and valid for the restart
                        // below. They are stopped for every object, not only the transferred one.
                        ExecuteStopReadJob(startReadJob as StartReadJob, true);
                    }
                }

                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                               c_StrModuleName, "StartReadHandler.ExecuteTransferJob()",
                                               "PRE executing transfer for Object {0}", transferJob.EddOmObject);
                // Now start the transfer
                string inputStr = ((IUIPackage)UIFactory.GetInstance()).ShowInputBox(transferJob.MainForm, string.Empty, ChangeLogActions.Send_to_Device);
                if (transferJob.VariableInfoContainer.VariableInfos != null)
                {
                    foreach (IVariableInfo variableInfo in transferJob.VariableInfoContainer.VariableInfos)
                    {
                        if (variableInfo.Identifiers.Count > 0)
                        {
                            // A failed write stays in Result, so a later successful one does not
                            // hide it. Example: statuses 0, -5, 0 leave Result at -5.
                            mEDD_STATUS writeResult = (mEDD_STATUS)CEddOMApiWrapper.EDD_CommSyncWrite(variableInfo.EddObject, variableInfo.Identifiers, variableInfo.Identifiers.Count);
                            if ((int)transferJob.Result >= 0)
                            {
                                transferJob.Result = writeResult;
                            }
                            if (null != transferJob.CallBackMakeChangeLogEntry)
                            {
                                object[] objResults = { writeResult };
                                transferJob.CallBackMakeChangeLogEntry(ChangeLogActions.Send_to_Device, variableInfo.EddObject, objResults, null, inputStr, transferJob.MainForm);
                            }
                            // Transfer locks are reset after each write, whatever its result.
                            CEddOMApiWrapper.EDD_ResetTransferLocks(variableInfo.EddObject);
                        }
                    }
                }

                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW, c_StrModuleName,
                                            "StartReadHandler.ExecuteTransferJob()",
                                            "POST executing transfer for Object {0}", transferJob.EddOmObject);


                if ((int)transferJob.Result < 0)
                {
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR,
                        mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW, c_StrModuleName,
                        "StartReadHandler.ExecuteTransferJob()", 
                        "DoTransfer failed with reason {0}", transferJob.Result);
                }

                //...and restart - we hope the work was done successful
                if (!transferJob.InternalJob)
                {
                    foreach (IJob startReadJob in jobs)
                    {
                        // Restarts every stopped read directly on this thread. The start must
                        // already be out of the active table, which the stop above ensured.
                        srh.ExecuteStartReadJob(startReadJob as StartReadJob);
                    }
                }
            }
            srh.ResumeAllRefreshActions();

            // Unlock GUI for non job-internal Jobs
            if (!transferJob.InternalJob)
            {
                if (null != transferJob.MainFormControl)
                {
                    IViewWorkingContext workingContext = transferJob.ViewWorkingContext;
                    if (null != workingContext)
                    {
                        DelegateEnableMainFormWithContext enableMainFormWithContext = EnableMainForm;
                        transferJob.MainFormControl.BeginInvoke(enableMainFormWithContext, transferJob.MainForm, true,
                            workingContext, transferJob.ActiveControl);
                    }
                    else
                    {
                        DelegateEnableMainForm enableMainForm = EnableFormsForAction;
                        transferJob.MainFormControl.BeginInvoke(enableMainForm, transferJob.MainFormControl, true, transferJob.ActiveControl);
                    }
                }
                else
                {
                    EnableFormsForAction(null, true, transferJob.ActiveControl as Control);
                }
            }

            lock (srh.m_OpenJobsLock)
            {	//Remove this job from Opened JobList
                if (srh.m_OpenJobs.Contains(job))
                    srh.m_OpenJobs.Remove(job);
            }
            // this avoids a second run ...
            transferJob.Valid = false;
            srh.JobExecuted?.Invoke(srh, new StartReadHandlerEventArgs(transferJob, transferJob.JobType));

            //fire completed event
            transferJob.DelegateJobCompleted?.Invoke(this, new JobCompletedEventArgs(transferJob.JobType, (int)transferJob.Result));

            //Destroy the EDDJobDoMethod object
            if (!transferJob.InternalJob)
            {
                // Internal transfers are disposed by the caller, which still reads Result after
                // this returns.
                transferJob.Dispose();
            }
        }

        /// <summary>
        /// Executes the do template job.
        /// </summary>
        /// <param name="job">The job.</param>
        private void ExecuteDoTemplateJob(IJob job)
        {
            DoTemplateJob templateJob = job as DoTemplateJob;
            if (null == templateJob)
            {
                throw new InvalidOperationException("Job was not a DoTempateJob!");
            }
            int templateResult = 0;

            StartReadHandler srh = GetInstanceInternal();
            // Runs on a pool thread started by AddDoTemplate, not on the worker. Unlike method
            // jobs, it does not stop active reads before running.
            srh.JobExecuting?.Invoke(srh, new StartReadHandlerEventArgs(templateJob, templateJob.JobType));

            //pause all reading activities
            //This Job is directly processed in the thread of queue worker
            //we do not want any forced execution of other Jobs
            srh.SuspendAllRefreshActions();

            // Request a change log message from the user
            string inputStr = ((IUIPackage)UIFactory.GetInstance()).ShowInputBox(templateJob.MainForm, string.Empty, ChangeLogActions.Call_Template);

            //do the actual Template action
            if (null != templateJob.TemplateEddItem)
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                    c_StrModuleName, "StartReadHandler.ExecuteDoTemplateJob()",
                                    "PRE Executing Template", templateJob.TemplateEddItem);
                try
                {
                    templateResult = templateJob.TemplateEddItem.DoMethod();
                }
                catch (NullReferenceException nullRefExc)
                {
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.ExecuteDoTemplateJob()",
                                        "NullreferenceException occured during TemplateExecution - {0}: {1}", templateJob.TemplateEddItem, nullRefExc.Message);
                    // The same status substitution as for method jobs, so callers see one error
                    // for a null reference.
                    templateResult = -1876951039; // error 89300;
                }
                catch (Exception exc)
                {
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.ExecuteDoTemplateJob()",
                                        "NullreferenceException occured during TemplateExecution - {0}: {1}", templateJob.TemplateEddItem, exc.Message);
                    // As for a null reference, so the refresh actions resume and the job ends.
                    templateResult = -1876951039; // error 89300;
                }
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                    c_StrModuleName, "StartReadHandler.ExecuteDoTemplateJob()",
                                    "POST Executing Template", templateJob.TemplateEddItem);
            }

            //resume all paused activities
            srh.ResumeAllRefreshActions();

            lock (srh.m_OpenJobsLock)
            {	//Remove this job from Opened JobList
                srh.m_OpenJobs.Remove(job);
            }

            // this avoids a second run ... used for get refresh start read event
            templateJob.Valid = false;
            srh.JobExecuted?.Invoke(srh, new StartReadHandlerEventArgs(templateJob, templateJob.JobType));

			// Log the template result
			if( null != templateJob.CallBackMakeChangeLogEntry )
			{
			    // The change-log entry gets the template label, or an empty string when there is
			    // no item, followed by the status.
			    object[] objResults = {(templateJob.TemplateEddItem != null) ? templateJob.TemplateEddItem.Label : string.Empty, templateResult};
				templateJob.CallBackMakeChangeLogEntry(ChangeLogActions.Call_Template, templateJob.EddOmObject, objResults, null, inputStr, templateJob.MainForm);
			}

			// Unlock GUI
			if( null != templateJob.MainForm )
			{
				DelegateEnableMainForm delegateMethod = EnableFormsForAction;
				templateJob.MainFormControl.BeginInvoke(delegateMethod, templateJob.MainFormControl, true, null);				
			}
			else
			{
				EnableFormsForAction(null, true, null);
			}

            // Set the Exit Code and call the delegate
            templateJob.DelegateJobCompleted?.Invoke(this, new JobCompletedEventArgs(templateJob.JobType, templateResult));

            //Destroy the EDDJobDoMethod object
            templateJob.Dispose();
        }

        /// <summary>
        /// Executes the do diagnostics job.
        /// JobEvents before and after the execution
        /// </summary>
        /// <param name="job">The job.</param>
        private void ExecuteDoDiagnosticsJob(IJob job)
        {
            DoDiagnosticsJob diagJob = job as DoDiagnosticsJob;
            if (null == diagJob)
            {
                throw new InvalidOperationException("Job was not a ExecuteDoDiagnosticsJob!");
            }
            StartReadHandler srh = GetInstanceInternal();
            srh.JobExecuting?.Invoke(srh, new StartReadHandlerEventArgs(diagJob, diagJob.JobType));

            // Kept in the open-job list while running, so ExistsJobForObject reports this object
            // as busy.
            lock (srh.m_OpenJobsLock)
            {
                srh.m_OpenJobs.Add(job);
            }
            bool owningEntityStillValid;
            lock (srh.m_ExistingJobsLock)
            {
                owningEntityStillValid = !diagJob.InvalidByOwner;
                if (!owningEntityStillValid)
                {
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                               c_StrModuleName, "StartReadHandler.ExecuteDoDiagnosticsJob()",
                                               "The Job was invalideted of Owner before executing: JobID {0}, JobType {1}", diagJob.JobId, diagJob.JobType);
                }
            }
            
            if (owningEntityStillValid)
            {
                try
                {
                    //If an Dialog handles the caches we need to tell Start of diagnostics in case of 
                    //cyclic commands we need a stop /match command
                    if (null != diagJob.DlgItemCacheStateChanged)
                    {
                        diagJob.DlgItemCacheStateChanged(true, job.EddOmObject);
                    }

                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                               c_StrModuleName, "StartReadHandler.ExecuteDoDiagnosticsJob()",
                                               "PRE executing DoDiag for Object {0}", diagJob.EddOmObject);
                    mEDD_STATUS result = (mEDD_STATUS)CEddOMApiWrapper.EDD_Diagnosis(diagJob.EddOmObject);
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                               c_StrModuleName, "StartReadHandler.ExecuteDoDiagnosticsJob()",
                                               "POST executing DoDiag for Object {0}", diagJob.EddOmObject);

                    if (result < 0)
                    {
                        // Every failure except this one status marks the object's start jobs as
                        // invalid by owner.
                        if ((int)result != -1876946919)
                        {//cleanup cyclic commands that aren't valid anymore
                            InvalidateExistingCyclicJobs(job.EddOmObject);
                        }

                        CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                                   c_StrModuleName, "StartReadHandler.ExecuteDoDiagnosticsJob()",
                                                   "DoTransfer failed with reason {0}", result);
                    }
                }
                finally
                {
                    if (null != diagJob.DlgItemCacheStateChanged)
                    {
                        diagJob.DlgItemCacheStateChanged(false, job.EddOmObject);
                    }
                }
            }
            
            lock (srh.m_OpenJobsLock)
            {	//Remove this job from Opened JobList
                if (srh.m_OpenJobs.Contains(job))
                    srh.m_OpenJobs.Remove(job);
            }
            // this avoids a second run ...
            diagJob.Valid = false;
            srh.JobExecuted?.Invoke(srh, new StartReadHandlerEventArgs(diagJob, diagJob.JobType));
            //Destroy the EDDJobDoDiag object
            diagJob.Dispose();
        }

        /// <summary>
        /// Executes the post read action job.
        /// JobEvent before and after
        /// </summary>
        /// <param name="job">The job.</param>
        private void ExecutePostReadActionJob(IJob job)
        { 
            PostReadActionsJob readActionsJob = job as PostReadActionsJob;
            if (null == readActionsJob)
            {
                throw new InvalidOperationException("Job was not a PostReadActionJob!");
            }
            StartReadHandler srh = GetInstanceInternal();
            srh.JobExecuting?.Invoke(srh, new StartReadHandlerEventArgs(readActionsJob, JobType.PostReadActions));
            try
            {
                // Add to the current executing jobs
                lock (srh.m_OpenJobsLock)
                {
                    srh.m_OpenJobs.Add(job);
                }

                // execute only job list where an PostReadAction is configured
                // may be the case that this job execution is required for a two phased action
                // such as cyclic jobs that must be relaunched afterwards
                bool bJobListContainsActions = false;
                // Without any menu item that has post-read actions, nothing is stopped or run. The
                // job only passes through its events and is disposed.
                foreach (IEddItemMenu actionMenuItem in readActionsJob.MenuItems)
                {
                    if (actionMenuItem.HasPostReadActions)
                    {
                        bJobListContainsActions = true;
                        break;
                    }
                }

                if (bJobListContainsActions)
                {
                    bool owningEntityStillValid;
                    lock (srh.m_ExistingJobsLock)
                    {
                        owningEntityStillValid = !readActionsJob.InvalidByOwner;
                        if (!owningEntityStillValid)
                        {
                            CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                c_StrModuleName, "StartReadHandler.ExecutePostReadActionJob()",
                                "The Job was invalideted of Owner before executing: JobID {0}, JobType {1}", readActionsJob.JobId, readActionsJob.JobType);
                        }
                    }
                    if (owningEntityStillValid)
                    {
                        srh.SuspendAllRefreshActions();

                        //If an Dialog handles the caches we need to tell Start of diagnostics in case of 
                        //cyclic commands we need a stop /match command
                        if (null != readActionsJob.DlgItemCacheStateChanged)
                        {
                            readActionsJob.DlgItemCacheStateChanged(true, job.EddOmObject);
                        }

                        // Snapshot of every active read, stopped with internal stops so the same
                        // jobs can be restarted after EndRead.
                        IJob[] jobs;
                        lock (srh.m_ActiveCyclicJobLock)
                        {
                            jobs = srh.m_ActiveCyclicJobs.Values.ToArray();
                        }

                        //save cyclic jobs and stop all the execution
                        foreach (IJob startReadJob in jobs)
                        {
                            ExecuteStopReadJob(startReadJob as StartReadJob, true);
                        }

                        if (readActionsJob.MenuItems != null)
                        {
                            //now perform action of menu list filtered by job invocation param
                            foreach (IEddItemMenu menu in readActionsJob.MenuItems)
                            {
                                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                    c_StrModuleName, "StartReadHandler.ExecutePostReadActionJob()",
                                    "Doing PostReadActions for {0}", menu);
                                menu.EndRead();
                            }
                        }

                        //now restart the cyclic jobs again - with new offline or online state
                        foreach (IJob startReadJob in jobs)
                        {
                            // Restarts with the state left by EndRead. Each start runs on this
                            // thread and is added back to the active table.
                            srh.ExecuteStartReadJob(startReadJob as StartReadJob);
                        }

                        srh.ResumeAllRefreshActions();
                    }
                }
                lock (m_OpenJobsLock)
                {	//Remove this job from Opened JobList
                    if (m_OpenJobs.Contains(job))
                        m_OpenJobs.Remove(job);
                }
            }
            finally
            {
                // Like diagnostics, the dialog always hears false at the end. Here that includes
                // the case where it never heard true.
                if (null != readActionsJob.DlgItemCacheStateChanged)
                {
                    readActionsJob.DlgItemCacheStateChanged(false, job.EddOmObject);
                }
            }
            srh.JobExecuted?.Invoke(srh, new StartReadHandlerEventArgs(readActionsJob, readActionsJob.JobType));
            //Destroy the  object?!
            readActionsJob.Dispose();
        }
       
        /// <summary>
        /// Enables the main form.
        /// </summary>
        /// <param name="form">The form.</param>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        /// <param name="viewWorkingContext">The view working context.</param>
        /// <param name="activeControl">The active control.</param>
        private static void EnableMainForm(Form form, bool enable, IViewWorkingContext viewWorkingContext, Control activeControl)
        {
            if (viewWorkingContext != null)
            {
                if (!viewWorkingContext.IsDisposed)
                {
                    // enable / disable logging dialogs and other forms
                    if (viewWorkingContext.ApplicationContext != null)
                    {
                        // Enables or disables every open form that implements IContentEnable, not
                        // only this context's main form.
                        EnableFormsForAction(viewWorkingContext.ApplicationContext.MainForm, enable, activeControl);
                    }
                    viewWorkingContext.IndicateActivity = false;
                    return;

                }
            }

            EnableFormsForAction(form, enable, activeControl);
        }

        /// <summary>
        /// Enables the forms for action.
        /// </summary>
        /// <param name="form">The form.</param>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        /// <param name="activeControl">The active control.</param>
        private static void EnableFormsForAction(Control form, bool enable, Control activeControl)
        {
            // hier alle Forms holen, die angezeigt worden
            foreach (var childForm in Application.OpenForms) //child forms can be opend over main
            {
                IContentEnable contentEnable = childForm as IContentEnable;
                if (contentEnable != null)
                {
                    if (enable)
                    {
                        contentEnable.EnableContent();
                    }
                    else
                    {
                        contentEnable.DisableContent();
                    }
                }
            }

            // Das ActiveControl im Spezialfall auch noch auf Enabled und Focus setzen. Um aus dem Defaulttext-Problem
            // herauszukommen. (Hack für WinCE)
            if (activeControl != null & enable)
            {
                activeControl.Enabled = true;
                ILayoutControlBase layoutControl = activeControl as ILayoutControlBase;
                if (layoutControl != null)
                {
                    Control inner = layoutControl.InputControl;
                    if (inner != null)
                    {
                        IExtendedForm inGuiForm = inner.FindForm() as IExtendedForm;
                        if (inGuiForm != null)
                        {
                            if (inGuiForm.IsActive)
                            {
                                inner.Focus();
                            }
                        }
                        else
                        {
                            inner.Focus();
                        }

                    }
                }
                else
                    activeControl.Focus();
            }
        }

        /// <summary>
        /// Adds the refresh actions for given object and dilg methods.
        /// </summary>
        /// <param name="hEddOmObject">The h edd om object.</param>
        /// <param name="ownerInfo">The owner info.</param>
        /// <param name="dlgStartTimer">The DLG_ refresh timer.</param>
        /// <param name="dlgStopTimer">The DLG_ stop timer.</param>
        /// <param name="archiveDataFactory">The archive data factory.</param>
        /// <param name="jobID">The job ID.</param>
        /// <returns></returns>
        public bool AddRefreshActions(UInt32 hEddOmObject, OwnerInfo ownerInfo,
            MethodInvoker dlgStartTimer, MethodInvoker dlgStopTimer, Object archiveDataFactory, out UInt64 jobID)
        {
            // Zero is taken as a missing handle.
            if (0 == hEddOmObject)
            {
                throw new ArgumentNullException("hEddOmObject");
            }
            if (null == dlgStartTimer)
            {
                throw new ArgumentNullException("dlgStartTimer");
            }
            if (null == dlgStopTimer)
            {
                throw new ArgumentNullException("dlgStopTimer");
            }
            if (null == archiveDataFactory)
            {
                throw new ArgumentNullException("archiveDataFactory");
            }

            RefreshActionJob refreshActionJob = new RefreshActionJob(hEddOmObject,
                        false, 
                        ownerInfo,
                        dlgStartTimer,
                        dlgStopTimer, archiveDataFactory);
            jobID = refreshActionJob.JobId;
            lock (m_RefreshActionsJobLock)
            {
                // A JobId already registered is kept, and the new job is dropped.
                if (!m_RefreshActionsJob.ContainsKey(refreshActionJob.JobId))
                {
                    m_RefreshActionsJob.Add(refreshActionJob.JobId, refreshActionJob);
                }
            }
            return true;
        }

        /// <summary>
        /// Removes the refresh actions for JobID.
        /// </summary>
        /// <param name="jobID">The job ID.</param>
        /// <returns></returns>
        public bool RemoveRefreshActions(UInt64 jobID)
        {
            lock (m_RefreshActionsJobLock)
            {
                if (m_RefreshActionsJob.ContainsKey(jobID))
                {
                    RefreshActionJob refreshJob = m_RefreshActionsJob[jobID];
                    m_RefreshActionsJob.Remove(jobID);
                    // Disposal happens under the lock, so no suspend or resume call can reach a
                    // disposed timer.
                    refreshJob.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// Suspends all refresh actions.
        /// </summary>
        public void SuspendAllRefreshActions()
        {
            lock (m_RefreshActionsJobLock)
            { 
                // Stops every registered timer. Each device operation calls this and later
                // ResumeAllRefreshActions, so timers are running only between operations.
                foreach (RefreshActionJob refreshActionJob in m_RefreshActionsJob.Values)
                {
                    refreshActionJob.StopTimer();
                }
            }
        }

        /// <summary>
        /// Resumes all refresh actions.
        /// </summary>
        public void ResumeAllRefreshActions()
        {
            lock (m_RefreshActionsJobLock)
            {
                foreach (RefreshActionJob refreshActionJob in m_RefreshActionsJob.Values)
                {
                    refreshActionJob.StartTimer();
                }
            }
        }

        public void SuspendRefreshActionsForArchiveDataFactory(object archiveDataFactory)
        {
            lock (m_RefreshActionsJobLock)
            {
                foreach (RefreshActionJob refreshActionJob in m_RefreshActionsJob.Values)
                {
                    // Equals is called on the stored factory. AddRefreshActions rejects null, so
                    // stored factories are never null.
                    if (refreshActionJob.ArchiveDataFactory.Equals(archiveDataFactory))
                    {
                        refreshActionJob.StopTimer();
                    }
                }
            }
        }

        public void ResumeRefreshActionsForArchiveDataFactory(object archiveDataFactory)
        {
            lock (m_RefreshActionsJobLock)
            {
                foreach (RefreshActionJob refreshActionJob in m_RefreshActionsJob.Values)
                {
                    if (refreshActionJob.ArchiveDataFactory.Equals(archiveDataFactory))
                    {
                        refreshActionJob.StartTimer();
                    }
                }
            }
        }

		/// <summary>
		/// Add a StartRead Job.
        /// ownerInfo defines the forname about the Process that must be informed about the result
        /// forname can be any entity like form or viewcontroller -mainly nothing else than det type of owner and the InstanceID is evaluated by StartReadHandler
		/// </summary>
		/// <param name="dlg">Callback of the StartRead Job</param>
		/// <param name="ownerInfo">Information about where to call in onPreCommunication and onPostCommunication</param>
		/// <param name="hEddOmObject">DeviceObject</param>
		/// <param name="variableInfoContainer">Variables with identifiers to read</param>
		/// <param name="jobID">Id of the Job</param>
        /// <returns>true</returns>
		public bool AddStartRead(UInt32 hEddOmObject, IVariableInfoContainer variableInfoContainer, OwnerInfo ownerInfo, DLG_CallbackRead dlg, out UInt64 jobID)
		{
            return AddStartRead(hEddOmObject, variableInfoContainer, null, ownerInfo, dlg, out jobID);
        }

        /// <summary>
		/// Add a StartRead Job.
        /// Evaluates instance from owner information to inform - create start read job differently!
		/// </summary>
		/// <param name="dlg">Callback of the StartRead Job</param>
		/// <param name="ownerInfo">Information about where to call in onPreCommunication and onPostCommunication</param>
		/// <param name="hEddOmObject">Device Object</param>
		/// <param name="variableInfoContainer">Variables with identifiers to read</param>
        /// <param name="menuItems">Items of active Menu</param>
		/// <param name="jobID">Id of the Job</param>
		public bool AddStartRead(UInt32 hEddOmObject, IVariableInfoContainer variableInfoContainer, List<IEddItemMenu> menuItems, OwnerInfo ownerInfo, DLG_CallbackRead dlg, out UInt64 jobID)
		{
			if (null == variableInfoContainer)
			{
				throw new ArgumentNullException("variableInfoContainer");
			}
			if (null == dlg)
			{
				throw new ArgumentNullException("dlg");
			}
			StartReadJob job = new StartReadJob(hEddOmObject, ownerInfo, variableInfoContainer, menuItems, dlg);
            jobID = job.JobId;
			return AddJobForExecution(job);
		}
		
        /// <summary>
		/// Add a StartRead Job, how ever with cycleTime is will be executed as StartRead with cycleTime otherwise all variables with same cycle result in one cycle
        /// Evaluates instance from owner information to inform - create start read job differently!
		/// </summary>
		/// <param name="dlg">Callback of the StartRead Job</param>
		/// <param name="ownerInfo">Information about where to call in onPreCommunication and onPostCommunication</param>
		/// <param name="hEddOmObject">Device Object</param>
		/// <param name="variableInfoContainer">Variables with identifiers to read</param>
        /// <param name="menuItems">Items of active Menu</param>
        /// <param name="cycleTime">cylces time in ms - toggle between normal startRead or startreadwithCyle</param>
		/// <param name="jobID">Id of the Job</param>
        public bool AddStartRead(UInt32 hEddOmObject, IVariableInfoContainer variableInfoContainer, List<IEddItemMenu> menuItems,
                               OwnerInfo ownerInfo, int cycleTime, DLG_CallbackRead dlg, out UInt64 jobID)
        {
            if (null == variableInfoContainer)
            {
                throw new ArgumentNullException("variableInfoContainer");
            }
            if (null == dlg)
            {
                throw new ArgumentNullException("dlg");
            }
            // A negative cycle time gives a plain start read. Zero or more gives a cyclic read
            // with that cycle. Example: -1 reads once, 500 reads every 500 ms.
            StartReadJob job = cycleTime < 0 
                    ? new StartReadJob(hEddOmObject, ownerInfo, variableInfoContainer, menuItems, dlg)
                    : new StartReadWithCycleTimeJob(hEddOmObject, ownerInfo, variableInfoContainer, menuItems, cycleTime,false, dlg);

            jobID = job.JobId;
            return AddJobForExecution(job);
        }

        /// <summary>
        /// Add a StartCyclicRead Job.
        /// ownerInfo defines the forname about the Process that must be informed about the result
        /// forname can be any entity like form or viewcontroller -mainly nothing else than det type of owner and the InstanceID is evaluated by StartReadHandler
        /// </summary>
        /// <param name="dlg">Delegate of the StartCyclicRead Job</param>
        /// <param name="ownerInfo">Information about where to call in onPreCommunication and onPostCommunication</param>
        /// <param name="hEddOmObject">DeviceObject</param>
        /// <param name="variableInfoContainer">Variables with identifiers to read</param>
        /// <param name="cycleTime">time between two communication sequences</param>
        /// <param name="jobID">Id of the Job</param>
        /// <returns>true</returns>
        public bool AddStartCyclicRead(UInt32 hEddOmObject, IVariableInfoContainer variableInfoContainer, OwnerInfo ownerInfo, CyclicReadDelegate dlg, int cycleTime, out UInt64 jobID)
        {
            if (null == variableInfoContainer)
            {
                throw new ArgumentNullException("variableInfoContainer");
            }
            if (null == dlg)
            {
                throw new ArgumentNullException("dlg");
            }
            StartCyclicReadJob job = new StartCyclicReadJob(hEddOmObject, ownerInfo, variableInfoContainer, dlg, cycleTime);
            jobID = job.JobId;
            return AddJobForExecution(job);
        }

		/// <summary>
		/// End the StartRead Job.
		/// </summary>		
        /// <param name="hEddOmObject">device object</param>
		/// <param name="ownerInfo">Information about where to call in onPreCommunication and onPostCommunication</param>
		/// <param name="jobId">id of the Job</param>
        /// <returns>true</returns>
		public bool AddStopRead(UInt32 hEddOmObject, OwnerInfo ownerInfo, UInt64 jobId)
		{
			if (0 == hEddOmObject)
			{
				throw new ArgumentNullException("hEddOmObject");
			}
			// A JobId of zero is rejected. Ids from GetUniqueId start at 1.
			if (0 == jobId)
			{
				throw new ArgumentNullException("jobId");
			}
			StopReadJob job =  new StopReadJob(hEddOmObject, ownerInfo, jobId);
            return AddJobForExecution(job);
		}

         /// <summary>
		/// End the StartRead Job.
		/// </summary>		
        /// <param name="hEddOmObject">device object</param>
		/// <param name="ownerInfo">Information about where to call in onPreCommunication and onPostCommunication</param>
		/// <param name="jobId">id of the Job</param>
		public bool AddStopCyclicRead(UInt32 hEddOmObject, OwnerInfo ownerInfo, UInt64 jobId)
		{
			if (0 == hEddOmObject)
			{
				throw new ArgumentNullException("hEddOmObject");
			}
			if (0 == jobId)
			{
				throw new ArgumentNullException("jobId");
			}
            StopCyclicReadJob job = new StopCyclicReadJob(hEddOmObject, ownerInfo, jobId);
            return AddJobForExecution(job);
		}

		/// <summary>
		/// Add a Transfer Job.
		/// </summary>
		/// <param name="hEddOmObject">The Device Object</param>
		/// <param name="variableInfoContainer">Container that holds the Variables with identifiers</param>
		/// <param name="ownerInfo">Information about where to call in onPreCommunication and onPostCommunication</param>
		/// <param name="form">Form that called Transfer used for ShowMessageBox</param>
        /// <param name="dlgChangeLogEntry">Callback function to log the action</param>
        /// <param name="dlgJobCompleted">Callback function to indicate the job completed</param>
		/// <returns>true</returns>
		public bool AddTransfer(UInt32 hEddOmObject, IVariableInfoContainer variableInfoContainer, OwnerInfo ownerInfo, 
			IWin32Window form, DLG_MakeChangeLogEntry dlgChangeLogEntry, DLG_JobCompleted dlgJobCompleted)
		{
		    return AddTransfer(hEddOmObject, variableInfoContainer, ownerInfo, form, null, dlgChangeLogEntry,
		        dlgJobCompleted);
		}

        /// <summary>
        /// Add a Transfer Job.
        /// </summary>
        /// <param name="hEddOmObject">The Device Object</param>
        /// <param name="variableInfoContainer">Container that holds the Variables with identifiers</param>
        /// <param name="ownerInfo">Information about where to call in onPreCommunication and onPostCommunication</param>
        /// <param name="form">Form that called Transfer used for ShowMessageBox</param>
        /// <param name="activeControl">Control that has the focus</param>
        /// <param name="dlgChangeLogEntry">Callback function to log the action</param>
        /// <param name="dlgJobCompleted">Callback function to indicate the job completed</param>
        /// <returns>true</returns>
        public bool AddTransfer(UInt32 hEddOmObject, IVariableInfoContainer variableInfoContainer, OwnerInfo ownerInfo, 
	        IWin32Window form, Control activeControl, DLG_MakeChangeLogEntry dlgChangeLogEntry, DLG_JobCompleted dlgJobCompleted)
        {
            if (0 == hEddOmObject)
            {
                throw new ArgumentNullException("hEddOmObject");
            }
            // Create the Transfer Job
            TransferJob job = new TransferJob(hEddOmObject, variableInfoContainer, ownerInfo, form, activeControl, dlgChangeLogEntry, dlgJobCompleted);
            // Added to the open-job list before queuing, so ExistsJobForObject sees the transfer
            // at once. The executor removes it when done.
            lock (m_OpenJobsLock)
            {	//Add this job to the Open Jobs
                this.m_OpenJobs.Add(job);
            }
            return AddJobForExecution(job);
        }

		/// <summary>
		/// Add a Transfer Job. Provide viewWorking Context to lock relavant views for action
		/// </summary>
		/// <param name="hEddOmObject">The Device Object</param>
		/// <param name="variableInfoContainer">Container that holds the Variables with identifiers</param>
		/// <param name="ownerInfo">Information about where to call in onPreCommunication and onPostCommunication</param>
		/// <param name="viewWorkingContext">The VWC for the active View</param>
		/// <param name="dlgChangeLogEntry">Callback function to log the action</param>
		/// <param name="dlgJobCompleted">Callback function to indicate the job completed</param>
		/// <returns>true</returns>
		public bool AddTransfer(UInt32 hEddOmObject, IViewWorkingContext viewWorkingContext, IVariableInfoContainer variableInfoContainer, OwnerInfo ownerInfo, 
			DLG_MakeChangeLogEntry dlgChangeLogEntry, DLG_JobCompleted dlgJobCompleted)
		{
	        return AddTransfer(hEddOmObject, viewWorkingContext, variableInfoContainer, ownerInfo, null, dlgChangeLogEntry,
	            dlgJobCompleted);
		}

        /// <summary>
        /// Add a Transfer Job. Provide viewWorking Context to lock relavant views for action
        /// </summary>
        /// <param name="hEddOmObject">The Device Object</param>
        /// <param name="variableInfoContainer">Container that holds the Variables with identifiers</param>
        /// <param name="ownerInfo">Information about where to call in onPreCommunication and onPostCommunication</param>
        /// <param name="viewWorkingContext">The VWC for the active View</param>
        /// <param name="activeControl">Control that has the focus</param>
        /// <param name="dlgChangeLogEntry">Callback function to log the action</param>
        /// <param name="dlgJobCompleted">Callback function to indicate the job completed</param>
        /// <returns>true</returns>
        public bool AddTransfer(UInt32 hEddOmObject, IViewWorkingContext viewWorkingContext, IVariableInfoContainer variableInfoContainer, OwnerInfo ownerInfo, 
            Control activeControl, DLG_MakeChangeLogEntry dlgChangeLogEntry, DLG_JobCompleted dlgJobCompleted)
        {
            if (0 == hEddOmObject)
            {
                throw new ArgumentNullException("hEddOmObject");
            }
            // Create the Transfer Job
            TransferJob job = new TransferJob(hEddOmObject, variableInfoContainer, viewWorkingContext, ownerInfo, activeControl, dlgChangeLogEntry, dlgJobCompleted);
            lock (m_OpenJobsLock)
            {	//Add this job to the Open Jobs
                this.m_OpenJobs.Add(job);
            }
            return AddJobForExecution(job);
        }
		
        /// <summary>
		/// Add a DoMethod Job.
		/// </summary>
		/// <param name="hEddOmObject">The Device Object</param>
		/// <param name="variableInfoContainer">Container that holds the Variables with identifiers</param>
		/// <param name="ownerInfo">Information about where to call in onPreCommunication and onPostCommunication</param>
		/// <param name="viewWorkingContext">The VWC for the active View</param>
		/// <param name="methodItem">The DD-Method</param>
        /// <param name="dlgChangeLogEntry">Callback function to log the action</param>
        /// <returns>true</returns>
		public bool AddDoMethod(UInt32 hEddOmObject, IViewWorkingContext viewWorkingContext, IVariableInfoContainer variableInfoContainer,
														OwnerInfo ownerInfo, IEddItem methodItem, DLG_MakeChangeLogEntry dlgChangeLogEntry)
        {
            return AddDoMethod(hEddOmObject, viewWorkingContext, variableInfoContainer, ownerInfo, null, methodItem,
                dlgChangeLogEntry);
        }

		/// <summary>
        /// Add a DoMethod Job.
		/// </summary>
		/// <param name="hEddOmObject">The Device Object</param>
		/// <param name="variableInfoContainer">Container that holds the Variables with identifiers</param>
		/// <param name="ownerInfo">Information about where to call in onPreCommunication and onPostCommunication</param>
		/// <param name="viewWorkingContext">The VWC for the active View</param>
        /// <param name="dlgChangeLogEntry">Callback function to log the action</param>
        /// <param name="dlgJobCompleted">Callback function to indicate the job completed</param>
        /// <param name="methodItem">The corresponding EDD-Item</param>
        /// <returns>true</returns>
		public bool AddDoMethod(UInt32 hEddOmObject, IViewWorkingContext viewWorkingContext, IVariableInfoContainer variableInfoContainer,
            OwnerInfo ownerInfo, IEddItem methodItem, DLG_MakeChangeLogEntry dlgChangeLogEntry, DLG_JobCompleted dlgJobCompleted)
        {
	        return AddDoMethod(hEddOmObject, viewWorkingContext, variableInfoContainer, ownerInfo, null, methodItem,
	            dlgChangeLogEntry, dlgJobCompleted);
	    }

        /// <summary>
        /// Add a DoMethod Job.
        /// </summary>
        /// <param name="hEddOmObject">The Device Object</param>
        /// <param name="variableInfoContainer">Container that holds the Variables with identifiers</param>
        /// <param name="ownerInfo">Information about where to call in onPreCommunication and onPostCommunication</param>
        /// <param name="viewWorkingContext">The VWC for the active View</param>
        /// <param name="activeControl">Control that has the focus</param>
        /// <param name="methodItem">The corresponding EDD-Item</param>
        /// <param name="dlgChangeLogEntry">Callback function to log the action</param>
        /// <returns>true</returns>
        public bool AddDoMethod(UInt32 hEddOmObject, IViewWorkingContext viewWorkingContext, IVariableInfoContainer variableInfoContainer,
                                                        OwnerInfo ownerInfo, Control activeControl, IEddItem methodItem, DLG_MakeChangeLogEntry dlgChangeLogEntry)
        {
            return AddDoMethod(hEddOmObject, viewWorkingContext, variableInfoContainer, ownerInfo, activeControl, methodItem, dlgChangeLogEntry, null);
        }

        /// <summary>
        /// Add a DoMethod Job.
        /// </summary>
        /// <param name="hEddOmObject">The Device Object</param>
        /// <param name="variableInfoContainer">Container that holds the Variables with identifiers</param>
        /// <param name="ownerInfo">Information about where to call in onPreCommunication and onPostCommunication</param>
        /// <param name="viewWorkingContext">The VWC for the active View</param>
        /// <param name="activeControl">Control that has the focus</param>
        /// <param name="methodItem">The corresponding EDD-Item</param>
        /// <param name="dlgChangeLogEntry">Callback function to log the action</param>
        /// <param name="dlgJobCompleted">Callback function to indicate the job completed</param>
        /// <returns>true</returns>
        public bool AddDoMethod(UInt32 hEddOmObject, IViewWorkingContext viewWorkingContext, IVariableInfoContainer variableInfoContainer,
                                                        OwnerInfo ownerInfo, Control activeControl, IEddItem methodItem, DLG_MakeChangeLogEntry dlgChangeLogEntry, DLG_JobCompleted dlgJobCompleted)
        {
            if (0 == hEddOmObject)
            {
                throw new ArgumentNullException("hEddOmObject");
            }
            if (null == methodItem)
            {
                throw new ArgumentNullException("methodItem");
            }
            // Method jobs skip the worker queue and run at once on a pool thread.
            // ExecuteDoMethodJob itself pauses the worker while it touches the device.
            DoMethodJob job = new DoMethodJob(hEddOmObject, variableInfoContainer, viewWorkingContext, ownerInfo, activeControl, methodItem, dlgChangeLogEntry, dlgJobCompleted);
            lock (m_OpenJobsLock)
            {	//Add this job to the Open Jobs
                this.m_OpenJobs.Add(job);
            }

            DelegateDoJob dlg = new DelegateDoJob(ExecuteDoMethodJob);
            // EndInvoke in the callback completes the asynchronous call. An exception thrown by
            // the job is rethrown there, on the pool thread.
            dlg.BeginInvoke(job, iar =>
                {
                    dlg.EndInvoke(iar);
                }, null);

            return true;
        }

		/// <summary>
		/// Add a DoMethod Job.
		/// </summary>
		/// <param name="hEddOmObject">The Device Object</param>
		/// <param name="variableInfoContainer">Container that holds the Variables with identifiers</param>
		/// <param name="ownerInfo">Information about where to call in onPreCommunication and onPostCommunication</param>
		/// <param name="form">Form that called Transfer used for Lock signalling</param>
		/// <param name="methodItem">The DD-Method</param>
        /// <param name="dlgChangeLogEntry">Callback function to log the action</param>
        /// <returns>true</returns>
		public bool AddDoMethod(UInt32 hEddOmObject, IVariableInfoContainer variableInfoContainer,
									OwnerInfo ownerInfo, IWin32Window form, IEddItem methodItem, DLG_MakeChangeLogEntry dlgChangeLogEntry)
        {
		    return AddDoMethod(hEddOmObject, variableInfoContainer, ownerInfo, form, null, methodItem,
		        dlgChangeLogEntry);
		}

        /// <summary>
        /// Add a DoMethod Job.
        /// </summary>
        /// <param name="hEddOmObject">The Device Object</param>
        /// <param name="variableInfoContainer">Container that holds the Variables with identifiers</param>
        /// <param name="ownerInfo">Information about where to call in onPreCommunication and onPostCommunication</param>
        /// <param name="form">Form that called Transfer used for Lock signalling</param>
        /// <param name="methodItem">The DD-Method</param>
        /// <param name="dlgChangeLogEntry">Callback function to log the action</param>
        /// <param name="dlgJobCompleted">Callback function to indicate the job completed</param>
        /// <returns>true</returns>
        public bool AddDoMethod(UInt32 hEddOmObject, IVariableInfoContainer variableInfoContainer,
                                    OwnerInfo ownerInfo, IWin32Window form, IEddItem methodItem, DLG_MakeChangeLogEntry dlgChangeLogEntry, DLG_JobCompleted dlgJobCompleted)
        {

            return AddDoMethod(hEddOmObject, variableInfoContainer, ownerInfo, form, null, methodItem,
                dlgChangeLogEntry, dlgJobCompleted);
        }

        /// <summary>
        /// Add a DoMethod Job.
        /// </summary>
        /// <param name="hEddOmObject">The Device Object</param>
        /// <param name="variableInfoContainer">Container that holds the Variables with identifiers</param>
        /// <param name="ownerInfo">Information about where to call in onPreCommunication and onPostCommunication</param>
        /// <param name="form">Form that called Transfer used for Lock signalling</param>
        /// <param name="activeControl">Control that has the focus</param>
        /// <param name="methodItem">The DD-Method</param>
        /// <param name="dlgChangeLogEntry">Callback function to log the action</param>
        /// <returns>true</returns>
        public bool AddDoMethod(UInt32 hEddOmObject, IVariableInfoContainer variableInfoContainer,
                                    OwnerInfo ownerInfo, IWin32Window form, Control activeControl, IEddItem methodItem, DLG_MakeChangeLogEntry dlgChangeLogEntry)
        {
            return AddDoMethod(hEddOmObject, variableInfoContainer, ownerInfo, form, activeControl, methodItem,
                dlgChangeLogEntry, null);
        }

        /// <summary>
        /// Add a DoMethod Job.
        /// </summary>
        /// <param name="hEddOmObject">The Device Object</param>
        /// <param name="variableInfoContainer">Container that holds the Variables with identifiers</param>
        /// <param name="ownerInfo">Information about where to call in onPreCommunication and onPostCommunication</param>
        /// <param name="form">Form that called Transfer used for Lock signalling</param>
        /// <param name="activeControl">Control that has the focus</param>
        /// <param name="methodItem">The DD-Method</param>
        /// <param name="dlgChangeLogEntry">Callback function to log the action</param>
        /// <param name="dlgJobCompleted">Callback function to indicate the job completed</param>
        /// <returns>true</returns>
        public bool AddDoMethod(UInt32 hEddOmObject, IVariableInfoContainer variableInfoContainer,
            OwnerInfo ownerInfo, IWin32Window form, Control activeControl, IEddItem methodItem, DLG_MakeChangeLogEntry dlgChangeLogEntry, DLG_JobCompleted dlgJobCompleted)
		{
			if (0 == hEddOmObject)
			{
				throw new ArgumentNullException("hEddOmObject");
			}
			if (null == methodItem)
			{
				throw new ArgumentNullException("methodItem");
			}
            DoMethodJob job = new DoMethodJob(hEddOmObject, variableInfoContainer, ownerInfo, form, activeControl, methodItem, dlgChangeLogEntry, dlgJobCompleted);
			lock (m_OpenJobsLock)
			{	//Add this job to the Open Jobs
                this.m_OpenJobs.Add(job);
            }

            DelegateDoJob dlg = new DelegateDoJob(ExecuteDoMethodJob);
            dlg.BeginInvoke(job, iar =>
                {
                    dlg.EndInvoke(iar);
                }, null);

			  return true;
		}

        /// <summary>
        /// Add a DoTemplate Job.
        /// </summary>
        /// <param name="hEddOmObject">The Device Object</param>
        /// <param name="ownerInfo">Information about where to call in onPreCommunication and onPostCommunication</param>
        /// <param name="form">Form that called Transfer used for Lock signalling</param>
        /// <param name="templateEddItem">The Template Item</param>
        /// <param name="dlgChangeLogEntry">Callback function to log the action</param>
        /// <param name="dlgJobCompleted">Callback function to indicate the job completed</param>
        /// <returns>true</returns>
        public bool AddDoTemplate(UInt32 hEddOmObject, OwnerInfo ownerInfo, IWin32Window form, IEddItem templateEddItem, DLG_MakeChangeLogEntry dlgChangeLogEntry, DLG_JobCompleted dlgJobCompleted)
        {
            if (0 == hEddOmObject)
            {
                throw new ArgumentNullException("hEddOmObject");
            }
            if (null == templateEddItem)
            {
                throw new ArgumentNullException("templateEddItem");
            }

            DoTemplateJob job = new DoTemplateJob(hEddOmObject, ownerInfo, form, templateEddItem, dlgChangeLogEntry, dlgJobCompleted);
            lock (m_OpenJobsLock)
            {	//Add this job to the Open Jobs
                this.m_OpenJobs.Add(job);
            }

            // Template jobs also run directly on a pool thread and never enter the worker queue.
            DelegateDoJob dlg = new DelegateDoJob(ExecuteDoTemplateJob);
            dlg.BeginInvoke(job, iar =>
                {
                    dlg.EndInvoke(iar);
                }, null);

            return true;
        }		

        /// <summary>
		/// Add a DoDiagnostic Job.
		/// </summary>
		/// <param name="hEddOmObject">The Device Object</param>
		/// <param name="viewWorkingContext">The VWC for the active View</param>
        /// <param name="ownerInfo">ownerInfo - Information about where to call in onPreCommunication and onPostCommunication</param>
        /// <param name="dlg">PreUpdateCache DLG_ChangeItemCacheState</param>
        /// <returns>true</returns>
        public bool AddDoDiagnostic(UInt32 hEddOmObject, IViewWorkingContext viewWorkingContext, OwnerInfo ownerInfo, DLG_ChangeItemCacheState dlg)
        {
            if (0 == hEddOmObject)
            {
                throw new ArgumentNullException("hEddOmObject");
            }
            DoDiagnosticsJob job = new DoDiagnosticsJob(hEddOmObject, viewWorkingContext, ownerInfo, dlg);
            return AddJobForExecution(job);
        }

        /// <summary>
        /// Add a DoDiagnostic Job.
        /// </summary>
        /// <param name="hEddOmObject">The Device Object</param>
        /// <param name="ownerInfo">ownerInfo - Information about where to call in onPreCommunication and onPostCommunication</param>
        /// <param name="form">The form.</param>
        /// <param name="dlg">PreUpdateCache DLG_ChangeItemCacheState</param>
        /// <returns>true</returns>
        public bool AddDoDiagnostic(UInt32 hEddOmObject, OwnerInfo ownerInfo, IWin32Window form, DLG_ChangeItemCacheState dlg)
        {
            if (0 == hEddOmObject)
            {
                throw new ArgumentNullException("hEddOmObject");
            }
            DoDiagnosticsJob job = new DoDiagnosticsJob(hEddOmObject, ownerInfo, form, dlg);
            return AddJobForExecution(job);
        }

        /// <summary>
        /// Adds the a PostReadActions Job.
        /// </summary>
        /// <param name="hEddOmObject">The h edd om object.</param>
        /// <param name="ownerInfo">The owner info.</param>
        /// <param name="form">The form.</param>
        /// <param name="menuList">The active menu list.</param>
        /// <param name="dlg">PreUpdateCache DLG_ChangeItemCacheState</param>
        /// <returns></returns>
        public bool AddPostReadActions(UInt32 hEddOmObject, OwnerInfo ownerInfo, IWin32Window form, List<IEddItemMenu> menuList, DLG_ChangeItemCacheState dlg)
        {
            if (0 == hEddOmObject)
            {
                throw new ArgumentNullException("hEddOmObject");
            }
            if (null == menuList)
            {
                throw new ArgumentNullException("menuList");
            }
            PostReadActionsJob job = new PostReadActionsJob(hEddOmObject, ownerInfo, form, menuList, dlg);
            return AddJobForExecution(job);
        }

        /// <summary>
        /// Adds the a PostReadActions Job. Provide viewWorking Context to lock relavant views for action
        /// </summary>
        /// <param name="hEddOmObject">The h edd om object.</param>
        /// <param name="viewWorkingContext">The view working context.</param>
        /// <param name="ownerInfo">The owner info.</param>
        /// <param name="menuList">The active menu list.</param>
        /// <param name="dlg">PreUpdateCache DLG_ChangeItemCacheState</param>
        /// <returns></returns>
        public bool AddPostReadActions(UInt32 hEddOmObject, IViewWorkingContext viewWorkingContext, OwnerInfo ownerInfo, List<IEddItemMenu> menuList, DLG_ChangeItemCacheState dlg)
        {
            if (0 == hEddOmObject)
            {
                throw new ArgumentNullException("hEddOmObject");
            }
            if (null == menuList)
            {
                throw new ArgumentNullException("menuList");
            }
            PostReadActionsJob job = new PostReadActionsJob(hEddOmObject, viewWorkingContext, ownerInfo, menuList, dlg);
            return AddJobForExecution(job);
        }

		/// <summary>
		/// Insert the job in the executing queue
		/// </summary>
        /// <param name="job">The job</param>
		/// <returns>true</returns>
		private bool AddJobForExecution(IJob job)
        {			
            // A count of zero means normal queued execution. The count is raised only on the
            // worker thread, and while it is above zero, new jobs run directly on a pool thread,
            // so work started from inside a job does not wait for the blocked worker.
            if (0 == this.RecursionCount)
            {
				//normal execution
                lock (m_QueueLocker)
				{
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.AddJobForExecution",
                                        "Adding Job in Queue for EddObject {0}, JobID {1} and JobType {2}", job.EddOmObject, job.JobId, job.JobType);
                    m_JobQueue.Enqueue(job);
                }
				//trigger consumer
                m_EventHandlerWait.Set();	
			}
            else
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                       c_StrModuleName, "StartReadHandler.AddJobForExecution",
                                       "Executing Job directly for EddObject {0}, JobID {1} and JobType {2}", job.EddOmObject, job.JobId, job.JobType);
                //in contrast to the normal execution - interlocked direct execution of job
                // Only the listed types run directly, and only there: a job run here and also queued
                // would run twice. StartReadWithCycleTime and any other type go to the queue only.
                switch (job.JobType)
				{
                    case JobType.DoDiagnosis:
                        {
                            DelegateDoJob dlg = new DelegateDoJob(ExecuteDoDiagnosticsJob);
                            dlg.BeginInvoke(job, iar =>
                            {
                                dlg.EndInvoke(iar);
                            }, null);
                            break;
                        }
                    case JobType.PostReadActions:
                        {
                            DelegateDoJob dlg = new DelegateDoJob(ExecutePostReadActionJob);
                            dlg.BeginInvoke(job, iar =>
                            {
                                dlg.EndInvoke(iar);
                            }, null);
                            break;
                        }
                    case JobType.StartRead:
                    case JobType.StartCyclicRead:
                        {
                            DelegateDoJob dlg = new DelegateDoJob(ExecuteStartReadJob);
                            dlg.BeginInvoke(job, iar =>
                            {
                                dlg.EndInvoke(iar);
                            }, null);
                            break;
                        }
                    case JobType.StopRead:
                    case JobType.StopCyclicRead:
                        {
                            DelegateDoJob dlg = new DelegateDoJob(ExecuteStopReadJob);
                            dlg.BeginInvoke(job, iar =>
                            {
                                dlg.EndInvoke(iar);
                            }, null);
                            break;
                        }
                    case JobType.Transfer:
                    {
                        DelegateDoJob dlg = new DelegateDoJob(ExecuteTransferJob);
                        dlg.BeginInvoke(job, iar =>
                        {
                            dlg.EndInvoke(iar);
                        }, null);
                            break;
                    }
                    default:
                        lock (m_QueueLocker)
                        {
                            m_JobQueue.Enqueue(job);
                        }
                        break;
				}
			}
			
            return true;
		}

	   /// <summary>
		/// Close all active cyclic StartRead Jobs for a specific object
		/// </summary>
        /// <param name="hEddOmObject">The Device Object</param>
		private void CloseCyclicJobs(UInt32 hEddOmObject)
		{
		    lock (m_ActiveCyclicJobLock)
            {
                if (null != m_ActiveCyclicJobs)
                {
                    foreach (IJob job in m_ActiveCyclicJobs.Values)
                    {
                        if (job.EddOmObject == hEddOmObject)
                        {
                            switch (job.JobType)
                            {
                                case JobType.StartRead:
                                    {
                                        StartReadJob readJob = job as StartReadJob;
                                        if (null != readJob)
                                        {
                                            // StopJobExists stops AllFormJobsClosed from queuing a
                                            // second stop for the same job.
                                            readJob.StopJobExists = true;
                                        }
                                        // Only StartRead and StartCyclicRead get a stop here.
                                        // StartReadWithCycleTime jobs of the object stay active.
                                        AddStopRead(job.EddOmObject, job.OwnerInfo, job.JobId);
                                        break;
                                    }
                                case JobType.StartCyclicRead:
                                    {
                                        StartReadJob cyclicJob = job as StartReadJob;
                                        if (null != cyclicJob)
                                        {
                                            cyclicJob.StopJobExists = true;
                                        }
                                        AddStopCyclicRead(job.EddOmObject, job.OwnerInfo, job.JobId);
                                        break;
                                    }
                            }
                        }
                    }
                }
            }
        }

	    /// <summary>
		/// Cycling active job for object.
		/// </summary>
		/// <param name="hEddOmObject">The h edd om object.</param>
		/// <returns></returns>
		private bool ExistsCyclicJobForObject(UInt32 hEddOmObject)
		{
			bool bExists = false;
            lock (m_ActiveCyclicJobLock)
            {
                if (null != m_ActiveCyclicJobs)
                {
                    foreach (IJob job in m_ActiveCyclicJobs.Values)
                    {
                        if (job.EddOmObject == hEddOmObject)
                        {
                            bExists = true;
                            break;
                        }
                    }
                }
            }
			return bExists;
		}

        /// <summary>
        /// existet job for specific object
        /// </summary>
        /// <param name="hEddOmObject"></param>
        /// <returns></returns>
        private bool ExistsJobForObject(UInt32 hEddOmObject)
        {
            // An object counts as busy if it has an active read, or an open transfer, method,
            // template, diagnosis or post-read job.
            bool bExists = ExistsCyclicJobForObject(hEddOmObject);
            if (!bExists)
            {
                lock (m_OpenJobsLock)
                {
                    foreach (IJob job in m_OpenJobs)
                    {
                        if (job.EddOmObject == hEddOmObject)
                        {
                            bExists = true;
                            break;
                        }
                    }
                }
            }
            return bExists;
        }

        /// <summary>
        /// Prepare form close of an form : finish all communication operations that are dependend of the form
        /// Note that this api bisects possiblility to add jobs any more to prevent
        /// closing form while communication action
        /// subsequent call AllFormJobsClosed checks whether all relavant Jobs are finished
        /// !!!!We have to be sure with external mechanisms that there are no jobs added any more
        /// for the owner!!!!
        /// </summary>
        /// <param name="ownerInfo"> use for filtering event depending all jobs of form</param>
        public void PrepareFormClose(OwnerInfo ownerInfo)
        {
            //Get a list of all relevant actions
            lock (m_ExistingJobsLock)
            {
                foreach (JobBase jobStart in this.m_ExistingJobs)
                {
                    if (null != jobStart)
                    {
                        // Only editor and view-controller owners are matched, by OwnerId. For
                        // other owner types nothing is invalidated.
                        switch (ownerInfo.OwnerType)
                        {
                            case OwnerType.PdmViewController:
                            case OwnerType.PdmEditor:
                                if (jobStart.OwnerInfo.OwnerId == ownerInfo.OwnerId)
                                {
                                    jobStart.InvalidByOwner = true;
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the object was busy. Reads are only stopped by queued jobs here, so
        /// the caller has to check again later.
        /// </summary>
        public bool PrepareDeleteObject(UInt32 hEddObject)
        {
            bool jobExists = ExistsJobForObject(hEddObject);
            if (jobExists)
            {
                CloseCyclicJobs(hEddObject);
            }
            return jobExists;
        }
        /// <summary>
        /// checks wheter all relevant actions that was not made invalid by owner are finished
        /// shall be called after prepareFormClose
        /// </summary>
        /// <param name="ownerInfo"></param>
        /// <returns></returns>
        public bool AllFormJobsClosed(OwnerInfo ownerInfo)
        {
            bool bActiveJobExists = false;
            lock (m_ExistingJobsLock)
            {
                List<StartReadJob> stopJobsStartOmitted = new List<StartReadJob>();
                foreach (JobBase jobStart in this.m_ExistingJobs)
                {
                    if (null != jobStart)
                    {
                        // Diagnosis jobs never keep a form from closing.
                        if (jobStart.JobType == JobType.DoDiagnosis)
                            continue;

                        switch (ownerInfo.OwnerType)
                        {
                            case OwnerType.PdmViewController:
                            case OwnerType.PdmEditor:
                                if (jobStart.OwnerInfo.OwnerId == ownerInfo.OwnerId)
                                {
                                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                            c_StrModuleName, "StartReadHandler.AllFormJobsClosed",
                                            "Waiting for job {0}", jobStart);
                                    bActiveJobExists = true;
                                    switch (jobStart.JobType)
                                    {
                                        case JobType.StartRead:
                                        case JobType.StartCyclicRead:
                                            {
                                                if (null == (jobStart as StartReadJob) 
                                                    || !(jobStart as StartReadJob).StopJobExists)
                                                {
                                                    // Each owned start that has no stop queued yet gets
                                                    // one, queued after the scan. Repeated calls do not
                                                    // add duplicates, because StopJobExists is set
                                                    // first.
                                                    stopJobsStartOmitted.Add(jobStart as StartReadJob);
                                                }
                                                break;
                                            }
                                    }
                                }
                                break;
                        }
                    }
                }

                // na ja - hab nun die startjobs encapsulated, der Rest ist nicht relevant
                foreach (StartReadJob startReadJob in stopJobsStartOmitted)
                {
                    startReadJob.StopJobExists = true;
                    switch (startReadJob.JobType)
                    {
                        case JobType.StartRead:
                        {
                            AddStopRead(startReadJob.EddOmObject, startReadJob.OwnerInfo, startReadJob.JobId);
                            break;
                        }
                        case JobType.StartCyclicRead:
                        {
                            AddStopCyclicRead(startReadJob.EddOmObject, startReadJob.OwnerInfo, startReadJob.JobId);
                            break;
                        }
                    }
                }
            }
            // True only when the owner has no registered jobs left other than diagnoses. Jobs
            // leave the list through RemoveExistingJob.
            return !bActiveJobExists;
        }

        /// <summary>
        /// Bypasses the recursion check and always queues for the worker. ExecuteDoMethodJob relies
        /// on this to have its stops and restarts run by the paused worker.
        /// </summary>
        internal bool AddForcedJob(IJob job)
        {
            if (null == job)
            {
                throw new ArgumentNullException("job");
            }
            lock (m_QueueLocker)
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.AddStopRead",
                                        "Adding StopReadJob in Queue for EddObject {0} and JobID {1}", job.EddOmObject, job.JobId);
                m_JobQueue.Enqueue(job);
            }
            m_EventHandlerWait.Set();	//start job-worker
            return true;
        }

        public void SetRecursionCount()
        {
            // Only calls on the worker thread change the count. Calls from other threads do
            // nothing, so set and release must come in pairs on the worker.
            if (System.Threading.Thread.CurrentThread.ManagedThreadId == m_HandlerThread.ManagedThreadId)
            {
                lock (m_RecursionCountLock)
                    this.m_RecursionCount++;
            }
        }

        public void ReleaseRecursionCount()
        {
            if (System.Threading.Thread.CurrentThread.ManagedThreadId == m_HandlerThread.ManagedThreadId)
            {
                lock (m_RecursionCountLock)
                    this.m_RecursionCount--;
            }
        }

        public int RecursionCount
        {
            get
            {
                lock (m_RecursionCountLock)
                    return this.m_RecursionCount;
            }
        }

        private void SuspendWorker()
        {
            CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                c_StrModuleName, "StartReadHandler.SuspendWorker",
                                "Worker Suspended");

            // Only a request. The worker confirms by setting m_WorkerSuspended at the end of a
            // pass, and WorkerSuspended is true only when both flags are set.
            m_WorkerSuspendRequested = true;

            // set handler event waiter to set state allthough no job is queued to react directly
            m_EventHandlerWait.Set();
        }
        private void ResumeWorker()
        {
            CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                c_StrModuleName, "StartReadHandler.ResumeWorker",
                                "Worker Resumed");
            m_WorkerSuspendRequested = false;
            // Clears both flags at once, so a confirmation left from the last suspend cannot make
            // the next SuspendWorker look already confirmed.
            m_WorkerSuspended = false;

            // set handler event waiter to clear state of suspended worker
            m_EventHandlerWait.Set();
        }
        private bool WorkerSuspended
        {
            get{
                    // Requiring the request flag as well means a stale confirmation reads as false
                    // after ResumeWorker.
                    return m_WorkerSuspendRequested && m_WorkerSuspended;
                } 
            set {
                    m_WorkerSuspended = value;
                }
        }

        private void RegisterSuspendedJobList(UInt32 hEddObject, ref List<IJob> jobList)
        {
            lock (m_SuspendedStartReadJobsLocker)
            {
                // Only one parking list per object. A second registration is traced and ignored,
                // so starts are parked in the first list.
                if (!m_SuspendedStartReadJobs.ContainsKey(hEddObject))
                {
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.RegisterSuspendedJobList",
                                        "Register JobList for EddObject {0}", hEddObject);

                    m_SuspendedStartReadJobs.Add(hEddObject, jobList);
                }
                else
                {
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.RegisterSuspendedJobList",
                                        "Register JobList failed - Key already exists, EddObject {0}!", hEddObject);
                }
            }
        }
        private void UnregisterSuspendedJobList(UInt32 hEddObject)
        {
            lock (m_SuspendedStartReadJobsLocker)
            {
                if (m_SuspendedStartReadJobs.ContainsKey(hEddObject))
                {
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_INFO, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.UnregisterSuspendedJobList",
                                        "Unregister JobList for EddObject {0}", hEddObject);

                    m_SuspendedStartReadJobs.Remove(hEddObject);
                }
                else
                {
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.mEDD_TL_ERROR, mEDD_Trace_FunctionType.mEDD_FUNCTYPE_CONTROLFW,
                                        c_StrModuleName, "StartReadHandler.UnregisterSuspendedJobList",
                                        "Register JobList failed - Key doesn't exists, EddObject {0}!", hEddObject);
                }
            }
        }
        internal void AddExistingJob(IJob job)
        {
            lock (m_ExistingJobsLock)
            {
                m_ExistingJobs.Add(job);
            }
        }
        internal void InvalidateExistingJob(UInt64 jobID)
        {
            lock (m_ExistingJobsLock)
            {
                foreach (JobBase job in m_ExistingJobs)
                {
                    if (job != null && job.JobId == jobID)
                    {
                        // Marks every job with this id. The id is not expected to be unique in the
                        // list.
                        job.InvalidByOwner = true;
                    }
                }
            }
        }
        internal void RemoveExistingJob(IJob job)
        {
            lock (m_ExistingJobsLock)
            {
                if (m_ExistingJobs.Contains(job))
                {
                    m_ExistingJobs.Remove(job);
                }
            }
        }
        internal ulong GetUniqueId()
        {
            // Pre-increment, so the first id is 1, and 0 never names a job. The stop methods
            // reject 0.
            return ++this.m_LastUniqueId;
        }

        private static bool IsOnlineObject(UInt32 hEddOmObject)
        {
            mEDD_OBJECTTYPE objectType = mEDD_OBJECTTYPE.mEDD_OBJECTTYPE_ABSTRACT;
            CEddOMApiWrapper.EDD_GetObjectType(hEddOmObject, ref objectType);
            // The object counts as online when the online bit is set, whatever other type bits are
            // present. The result of EDD_GetObjectType is not checked; on failure the abstract
            // default is tested.
            return (mEDD_OBJECTTYPE.mEDD_OBJECTTYPE_ONLINE == (objectType & mEDD_OBJECTTYPE.mEDD_OBJECTTYPE_ONLINE));
        }

        private static bool IsConnected(UInt32 hEddOmObject)
        {
            // Only a status above zero counts as connected. Zero and error statuses count as not
            // connected.
            return CEddOMApiWrapper.EDD_IsConnected(hEddOmObject) > 0;
        }

        private void InvalidateExistingCyclicJobs(UInt32 hEddObject)
        {
            lock (m_ExistingJobsLock)
            {
                foreach (JobBase job in m_ExistingJobs)
                {
                    if (null != job && job.EddOmObject == hEddObject)
                    {
                        switch (job.JobType)
                        {
                            // Only StartRead and StartCyclicRead jobs of the object are
                            // invalidated. Other job types keep running.
                            case JobType.StartRead:
                            case JobType.StartCyclicRead:
                                {
                                    job.InvalidByOwner = true;
                                    break;
                                }
                        }
                    }
                }
            }
        }

		#region Members
        private EventWaitHandle m_EventHandlerWait;
		private Thread m_HandlerThread;
        private object m_QueueLocker;
        private bool m_IsDisposed;
		private Queue<IJob> m_JobQueue;
        private readonly Dictionary<UInt64, IJob> m_ActiveCyclicJobs;
		private UInt64 m_LastUniqueId;
        private readonly object m_ActiveCyclicJobLock;
		private readonly List<IJob> m_OpenJobs;
        private readonly object m_OpenJobsLock;
        private readonly object m_RecursionCountLock = new object();

        private bool m_WorkerSuspendRequested;
        private bool m_WorkerSuspended;
        private readonly Dictionary<UInt32, List<IJob>> m_SuspendedStartReadJobs;
        private readonly object m_SuspendedStartReadJobsLocker;
        /// <summary>
        /// the recursion count 
        /// </summary>
        private int m_RecursionCount;
        private readonly List<IJob> m_ExistingJobs;
        private readonly object m_ExistingJobsLock;
        /// <summary>
        /// List of refresh actions
        /// </summary>
        private readonly object m_RefreshActionsJobLock;
        private readonly Dictionary<UInt64, RefreshActionJob> m_RefreshActionsJob;
		#endregion
		
        private delegate void DelegateDoJob(IJob job);
        private delegate void DelegateEnableMainForm(Control form, bool enable, Control activeControl);
		private delegate void DelegateEnableMainFormWithContext(Form form, bool enable, IViewWorkingContext viewWorkingContext, Control activeControl);

        /// <summary>
            /// Encapsulator class for different job  types which
            /// will then be handled in different manners
        /// </summary>
        /// <typeparam name="T"></typeparam>
        private class JobCollection<T> where T:IJob
        {
            public JobCollection()
            {
                m_StartCyclicReadJobs = new List<T>();
                m_StartReadJobs = new List<T>();
                m_StopCyclicReadJobs = new List<T>();
                m_StopReadJobs = new List<T>();
                m_TransferJobs = new List<T>();
                m_PostReadActionsJobs = new List<T>();
                m_DoDiagnosticsJobs = new List<T>();
            }

            public void Dispose()
            {
                if(null != m_StartReadJobs)
                {
                    m_StartReadJobs.Clear();
                    m_StartReadJobs = null;
                }

                if (null != m_StartCyclicReadJobs)
                {
                    m_StartCyclicReadJobs.Clear();
                    m_StartCyclicReadJobs = null;
                }

                if (null != m_StopReadJobs)
                {
                    m_StopReadJobs.Clear();
                    m_StopReadJobs = null;
                }

                if (null != m_StopCyclicReadJobs)
                {
                    m_StopCyclicReadJobs.Clear();
                    m_StopCyclicReadJobs = null;
                }

                if (null != m_TransferJobs)
                {
                    m_TransferJobs.Clear();
                    m_TransferJobs = null;
                }

                if (null != m_PostReadActionsJobs)
                {
                    m_PostReadActionsJobs.Clear();
                    m_PostReadActionsJobs = null;
                }

                if (null != m_DoDiagnosticsJobs)
                {
                    m_DoDiagnosticsJobs.Clear();
                    m_DoDiagnosticsJobs = null;
                }
            }

            private List<T> m_StartReadJobs;
            public List<T> StartReadJobs
            {
                get { return m_StartReadJobs; }
            }

            private List<T> m_StartCyclicReadJobs;
            public List<T> StartCyclicReadJobs
            {
                get { return m_StartCyclicReadJobs; }
            }

            private List<T> m_StopReadJobs;
            public List<T> StopReadJobs
            {
                get { return m_StopReadJobs; }
            }

            private List<T> m_StopCyclicReadJobs;
            public List<T> StopCyclicReadJobs
            {
                get { return m_StopCyclicReadJobs; }
            }

            private List<T> m_TransferJobs;
            public List<T> TransferJobs
            {
                get { return m_TransferJobs; }
            }

            private List<T> m_PostReadActionsJobs;
            public List<T> PostReadActionsJobs
            {
                get { return m_PostReadActionsJobs; }
            }

            private List<T> m_DoDiagnosticsJobs;
            public List<T> DoDiagnosticsJobs
            {
                get { return m_DoDiagnosticsJobs; }
            }
        
        }
    }
}
