using System.Windows.Forms;
using Siemens.Automation.Pdm.UI.UserActionManager;

namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    /// <summary>
    /// Called to record an action with its results and the user's comment in the change log.
    /// </summary>
    public delegate void DLG_MakeChangeLogEntry(ChangeLogActions action, uint hEddObject, object[] results, object additionalInfo,
        string comment, IWin32Window owner);
}
