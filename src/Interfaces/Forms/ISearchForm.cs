namespace Siemens.Automation.Pdm.Interfaces.Forms
{
    /// <summary>
    /// A search form made by a UI package.
    /// </summary>
    public interface ISearchForm
    {
    }
}
