namespace Siemens.Automation.Pdm.FrameApplication
{
    /// <summary>
    /// The frame application of a view type, made by a UI package.
    /// </summary>
    public interface IFrameApplication
    {
    }
}
