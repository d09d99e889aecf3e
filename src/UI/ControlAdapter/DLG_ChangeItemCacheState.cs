namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    /// <summary>
    /// Called with true before and false after a device operation that changes the item cache.
    /// </summary>
    public delegate void DLG_ChangeItemCacheState(bool start, uint hEddObject);
}
