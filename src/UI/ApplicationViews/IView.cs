namespace Siemens.Automation.Pdm.UI.ApplicationViews
{
    /// <summary>
    /// A view made by a UI package.
    /// </summary>
    public interface IView
    {
    }
}
