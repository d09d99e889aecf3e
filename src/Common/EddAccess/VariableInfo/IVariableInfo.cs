using System.Collections.Generic;

namespace Siemens.Automation.Pdm.Common.EddAccess.VariableInfo
{
    /// <summary>
    /// The identifiers of variables of one device object.
    /// </summary>
    public interface IVariableInfo
    {
        uint EddObject { get; }

        List<string> Identifiers { get; }

        /// <summary>
        /// Number of identifiers.
        /// </summary>
        int Count { get; }

        bool EddObjectValid { get; }

        bool HasVariables { get; }
    }
}
