namespace Siemens.Automation.Pdm.UI.SubControls
{
    /// <summary>
    /// A form or control whose content can be disabled during device operations.
    /// </summary>
    public interface IContentEnable
    {
        void EnableContent();

        void DisableContent();
    }
}
