/*
 * Answers the UI factory's calls in tests. Each create and show call on TestPackage adds a short
 * entry to the static Calls list, noting its owner window and thread, and returns a new
 * TestAdapter or the answer held in a static field that a test sets beforehand. DecliningPackage
 * answers None or null, or throws NotImplementedException. TestAdapter raises its events only when
 * a test calls Close or ShowAndCloseLog. TestProgressDialog records each step, raises AbortClicked
 * at a chosen step and, when modal, blocks ShowDialog until Dispose. The static fields outlive
 * single tests, so TestEnvironment.Init resets some of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Siemens.Automation.Pdm.Common.EddAccess.Items;
using Siemens.Automation.Pdm.FrameApplication;
using Siemens.Automation.Pdm.Interfaces.Forms;
using Siemens.Automation.Pdm.Interfaces.MessageLog;
using Siemens.Automation.Pdm.Interfaces.Platform;
using Siemens.Automation.Pdm.UI.ApplicationFrame;
using Siemens.Automation.Pdm.UI.ApplicationViews;
using Siemens.Automation.Pdm.UI.ControlAdapter;
using Siemens.Automation.Pdm.UI.Factory;
using Siemens.Automation.Pdm.UI.SubControls;
using Siemens.Automation.Pdm.UI.UserActionManager;

namespace Pdm.UI.Tests
{
    /// <summary>
    /// UI package of the tests: answers as the tests set it and records what it was asked.
    /// </summary>
    public class TestPackage : IUIPackage
    {
        /// <summary>
        /// Returned by the message box, both input boxes, and the open and save dialogs. Init sets
        /// it back to OK.
        /// </summary>
        public static DialogResult Answer = DialogResult.OK;
        /// <summary>
        /// Init does not reset this, so a test that changes it also changes the answer for every
        /// later test.
        /// </summary>
        public static string Comment = "comment";
        /// <summary>
        /// Stays null until a test sets it, and Init does not reset it.
        /// </summary>
        public static ISystemInfo SystemInfo;
        /// <summary>
        /// Entries keep call order and read as the kind of call plus its detail, for example
        /// "MessageBox text".
        /// </summary>
        public static readonly List<string> Calls = new List<string>();
        public static readonly List<TestProgressDialog> ProgressDialogs = new List<TestProgressDialog>();
        /// <summary>
        /// LastOwner and LastThreadId are overwritten by every recorded call, so they describe only
        /// the latest one. A call recorded without an owner sets LastOwner back to null.
        /// </summary>
        public static IWin32Window LastOwner;
        public static int LastThreadId;

        /// <summary>
        /// Writes all three fields under the Calls lock, so a reader holding the same lock sees an
        /// entry together with its own owner and thread.
        /// </summary>
        private static void Record(string call, IWin32Window owner = null)
        {
            lock (Calls)
            {
                Calls.Add(call);
                LastOwner = owner;
                LastThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            }
        }

        public IControlAdapter CreateControlAdapter(IEddItem eddItem, IViewWorkingContext workingContext) { Record("ControlAdapter"); return new TestAdapter(); }
        /// <summary>
        /// For two buttons this records "Form 2", and for a null list it records "Form ". This
        /// overload records no owner, unlike the window-handle overload below.
        /// </summary>
        public IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, bool canCancel, FormType formType, IViewWorkingContext workingContext, Form parentForm) { Record("Form " + formButtons?.Count); return new TestAdapter(); }
        public IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, bool canCancel, FormType formType, IViewWorkingContext workingContext, IWin32Window hParentWindow) { Record("Form " + formButtons?.Count, hParentWindow); return new TestAdapter(); }
        public IFrameApplication CreateFrameApplication(object rootObject, ApplicationViewType applicationViewType, params object[] args) { Record("FrameApplication"); return new TestAdapter(); }
        public IView CreateView(object rootObject, ApplicationViewType type, IApplicationContext applicationContext, params object[] args) { Record("View"); return new TestAdapter(); }
        public ILayoutManagerAdapter CreateLayoutManagerAdapter(IEddItem eddItem, IViewWorkingContext workingContext) { Record("LayoutManager"); return new TestAdapter(); }
        public IControlAdapter CreateTableViewAdapter(IViewWorkingContext workingContext) { Record("TableView"); return new TestAdapter(); }
        /// <summary>
        /// The handle goes into the entry: handle 7 records "TabControl 7".
        /// </summary>
        public ITabControlAdapter CreateTabControlAdapter(uint hObjectHandle, IViewWorkingContext workingContext) { Record("TabControl " + hObjectHandle); return new TestAdapter(); }
        public ISearchForm ShowSearchForm(IWin32Window owner) { Record("SearchForm", owner); return new TestAdapter(); }
        /// <summary>
        /// A new Form is made on every call, and the package keeps no reference to it.
        /// </summary>
        public Form CreateApplicationForm() { Record("ApplicationForm"); return new Form(); }
        public ISystemInfo GetSystemInfo() { Record("SystemInfo"); return SystemInfo; }
        /// <summary>
        /// The message log managers are not recorded in Calls.
        /// </summary>
        public IMessageLogManager CreateMessageLogManager() { return new TestAdapter(); }
        public IMessageLogManager CreateMessageLogManager(bool bWithRegister) { return new TestAdapter(); }
        public IMessageLogManager CreateMessageLogManager(uint hEddObject) { return new TestAdapter(); }

        /// <summary>
        /// Copied into each dialog when it is created, so a later change has no effect on dialogs
        /// that already exist. -1 matches no step number of 0 or more.
        /// </summary>
        public static int AbortAtStep = -1;
        public static bool ModalDialogs;

        /// <summary>
        /// Records nothing in Calls. Each dialog is kept in ProgressDialogs instead, so tests can
        /// inspect its steps and thread.
        /// </summary>
        public IProgressDialog CreateProgressDialog()
        {
            var dialog = new TestProgressDialog { AbortAtStep = AbortAtStep, Modal = ModalDialogs };
            lock (ProgressDialogs)
            {
                ProgressDialogs.Add(dialog);
            }
            return dialog;
        }

        public DialogResult ShowMessageBox(IWin32Window owner, string caption, string text, string detailedText, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton, MessageBoxIcon icon)
        {
            Record("MessageBox " + text, owner);
            return Answer;
        }

        public string ShowInputBox(IWin32Window owner, string caption, ChangeLogActions changeLogAction)
        {
            Record("ChangeLog " + changeLogAction, owner);
            return Comment;
        }

        public DialogResult ShowInputBox(IWin32Window owner, string caption, string text, string defaultValue, out string returnValue)
        {
            Record("InputBox " + caption + "|" + text, owner);
            // With default "10" the caller gets "10!", and with a null default it gets "!". The
            // value is set even when Answer is Cancel.
            returnValue = defaultValue + "!";
            return Answer;
        }

        public DialogResult ShowFileOpenDialog(IWin32Window owner, string title, string initialPath, string filter, string defaultExtension, out string selectedPath)
        {
            Record("Open " + title, owner);
            // With initial path "data" and extension "xml" the result is "data\chosen.xml". A null
            // path gives "chosen.xml".
            selectedPath = Path.Combine(initialPath ?? string.Empty, "chosen." + defaultExtension);
            return Answer;
        }

        public DialogResult ShowSaveDialog(IWin32Window owner, string title, string initialDirectory, string fileName, string filter, string defaultExtension, bool addExtension, bool returnFileStream, out string fullFileName, out Stream fileStream)
        {
            Record("Save " + title, owner);
            // A null file name becomes "file".
            fullFileName = Path.Combine(initialDirectory ?? string.Empty, fileName ?? "file");
            // The MemoryStream is handed to the caller, and the package keeps no reference to it.
            fileStream = returnFileStream ? new MemoryStream() : null;
            return Answer;
        }
    }

    /// <summary>
    /// A second package that offers nothing: it answers "not handled" or throws NotImplementedException.
    /// </summary>
    public class DecliningPackage : IUIPackage
    {
        /// <summary>
        /// Registered before TestPackage. Only four members answer "not handled": the window-handle
        /// CreateForm returns null, ShowMessageBox and ShowFileOpenDialog return None, and the open
        /// dialog also gives a null path. Every other member throws.
        /// </summary>
        public IControlAdapter CreateControlAdapter(IEddItem eddItem, IViewWorkingContext workingContext) { throw new NotImplementedException(); }
        public IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, bool canCancel, FormType formType, IViewWorkingContext workingContext, Form parentForm) { throw new NotImplementedException(); }
        public IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, bool canCancel, FormType formType, IViewWorkingContext workingContext, IWin32Window hParentWindow) { return null; }
        public IFrameApplication CreateFrameApplication(object rootObject, ApplicationViewType applicationViewType, params object[] args) { throw new NotImplementedException(); }
        public IView CreateView(object rootObject, ApplicationViewType type, IApplicationContext applicationContext, params object[] args) { throw new NotImplementedException(); }
        public ILayoutManagerAdapter CreateLayoutManagerAdapter(IEddItem eddItem, IViewWorkingContext workingContext) { throw new NotImplementedException(); }
        public IControlAdapter CreateTableViewAdapter(IViewWorkingContext workingContext) { throw new NotImplementedException(); }
        public ITabControlAdapter CreateTabControlAdapter(uint hObjectHandle, IViewWorkingContext workingContext) { throw new NotImplementedException(); }
        public DialogResult ShowMessageBox(IWin32Window owner, string caption, string text, string detailedText, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton, MessageBoxIcon icon) { return DialogResult.None; }
        public string ShowInputBox(IWin32Window owner, string caption, ChangeLogActions changeLogAction) { throw new NotImplementedException(); }
        public DialogResult ShowInputBox(IWin32Window owner, string caption, string text, string defaultValue, out string returnValue) { throw new NotImplementedException(); }
        public ISearchForm ShowSearchForm(IWin32Window owner) { throw new NotImplementedException(); }
        public Form CreateApplicationForm() { throw new NotImplementedException(); }
        public IProgressDialog CreateProgressDialog() { throw new NotImplementedException(); }
        public DialogResult ShowFileOpenDialog(IWin32Window owner, string title, string initialPath, string filter, string defaultExtension, out string selectedPath) { selectedPath = null; return DialogResult.None; }
        public DialogResult ShowSaveDialog(IWin32Window owner, string title, string initialDirectory, string fileName, string filter, string defaultExtension, bool addExtension, bool returnFileStream, out string fullFileName, out Stream fileStream) { throw new NotImplementedException(); }
        public ISystemInfo GetSystemInfo() { throw new NotImplementedException(); }
        public IMessageLogManager CreateMessageLogManager() { throw new NotImplementedException(); }
        public IMessageLogManager CreateMessageLogManager(bool bWithRegister) { throw new NotImplementedException(); }
        public IMessageLogManager CreateMessageLogManager(uint hEddObject) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// What the test package makes: adapters, forms and a message log whose events the tests raise.
    /// </summary>
    public class TestAdapter : IControlAdapter, IFormAdapter, IFrameApplication, IView, ILayoutManagerAdapter, ITabControlAdapter, ISearchForm, IMessageLogManager
    {
        /// <summary>
        /// Nothing here raises these on its own. Only Close and ShowAndCloseLog do.
        /// </summary>
        public event FormClosedEventHandler FormClosed;
        public event EventHandler MessageLogShown;
        public event EventHandler MessageLogClosed;

        public void Close()
        {
            // Closes no window. It only tells FormClosed subscribers that a user closed the form.
            FormClosed?.Invoke(this, new FormClosedEventArgs(CloseReason.UserClosing));
        }

        public void ShowAndCloseLog()
        {
            // Raises Shown and then Closed, one after the other on the calling thread.
            MessageLogShown?.Invoke(this, EventArgs.Empty);
            MessageLogClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Progress dialog of the test package: records what it was told.
    /// </summary>
    public class TestProgressDialog : IProgressDialog, IDisposable
    {
        public event EventHandler AbortClicked;
        /// <summary>
        /// Each entry reads as message, step and maximum: "Reading 3/10". A null MessageText gives
        /// " 3/10".
        /// </summary>
        public readonly List<string> Updates = new List<string>();
        public int AbortAtStep = -1;
        public bool Modal;
        public int ThreadId;
        public bool IsShown { get; private set; }
        public bool Closed { get; private set; }
        /// <summary>
        /// Together with BeginInvoke, which runs the delegate at once on the calling thread and
        /// returns null, this keeps every dialog call on the caller's thread.
        /// </summary>
        public bool InvokeRequired => false;
        public string Title { get; set; }
        public string MessageText { get; set; }
        public int MaxNumberOfSteps { get; set; }
        public bool DisplayAbortButton { get; set; }

        public int CurrentStepNumber
        {
            get { return m_Step; }
            // Stores the step and records it, then aborts if the step matches. AbortClicked
            // therefore fires on the setter's thread, inside the caller's step update, after the
            // entry is recorded.
            set
            {
                m_Step = value;
                lock (Updates)
                {
                    Updates.Add(MessageText + " " + value + "/" + MaxNumberOfSteps);
                }
                if (value == AbortAtStep)
                {
                    Abort();
                }
            }
        }

        private int m_Step;
        /// <summary>
        /// Set only by Dispose and never reset, so a ShowDialog that comes after Dispose returns at
        /// once even when the dialog is modal.
        /// </summary>
        private readonly System.Threading.ManualResetEvent m_Disposed = new System.Threading.ManualResetEvent(false);

        public IAsyncResult BeginInvoke(Delegate method) { method.DynamicInvoke(); return null; }
        public IAsyncResult BeginInvoke(Delegate method, params object[] args) { method.DynamicInvoke(args); return null; }
        public DialogResult ShowDialog() { return ShowDialog(null); }
        /// <summary>
        /// Notes that the dialog was shown and on which thread, and always returns None.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner)
        {
            IsShown = true;
            ThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            // A modal dialog, as a package's real one, blocks until it is closed.
            if (Modal)
            {
                m_Disposed.WaitOne();
            }
            return DialogResult.None;
        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        public void Abort() { AbortClicked?.Invoke(this, EventArgs.Empty); }
        /// <summary>
        /// In the modal case this runs on another thread and wakes the ShowDialog waiting on
        /// m_Disposed.
        /// </summary>
        public void Dispose() { IsShown = false; Closed = true; m_Disposed.Set(); }
    }
}
