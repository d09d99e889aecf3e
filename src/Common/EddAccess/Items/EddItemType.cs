namespace Siemens.Automation.Pdm.Common.EddAccess.Items
{
    /// <summary>
    /// Type of an EDD item; 0 is an item that is not a project.
    /// </summary>
    public enum EddItemType
    {
        EDD_ITEM_TYPE_PROJECT = 1
    }
}
