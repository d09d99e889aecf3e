/*
 * Checks how progress from engine transfers and from direct calls reaches progress dialogs created
 * through the UI factory. TestPackage.ProgressDialogs collects each created dialog with its
 * updates, close state and thread, so tests assert a single dialog and read it. Engine reads and
 * writes report one update per step with a direction text and a count, and they close the dialog
 * at the end. A stop or an abort click cuts them short. The handler also places dialogs on an
 * owner's thread and suppresses them per object by a counter. While one object's dialog is shown,
 * it ignores progress from another object.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.UI.Factory;
using Siemens.Automation.Pdm.UI.ProgressDialog;
using Xunit;

namespace Pdm.UI.Tests
{
    public class ProgressDialogTests
    {
        /// <summary>
        /// xUnit creates a new instance per test, so Init runs before each test and returns the
        /// factory that ShowProgressDialog is called on.
        /// </summary>
        private readonly UIFactory m_Factory = TestEnvironment.Init();
        private readonly IProgressDialogHandler m_Handler = ProgressDialogHandler.GetInstance();

        /// <summary>
        /// Fails unless exactly one dialog was created, then returns it.
        /// </summary>
        private static TestProgressDialog OnlyDialog()
        {
            Assert.Single(TestPackage.ProgressDialogs);
            return TestPackage.ProgressDialogs[0];
        }

        [Fact]
        public void EngineTransfers_ShowTheDirectionTextForEachStepAndCloseAtTheEnd()
        {
            var identifiers = new List<string> { "PV", "SV", "MODE" };
            // A synchronous write of three identifiers returns 0 and counts 0/3 to 2/3; Distinct
            // removes repeated reports of the same step.
            Assert.Equal(0, CEddOMApiWrapper.EDD_CommSyncWrite(1, identifiers, identifiers.Count));
            TestProgressDialog write = OnlyDialog();
            Assert.Equal(new[] { "Writing to the device... 0/3", "Writing to the device... 1/3", "Writing to the device... 2/3" }, write.Updates.Distinct());
            Assert.True(write.Closed);

            // Cleared so that OnlyDialog sees only the next transfer's dialog.
            TestPackage.ProgressDialogs.Clear();
            int orderId = 0;
            int readOrder = -1;
            // The read runs asynchronously: the callback stores the order it completed, and the
            // test waits until that matches the id StartRead returned.
            Assert.Equal(0, CEddOMApiWrapper.EDD_StartRead(1, identifiers, identifiers.Count, (h, order) => readOrder = order, ref orderId));
            Assert.True(TestEnvironment.WaitFor(() => readOrder == orderId));
            TestProgressDialog read = OnlyDialog();
            Assert.Equal("Loading from the device... 2/3", read.Updates.Last());
            Assert.True(read.Closed);

            TestPackage.ProgressDialogs.Clear();
            // A write of two identifiers creates no dialog at all.
            CEddOMApiWrapper.EDD_CommSyncWrite(1, new List<string> { "PV", "SV" }, 2);
            Assert.Empty(TestPackage.ProgressDialogs);

            // A read stopped on its way closes its dialog, so another object's transfer shows its progress.
            string slow = Path.GetTempFileName();
            // The copy gives object 1 a step time of 200, so the read is slow enough to stop
            // midway.
            File.WriteAllText(slow, File.ReadAllText(TestEnvironment.DeviceFile).Replace("handle=\"1\"", "handle=\"1\" stepTime=\"200\""));
            try
            {
                CEddOMApiWrapper.Load(slow);
                var four = new List<string>(identifiers) { "TAG" };
                CEddOMApiWrapper.EDD_StartRead(1, four, four.Count, null, ref orderId);
                // Waits until the read has reported its second step, 1/4, before stopping it.
                Assert.True(TestEnvironment.WaitFor(() => TestPackage.ProgressDialogs.Count == 1 && TestPackage.ProgressDialogs[0].Updates.Contains("Loading from the device... 1/4")));
                CEddOMApiWrapper.EDD_StopRead(1, orderId);
                Assert.True(TestEnvironment.WaitFor(() => OnlyDialog().Closed));
            }
            finally
            {
                File.Delete(slow);
            }
            // After the stopped read, a write on object 3 still gets a dialog that counts to 2/3.
            CEddOMApiWrapper.EDD_CommSyncWrite(3, identifiers, 3);
            Assert.Equal("Writing to the device... 2/3", TestPackage.ProgressDialogs.Last().Updates.Last());
        }

        [Fact]
        public void ShowProgressDialog_OpensUpdatesAndClosesWithProgressEvents()
        {
            var events = new List<string>();
            // Records kind and action of every FormAction event; only those starting with Progress
            // are counted at the end.
            FormEventHandler record = (s, e) => events.Add(e.Kind + " " + e.Action);
            m_Factory.FormAction += record;
            // Starts as ABORT so that the check for CONTINUE proves the calls set it.
            mEDD_PROGRESSSTATE state = mEDD_PROGRESSSTATE.mEDD_PROGRESSSTATE_ABORT;
            try
            {
                // Current 0 opens the dialog, 2 updates it, and 5, equal to the total, closes it
                // without adding a 5/5 text.
                Assert.True(m_Factory.ShowProgressDialog("Title", "Working", 5, 0, true, ref state));
                Assert.True(m_Factory.ShowProgressDialog("Title", "Working", 5, 2, true, ref state));
                Assert.True(OnlyDialog().IsShown);
                Assert.True(m_Factory.ShowProgressDialog("Title", "Working", 5, 5, true, ref state));
            }
            finally
            {
                // Removed in finally so that later tests' events never reach this list.
                m_Factory.FormAction -= record;
            }
            TestProgressDialog dialog = OnlyDialog();
            Assert.Equal("Title", dialog.Title);
            Assert.Equal(new[] { "Working 0/5", "Working 2/5" }, dialog.Updates.Distinct());
            Assert.False(dialog.DisplayAbortButton);
            Assert.True(dialog.Closed);
            Assert.Equal(mEDD_PROGRESSSTATE.mEDD_PROGRESSSTATE_CONTINUE, state);
            // The three calls are expected to raise six progress events in all.
            Assert.Equal(6, events.Count(e => e.StartsWith("Progress")));
        }

        [Fact]
        public void ShowProgress_OfAnotherThreadIsShownOnTheOwnersThread()
        {
            // With an owner form the dialog is created on the owner's thread, not on the test
            // thread.
            m_Handler.SetFormOwner(TestEnvironment.MainWindow.Form);
            try
            {
                // Arguments are title, text, total 4, current 1 and object 1; the next call, with
                // current equal to the total, closes the dialog.
                m_Handler.ShowProgress("Title", "Working", 4, 1, 1u);
                Assert.True(TestEnvironment.WaitFor(() => TestPackage.ProgressDialogs.Count == 1 && TestPackage.ProgressDialogs[0].IsShown));
                m_Handler.ShowProgress("Title", "Working", 4, 4, 1u);
                Assert.True(TestEnvironment.WaitFor(() => OnlyDialog().Closed));
            }
            finally
            {
                // Reset so that later tests take the ownerless path.
                m_Handler.SetFormOwner(null);
            }
            Assert.Equal(TestEnvironment.MainWindow.ThreadId, OnlyDialog().ThreadId);

            // Without an owner a modal dialog runs on a thread of its own, and the reporting thread goes on.
            TestPackage.ProgressDialogs.Clear();
            TestPackage.ModalDialogs = true;
            var write = new Thread(() => CEddOMApiWrapper.EDD_CommSyncWrite(1, new List<string> { "PV", "SV", "MODE" }, 3));
            write.Start();
            try
            {
                // The write finishes within five seconds although the dialog is modal, and the
                // dialog runs on another thread.
                Assert.True(write.Join(5000));
                Assert.True(OnlyDialog().Closed);
                Assert.NotEqual(write.ManagedThreadId, OnlyDialog().ThreadId);
            }
            finally
            {
                // Disposes every created dialog, also when an assertion fails.
                TestPackage.ProgressDialogs.ForEach(d => d.Dispose());
            }
        }

        [Fact]
        public void ShowProgress_IsSuppressedByTheCounterAndNotTakenOverByAnotherObject()
        {
            // False raises object 1's suppression counter, so ShowProgress returns 0 and shows
            // nothing until true lowers it again.
            m_Handler.ShowProgress(1u, false);
            Assert.Equal(0, m_Handler.ShowProgress("Title", "Suppressed", 4, 1, 1u));
            m_Handler.ShowProgress(1u, true);
            Assert.Empty(TestPackage.ProgressDialogs);

            m_Handler.ShowProgress("Title", "First", 4, 1, 1u);
            // While object 1's dialog is open, progress for object 4 returns 0 and leaves the
            // dialog's text unchanged.
            Assert.Equal(0, m_Handler.ShowProgress("Title", "Second", 4, 2, 4u));
            m_Handler.ShowProgress("Title", "First", 4, 4, 1u);
            Assert.Equal(new[] { "First 1/4" }, OnlyDialog().Updates.Distinct());
            Assert.True(OnlyDialog().Closed);
        }

        [Fact]
        public void AbortClicked_StopsTheEnginesTransferWithAnError()
        {
            // The test dialog reports an abort at step 1, so the write shows 0/4 and 1/4, returns
            // c_ErrorAborted and still closes its dialog.
            TestPackage.AbortAtStep = 1;
            var identifiers = new List<string> { "PV", "SV", "MODE", "TAG" };
            Assert.Equal(CEddOMApiWrapper.c_ErrorAborted, CEddOMApiWrapper.EDD_CommSyncWrite(1, identifiers, identifiers.Count));
            Assert.Equal(new[] { "Writing to the device... 0/4", "Writing to the device... 1/4" }, OnlyDialog().Updates.Distinct());
            Assert.True(OnlyDialog().Closed);
        }
    }
}
