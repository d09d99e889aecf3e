namespace Siemens.Automation.Pdm.UI.ApplicationViews
{
    /// <summary>
    /// The application a view belongs to.
    /// </summary>
    public enum ApplicationViewType
    {
        PDM,
        PACTware,
        DIM
    }
}
