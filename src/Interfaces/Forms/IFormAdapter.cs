using System.Windows.Forms;

namespace Siemens.Automation.Pdm.Interfaces.Forms
{
    /// <summary>
    /// A parameter form made by a UI package.
    /// </summary>
    public interface IFormAdapter
    {
        event FormClosedEventHandler FormClosed;
    }
}
