using System.Collections.Generic;

namespace Siemens.Automation.Pdm.Common.EddAccess.VariableInfo
{
    /// <summary>
    /// The identifiers of variables of one device object.
    /// </summary>
    public class VariableInfo : IVariableInfo
    {
        /// <summary>
        /// Creates the info of a device object with the given identifiers.
        /// </summary>
        public VariableInfo(uint hEddObject, IEnumerable<string> identifiers)
        {
            EddObject = hEddObject;
            Identifiers = new List<string>(identifiers);
        }

        public uint EddObject { get; }

        public List<string> Identifiers { get; }

        public int Count
        {
            get { return Identifiers.Count; }
        }

        public bool EddObjectValid
        {
            get { return EddObject != 0; }
        }

        public bool HasVariables
        {
            get { return Identifiers.Count > 0; }
        }
    }
}
