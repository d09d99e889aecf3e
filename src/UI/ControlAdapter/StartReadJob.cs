using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.EddAccess.Items;
using Siemens.Automation.Pdm.Common.EddAccess.VariableInfo;

namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    /// <summary>
    /// Job that reads the variables of a container from the device.
    /// </summary>
    internal class StartReadJob : JobBase
    {
        /// <summary>
        /// Held while IsStopping is read or changed, so a stop waits for a running notification.
        /// </summary>
        protected readonly object m_IsStoppingLock = new object();
        private bool m_IsStopping;

        /// <summary>
        /// Engine order of one device object.
        /// </summary>
        public class OrderIdInfo
        {
            public uint EddOmObject { get; set; }

            public int OrderId { get; set; }
        }

        public StartReadJob(uint hEddOmObject, OwnerInfo ownerInfo, IVariableInfoContainer variableInfoContainer,
            List<IEddItemMenu> menuItems, DLG_CallbackRead dlg)
            : this(hEddOmObject, ownerInfo, variableInfoContainer, menuItems, false, dlg)
        {
        }

        public StartReadJob(uint hEddOmObject, OwnerInfo ownerInfo, IVariableInfoContainer variableInfoContainer,
            bool internalJob, DLG_CallbackRead dlg)
            : this(hEddOmObject, ownerInfo, variableInfoContainer, null, internalJob, dlg)
        {
        }

        public StartReadJob(uint hEddOmObject, OwnerInfo ownerInfo, IVariableInfoContainer variableInfoContainer,
            List<IEddItemMenu> menuItems, bool internalJob, DLG_CallbackRead dlg)
            : base(hEddOmObject, internalJob, ownerInfo)
        {
            m_JobType = JobType.StartRead;
            VariableInfoContainer = variableInfoContainer;
            // A read without menu items has an empty list, so the pre-read loop needs no check.
            MenuItems = menuItems ?? new List<IEddItemMenu>();
            CallBackFunction = dlg;
            OrderIdsCommunication = new List<OrderIdInfo>();
        }

        public bool IsStopping
        {
            get
            {
                lock (m_IsStoppingLock)
                {
                    return m_IsStopping;
                }
            }
            set
            {
                lock (m_IsStoppingLock)
                {
                    m_IsStopping = value;
                }
            }
        }

        public bool Suspended { get; set; }

        public bool StopJobExists { get; set; }

        public bool PreReadActionsExecuted { get; set; }

        /// <summary>
        /// Number of identifiers over all variable infos.
        /// </summary>
        public int IdentifierCount
        {
            get { return VariableInfoContainer?.VariableInfos?.Sum(vi => vi.Identifiers.Count) ?? 0; }
        }

        public IVariableInfoContainer VariableInfoContainer { get; }

        public List<IEddItemMenu> MenuItems { get; }

        public DLG_CallbackRead CallBackFunction { get; }

        public List<OrderIdInfo> OrderIdsCommunication { get; }
    }
}
