namespace Siemens.Automation.Pdm.Common.EddAccess.Items
{
    /// <summary>
    /// Handler of the change events of an EDD item.
    /// </summary>
    /// <param name="sender">The item that changed.</param>
    public delegate void EddItemChangedHandler(object sender);
}
