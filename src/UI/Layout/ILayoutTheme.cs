using System.Drawing;

namespace Siemens.Automation.Pdm.UI.Layout
{
    /// <summary>
    /// The theme of the layout controls.
    /// </summary>
    public interface ILayoutTheme
    {
        Font DefaultFont { get; }
    }
}
