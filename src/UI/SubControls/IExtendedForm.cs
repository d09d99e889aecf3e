namespace Siemens.Automation.Pdm.UI.SubControls
{
    /// <summary>
    /// A form that tells whether it is active.
    /// </summary>
    public interface IExtendedForm
    {
        bool IsActive { get; }
    }
}
