/*
 * Groups variable identifiers by device object handle in one list guarded by a single lock, so
 * adding and reading can run on different threads. Each handle has one entry, and its identifiers
 * keep insertion order without duplicates. VariableInfos and CloneVariableInfos return copies,
 * while GetVariableInfo returns the live entry.
 */
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.Pdm.Common.EddAccess.VariableInfo
{
    /// <summary>
    /// The variables of a job, grouped by device object.
    /// </summary>
    public class VariableInfoContainer : IVariableInfoContainer
    {
        private readonly object m_Lock = new object();
        private readonly List<VariableInfo> m_VariableInfos = new List<VariableInfo>();

        /// <summary>
        /// Adds an identifier to the variables of a device object; a null or empty identifier adds
        /// the object alone.
        /// </summary>
        /// <param name="hEddObject">Handle of the device object.</param>
        /// <param name="identifier">Identifier of the variable.</param>
        public void AddIdentifier(uint hEddObject, string identifier)
        {
            lock (m_Lock)
            {
                VariableInfo variableInfo = m_VariableInfos.FirstOrDefault(vi => vi.EddObject == hEddObject);
                if (variableInfo == null)
                {
                    // The entry is created even for an empty identifier, so AddIdentifier(h, null)
                    // registers the object with no variables and HasVariables false.
                    variableInfo = new VariableInfo(hEddObject, new string[0]);
                    m_VariableInfos.Add(variableInfo);
                }
                // For example, adding "PV", "SV" and then "PV" again to handle 1 leaves a single
                // entry holding PV and SV.
                if (!string.IsNullOrEmpty(identifier) && !variableInfo.Identifiers.Contains(identifier))
                {
                    variableInfo.Identifiers.Add(identifier);
                }
            }
        }

        public int Count
        {
            get
            {
                lock (m_Lock)
                {
                    return m_VariableInfos.Count;
                }
            }
        }

        public IEnumerable<IVariableInfo> VariableInfos
        {
            get { return CloneVariableInfos(); }
        }

        public IEnumerable<IVariableInfo> CloneVariableInfos()
        {
            lock (m_Lock)
            {
                // ToList runs inside the lock, so the copy is complete before the lock is
                // released. Each new VariableInfo copies the identifier list, so later additions
                // do not appear in it.
                return m_VariableInfos.Select(vi => new VariableInfo(vi.EddObject, vi.Identifiers)).ToList<IVariableInfo>();
            }
        }

        public bool ContainsEddObject(uint hEddObject)
        {
            return GetVariableInfo(hEddObject) != null;
        }

        public IVariableInfo GetVariableInfo(uint hEddObject)
        {
            lock (m_Lock)
            {
                // The live entry is returned, so its Identifiers list can change through later
                // AddIdentifier calls made outside this lock.
                return m_VariableInfos.FirstOrDefault(vi => vi.EddObject == hEddObject);
            }
        }

        public void Dispose()
        {
            lock (m_Lock)
            {
                // After Dispose the container is empty (Count 0) but can still take new
                // identifiers.
                m_VariableInfos.Clear();
            }
        }
    }
}
