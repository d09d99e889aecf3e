namespace Siemens.Automation.Pdm.Interfaces.Forms
{
    /// <summary>
    /// Standard behaviour of a form.
    /// </summary>
    public enum FormType
    {
        Fixed
    }
}
