namespace Siemens.Automation.Pdm.Interfaces.Forms
{
    /// <summary>
    /// Alignment of a button on a form.
    /// </summary>
    public enum Alignment
    {
        Center
    }
}
