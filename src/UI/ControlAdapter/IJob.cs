using System;

namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    /// <summary>
    /// A job of the StartReadHandler.
    /// </summary>
    public interface IJob : IDisposable
    {
        uint EddOmObject { get; }

        ulong JobId { get; }

        JobType JobType { get; }

        OwnerInfo OwnerInfo { get; }

        bool Valid { get; }
    }
}
