namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    /// <summary>
    /// A layout manager adapter made by a UI package.
    /// </summary>
    public interface ILayoutManagerAdapter
    {
    }
}
