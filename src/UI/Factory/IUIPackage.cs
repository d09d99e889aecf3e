/*
 * Declares what a UI package makes: adapters for EDD items within a view working context, forms,
 * the frame application and views, and message, input, search, progress and file dialogs, system
 * info and message log managers. MessageBoxService reaches it by casting the UI factory instance
 * to this interface and passes an empty caption and detailed text to ShowMessageBox. The dialog
 * members return a DialogResult and hand the user's entry or choice back through out parameters.
 */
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
using Siemens.Automation.Pdm.UI.SubControls;
using Siemens.Automation.Pdm.UI.UserActionManager;

namespace Siemens.Automation.Pdm.UI.Factory
{
    /// <summary>
    /// A UI package: a plug-in that makes the forms, dialogs and adapters. A member that a package
    /// does not offer throws NotImplementedException.
    /// </summary>
    public interface IUIPackage
    {
        IControlAdapter CreateControlAdapter(IEddItem eddItem, IViewWorkingContext workingContext);

        /// <summary>
        /// The two CreateForm overloads differ only in the parent: a Form here, and any
        /// IWin32Window in the next.
        /// </summary>
        IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, bool canCancel, FormType formType,
            IViewWorkingContext workingContext, Form parentForm);

        IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, bool canCancel, FormType formType,
            IViewWorkingContext workingContext, IWin32Window hParentWindow);

        IFrameApplication CreateFrameApplication(object rootObject, ApplicationViewType applicationViewType, params object[] args);

        IView CreateView(object rootObject, ApplicationViewType type, IApplicationContext applicationContext, params object[] args);

        ILayoutManagerAdapter CreateLayoutManagerAdapter(IEddItem eddItem, IViewWorkingContext workingContext);

        IControlAdapter CreateTableViewAdapter(IViewWorkingContext workingContext);

        /// <summary>
        /// Unlike the other adapter makers, this one takes an object handle rather than an EDD
        /// item.
        /// </summary>
        ITabControlAdapter CreateTabControlAdapter(uint hObjectHandle, IViewWorkingContext workingContext);

        /// <summary>
        /// Shows a message box; DialogResult.None means not handled.
        /// </summary>
        DialogResult ShowMessageBox(IWin32Window owner, string caption, string text, string detailedText,
            MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton, MessageBoxIcon icon);

        /// <summary>
        /// Asks for the change-log comment of an action; an empty text means not handled.
        /// </summary>
        string ShowInputBox(IWin32Window owner, string caption, ChangeLogActions changeLogAction);

        DialogResult ShowInputBox(IWin32Window owner, string caption, string text, string defaultValue, out string returnValue);

        ISearchForm ShowSearchForm(IWin32Window owner);

        Form CreateApplicationForm();

        IProgressDialog CreateProgressDialog();

        DialogResult ShowFileOpenDialog(IWin32Window owner, string title, string initialPath, string filter,
            string defaultExtension, out string selectedPath);

        /// <summary>
        /// Both the full file name and a Stream come back through out parameters, next to the
        /// returnFileStream and addExtension flags.
        /// </summary>
        DialogResult ShowSaveDialog(IWin32Window owner, string title, string initialDirectory, string fileName,
            string filter, string defaultExtension, bool addExtension, bool returnFileStream, out string fullFileName,
            out Stream fileStream);

        ISystemInfo GetSystemInfo();

        /// <summary>
        /// The three overloads take nothing, a flag, or an EDD object handle.
        /// </summary>
        IMessageLogManager CreateMessageLogManager();

        IMessageLogManager CreateMessageLogManager(bool bWithRegister);

        IMessageLogManager CreateMessageLogManager(uint hEddObject);
    }
}
