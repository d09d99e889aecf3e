namespace Siemens.Automation.Pdm.UI.Factory
{
    /// <summary>
    /// Kind of a form or dialog made by the factory.
    /// </summary>
    public enum FormKind
    {
        MainWindow,
        ChildWindow,
        Progress,
        MessageBox,
        InputBox,
        FileOpenDialog,
        FileSaveDialog,
        MessageLog
    }
}
