namespace Siemens.Automation.Pdm.Common.EddAccess.Items
{
    /// <summary>
    /// An item that runs a template, handed in by the caller.
    /// </summary>
    public interface IEddItemTemplate : IEddItem
    {
    }
}
