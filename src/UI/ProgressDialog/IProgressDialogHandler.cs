using System.Windows.Forms;

namespace Siemens.Automation.Pdm.UI.ProgressDialog
{
    /// <summary>
    /// Shows the process-wide progress dialog.
    /// </summary>
    public interface IProgressDialogHandler
    {
        /// <summary>
        /// Sets the form whose thread shows the dialog.
        /// </summary>
        void SetFormOwner(Form owner);

        int ShowProgress(string progressCaption, string progressMessage, int nStepsTotal, int nStepsPerformed, bool displayAbortButton);

        int ShowProgress(string progressCaption, string progressMessage, int nStepsTotal, int nStepsPerformed, uint hEddObject);

        void ShowProgress(uint hEddObject, bool performProgressDisplay);
    }
}
