using Siemens.Automation.Pdm.UI.ApplicationFrame;

namespace Siemens.Automation.Pdm.UI.ApplicationViews
{
    /// <summary>
    /// The working context of a view.
    /// </summary>
    public interface IViewWorkingContext
    {
        IApplicationContext ApplicationContext { get; }

        bool IsDisposed { get; }

        bool IndicateActivity { get; set; }
    }
}
