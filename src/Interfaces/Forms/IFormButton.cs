namespace Siemens.Automation.Pdm.Interfaces.Forms
{
    /// <summary>
    /// A button added to a parameter form.
    /// </summary>
    public interface IFormButton
    {
    }
}
