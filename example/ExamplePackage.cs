/*
 * Implements the UI package interface with plain WinForms: message boxes, a small input dialog, a
 * progress dialog and the example's application form. The remaining members throw
 * NotImplementedException. Program registers this type with the UI factory by its full name. The
 * change-log input box checks which thread it is on and re-enters itself on the owner's thread
 * before reusing the general input dialog.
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

namespace Pdm.Example
{
    /// <summary>
    /// The example's UI package: plain WinForms dialogs. What it does not offer throws NotImplementedException.
    /// </summary>
    public class ExamplePackage : IUIPackage
    {
        public DialogResult ShowMessageBox(IWin32Window owner, string caption, string text, string detailedText,
            MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton, MessageBoxIcon icon)
        {
            // Detailed text is appended on its own line only when present: text "Write failed"
            // with detail "Timeout" shows two lines, while an empty detail shows the text alone;
            // MessageBox.Show takes the icon before the default button.
            return MessageBox.Show(owner, string.IsNullOrEmpty(detailedText) ? text : text + Environment.NewLine + detailedText, caption, buttons, icon, defaultButton);
        }

        public string ShowInputBox(IWin32Window owner, string caption, ChangeLogActions changeLogAction)
        {
            // The job queue asks from its worker thread: the box is shown on the owner's thread.
            if (owner is Control control && control.InvokeRequired)
            {
                // Invoke blocks the calling thread until the dialog closes. The re-entered call
                // runs on the UI thread, where InvokeRequired is false, so it falls through to
                // show the box. An owner that is not a Control is shown on the calling thread.
                return (string)control.Invoke(new Func<string>(() => ShowInputBox(owner, caption, changeLogAction)));
            }
            // The title comes from the action's enum name with underscores turned into spaces, so
            // a name such as A_B reads "A B". The dialog result is not checked, so the box's text
            // is returned however the dialog closed.
            ShowInputBox(owner, changeLogAction.ToString().Replace('_', ' '), "Comment for the change log:", string.Empty, out string comment);
            return comment;
        }

        public DialogResult ShowInputBox(IWin32Window owner, string caption, string text, string defaultValue, out string returnValue)
        {
            // The using block disposes the form after ShowDialog, because closing a modal WinForms
            // form only hides it.
            using (var form = new Form { Text = caption, Width = 360, Height = 140, FormBorderStyle = FormBorderStyle.FixedDialog })
            {
                var label = new Label { Text = text, Left = 10, Top = 10, Width = 320 };
                var box = new TextBox { Text = defaultValue, Left = 10, Top = 32, Width = 320 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 255, Top = 62 };
                form.Controls.AddRange(new Control[] { label, box, ok });
                // Enter presses OK. There is no cancel button, so closing through the title bar
                // gives Cancel.
                form.AcceptButton = ok;
                DialogResult result = form.ShowDialog(owner);
                // The text is read before the using block disposes the box.
                returnValue = box.Text;
                return result;
            }
        }

        /// <summary>
        /// Each call returns a new dialog.
        /// </summary>
        public IProgressDialog CreateProgressDialog()
        {
            return new ProgressForm();
        }

        /// <summary>
        /// Each call builds a new ApplicationForm, which starts reading its device once it is
        /// shown.
        /// </summary>
        public Form CreateApplicationForm()
        {
            return new ApplicationForm();
        }

        /// <summary>
        /// This and the members below are not offered by this package and throw whenever they are
        /// called.
        /// </summary>
        public DialogResult ShowFileOpenDialog(IWin32Window owner, string title, string initialPath, string filter, string defaultExtension, out string selectedPath) { throw new NotImplementedException(); }
        public DialogResult ShowSaveDialog(IWin32Window owner, string title, string initialDirectory, string fileName, string filter,
            string defaultExtension, bool addExtension, bool returnFileStream, out string fullFileName, out Stream fileStream) { throw new NotImplementedException(); }
        public IControlAdapter CreateControlAdapter(IEddItem eddItem, IViewWorkingContext workingContext) { throw new NotImplementedException(); }
        public IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, bool canCancel, FormType formType, IViewWorkingContext workingContext, Form parentForm) { throw new NotImplementedException(); }
        public IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, bool canCancel, FormType formType, IViewWorkingContext workingContext, IWin32Window hParentWindow) { throw new NotImplementedException(); }
        public IFrameApplication CreateFrameApplication(object rootObject, ApplicationViewType applicationViewType, params object[] args) { throw new NotImplementedException(); }
        public IView CreateView(object rootObject, ApplicationViewType type, IApplicationContext applicationContext, params object[] args) { throw new NotImplementedException(); }
        public ILayoutManagerAdapter CreateLayoutManagerAdapter(IEddItem eddItem, IViewWorkingContext workingContext) { throw new NotImplementedException(); }
        public IControlAdapter CreateTableViewAdapter(IViewWorkingContext workingContext) { throw new NotImplementedException(); }
        public ITabControlAdapter CreateTabControlAdapter(uint hObjectHandle, IViewWorkingContext workingContext) { throw new NotImplementedException(); }
        public ISearchForm ShowSearchForm(IWin32Window owner) { throw new NotImplementedException(); }
        public ISystemInfo GetSystemInfo() { throw new NotImplementedException(); }
        public IMessageLogManager CreateMessageLogManager() { throw new NotImplementedException(); }
        public IMessageLogManager CreateMessageLogManager(bool bWithRegister) { throw new NotImplementedException(); }
        public IMessageLogManager CreateMessageLogManager(uint hEddObject) { throw new NotImplementedException(); }
    }
}
