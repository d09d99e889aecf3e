using System;
using System.Collections.Generic;

namespace Siemens.Automation.Pdm.Common.EddAccess.VariableInfo
{
    /// <summary>
    /// The variables of a job, grouped by device object.
    /// </summary>
    public interface IVariableInfoContainer : IDisposable
    {
        /// <summary>
        /// Number of device objects.
        /// </summary>
        int Count { get; }

        IEnumerable<IVariableInfo> VariableInfos { get; }

        /// <summary>
        /// Copies of the variable infos, safe to enumerate while the container changes.
        /// </summary>
        IEnumerable<IVariableInfo> CloneVariableInfos();

        bool ContainsEddObject(uint hEddObject);

        IVariableInfo GetVariableInfo(uint hEddObject);
    }
}
