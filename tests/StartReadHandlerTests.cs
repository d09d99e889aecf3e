/*
 * Tests the start-read handler, which queues jobs for engine objects and runs them on a worker.
 * The jobs cover reads, cyclic reads, writes, methods, templates, diagnostics and post-read
 * actions. Each test subscribes to JobExecuting and JobExecuted and records both as text. Because
 * jobs finish on other threads, tests wait on these records or on the change-log and completion
 * callbacks. Writes, methods and post-read actions are expected to stop running reads, do their
 * work and start them again. A stop queued together with its start cancels both, and closing an
 * owner or deleting an object ends its jobs. Dispose unsubscribes and waits until objects 1 to 5
 * have no jobs left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.EddAccess.Items;
using Siemens.Automation.Pdm.Common.EddAccess.VariableInfo;
using Siemens.Automation.Pdm.UI.ControlAdapter;
using Siemens.Automation.Pdm.UI.UserActionManager;
using Xunit;

namespace Pdm.UI.Tests
{
    public class StartReadHandlerTests : IDisposable
    {
        /// <summary>
        /// Most jobs use this owner; one test uses a view owner, so that closing that owner affects
        /// only its own read.
        /// </summary>
        private static readonly OwnerInfo s_Owner = new OwnerInfo(OwnerType.PdmEditor, 7);
        /// <summary>
        /// The handler is a shared instance, so Dispose must remove this test's subscriptions and
        /// drain its jobs before the next test starts.
        /// </summary>
        private readonly IStartReadHandler m_Handler = StartReadHandler.GetInstance();
        /// <summary>
        /// Filled from the worker thread and read from the test thread, so every access locks the
        /// list.
        /// </summary>
        private readonly List<string> m_Events = new List<string>();
        private readonly List<string> m_ChangeLog = new List<string>();
        private readonly List<int> m_Completed = new List<int>();

        public StartReadHandlerTests()
        {
            TestEnvironment.Init();
            m_Handler.JobExecuting += OnExecuting;
            m_Handler.JobExecuted += OnExecuted;
        }

        public void Dispose()
        {
            m_Handler.JobExecuting -= OnExecuting;
            m_Handler.JobExecuted -= OnExecuted;
            // PrepareDeleteObject returns true while an object still has jobs, as the tests show,
            // so each handle is retried until it returns false.
            for (uint handle = 1; handle <= 5; handle++)
            {
                TestEnvironment.WaitFor(() => !m_Handler.PrepareDeleteObject(handle));
            }
        }

        private void OnExecuting(object sender, StartReadHandlerEventArgs e)
        {
            lock (m_Events)
            {
                // Records type and id, such as Executing StartRead 12, the form HasEvent and
                // CountEvents compare against.
                m_Events.Add("Executing " + e.JobType + " " + e.Job.JobId);
            }
        }

        private void OnExecuted(object sender, StartReadHandlerEventArgs e)
        {
            lock (m_Events)
            {
                m_Events.Add("Executed " + e.JobType + " " + e.Job.JobId);
            }
        }

        private bool HasEvent(string text)
        {
            lock (m_Events)
            {
                return m_Events.Contains(text);
            }
        }

        private int CountEvents(string text)
        {
            lock (m_Events)
            {
                return m_Events.Count(e => e == text);
            }
        }

        /// <summary>
        /// Matches the change-log delegate and records action, handle, the results joined by commas
        /// and the comment, such as Send_to_Device 1 0 comment.
        /// </summary>
        private void ChangeLog(ChangeLogActions action, uint handle, object[] results, object info, string comment, IWin32Window owner)
        {
            lock (m_ChangeLog)
            {
                m_ChangeLog.Add(action + " " + handle + " " + string.Join(",", results) + " " + comment);
            }
        }

        /// <summary>
        /// Keeps each job's result code in completion order.
        /// </summary>
        private void Completed(object sender, JobCompletedEventArgs e)
        {
            lock (m_Completed)
            {
                m_Completed.Add(e.Result);
            }
        }

        /// <summary>
        /// Builds the identifier set for one object. With no identifiers, DefaultIfEmpty yields a
        /// single null, so the handle still gets an entry. The ident-check test uses this for
        /// object 4.
        /// </summary>
        private static VariableInfoContainer Vars(uint handle, params string[] identifiers)
        {
            var container = new VariableInfoContainer();
            foreach (string identifier in identifiers.DefaultIfEmpty(null))
            {
                container.AddIdentifier(handle, identifier);
            }
            return container;
        }

        /// <summary>
        /// Returns the engine's current value as a string, or null if the engine leaves the value
        /// unset.
        /// </summary>
        private static string Attribute(uint handle, string identifier)
        {
            object value = null;
            CEddOMApiWrapper.EDD_GetAttribute(handle, identifier, ref value);
            return (string)value;
        }

        /// <summary>
        /// Starts a read and waits for its first execution. The callback counts into a one-element
        /// array because an out parameter cannot be used inside a lambda. The array is handed out
        /// so the caller sees later calls.
        /// </summary>
        private ulong StartRead(uint handle, out int[] counter, params string[] identifiers)
        {
            var count = new int[1];
            counter = count;
            Assert.True(m_Handler.AddStartRead(handle, Vars(handle, identifiers), s_Owner, (h, order) => Interlocked.Increment(ref count[0]), out ulong id));
            Assert.True(TestEnvironment.WaitFor(() => HasEvent("Executed StartRead " + id)));
            return id;
        }

        [Fact]
        public void AddStartRead_ReadsTheDeviceCallsBackAndRunsPreReadActionsOnce()
        {
            // TestMenu counts its BeginRead and EndRead calls.
            var menu = new TestMenu();
            uint calledHandle = 0;
            // The menu's pre-read action runs once with the read, and the engine then holds the
            // device values 1.5 for PV and 20 for SV.
            Assert.True(m_Handler.AddStartRead(1, Vars(1, "PV", "SV"), new List<IEddItemMenu> { menu }, s_Owner,
                (h, order) => { calledHandle = h; return 0; }, out ulong id));
            Assert.True(TestEnvironment.WaitFor(() => calledHandle == 1));
            Assert.Equal("1.5", Attribute(1, "PV"));
            Assert.Equal("20", Attribute(1, "SV"));
            Assert.Equal(1, menu.BeginReads);
            Assert.True(HasEvent("Executing StartRead " + id));
            // Stopping by the id AddStartRead returned runs a StopRead job with that same id.
            Assert.True(m_Handler.AddStopRead(1, s_Owner, id));
            Assert.True(TestEnvironment.WaitFor(() => HasEvent("Executed StopRead " + id)));
        }

        [Fact]
        public void AddStartRead_WithCycleTimeReadsUntilStoppedAndChecksIdentWithoutIdentifiers()
        {
            // A cycle time of 50 makes the read repeat until stopped, so PV moves through the
            // device's values until it reaches 3.5; after the stop it must not change for 200 ms.
            Assert.True(m_Handler.AddStartRead(1, Vars(1, "PV"), null, s_Owner, 50, (h, o) => 0, out ulong id));
            Assert.True(TestEnvironment.WaitFor(() => Attribute(1, "PV") == "3.5"));
            Assert.True(m_Handler.AddStopRead(1, s_Owner, id));
            Assert.True(TestEnvironment.WaitFor(() => HasEvent("Executed StopRead " + id)));
            string stopped = Attribute(1, "PV");
            Thread.Sleep(200);
            Assert.Equal(stopped, Attribute(1, "PV"));

            // Object 4 starts disconnected; a read with only the null identifier still connects
            // it.
            Assert.Equal(0, CEddOMApiWrapper.EDD_IsConnected(4));
            Assert.True(m_Handler.AddStartRead(4, Vars(4), s_Owner, (h, o) => 0, out id));
            Assert.True(TestEnvironment.WaitFor(() => CEddOMApiWrapper.EDD_IsConnected(4) == 1));
        }

        [Fact]
        public void AddStopRead_QueuedWithItsStartCancelsBothWithoutDeviceCall()
        {
            // The blocking menu holds the worker inside a post-read action, so the start and stop
            // added next wait in the queue together.
            var release = new ManualResetEvent(false);
            var blocking = new BlockingMenu { Release = release };
            Assert.True(m_Handler.AddPostReadActions(4, s_Owner, null, new List<IEddItemMenu> { blocking }, null));
            Assert.True(blocking.Entered.WaitOne(5000));
            int reads = 0;
            // A stop that finds its start still queued removes both: neither executes, the
            // callback never runs and PV keeps 0.
            m_Handler.AddStartRead(1, Vars(1, "PV"), s_Owner, (h, o) => Interlocked.Increment(ref reads), out ulong id);
            m_Handler.AddStopRead(1, s_Owner, id);
            release.Set();
            var done = new ManualResetEvent(false);
            // A diagnostic queued behind them signals through its end call, with start false, that
            // the queue has passed the removed jobs.
            m_Handler.AddDoDiagnostic(1, s_Owner, null, (start, h) => { if (!start) done.Set(); });
            Assert.True(done.WaitOne(5000));
            Assert.False(HasEvent("Executing StartRead " + id));
            Assert.False(HasEvent("Executing StopRead " + id));
            Assert.Equal(0, reads);
            Assert.Equal("0", Attribute(1, "PV"));
        }

        [Fact]
        public void AddStartCyclicRead_RunsTheDelegateOneAtATimeOnChanges()
        {
            // Reads the engine's private list of attribute-change handlers, so the end of the test
            // can check that the stopped cyclic read has left it.
            var handlers = (System.Collections.IList)typeof(CEddOMApiWrapper).GetField("s_AttributesChanged", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            int registered = handlers.Count;
            int running = 0, most = 0, calls = 0;
            ulong seenJob = 0;
            // The delegate sleeps 300 ms with a cycle of 100. Running counts calls that overlap,
            // and most keeps the highest count, which must stay 1.
            Assert.True(m_Handler.AddStartCyclicRead(1, Vars(1, "PV", "SV"), s_Owner, (h, job) =>
            {
                int now = Interlocked.Increment(ref running);
                most = Math.Max(most, now);
                Thread.Sleep(300);
                seenJob = job;
                Interlocked.Increment(ref calls);
                Interlocked.Decrement(ref running);
            }, 100, out ulong id));
            Assert.True(TestEnvironment.WaitFor(() => calls >= 3));
            Assert.True(m_Handler.AddStopCyclicRead(1, s_Owner, id));
            Assert.True(TestEnvironment.WaitFor(() => HasEvent("Executed StopCyclicRead " + id)));
            Assert.Equal(1, most);
            // The delegate receives the job id as its second argument.
            Assert.Equal(id, seenJob);
            Assert.True(HasEvent("Executing StartCyclicRead " + id));
            // The stopped job no longer listens to the engine.
            Assert.True(TestEnvironment.WaitFor(() => handlers.Count == registered));
        }

        [Fact]
        public void AddTransfer_WritesTheDeviceBetweenStoppedAndRestartedReads()
        {
            // UiThread runs a ContentForm on its own thread, whose Changes list the test reads
            // after the transfer.
            using (var ui = new UiThread(new ContentForm()))
            {
                ulong readId = StartRead(1, out int[] reads, "PV");
                Assert.True(TestEnvironment.WaitFor(() => reads[0] == 1));
                Assert.Equal("1.5", Attribute(1, "PV"));

                // The transfer stops the running read, writes PV, completes with 0 and logs
                // Send_to_Device, then starts the read again. The read callback therefore runs a
                // second time, and StartRead executes twice under the same id.
                Assert.True(m_Handler.AddTransfer(1, Vars(1, "PV"), s_Owner, null, ChangeLog, Completed));
                Assert.True(TestEnvironment.WaitFor(() => m_Completed.Count == 1));
                Assert.Equal(0, m_Completed[0]);
                Assert.Equal(new[] { "Send_to_Device 1 0 comment" }, m_ChangeLog);
                Assert.Contains("ChangeLog Send_to_Device", TestPackage.Calls);
                Assert.True(TestEnvironment.WaitFor(() => reads[0] == 2));
                // The device answers with the written value, not with the next one of its list.
                Assert.Equal("1.5", Attribute(1, "PV"));
                Assert.Equal(2, CountEvents("Executing StartRead " + readId));
                Assert.True(HasEvent("Executing StopRead " + readId));
                Assert.Contains(true, ((ContentForm)ui.Form).Changes);

                m_ChangeLog.Clear();
                // Object 3's transfer completes but adds no change-log entry.
                Assert.True(m_Handler.AddTransfer(3, Vars(3, "PV"), s_Owner, null, ChangeLog, Completed));
                Assert.True(TestEnvironment.WaitFor(() => m_Completed.Count == 2));
                Assert.Empty(m_ChangeLog);
                m_Handler.AddStopRead(1, s_Owner, readId);
            }
        }

        [Fact]
        public void AddDoMethod_ChecksIdentWritesTheVariablesAndRunsTheMethod()
        {
            // A read on object 4 is running while a method runs on object 1, and that read is
            // stopped and started again around the method.
            ulong readId = StartRead(4, out int[] reads, "OUT");
            var method = new TestItem { Method = () => 7 };
            // The method's return value 7 becomes the completion result; the ident check connects
            // object 1, and the SV write is logged.
            Assert.True(m_Handler.AddDoMethod(1, Vars(1, "SV"), s_Owner, null, method, ChangeLog, Completed));
            Assert.True(TestEnvironment.WaitFor(() => m_Completed.Count == 1));
            Assert.Equal(7, m_Completed[0]);
            Assert.Equal(1, method.Calls);
            Assert.Equal(1, CEddOMApiWrapper.EDD_IsConnected(1));
            Assert.Equal(new[] { "Send_to_Device 1 0 comment" }, m_ChangeLog);
            Assert.True(TestEnvironment.WaitFor(() => CountEvents("Executing StartRead " + readId) == 2));
            Assert.True(HasEvent("Executing StopRead " + readId));
        }

        [Fact]
        public void AddDoMethod_SkipsTheMethodWhenTheIdentCheckOrTheWriteFails()
        {
            var method = new TestItem();
            // Object 2 does not answer: the job shows a message box, completes with 0 and leaves
            // no job behind for object 2.
            Assert.True(m_Handler.AddDoMethod(2, Vars(2, "PV"), s_Owner, null, method, ChangeLog, Completed));
            Assert.True(TestEnvironment.WaitFor(() => m_Completed.Count == 1));
            Assert.Contains("MessageBox The device does not answer.", TestPackage.Calls);
            Assert.False(m_Handler.PrepareDeleteObject(2));

            // Object 5 fails with a longer message that ends in the same text, also completes with
            // 0, and the method is never called.
            Assert.True(m_Handler.AddDoMethod(5, Vars(5, "PV"), s_Owner, null, method, ChangeLog, Completed));
            Assert.True(TestEnvironment.WaitFor(() => m_Completed.Count == 2));
            Assert.Contains(TestPackage.Calls, c => c.StartsWith("MessageBox ") && c.EndsWith("The device does not answer.") && c.Length > 40);
            Assert.Equal(0, method.Calls);
            Assert.Equal(new[] { 0, 0 }, m_Completed);

            // A method that throws ends with an error status instead of ending the program.
            Assert.True(m_Handler.AddDoMethod(1, Vars(1, "SV"), s_Owner, null, new TestItem { Method = () => throw new InvalidOperationException() }, ChangeLog, Completed));
            Assert.True(TestEnvironment.WaitFor(() => m_Completed.Count == 3));
            // The exception is caught inside the job, and this status code is the completion
            // result.
            Assert.Equal(-1876951039, m_Completed[2]);
        }

        [Fact]
        public void AddDoTemplate_RunsTheTemplateWithAChangeLogEntryAndRefusesOtherItems()
        {
            // The template's label and return value appear as the change-log results Setup,3.
            var template = new TestTemplate { Label = "Setup", Method = () => 3 };
            Assert.True(m_Handler.AddDoTemplate(4, s_Owner, null, template, ChangeLog, Completed));
            Assert.True(TestEnvironment.WaitFor(() => m_Completed.Count == 1));
            Assert.Equal(3, m_Completed[0]);
            Assert.Equal(new[] { "Call_Template 4 Setup,3 comment" }, m_ChangeLog);
            Assert.Contains("ChangeLog Call_Template", TestPackage.Calls);
            Assert.False(m_Handler.PrepareDeleteObject(4));
            // An item that is not a template is refused with an exception as soon as it is added.
            Assert.Throws<InvalidOperationException>(() => m_Handler.AddDoTemplate(4, s_Owner, null, new TestItem(), ChangeLog, Completed));
            // A throwing template completes with the same status code as a throwing method.
            Assert.True(m_Handler.AddDoTemplate(4, s_Owner, null, new TestTemplate { Method = () => throw new InvalidOperationException() }, ChangeLog, Completed));
            Assert.True(TestEnvironment.WaitFor(() => m_Completed.Count == 2));
            Assert.Equal(-1876951039, m_Completed[1]);
        }

        [Fact]
        public void AddDoDiagnostic_BracketsTheDiagnosisAndAFailureInvalidatesTheObjectsReads()
        {
            var states = new List<string>();
            // Records flag and handle of each call; every diagnostic is bracketed by a True and a
            // False call, in queue order.
            DLG_ChangeItemCacheState record = (start, h) => { lock (states) states.Add(start + " " + h); };
            ulong good = StartRead(1, out int[] goodReads, "PV");
            ulong silent = StartRead(2, out int[] silentReads, "PV");
            Assert.True(m_Handler.AddDoDiagnostic(1, s_Owner, null, record));
            Assert.True(m_Handler.AddDoDiagnostic(2, s_Owner, null, record));
            Assert.True(TestEnvironment.WaitFor(() => states.Count == 4));
            Assert.Equal(new[] { "True 1", "False 1", "True 2", "False 2" }, states);

            // Post-read actions stop and restart every read: the invalidated one does not start again.
            Assert.True(m_Handler.AddPostReadActions(1, s_Owner, null, new List<IEddItemMenu> { new TestMenu() }, null));
            // The read of object 1 starts a second time, but the read of object 2, whose diagnosis
            // failed, keeps its single start.
            Assert.True(TestEnvironment.WaitFor(() => CountEvents("Executing StartRead " + good) == 2));
            Assert.Equal(1, CountEvents("Executing StartRead " + silent));
        }

        [Fact]
        public void AddPostReadActions_RunsEndReadBetweenStoppedAndRestartedReads()
        {
            var states = new List<bool>();
            ulong readId = StartRead(1, out int[] reads, "PV");
            Assert.True(TestEnvironment.WaitFor(() => reads[0] == 1));
            var withActions = new TestMenu();
            var withoutActions = new TestMenu { HasPostReadActions = false };
            // Both menus get EndRead, even the one without post-read actions, and the callback
            // brackets the step with true and false before the read restarts.
            Assert.True(m_Handler.AddPostReadActions(1, s_Owner, null, new List<IEddItemMenu> { withActions, withoutActions }, (start, h) => states.Add(start)));
            Assert.True(TestEnvironment.WaitFor(() => states.Count == 2));
            Assert.Equal(new[] { true, false }, states);
            Assert.Equal(1, withActions.EndReads);
            Assert.Equal(1, withoutActions.EndReads);
            Assert.True(TestEnvironment.WaitFor(() => reads[0] == 2));

            states.Clear();
            var none = new TestMenu { HasPostReadActions = false };
            // When no menu has post-read actions, EndRead is skipped, the callback runs once, and
            // the read is not stopped again.
            Assert.True(m_Handler.AddPostReadActions(1, s_Owner, null, new List<IEddItemMenu> { none }, (start, h) => states.Add(start)));
            Assert.True(TestEnvironment.WaitFor(() => states.Count == 1));
            Assert.Equal(0, none.EndReads);
            Assert.Equal(1, CountEvents("Executing StopRead " + readId));
        }

        [Fact]
        public void RefreshActions_ArePausedAroundEveryDeviceOperation()
        {
            var timer = new List<string>();
            var factory = new object();
            // Registers start and stop delegates under an archive-data factory key; the next read
            // pauses them, adding stop then start.
            Assert.True(m_Handler.AddRefreshActions(1, s_Owner, () => timer.Add("start"), () => timer.Add("stop"), factory, out ulong id));
            StartRead(1, out int[] reads, "PV");
            Assert.True(TestEnvironment.WaitFor(() => timer.Count == 2));
            // Suspending and resuming all adds one stop and one start. The same factory adds
            // another pair, and an unknown factory adds nothing. After removal nothing more is
            // added, which makes six entries.
            m_Handler.SuspendAllRefreshActions();
            m_Handler.ResumeAllRefreshActions();
            // The factory-specific calls exist only on the class, so the interface instance is
            // cast.
            var handler = (StartReadHandler)m_Handler;
            handler.SuspendRefreshActionsForArchiveDataFactory(factory);
            handler.SuspendRefreshActionsForArchiveDataFactory(new object());
            handler.ResumeRefreshActionsForArchiveDataFactory(factory);
            Assert.True(m_Handler.RemoveRefreshActions(id));
            m_Handler.SuspendAllRefreshActions();
            m_Handler.ResumeAllRefreshActions();
            Assert.Equal(new[] { "stop", "start", "stop", "start", "stop", "start" }, timer);
        }

        [Fact]
        public void Closing_StopsTheOwnersReadsAndRunsRecursiveJobsAtOnce()
        {
            var view = new OwnerInfo(OwnerType.PdmViewController, 42);
            Assert.True(m_Handler.AddStartRead(1, Vars(1, "PV"), view, (h, o) => 0, out ulong id));
            Assert.True(TestEnvironment.WaitFor(() => HasEvent("Executed StartRead " + id)));
            // Queues the stop of this owner's read; AllFormJobsClosed stays false until that stop
            // has run.
            m_Handler.PrepareFormClose(view);
            Assert.False(m_Handler.AllFormJobsClosed(view));
            Assert.True(TestEnvironment.WaitFor(() => m_Handler.AllFormJobsClosed(view)));
            Assert.True(HasEvent("Executed StopRead " + id));

            Assert.True(m_Handler.AddStartCyclicRead(4, Vars(4, "OUT"), s_Owner, (h, j) => { }, 600, out id));
            Assert.True(TestEnvironment.WaitFor(() => HasEvent("Executed StartCyclicRead " + id)));
            // Deleting object 4 with its cyclic read running returns true and stops that read.
            Assert.True(m_Handler.PrepareDeleteObject(4));
            Assert.True(TestEnvironment.WaitFor(() => HasEvent("Executed StopCyclicRead " + id)));

            var ranAtOnce = new ManualResetEvent(false);
            // The menu's BeginRead adds jobs while the outer read is running. Between
            // SetRecursionCount and ReleaseRecursionCount, the added diagnostic runs at once,
            // which RanAtOnce shows.
            var recursive = new RecursiveMenu { Handler = m_Handler, RanAtOnce = ranAtOnce };
            Assert.True(m_Handler.AddStartRead(1, Vars(1, "PV"), new List<IEddItemMenu> { recursive }, s_Owner, (h, o) => 0, out id));
            Assert.True(TestEnvironment.WaitFor(() => recursive.Done));
            Assert.True(recursive.Result);
            // A read added during the recursion runs once, directly, and the queue goes on.
            Assert.True(TestEnvironment.WaitFor(() => HasEvent("Executed StartRead " + recursive.InnerRead)));
            m_Handler.AddStopRead(1, s_Owner, id);
            Assert.True(TestEnvironment.WaitFor(() => HasEvent("Executed StopRead " + id)));
            // The inner read executed only once, directly, and not a second time from the queue.
            Assert.Equal(1, CountEvents("Executing StartRead " + recursive.InnerRead));
        }

        /// <summary>A menu whose post-read action blocks the queue's worker until released.</summary>
        private class BlockingMenu : IEddItemMenu
        {
            /// <summary>
            /// Set when EndRead is entered, so the test knows the worker is now blocked.
            /// </summary>
            public readonly ManualResetEvent Entered = new ManualResetEvent(false);
            public ManualResetEvent Release;
            public bool HasPreReadActions => false;
            public bool HasPostReadActions => true;
            public void BeginRead() { }
            /// <summary>
            /// Waits at most five seconds, so a test that never releases it cannot hold the queue
            /// indefinitely.
            /// </summary>
            public void EndRead() { Entered.Set(); Release.WaitOne(5000); }
        }

        /// <summary>A menu whose pre-read action adds a job from inside the running job.</summary>
        private class RecursiveMenu : IEddItemMenu
        {
            public IStartReadHandler Handler;
            public ManualResetEvent RanAtOnce;
            public bool Done;
            public bool Result;
            public ulong InnerRead;
            public bool HasPreReadActions => true;
            public bool HasPostReadActions => false;

            public void BeginRead()
            {
                // Marks the jobs added until ReleaseRecursionCount as added from within the
                // running job.
                Handler.SetRecursionCount();
                Handler.AddDoDiagnostic(4, s_Owner, null, (start, h) => RanAtOnce.Set());
                Handler.AddStartRead(4, Vars(4, "OUT"), s_Owner, (h, o) => 0, out InnerRead);
                // True only if the diagnostic's callback ran within five seconds.
                Result = RanAtOnce.WaitOne(5000);
                Handler.ReleaseRecursionCount();
                // Set last, so a test that sees Done also sees Result and InnerRead assigned.
                Done = true;
            }

            public void EndRead() { }
        }
    }
}
