namespace Siemens.Automation.Pdm.Common.EddAccess.Items
{
    /// <summary>
    /// Class of an EDD item.
    /// </summary>
    public enum EddItemClass
    {
        Variable = 1
    }
}
