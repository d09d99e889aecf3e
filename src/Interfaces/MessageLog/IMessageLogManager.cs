using System;

namespace Siemens.Automation.Pdm.Interfaces.MessageLog
{
    /// <summary>
    /// The message log made by a UI package.
    /// </summary>
    public interface IMessageLogManager
    {
        event EventHandler MessageLogShown;

        event EventHandler MessageLogClosed;
    }
}
