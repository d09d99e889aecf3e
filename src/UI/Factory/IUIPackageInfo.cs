namespace Siemens.Automation.Pdm.UI.Factory
{
    /// <summary>
    /// Where a UI package is found.
    /// </summary>
    public interface IUIPackageInfo
    {
        string AssemblyName { get; }

        string AssemblyVersion { get; }

        string FullFactoryName { get; }
    }
}
