namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    /// <summary>
    /// A tab control adapter made by a UI package.
    /// </summary>
    public interface ITabControlAdapter
    {
    }
}
