using System;
using System.Windows.Forms;

namespace Siemens.Automation.Pdm.UI.SubControls
{
    /// <summary>
    /// The progress dialog made by a UI package.
    /// </summary>
    public interface IProgressDialog
    {
        /// <summary>
        /// Raised when the user asks to abort the progress.
        /// </summary>
        event EventHandler AbortClicked;

        bool IsShown { get; }

        bool InvokeRequired { get; }

        IAsyncResult BeginInvoke(Delegate method);

        IAsyncResult BeginInvoke(Delegate method, params object[] args);

        DialogResult ShowDialog();

        DialogResult ShowDialog(IWin32Window owner);

        string Title { get; set; }

        string MessageText { get; set; }

        int MaxNumberOfSteps { get; set; }

        int CurrentStepNumber { get; set; }

        bool DisplayAbortButton { get; set; }
    }
}
