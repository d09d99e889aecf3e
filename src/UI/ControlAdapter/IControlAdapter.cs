namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    /// <summary>
    /// A control adapter made by a UI package.
    /// </summary>
    public interface IControlAdapter
    {
    }
}
