namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    /// <summary>
    /// Called when a job has been done.
    /// </summary>
    public delegate void DLG_JobCompleted(object sender, JobCompletedEventArgs e);
}
