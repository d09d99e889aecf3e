using System.Windows.Forms;

namespace Siemens.Automation.Pdm.UI.ApplicationFrame
{
    /// <summary>
    /// The context of the application a view runs in.
    /// </summary>
    public interface IApplicationContext
    {
        Form MainForm { get; }
    }
}
