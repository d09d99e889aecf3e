/*
 * Extends StartReadJob with a cycle time and the job type StartReadWithCycleTime, which replaces
 * the type set by the base constructor.
 */
using System.Collections.Generic;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.EddAccess.Items;
using Siemens.Automation.Pdm.Common.EddAccess.VariableInfo;

namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    internal class StartReadWithCycleTimeJob : StartReadJob
    {
        public StartReadWithCycleTimeJob(
            uint hEddOmObject,
            OwnerInfo ownerInfo,
            IVariableInfoContainer variableInfoContainer,
            List<IEddItemMenu> menuItems,
            int cycleTime,
            bool internalJob,
            DLG_CallbackRead dlg)
            : base(hEddOmObject, ownerInfo, variableInfoContainer, menuItems, internalJob, dlg)
        {
            m_JobType = JobType.StartReadWithCycleTime;
            // Stored as given, with no range check.
            CycleTime = cycleTime;
        }

        public int CycleTime { get; }

        /// <summary>
        /// Returns 0 for every handle and order id without reading either argument.
        /// </summary>
        public static int CyclicCallBackFunction(uint hEddObject, int orderId)
        {
            return 0; //OK
        }
    }
}
