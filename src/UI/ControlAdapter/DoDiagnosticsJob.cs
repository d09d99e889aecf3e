/*
 * Describes a diagnosis job for one EDD object that carries a cache-state callback and either a
 * window or a view working context. Each full constructor sets JobType.DoDiagnosis after JobBase
 * has registered the job. The window form leaves the context null, the context form leaves the
 * window null, and the shorter overloads pass internalJob as false. MainForm and MainFormControl
 * resolve the window from whichever of the two was given.
 */
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.EddAccess;
using Siemens.Automation.Pdm.Common.EddAccess.Items;
using Siemens.Automation.Pdm.UI.ApplicationViews;
using System.Windows.Forms;

namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    internal class DoDiagnosticsJob : JobBase
    {
        private readonly IWin32Window m_Form;
        private readonly IViewWorkingContext m_ViewWorkingContext;

        public DoDiagnosticsJob(
            uint hEddOmObject,
            OwnerInfo ownerInfo,
            IWin32Window form,
            DLG_ChangeItemCacheState dlg)
            : this(hEddOmObject, ownerInfo, form, false, dlg)
        {
        }

        public DoDiagnosticsJob(
            uint hEddOmObject,
            OwnerInfo ownerInfo,
            IWin32Window form,
            bool internalJob, DLG_ChangeItemCacheState dlg)
            : base(hEddOmObject, internalJob, ownerInfo)
        {
            // Set only after the base constructor has run, which has already added the job to
            // StartReadHandler.
            m_JobType = JobType.DoDiagnosis;
            m_Form = form;
            m_ViewWorkingContext = null;
            DlgItemCacheStateChanged = dlg;
        }

        public DoDiagnosticsJob(
            uint hEddOmObject,
            IViewWorkingContext viewWorkingContext,
            OwnerInfo ownerInfo,
            DLG_ChangeItemCacheState dlg)
            : this(hEddOmObject, viewWorkingContext, ownerInfo, false, dlg)
        {
        }

        public DoDiagnosticsJob(
            uint hEddOmObject,
            IViewWorkingContext viewWorkingContext,
            OwnerInfo ownerInfo,
            bool internalJob, DLG_ChangeItemCacheState dlg)
            : base(hEddOmObject, internalJob, ownerInfo)
        {
            m_JobType = JobType.DoDiagnosis;
            m_Form = null;
            m_ViewWorkingContext = viewWorkingContext;
            DlgItemCacheStateChanged = dlg;
        }

        /// <summary>
        /// Returns the window given to the constructor when there is one, otherwise the application
        /// main form from the context. The result is null when the context, its application context
        /// or that form is missing.
        /// </summary>
        public IWin32Window MainForm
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

        /// <summary>
        /// Null when MainForm is null or is an IWin32Window that is not a WinForms Control.
        /// </summary>
        public virtual Control MainFormControl
        {
            get
            {
                if (!(MainForm is Control))
                    return null;
                return (Control)MainForm;
            }
        }


        public IViewWorkingContext ViewWorkingContext
        {
            get { return m_ViewWorkingContext; }
        }

        public DLG_ChangeItemCacheState DlgItemCacheStateChanged { get; }
    }
}
