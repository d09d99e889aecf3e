namespace Siemens.Automation.Pdm.Interfaces.Platform
{
    /// <summary>
    /// Information about the installed system, given by a UI package.
    /// </summary>
    public interface ISystemInfo
    {
        /// <summary>
        /// Tells whether the program runs in demo mode.
        /// </summary>
        bool IsDemoMode { get; }
    }
}
