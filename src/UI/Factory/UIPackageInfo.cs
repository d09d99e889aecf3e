using System;

namespace Siemens.Automation.Pdm.UI.Factory
{
    /// <summary>
    /// Implements interface IUIPackageInfo; PDM
    /// </summary>
    public class UIPackageInfo : IUIPackageInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="assemblyName">Assemblyname of UI Plugin (UI Factory)</param>
        /// <param name="fullFactoryName">Fullname of UI Factory</param>
        /// <param name="assemblyVersion">Version of UI Plugin</param>
        public UIPackageInfo(string assemblyName, string fullFactoryName, string assemblyVersion)
        {
            // The strings are stored as given, without checks; null or empty values are accepted,
            // and the read-only properties cannot change after construction.
            AssemblyName = assemblyName;
            AssemblyVersion = assemblyVersion;
            // The assembly version is kept as a string, so any comparison between versions is a
            // comparison of text, not of numbers.
            FullFactoryName = fullFactoryName;
        }
        /// <summary>
        /// Assemblyname of UI Plugin (UI Factory)
        /// </summary>
        public string AssemblyName { get; }
        /// <summary>
        /// Version of UI Plugin
        /// </summary>
        public string AssemblyVersion { get; }
        /// <summary>
        /// Fullname of UI Factory
        /// </summary>
        public string FullFactoryName { get; }
    }
}
