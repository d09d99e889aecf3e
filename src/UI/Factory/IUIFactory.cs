using System.Globalization;

namespace Siemens.Automation.Pdm.UI.Factory
{
    /// <summary>
    /// The UI factory as its hosts see it.
    /// </summary>
    public interface IUIFactory
    {
        /// <summary>
        /// The interface culture the factory applied last.
        /// </summary>
        CultureInfo CurrentCulture { get; }

        bool RegisterUIPackage(string assemblyName, string fullFactoryName, string assemblyVersion);
    }
}
