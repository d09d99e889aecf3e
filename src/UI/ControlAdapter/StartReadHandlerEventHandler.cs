namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    /// <summary>
    /// Handler of the StartReadHandler's job events.
    /// </summary>
    public delegate void StartReadHandlerEventHandler(object sender, StartReadHandlerEventArgs e);
}
