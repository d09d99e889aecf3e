namespace Siemens.Automation.Pdm.UI.Factory
{
    /// <summary>
    /// Handler of the factory's form events.
    /// </summary>
    public delegate void FormEventHandler(object sender, FormEventArgs e);
}
