using System;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;

namespace Siemens.Automation.Pdm.Common.EddAccess
{
    /// <summary>
    /// Questions about device objects of the engine.
    /// </summary>
    public static class EddManager
    {
        /// <summary>
        /// The protocol is the second segment of the object's catalog path (see ComponentPath).
        /// </summary>
        private const string c_FFProtocol = "FF";

        /// <summary>
        /// Tells whether the object's device uses the FF protocol.
        /// </summary>
        /// <param name="hEddObject">Handle of the device object.</param>
        /// <returns>True for an FF device.</returns>
        public static bool IsFFProtocol(uint hEddObject)
        {
            string catalogPath = string.Empty;
            CEddOMApiWrapper.EDD_GetCatalogPath(hEddObject, ref catalogPath);
            string[] segments = (catalogPath ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            return segments.Length > 1 && segments[1] == c_FFProtocol;
        }
    }
}
