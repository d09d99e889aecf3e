/*
 * Describes a job that transfers values for one EDD object. It carries the variable info
 * container, the control that was active, a change-log callback, a completion callback, and a
 * window or view working context. It also holds a Result status that can be read and written from
 * outside. Dispose disposes the container before JobBase removes the job from StartReadHandler, so
 * the job owns the container it is given. MainForm resolves the window from m_Form first and from
 * the context second, and derived jobs may set m_Form themselves.
 */
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.EddAccess.VariableInfo;
using Siemens.Automation.Pdm.UI.ApplicationViews;
using System;
using System.Windows.Forms;

namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    internal class TransferJob : JobBase
    {
        private readonly IViewWorkingContext m_ViewWorkingContext;
        private readonly Control m_ActiveControl;
        /// <summary>
        /// Protected and not readonly, so a derived job such as DoMethodJob can set the window
        /// after calling a constructor that has none.
        /// </summary>
        protected IWin32Window m_Form;
        private readonly IVariableInfoContainer m_VariableInfoContainer;

        public TransferJob(
            uint hEddOmObject,
            IVariableInfoContainer variableInfoContainer,
            IViewWorkingContext viewWorkingContext, 
            OwnerInfo ownerInfo,
            Control activeControl,
            DLG_MakeChangeLogEntry dlgChangeLogEntry,
            DLG_JobCompleted dlgJobCompleted)
            : this(hEddOmObject, variableInfoContainer, viewWorkingContext, ownerInfo, activeControl, false, dlgChangeLogEntry, dlgJobCompleted)
        {
        }

        /// <summary>
        /// Context form: m_Form keeps its default of null, so MainForm comes from the context.
        /// </summary>
        public TransferJob(
            uint hEddOmObject,
            IVariableInfoContainer variableInfoContainer,
            IViewWorkingContext viewWorkingContext, 
            OwnerInfo ownerInfo,
            Control activeControl,
            bool internalJob,
            DLG_MakeChangeLogEntry dlgChangeLogEntry,
            DLG_JobCompleted dlgJobCompleted)
            : base(hEddOmObject, internalJob, ownerInfo)
        {
            m_JobType = JobType.Transfer;
            Result = default(mEDD_STATUS);
            m_ViewWorkingContext = viewWorkingContext;
            DelegateJobCompleted = dlgJobCompleted;
            m_ActiveControl = activeControl;
            m_VariableInfoContainer = variableInfoContainer;
            CallBackMakeChangeLogEntry = dlgChangeLogEntry;
        }

        public TransferJob(
            uint hEddOmObject,
            IVariableInfoContainer variableInfoContainer,
            OwnerInfo ownerInfo,
            IWin32Window form,
            Control activeControl,
            DLG_MakeChangeLogEntry dlgChangeLogEntry,
            DLG_JobCompleted dlgJobCompleted)
            : this(hEddOmObject, variableInfoContainer, ownerInfo, form, activeControl, false, dlgChangeLogEntry, dlgJobCompleted)
        {
        }

        /// <summary>
        /// Window form: the context is null, so MainForm is the given window or null.
        /// </summary>
        public TransferJob(
            uint hEddOmObject,
            IVariableInfoContainer variableInfoContainer,
            OwnerInfo ownerInfo,
            IWin32Window form,
            Control activeControl,
            bool internalJob,
            DLG_MakeChangeLogEntry dlgChangeLogEntry,
            DLG_JobCompleted dlgJobCompleted)
            : base(hEddOmObject, internalJob, ownerInfo)
        {
            m_JobType = JobType.Transfer;
            m_ViewWorkingContext = null;
            DelegateJobCompleted = dlgJobCompleted;
            m_ActiveControl = activeControl;
            m_VariableInfoContainer = variableInfoContainer;
            m_Form = form;
            CallBackMakeChangeLogEntry = dlgChangeLogEntry;
        }

        /// <summary>
        /// The container is disposed first and the job is unregistered second; the null check lets
        /// a job built without a container still be disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_VariableInfoContainer != null)
            {
                m_VariableInfoContainer.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Public setter, so the outcome of the transfer is stored here from outside this class.
        /// </summary>
        public mEDD_STATUS Result { get; set; }
        public IViewWorkingContext ViewWorkingContext
        {
            get { return m_ViewWorkingContext; }
        }

        /// <summary>
        /// Virtual so derived jobs can resolve the window differently. This version returns m_Form
        /// when set, otherwise the context's application main form, or null.
        /// </summary>
        public virtual IWin32Window MainForm
        {
            get
            {
                if (null != m_Form)
                {
                    return m_Form;
                }
                return m_ViewWorkingContext?.ApplicationContext?.MainForm;
            }
        }

        public virtual Control MainFormControl
        {
            get
            {
                if (!(MainForm is Control))
                    return null;
                return (Control)MainForm;
            }
        }
        /// <summary>
        /// Exposed as Object even though the field holds a Control.
        /// </summary>
        public Object ActiveControl
        {
            get { return m_ActiveControl; }
        }

        public DLG_MakeChangeLogEntry CallBackMakeChangeLogEntry { get; }

        public IVariableInfoContainer VariableInfoContainer
        {
            get { return m_VariableInfoContainer; }
        }

        public DLG_JobCompleted DelegateJobCompleted { get; }
    }
}
