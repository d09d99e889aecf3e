/*
 * Collects process values for a set of named variables of one EDD object into per-variable Archive
 * buffers and raises events with every value it writes. Init creates one Archive per name and
 * splits the variables into two paths: an online list, read by a cyclic read job registered with
 * StartReadHandler whose data callback runs AcquireData, and an offline list, fed by item
 * ValueChanged events and by a one-shot timer registered as refresh actions. StartCommunication
 * and StopCommunication switch both paths together and track them in m_Running; Dispose detaches
 * handlers, stops both paths and empties the archives. The archive dictionary is guarded by
 * m_ListLock, the batch of event arguments by a lock on its own list, and the timer state by
 * m_Locker. Readers query archives by variable name, and a name that is not found gives
 * DateTime.Now, zero or false instead of an exception.
 */
using Siemens.Automation.Edd.Base.TraceWrapper;
using Siemens.Automation.Pdm.Common.EddAccess.Items;
using Siemens.Automation.Pdm.Common.EddAccess.VariableInfo;
using Siemens.Automation.Pdm.UI.Basics;
using Siemens.Automation.Pdm.UI.ControlAdapter;
using Siemens.Automation.Pdm.UI.Factory;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Timers;
using Siemens.Automation.Edd.Base.EddlApiWrapper;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;

namespace Siemens.Automation.Pdm.UI.Basics.DataProvider
{
    /// <summary>
    /// Holds one Archive per variable name, keeps it filled from cyclic reads, timer ticks and
    /// value-change events, and forwards each written sample through NewDataEvent and
    /// NewDataArrayEvent.
    /// </summary>
    public class ArchiveDataFactory
    {
        #region Definitions

        /// <summary>
        /// One sample as written to an archive, or a communication-broken report; for the latter
        /// Value is double.NaN and VariableName may be empty.
        /// </summary>
        public class NewDataEventArgs : EventArgs
        {
            public NewDataEventArgs(string variableName, DateTime timeStamp, double value, EDD_ATTRIBUTESTATUS status)
            {
                VariableName = variableName;
                TimeStamp = timeStamp;
                Value = value;
                Status = status;
            }

            public string VariableName { get; }
            public DateTime TimeStamp { get; }
            public double Value { get; }
            public EDD_ATTRIBUTESTATUS Status { get; }
        }

        /// <summary>
        /// Raised by WriteToArchive once for each sample, before the batch event that follows it.
        /// </summary>
        public delegate void NewDataHandler(object sender, NewDataEventArgs dataNotifyInfoArg);

        /// <summary>
        /// Receives all samples of one AcquireData run, or the single sample written by
        /// AddDataToArchive.
        /// </summary>
        public delegate void NewDataArrayHandler(object sender,
            List<NewDataEventArgs> dataNotifyInfoArg);

        /// <summary>
        /// Carries a NewDataEventArgs with double.NaN as value and EDD_STATUS_COMMUNICATION_BROKEN
        /// as status.
        /// </summary>
        public delegate void CommunicationBroken(object sender, NewDataEventArgs e);

        /// <summary>
        /// Signature of m_RefreshActionsCallback, which is called before every acquisition.
        /// </summary>
        public delegate void RefreshDelegate();

        public class CommunicationBrokenEventArgs : EventArgs
        {
            public string m_VariableName;

            public CommunicationBrokenEventArgs(string varName)
            {
                m_VariableName = varName;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Counter for the debug IDs of the instances
        /// </summary>
        private static ulong s_DebugID;

        /// <summary>
        /// Taken from the static counter in the constructor; it appears in the timer trace so ticks
        /// of different instances can be told apart.
        /// </summary>
        private readonly ulong m_ID;

        /// <summary>
        /// Holds the ArchiveLists for Chartcontrol and Graphiccontrol
        /// </summary>
        private readonly Dictionary<string, Archive> m_ArchiveList;

        /// <summary>
        /// Guards m_ArchiveList and m_EddItemList; every lookup, insertion and clearing of archives
        /// takes it.
        /// </summary>
        private readonly object m_ListLock = new object();
        /// <summary>
        /// Names of the variables read by the cyclic read job; filled by Init and read by
        /// StartCyclicRead and the attribute status notification.
        /// </summary>
        private readonly OnlineList m_OnlineList = new OnlineList();
        /// <summary>
        /// Items of the event-based variables; Init also adds null here when a VariableParams has
        /// no item, and such entries are ignored when replayed because a null sender is not an
        /// IEddItem.
        /// </summary>
        private readonly List<IEddItem> m_OfflineList = new List<IEddItem>();
        /// <summary>
        /// Every non-null item whose events Init subscribed to, kept so Dispose can detach both
        /// handlers.
        /// </summary>
        private readonly List<IEddItem> m_EddItemList = new List<IEddItem>();

        /// <summary>
        /// Edd handle of the block instance
        /// </summary>
        private int m_hEDDObject;

        /// <summary>
        /// Polling cycle time (Update rate)
        /// </summary>
        private int m_CycleTime;

        /// <summary>
        /// CommunicationJobID of the CyclicRead
        /// </summary>
        private ulong m_JobID;

        /// <summary>
        /// JobID of the refresh action
        /// </summary>
        private ulong m_RefreshActionJobId;

        /// <summary>
        /// A try counter for communication broken event
        /// </summary>
        private int m_NTry;

        /// <summary>
        /// The maximum number of tries for restarting StartRead
        /// </summary>
        private const int c_ConstMaxTry = 0;

        /// <summary>
        /// Wait period (in ms) after each try for restarting StartRead
        /// </summary>
        private const int c_ConstWaitBeforeNextTry = 5000;

        /// <summary>
        /// Flag that indicate if currently any communication notify event-handling is running
        /// to prevent recursion
        /// </summary>
        private bool m_DoCommunicationNotifyHandling;

        /// <summary>
        /// Module name for tracing
        /// </summary>
        private const string c_StrModuleName = "DataProvider";

        /// <summary>
        /// Method name for tracing
        /// </summary>
        private const string c_TraceMethodName = "StartCyclicRead";

        /// <summary>
        /// Is true after the Process-Value communication was started
        /// </summary>
        private bool m_Running;

        /// <summary>
        /// Timer-Tick not operative in this state
        /// </summary>
        private bool m_TimerTickSuspended;

        /// <summary>
        /// Timer for offline update
        /// </summary>
        private Timer m_OfflineTimer;

        /// <summary>
        /// The name of this <see cref="ArchiveDataFactory"/> instance.
        /// </summary>
        private readonly string m_Name;

        /// <summary>
        /// StopCommunication during Refresh-Action raised
        /// </summary>
        private bool m_StopCommunicationDuringRefreshAction;

        /// <summary>
        /// The lock for the <see cref="m_StopCommunicationDuringRefreshAction"/> property.
        /// </summary>
        private readonly object m_StopCommunicationDuringRefreshActionLock = new object();

        /// <summary>
        /// The buffer size.
        /// </summary>
        //Individual for each control! (Chartcontrol, Graphiccontrol)
        private readonly int m_BufferSize;

        /// <summary>
        /// Guards m_OfflineTimer and m_TimerTickSuspended; OnTimerElapsed holds it for the whole
        /// tick, so a start or stop waits for a running tick to finish.
        /// </summary>
        private readonly object m_Locker = new object();

        /// <summary>
        /// Created once in StartOnlineCommunication and passed to AddStartCyclicRead as the data
        /// callback; Dispose sets it to null.
        /// </summary>
        private ControlAdapter.CyclicReadDelegate m_CallBack;

        /// <summary>
        /// Called by OnRefreshActionNeeded before each AcquireData; while it runs, offline
        /// ValueChanged events are ignored.
        /// </summary>
        public RefreshDelegate m_RefreshActionsCallback;

        /// <summary>
        /// Flag whether this <see cref="ArchiveDataFactory" /> instance was disposed.
        /// </summary>
        private bool m_Disposing;

        /// <summary>
        /// The notification delegates are stored so that registering and unregistering use the same
        /// delegate instances.
        /// </summary>
        private DLG_CommunicationStatusNotify m_DelegateCommStatusNotify;
        private DLG_AttributesStatusChangedNotify m_DelegateAttributeStatusNotify;
        /// <summary>
        /// Batch of samples that WriteToArchive appends to and NewDataArrayEvent delivers; every
        /// access happens under a lock on this list.
        /// </summary>
        private readonly List<NewDataEventArgs> m_DataInfoArgsList = new List<NewDataEventArgs>();

        /// <summary>
        /// Represent the flags of status <see cref="m_UpdatePrevented"/>
        /// </summary>
        private bool m_UpdateData;
        /// <summary>
        /// Represent the flags of status, because of every value changed to write into
        /// </summary>
        private bool m_UpdatePrevented;
        /// <summary>
        /// Separator string for <see cref="ToString"/>
        /// </summary>
        private string m_LeerString = " ";
        /// <summary>
        /// Unit string for <see cref="ToString"/>
        /// </summary>
        private string m_MsString = "ms";

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ArchiveDataFactory"/> class.
        /// </summary>
        /// <param name="history">if set to <c>true</c>, the data are saved and accessible in History-Mode.</param>
        /// <param name="name">The name.</param>
        public ArchiveDataFactory(bool history, string name)
        {
            // Post-increment, so the first instance gets ID 0, the second 1, and so on.
            m_ID = unchecked(s_DebugID++);
            m_UpdateData = false;
            m_UpdatePrevented = false;

            m_Name = name;

            if (history)
            {
                // AddDataToArchive only applies its timestamp and duplicate checks when the buffer
                // size is above 1, so this value also switches those checks on.
                m_BufferSize = 172800;
                //Receive data for 2 days, cycle 1s: for a day 24*60*60=86400 actual value for actual value buffer
                //for another day 24*60*60=86400 actual value for history buffer
                //=>2*24*60*60=172800 actual values.
            }
            else
            {
                // With a size of 1 the archive keeps only the latest value, and AddDataToArchive
                // writes every converted value without comparing it to the last one.
                m_BufferSize = 1;
                //Actual value buffer
            }

            lock (m_ListLock)
            {
                m_ArchiveList = new Dictionary<string, Archive>();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Stays 0 until AddStartCyclicRead returns a job ID; StopOnlineCommunication reads 0 as no
        /// cyclic read to stop, and OnCommunicationDataNotify accepts only notifications for this
        /// ID.
        /// </summary>
        public ulong CommunicationJobID => m_JobID;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when [new data event].
        /// </summary>
        public event NewDataHandler NewDataEvent;

        /// <summary>
        /// Occurs when [new data event].
        /// </summary>
        public event NewDataArrayHandler NewDataArrayEvent;

        /// <summary>
        /// Occurs when [communication broken event].
        /// </summary>
        public event CommunicationBroken CommunicationBrokenEvent;

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="omObject">The handle of the EDD-Object.</param>
        /// <param name="cycleTime">The cycle time.</param>
        /// <param name="listVariables">The list of variables.</param>
        public void Init(int omObject, int cycleTime, List<VariableParams> listVariables, bool bIsOnline)
        {
            // Handle and cycle time are overwritten on every call, while variables are only added;
            // a name already present, from this call or an earlier one, is skipped.
            m_hEDDObject = omObject;
            m_CycleTime = cycleTime;

            foreach (VariableParams varpar in listVariables)
            {
                lock (m_ListLock)
                {
                    // A duplicate name keeps its first Archive, unit and online/offline
                    // assignment; its later VariableParams is ignored entirely.
                    if (!m_ArchiveList.ContainsKey(varpar.Name))
                    {
                        string archiveUnit = string.Empty;

                        // Without an item the archive gets an empty unit and no UnitChanged
                        // handler, so its buffer is never cleared by a unit change.
                        if (varpar.m_EddItem != null)
                        {
                            m_EddItemList.Add(varpar.m_EddItem);
                            archiveUnit = varpar.m_EddItem.Unit;
                            varpar.m_EddItem.UnitChanged += EddItem_UnitChanged;
                        }

                        // Every archive of this instance gets the same buffer size, chosen by the
                        // history flag in the constructor.
                        var archive = new Archive(varpar.Name, m_BufferSize, archiveUnit);
                        m_ArchiveList.Add(varpar.Name, archive);

                        // A variable is read cyclically only when it is Dynamic and the object is
                        // online; every other variable, with or without an item, goes to the
                        // offline list.
                        if (varpar.Dynamic && bIsOnline)
                        {
                            //Cyclicly Communication
                            m_OnlineList.Add(archive.VariableName);
                        }
                        else
                        {
                            //Variable is Input control: Eventbased
                            m_OfflineList.Add(varpar.m_EddItem);

                            if (varpar.m_EddItem != null)
                            {
                                // Offline values then arrive through OfflineVariable_ValueChanged,
                                // besides the timer-driven AcquireData, which reads every archived
                                // name.
                                varpar.m_EddItem.ValueChanged += OfflineVariable_ValueChanged;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empties the archive of a variable when its item reports a different unit, so one buffer
        /// never mixes values of two units; the new unit is then stored on the archive.
        /// </summary>
        private void EddItem_UnitChanged(object sender)
        {
            var eddItem = sender as IEddItem;

            // Only Variable items have archives; other item classes and senders that are not
            // IEddItem are ignored.
            if (eddItem != null && eddItem.ItemClass == EddItemClass.Variable)
            {
                lock (m_ListLock)
                {
                    string variableName = eddItem.Name;

                    if (!string.IsNullOrEmpty(variableName) && m_ArchiveList.TryGetValue(variableName, out Archive archive))
                    {
                        if (archive != null)
                        {
                            string archiveUnit = eddItem.Unit;

                            // An unchanged unit string leaves the archive untouched, so repeated
                            // notifications with the same unit keep the data.
                            if (!archive.Unit.Equals(archiveUnit))
                            {
                                CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_DETAILED,
                                    mEDD_Trace_FunctionType.pdmUI,
                                    c_StrModuleName, "EddItem_UnitChanged",
                                    "Archive of {0} will be cleared - Unit changed to {1}", eddItem.Name,
                                    archiveUnit);
                                archive.Clear();
                                archive.Unit = archiveUnit;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts the communication.
        /// </summary>
        public void StartCommunication()
        {
            // A second call while running does nothing; a call after a failed online-only start
            // tries again because m_Running stayed false.
            if (!m_Running)
            {
                if (m_OnlineList?.Count > 0)
                {
                    // m_Running follows the online start's result here, but the offline start
                    // below sets it unconditionally; with both lists filled and a failed cyclic
                    // read, the offline path still runs and the instance counts as running.
                    if (StartOnlineCommunication())
                    {
                        m_Running = true;
                    }
                }

                if (m_OfflineList?.Count > 0)
                {
                    StartOfflineCommunicationInternal();
                    m_Running = true;
                }
            }
        }

        /// <summary>
        /// Stops the communication.
        /// </summary>
        public void StopCommunication()
        {
            // Does nothing when not running, so the paths stop only if StartCommunication marked
            // the instance as running.
            if (m_Running)
            {
                if (m_OnlineList?.Count > 0)
                {
                    StopOnlineCommunication();
                }

                if (m_OfflineList?.Count > 0)
                {
                    StopOfflineCommunicationInternal();
                }

                m_Running = false;
            }
        }

        /// <summary>
        /// Called to check process value change events for OFFLINE
        /// </summary>
        /// <param name="sender">The offline EDD attribute item</param>
        private void OfflineVariable_ValueChanged(object sender)
        {
            // Before the offline path is started, or after it is stopped, a change is only noted;
            // StartOfflineCommunicationInternal replays all offline items once when it sees the
            // note.
            if (!m_UpdateData)
            {
                m_UpdatePrevented = true;
                return;
            }

            // Changes raised while the refresh callback runs are dropped; the AcquireData that
            // follows the callback reads the values anyway.
            if (m_DoCommunicationNotifyHandling)
            {
                return;
            }

            if (sender is IEddItem item)
            {
                if (!item.IsDisposed && item.ItemClass == EddItemClass.Variable)
                {
                    // The sample gets the local time of the event; a null value or a value that
                    // does not convert is dropped inside AddDataToArchive.
                    AddDataToArchive(item.Name, DateTime.Now, item.Value?.ToString(), item.Status);
                }
            }
        }

        #endregion

        #region Private Methods

        #region Communication handling

        /// <summary>
        /// Starts the online communication, if possible.
        /// </summary>
        private bool StartOnlineCommunication()
        {
            // Each delegate is created only on the first start and then reused, so later starts
            // register the same instances that the unregister calls remove.
            if (m_DelegateCommStatusNotify == null)
            {
                m_DelegateCommStatusNotify = OnCommunicationStatusNotify;
            }

            if (m_DelegateAttributeStatusNotify == null)
            {
                m_DelegateAttributeStatusNotify = OnAttributeStatusChangedNotify;
            }

            if (m_CallBack == null)
            {
                m_CallBack = OnCommunicationDataNotify;
            }

            // Registered before the cyclic read starts, so a status change raised while it starts
            // is already delivered.
            CEddOMApiWrapper.EDD_RegisterCommunicationStatusNotify(m_DelegateCommStatusNotify);
            CEddOMApiWrapper.EDD_RegisterAttributesStatusChangedNotify(m_DelegateAttributeStatusNotify);

            // A failed start leaves the factory stopped, so StopOnlineCommunication would not
            // unregister the notifications; they are unregistered here.
            if (StartCyclicRead())
            {
                return true;
            }
            CEddOMApiWrapper.EDD_UnregisterCommunicationStatusNotify(m_DelegateCommStatusNotify);
            CEddOMApiWrapper.EDD_UnregisterAttributesStatusChangedNotify(m_DelegateAttributeStatusNotify);
            return false;
        }

        /// <summary>
        /// Stops the online communication, if it's running.
        /// </summary>
        private void StopOnlineCommunication()
        {
            CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_INFORMATION, mEDD_Trace_FunctionType.pdmUI,
                c_StrModuleName, "StopOnlineCommunication",
                "Starting CyclicRead for Variables: {0} with CommunicationJobId {1}", m_OnlineList.ToString(),
                CommunicationJobID);
            // A job ID of 0 means AddStartCyclicRead never supplied one, for example when the
            // cycle time is int.MaxValue and the read was skipped.
            if (CommunicationJobID != 0)
            {
                // The stop is handed to StartReadHandler for the same owner type that started the
                // read, together with the job ID it returned.
                StartReadHandler.GetInstance().AddStopCyclicRead(unchecked((uint)m_hEDDObject), new OwnerInfo(OwnerType.ProcessValueSummaryControl, 0), CommunicationJobID);
            }
            else
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_DETAILED,
                    mEDD_Trace_FunctionType.pdmUI,
                    c_StrModuleName, "StopOnlineCommunication",
                    "StartRead not stopped because JobId was 0 -> no start was read started!", m_OnlineList.ToString(),
                    CommunicationJobID);
            }

            // The notifications are unregistered whether or not a job was stopped, matching the
            // unconditional registration in StartOnlineCommunication.
            CEddOMApiWrapper.EDD_UnregisterCommunicationStatusNotify(m_DelegateCommStatusNotify);
            CEddOMApiWrapper.EDD_UnregisterAttributesStatusChangedNotify(m_DelegateAttributeStatusNotify);
        }

        /// <summary>
        /// Startet die Cyclische Aufnahme
        /// </summary>
        private void StartOfflineCommunicationInternal()
        {
            CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_INFORMATION, mEDD_Trace_FunctionType.pdmUI,
                c_StrModuleName,
                "ArchiveDataFactory.StartOfflineCommunication",
                "DataProvider: Register RefreshActionTimer");

            // StartOfflineCommunication and StopOfflineCommunication are handed over as start and
            // stop callbacks; the returned job ID is what StopOfflineCommunicationInternal uses to
            // remove them again.
            StartReadHandler.GetInstance().AddRefreshActions(unchecked((uint)m_hEDDObject), new OwnerInfo(OwnerType.ProcessValueSummaryControl, 0), StartOfflineCommunication, StopOfflineCommunication, this, out m_RefreshActionJobId);

            // Set before the replay below, because OfflineVariable_ValueChanged ignores every call
            // while m_UpdateData is false and would only set m_UpdatePrevented again.
            m_UpdateData = true;
            // One replay per pending note: each offline item is pushed through the change handler
            // once, so the latest value of every item reaches its archive after a stopped period.
            if (m_UpdatePrevented)
            {
                m_UpdatePrevented = false;
                if (m_OfflineList != null)
                {
                    foreach (var eddItem in m_OfflineList)
                    {
                        OfflineVariable_ValueChanged(eddItem);
                    }
                }
            }

            // The stop flag must be cleared before the timer starts, since OnTimerElapsed checks
            // it first and would otherwise stop the timer on its first tick.
            lock (m_StopCommunicationDuringRefreshActionLock)
            {
                m_StopCommunicationDuringRefreshAction = false;
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_INFORMATION, mEDD_Trace_FunctionType.pdmUI,
                    c_StrModuleName,
                    "ArchiveDataFactory.StartOfflineCommunication",
                    "DataProvider: Stop raised during RefreshAction: {0}", m_StopCommunicationDuringRefreshAction);
            }

            // Started directly here as well as through the registered refresh-action callback.
            StartOfflineCommunication();
        }

        /// <summary>
        /// Starts the offline communication, if possible.
        /// </summary>
        private void StartOfflineCommunication()
        {
            CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_INFORMATION, mEDD_Trace_FunctionType.pdmUI,
                c_StrModuleName,
               "ArchiveDataFactory.StartOfflineCommunication",
               "DataProvider: Starting the RefreshActionTimer");

            //Update the values for the control in offline mode
            if (m_CycleTime > 0 && m_CycleTime != int.MaxValue)
            {
                lock (m_Locker)
                {
                    // The timer is created once and reused by every later start; Elapsed is
                    // attached only at creation.
                    if (m_OfflineTimer == null)
                    {
                        m_OfflineTimer = new Timer(m_CycleTime);

                        m_OfflineTimer.Elapsed += OnTimerElapsed;
                        // One-shot timer: OnTimerElapsed re-arms it, so a new tick is only
                        // scheduled by the tick before it.
                        m_OfflineTimer.AutoReset = false;
                        CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_INFORMATION, mEDD_Trace_FunctionType.pdmUI,
                            c_StrModuleName, "StartOfflineCommunication",
                            "Starting Offline-Timer with CycleTime {0}", m_CycleTime);
                    }
                    // Clearing the suspension lets the next tick do its work again after
                    // StopOfflineCommunication.
                    m_TimerTickSuspended = false;
                    m_OfflineTimer.Start();
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_INFORMATION, mEDD_Trace_FunctionType.pdmUI,
                        c_StrModuleName,
                        "ArchiveDataFactory.StartOfflineCommunication",
                        "DataProvider: Starting Timer");
                }
            }
        }


        /// <summary>
        ///    Removes the refresh actions and stops the offline refresh timer.
        /// </summary>
        public void StopOfflineCommunicationInternal()
        {
            CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_INFORMATION, mEDD_Trace_FunctionType.pdmUI,
                c_StrModuleName,
                "ArchiveDataFactory.StartOfflineCommunication",
                "DataProvider: UnRegister RefreshActionTimer");
            // Refresh actions are removed first, and m_UpdateData goes false, so later value
            // changes only set m_UpdatePrevented for a replay on the next start.
            StartReadHandler.GetInstance().RemoveRefreshActions(m_RefreshActionJobId);
            m_UpdateData = false;
            lock (m_StopCommunicationDuringRefreshActionLock)
            {
                // A tick that is currently refreshing or acquiring sees this flag afterwards and
                // stops the timer instead of leaving it re-armed.
                m_StopCommunicationDuringRefreshAction = true;
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_INFORMATION, mEDD_Trace_FunctionType.pdmUI,
                    c_StrModuleName,
                    "ArchiveDataFactory.StopOfflineCommunication",
                    "DataProvider: Stop raised during RefreshAction: {0}", m_StopCommunicationDuringRefreshAction);
            }

            // Suspends the timer under m_Locker, which also waits for a tick in progress to
            // finish.
            StopOfflineCommunication();
        }

        /// <summary>
        /// Also used as the stop callback of the refresh actions; it suspends ticks without setting
        /// the stop flag, so StartOfflineCommunication can resume them.
        /// </summary>
        private void StopOfflineCommunication()
        {
            CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_INFORMATION, mEDD_Trace_FunctionType.pdmUI,
                c_StrModuleName,
                "ArchiveDataFactory.StopOfflineCommunication",
                "DataProvider: Stopping the RefreshActionTimer");
            lock (m_Locker)
            {
                // Set even when no timer exists yet, so a tick of a timer created later does no
                // work until StartOfflineCommunication clears the flag.
                m_TimerTickSuspended = true;
                if (m_OfflineTimer != null)
                {
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_INFORMATION, mEDD_Trace_FunctionType.pdmUI,
                        c_StrModuleName,
                        "ArchiveDataFactory.StopOfflineCommunication",
                        "DataProvider: Stopping Timer");
                    m_OfflineTimer.Stop();
                }
            }
        }


        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_INFORMATION, mEDD_Trace_FunctionType.pdmUI,
                c_StrModuleName,
                "ArchiveDataFactory.OnTimerElapsed",
               "DataProvider: Timer Tick for ArchivData {0}, ThreadID = {1}", m_ID, System.Threading.Thread.CurrentThread.ManagedThreadId.ToString("X"));
            // The stop lock is taken while m_Locker is held; any code that needs both must take
            // them in this order to avoid a deadlock.
            lock (m_Locker)
            {
                lock (m_StopCommunicationDuringRefreshActionLock)
                {
                    // A stop requested through StopOfflineCommunicationInternal ends the tick
                    // before any refresh or read, and the timer stays stopped.
                    if (m_StopCommunicationDuringRefreshAction)
                    {
                        m_OfflineTimer.Stop();
                        return;
                    }
                }
                // A suspended tick neither works nor re-arms, so the one-shot timer stays idle
                // until StartOfflineCommunication starts it again.
                if (m_OfflineTimer != null && !m_TimerTickSuspended)
                {
                    // Re-armed before the work, so with a 1000 ms cycle the next Elapsed fires
                    // about 1000 ms after this tick began, then waits on m_Locker if this tick is
                    // still running.
                    if (!m_Disposing && m_Running)
                    {
                        m_OfflineTimer.Start();
                    }

                    // Refresh first, then read: AcquireData reads every archived name, online
                    // variables included, and raises one batch event.
                    OnRefreshActionNeeded();
                    AcquireData(unchecked((uint)m_hEDDObject));

                    lock (m_StopCommunicationDuringRefreshActionLock)
                    {
                        CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_INFORMATION, mEDD_Trace_FunctionType.pdmUI,
                            c_StrModuleName,
                            "ArchiveDataFactory.OnTimerElapsed",
                            "DataProvider: Stop raised during RefreshAction: {0}", m_StopCommunicationDuringRefreshAction);
                        // A stop requested during the refresh or the read undoes the re-arm made
                        // above.
                        if (m_StopCommunicationDuringRefreshAction)
                        {
                            CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_INFORMATION, mEDD_Trace_FunctionType.pdmUI,
                                c_StrModuleName,
                                "ArchiveDataFactory.OnTimerElapsed",
                                "DataProvider: Stopping Timer");
                            m_OfflineTimer.Stop();
                        }
                    }

                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_INFORMATION, mEDD_Trace_FunctionType.pdmUI,
                        c_StrModuleName,
                        "ArchiveDataFactory.OnTimerElapsed",
                        "DataProvider: TimerState: {0}", m_OfflineTimer.Enabled);
                }
            }
        }

        /// <summary>
        /// The flag suppresses offline ValueChanged handling while the callback runs; both callers
        /// read the values right after through AcquireData.
        /// </summary>
        protected void OnRefreshActionNeeded()
        {
            if (m_RefreshActionsCallback != null)
            {
                m_DoCommunicationNotifyHandling = true;
                m_RefreshActionsCallback();
                m_DoCommunicationNotifyHandling = false;
            }
        }



        #endregion

        /// <summary>
        /// Aquires the data using the EDD_GetAttribute.
        /// </summary>
        /// <param name="hEDDObject">The h EDD object.</param>
        private void AcquireData(uint hEDDObject)
        {
            // Each loop pass assigns result before it is tested, through EDD_GetAttribute on the
            // enum path or EDD_GetAttributeAsString otherwise.
            int result = 0;
            try
            {
                // Held for the whole run, so AddDataToArchive cannot write into the batch while it
                // is being built or delivered.
                lock (m_DataInfoArgsList)
                {
                    // m_DataInfoArgsList is shared with AddDataToArchive under this lock. It is cleared
                    // here and again after the event, so one batch holds exactly the values written
                    // during this call.
                    m_DataInfoArgsList.Clear();
                    // The names are copied under m_ListLock and the reads run without it, so
                    // archives may be added or removed meanwhile; WriteToArchive skips names no
                    // longer present.
                    List<string> varList;
                    lock (m_ListLock)
                    {
                        //Copy to prevent collection was modified exception
                        varList = new List<string>(m_ArchiveList.Keys);
                    }

                    foreach (var varName in varList)
                    {
                        string stringValue = null;
                        IntPtr hEDDRoot = IntPtr.Zero;
                        // Enum and MenuEnum variables are read through EDD_GetAttribute and
                        // converted with ToString; every other type, a handle of 0, or an enum
                        // read that gives nothing falls back to EDD_GetAttributeAsString.
                        if (hEDDObject != 0)
                        {
                            CEddOMApiWrapper.EDD_GetEDDRoot(hEDDObject, ref hEDDRoot);
                            var hAttr = CEddlApiWrapper.EDDL_GetObject(hEDDRoot, varName, hEDDObject);
                            if (hEDDRoot != IntPtr.Zero)
                            {
                                var objectType = CEddlApiWrapper.EDDL_GetAttrValue(hAttr,
                                    EDDL_ATTRID.OBJECT_ATTR_TYPE, hEDDObject);
                                if (objectType != null)
                                {
                                    // The type attribute is converted to a 16-bit integer before
                                    // the cast to EDDL_TYPE.
                                    EDDL_TYPE eddlType = (EDDL_TYPE) Convert.ToInt16(objectType);
                                    if (eddlType == EDDL_TYPE.Enum || eddlType == EDDL_TYPE.MenuEnum)
                                    {
                                        object value = null;
                                        result =
                                            CEddOMApiWrapper.EDD_GetAttribute(hEDDObject, varName,
                                                ref value);
                                        if (result >= 0 && value != null)
                                        {
                                            stringValue = value.ToString();
                                        }
                                    }
                                }
                            }
                        }

                        if (stringValue == null)
                        {
                            result = CEddOMApiWrapper.EDD_GetAttributeAsString(hEDDObject, varName,
                                ref stringValue);
                        }

                        // A failed read is traced and that variable is skipped for this run; the
                        // other variables are still read.
                        if (result < 0)
                        {
                            CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_WARNING, mEDD_Trace_FunctionType.pdmUI,
                                c_StrModuleName,
                                "ArchiveDataFactory.AquireData",
                                "EDD_GetAttribute(..) returned error! RetVal={0} Handle={1} Variable={2}",
                                result, hEDDObject, varName);
                        }
                        else
                        {
                            double dValue;

                            // A value that does not convert is dropped without a trace here;
                            // ConvertValue traces its own failures.
                            if (ConvertValue(stringValue, out dValue))
                            {
                                ushort status = 0;
                                // The status read overwrites result, and its own failure is not
                                // checked; the sample then carries status 0.
                                result = CEddOMApiWrapper.EDD_GetAttributeStatusFlags(hEDDObject, varName, ref status);
                                EDD_ATTRIBUTESTATUS varStatus = (EDD_ATTRIBUTESTATUS) status;
                                DateTime dtCurrentTimeStamp = DateTime.Now;
                                // Each sample goes into the archive and the batch and raises
                                // NewDataEvent at once; unlike AddDataToArchive there is no check
                                // against the last value.
                                WriteToArchive(varName, dtCurrentTimeStamp, dValue, varStatus);
                            }
                        }
                    }

                    // Raised once per run, also with an empty list when no variable gave a usable
                    // value.
                    NewDataArrayEvent?.Invoke(this, m_DataInfoArgsList);
                    m_DataInfoArgsList.Clear();
                }
            }
            catch (Exception ex)
            {
                // An exception, also one from an event handler, ends the run: remaining variables
                // are not read and the batch event of this run is not raised.
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_WARNING, mEDD_Trace_FunctionType.pdmUI,
                    c_StrModuleName,
                    "ArchiveDataFactory.AquireData",
                    "Exception occured! Source:{0} Message:{1}", ex.Source, ex.Message);
            }
        }

        /// <summary>
        /// Writes one sample given as text, from a ValueChanged event or any other caller; unknown
        /// or empty names and values that do not convert are ignored.
        /// </summary>
        public void AddDataToArchive(string variableName, DateTime dtCurrentTimeStamp, string value,
            EDD_ATTRIBUTESTATUS status)
        {
            if (!string.IsNullOrEmpty(variableName))
            {
                Archive archive;
                lock (m_ListLock)
                {
                    if (!m_ArchiveList.ContainsKey(variableName))
                    {
                        return;
                    }
                    archive = m_ArchiveList[variableName];
                }
                if (!ConvertValue(value, out double dValue))
                {
                    return;
                }

                // For buffers above 1 a value is written only when the archive returns a last
                // sample, that sample is not newer, and the value differs; with 12.5 last stored
                // at 10:00:00, a new 12.5 at 10:00:01 is dropped and 13.0 is written.
                if (archive.BufferSize > 1)
                {
                    if (!archive.GetLastData(out DateTime dt, out double val))
                    {
                        return;
                    }

                    if (dt.CompareTo(dtCurrentTimeStamp) > 0)
                    {
                        return;
                    }

                    if (val == dValue)
                    {
                        return;
                    }
                }
                // Clears the list that WriteToArchive fills, so NewDataArrayEvent carries just
                // this one entry. Listeners get the same list instance that AcquireData reuses, so
                // they must not keep it. AcquireData fills the same list on another thread, under
                // the same lock.
                lock (m_DataInfoArgsList)
                {
                    // The single sample then goes out through NewDataEvent inside WriteToArchive
                    // and through NewDataArrayEvent here.
                    m_DataInfoArgsList.Clear();
                    WriteToArchive(variableName, dtCurrentTimeStamp, dValue, status);
                    NewDataArrayEvent?.Invoke(this, m_DataInfoArgsList);
                }
            }
        }

        /// <summary>
        /// Appends to m_DataInfoArgsList, so callers must hold the lock on that list; both callers
        /// here do.
        /// </summary>
        private void WriteToArchive(string variableName, DateTime dtCurrentTimeStamp, double value, EDD_ATTRIBUTESTATUS status)
        {
            Archive archive;
            lock (m_ListLock)
            {
                if (!m_ArchiveList.ContainsKey(variableName))
                {
                    return;
                }
                archive = m_ArchiveList[variableName];
            }
            if (archive.BufferSize > 0)
            {
                archive.SetData(dtCurrentTimeStamp, value, status);
            }
            // The event arguments are created for every sample, and NewDataEvent is raised before
            // the caller raises the batch event.
            var dataInfoArgs = new NewDataEventArgs(variableName, dtCurrentTimeStamp, value, status);
            m_DataInfoArgsList.Add(dataInfoArgs);
            NewDataEvent?.Invoke(this, dataInfoArgs);
        }

        /// <summary>
        /// Converts the string value to equivalent double in ticks.
        /// </summary>
        /// <param name="stringValue">The string value.</param>
        /// <param name="dValue">The double value.</param>
        /// <returns><c>true</c> if successfully converted; otherwise <c>false</c></returns>
        private static bool ConvertValue(string stringValue, out double dValue)
        {
            bool success = true;
            // An item without a value gives nothing to archive.
            if (null == stringValue)
            {
                dValue = 0.0;
                return false;
            }
            switch (stringValue.GetType().Name)
            {
                case "DateTime":
                {
                    DateTime dateTimeValue = Convert.ToDateTime(stringValue);
                    dValue = dateTimeValue.Ticks;
                    break;
                }
                case "String":
                {
                    // Tries the parse formats in order: number in the UI culture (for example
                    // "12,5" in a German culture gives 12.5), then date/time as ticks, then
                    // TimeSpan as ticks. A time without a date counts from day zero, so a duration
                    // such as "01:30:00" gives its own ticks and not those of today's date. A comma
                    // is replaced by a dot before the TimeSpan parse, so "00:00:01,5" parses as
                    // 1.5 s, which is 15,000,000 ticks.
                    if (double.TryParse(stringValue, NumberStyles.Any, UIFactory.GetInstance().CurrentCulture, out dValue))
                        break;

                    // With a null provider the parse uses the current culture, not the UI culture
                    // used for numbers above.
                    if (DateTime.TryParse(stringValue, null, DateTimeStyles.NoCurrentDateDefault, out DateTime dateTimeValue))
                    {
                        dValue = dateTimeValue.Ticks;
                        break;
                    }
                    string convStr = stringValue.Replace(",", ".");
                    try
                    {
                        TimeSpan timespanValue = TimeSpan.Parse(convStr);
                        dValue = timespanValue.Ticks;
                    }
                    catch (Exception ex)
                    {
                        // A string that none of the three parses accept yields false and 0.0, and
                        // the caller skips the sample.
                        success = false;
                        dValue = 0.0;
                        CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_WARNING,
                            mEDD_Trace_FunctionType.pdmUI,
                            c_StrModuleName,
                            "ArchiveDataFactory.ConvertValue",
                            "Exception at converting string to TimeSpan  Message:{0}", ex.Message);
                    }
                    break;
                }
                default:
                    try
                    {
                        dValue = Convert.ToDouble(stringValue);
                    }
                    catch (Exception ex)
                    {
                        success = false;
                        dValue = 0.0;
                        CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_WARNING,
                            mEDD_Trace_FunctionType.pdmUI,
                            c_StrModuleName,
                            "ArchiveDataFactory.ConvertValue",
                            "Exception! Message:{0}", ex.Message);
                    }
                    break;
            }
            return success;
        }


        /// <summary>
        /// Builds one identifier per online variable and hands them to StartReadHandler with
        /// m_CallBack as data callback; returns whether the job was accepted.
        /// </summary>
        private bool StartCyclicRead()
        {
            //Set all Variables to Connect
            VariableInfoContainer container = new VariableInfoContainer();

            if (m_OnlineList != null)
            {
                foreach (string variable in m_OnlineList)
                {
                    container.AddIdentifier(Convert.ToUInt32(m_hEDDObject), variable);
                }
            }

            bool bRet;

            // A cycle time of int.MaxValue skips the job and still reports success, so the online
            // path counts as started without a job and m_JobID keeps its former value.
            if (m_CycleTime != int.MaxValue)
            {
                // On success the handler returns the job ID through m_JobID, which
                // OnCommunicationDataNotify then matches against.
                bRet = StartReadHandler.GetInstance().AddStartCyclicRead(Convert.ToUInt32(m_hEDDObject), container,
                    new OwnerInfo(OwnerType.ProcessValueSummaryControl, 0),
                    m_CallBack, m_CycleTime,
                    out m_JobID);
            }
            else
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_DETAILED,
                    mEDD_Trace_FunctionType.pdmUI,
                    c_StrModuleName, c_TraceMethodName,
                    "Starting cyclic read with cycletime int.MaxValue skipped!", m_OnlineList?.ToString() ?? string.Empty,
                    m_CycleTime);
                bRet = true;
            }

            CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_INFORMATION, mEDD_Trace_FunctionType.pdmUI,
                c_StrModuleName, c_TraceMethodName,
                "Starting CyclicRead with Variables: {0} with CycleTime {1}.", m_OnlineList?.ToString() ?? string.Empty,
                m_CycleTime);
            CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_INFORMATION, mEDD_Trace_FunctionType.pdmUI,
                c_StrModuleName, c_TraceMethodName,
                "CommunicationJobId is: ", m_JobID);
            return bRet;
        }


        public override string ToString()
        {
            // For a factory named Chart with a 1000 ms cycle this gives "Chart 1000ms".
            return m_Name + m_LeerString + m_CycleTime + m_MsString;
        }

        public int Dispose()
        {
            // Set first, so a timer tick running at the same time does not re-arm the timer.
            m_Disposing = true;

            int result = 0;

            // Both handlers are detached from each subscribed item, and the list is emptied,
            // before communication stops.
            lock (m_ListLock)
            {
                if (m_EddItemList != null)
                {
                    m_EddItemList.ForEach(item =>
                    {
                        item.ValueChanged -= OfflineVariable_ValueChanged;
                        item.UnitChanged -= EddItem_UnitChanged;
                    });
                    m_EddItemList.Clear();
                }
            }

            // Stop all communications regarless of current status
            StopCommunication();

            // The offline list is cleared after StopCommunication, which needs its count to decide
            // whether to stop the offline path.
            m_OfflineList?.Clear();

            // The Elapsed handler is detached before the timer is disposed; the field keeps the
            // disposed timer.
            if (m_OfflineTimer != null)
            {
                m_OfflineTimer.Elapsed -= OnTimerElapsed;
                m_OfflineTimer.Dispose();
            }

            m_DelegateCommStatusNotify = null;
            m_DelegateAttributeStatusNotify = null;
            m_CallBack = null;

            // Emptied last, so lookups made after Dispose find no archive and return their
            // defaults.
            lock (m_ListLock)
            {
                m_ArchiveList.Clear();
            }
            
            // Always 0 as no step sets another value.
            return result;
        }

        #endregion

        #region Checking Communication 

        /// <summary>
        /// The notification is global; only calls for this object's handle and for a name on the
        /// online list are handled.
        /// </summary>
        private void OnAttributeStatusChangedNotify(uint hEDDObject, string identifier)
        {
            if (m_hEDDObject == hEDDObject && m_OnlineList.Contains(identifier))
            {
                ushort status = 0;
                CEddOMApiWrapper.EDD_GetAttributeStatusFlags(hEDDObject, identifier, ref status);
                var varStatus = (EDD_ATTRIBUTESTATUS) status;
                // Every other status is ignored; a broken one is reported with NaN as value and
                // the local time as timestamp.
                if (varStatus == EDD_ATTRIBUTESTATUS.EDD_STATUS_COMMUNICATION_BROKEN)
                {
                    CommunicationBrokenEvent?.Invoke(this,
                        new NewDataEventArgs(identifier, DateTime.Now, double.NaN, varStatus));
                }
            }
        }

        private void OnCommunicationStatusNotify(uint hEDDObject, mEDD_COMMUNICATIONSTATE commState)
        {
            if (m_hEDDObject == hEDDObject)
            {
                // Only COMM_OFF for this object is handled; other states and other handles are
                // ignored.
                if (commState == mEDD_COMMUNICATIONSTATE.COMM_OFF)
                {
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_DETAILED, mEDD_Trace_FunctionType.pdmUI,
                        c_StrModuleName, "ArchiveDataFactory.OnCommunicationStatusNotify", "Communication broken!");
                    // A restart is tried only while m_NTry is below c_ConstMaxTry; at its value of
                    // 0 every COMM_OFF goes straight to CommunicationBrokenEvent with an empty
                    // variable name.
                    if (m_NTry < c_ConstMaxTry)
                    {
                        // Blocks the notifying thread for 5000 ms before the next try.
                        System.Threading.Thread.Sleep(c_ConstWaitBeforeNextTry);
                        m_NTry++;
                        if (!StartCyclicRead())
                        {
                            m_NTry = 0;
                        }
                    }
                    else
                    {
                        CommunicationBrokenEvent?.Invoke(this,
                            new NewDataEventArgs(string.Empty, DateTime.Now, double.NaN, EDD_ATTRIBUTESTATUS.EDD_STATUS_COMMUNICATION_BROKEN));
                    }
                }
            }
        }
        private void OnCommunicationDataNotify(uint hEDDObject, ulong jobID)
        {
            // Notifications for other objects or other jobs, and those arriving while not running,
            // are ignored.
            if (m_Running && m_hEDDObject == hEDDObject && CommunicationJobID == jobID)
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_INFORMATION, mEDD_Trace_FunctionType.pdmUI,
                    c_StrModuleName, "OnCommunicationDataNotify", "CommunicationJobId is: ", m_JobID);
                // Same order as a timer tick: refresh callback first, then the read of all
                // archived names and the batch event.
                OnRefreshActionNeeded();
                AcquireData(hEDDObject);
            }
        }

        #endregion

        #region Access to data buffers

        /// <summary>
        /// Gets the last data from actual buffer.
        /// </summary>
        /// <param name="sVariableName">Name of the s variable.</param>
        /// <param name="timeStamp">The time stamp.</param>
        /// <param name="value">The value.</param>
        public void GetLastData(string sVariableName, out DateTime timeStamp, out double value)
        {
            // Held during the archive call as well; an unknown name gives DateTime.Now and 0
            // instead of an exception.
            lock (m_ListLock)
            {
                if (!m_ArchiveList.ContainsKey(sVariableName))
                {
                    timeStamp = DateTime.Now;
                    value = 0;
                    return;
                }

                // The result of the archive's own GetLastData is not returned; the outputs are
                // whatever that method leaves in them.
                m_ArchiveList[sVariableName].GetLastData(out timeStamp, out value);
            }
        }

        /// <summary>
        /// Gets the archive data.
        /// </summary>
        /// <param name="sVariableName">Name of the s variable.</param>
        /// <param name="timeBegin">The time begin.</param>
        /// <param name="timeEnd">The time end.</param>
        /// <param name="maxNumberOfData">The max number of data.</param>
        /// <param name="procValues">The process values.</param>
        /// <param name="flags">The flags.</param>
        /// <returns><c>true</c> if data were available; otherwise <c>false</c></returns>
        public bool GetArchiveData(string sVariableName, DateTime timeBegin, DateTime timeEnd, long maxNumberOfData,
            out ProcessValueOut[] procValues, out int flags)
        {
            Archive archive = null;
            procValues = null;
            flags = 0;
            bool result = false;
            try
            {
                // Only the lookup runs under m_ListLock; the read from the archive happens after
                // the lock is released.
                lock (m_ListLock)
                {
                    if (m_ArchiveList.ContainsKey(sVariableName))
                    {
                        archive = m_ArchiveList[sVariableName];
                    }
                }
                // An unknown name returns false with null values and flags 0; an exception is
                // traced and also returns false.
                if (archive != null)
                {
                    result = archive.GetData(timeBegin, timeEnd, maxNumberOfData, out procValues, out flags);
                }
            }
            catch (Exception ex)
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_WARNING, mEDD_Trace_FunctionType.pdmUI,
                    c_StrModuleName,
                    "ArchiveDataFactory.GetArchiveData",
                    "Exception occured! Source:{0} Message:{1}", ex.Source, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Gets the archive data.
        /// </summary>
        /// <param name="sVariableName">Name of the s variable.</param>
        /// <param name="timeBegin">The time begin.</param>
        /// <param name="timeEnd">The time end.</param>
        /// <param name="maxNumberOfData">The max number of data.</param>
        /// <param name="numberOfData">The number of data.</param>
        /// <param name="procValues">The process values.</param>
        /// <param name="flags">The flags.</param>
        /// <returns><c>true</c> if data were available; otherwise <c>false</c></returns>
        public bool GetArchiveData(string sVariableName, DateTime timeBegin, DateTime timeEnd, long maxNumberOfData,
            out long numberOfData, out ProcessValueOut[] procValues, out int flags)
        {
            // Same lookup as the overload above, and additionally passes the archive's number of
            // data to the caller, which is 0 for an unknown name.
            Archive archive = null;
            numberOfData = 0;
            procValues = null;
            flags = 0;
            bool result = false;
            try
            {
                lock (m_ListLock)
                {
                    if (m_ArchiveList.ContainsKey(sVariableName))
                    {
                        archive = m_ArchiveList[sVariableName];
                    }
                }
                if (archive != null)
                {
                    result = archive.GetData(timeBegin, timeEnd, maxNumberOfData, out numberOfData, out procValues,
                        out flags);
                }
            }
            catch (Exception ex)
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.LEVEL_WARNING, mEDD_Trace_FunctionType.pdmUI,
                    c_StrModuleName,
                    "ArchiveDataFactory.GetArchiveData",
                    "Exception occured! Source:{0} Message:{1}", ex.Source, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Gets the begin time.
        /// </summary>
        /// <param name="sVariableName">Name of the s variable.</param>
        /// <returns></returns>
        public DateTime GetBeginTime(string sVariableName)
        {
            // An unknown name gives DateTime.Now, so callers cannot tell it from an archive that
            // begins now.
            lock (m_ListLock)
            {
                if (!m_ArchiveList.ContainsKey(sVariableName))
                {
                    return DateTime.Now;
                }
                return m_ArchiveList[sVariableName].BeginTime;
            }
        }

        /// <summary>
        /// Gets the end time.
        /// </summary>
        /// <param name="sVariableName">Name of the s variable.</param>
        /// <returns></returns>
        public DateTime GetEndTime(string sVariableName)
        {
            // An unknown name gives DateTime.Now, the same default as GetBeginTime.
            lock (m_ListLock)
            {
                if (!m_ArchiveList.ContainsKey(sVariableName))
                {
                    return DateTime.Now;
                }
                return m_ArchiveList[sVariableName].EndTime;
            }
        }

        #endregion
    }
}
