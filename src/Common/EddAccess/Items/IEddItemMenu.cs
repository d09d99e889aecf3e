namespace Siemens.Automation.Pdm.Common.EddAccess.Items
{
    /// <summary>
    /// A menu item with pre-read and post-read actions, handed in by the caller.
    /// </summary>
    public interface IEddItemMenu
    {
        bool HasPreReadActions { get; }

        bool HasPostReadActions { get; }

        void BeginRead();

        void EndRead();
    }
}
