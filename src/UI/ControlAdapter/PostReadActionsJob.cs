/*
 * Describes a post-read actions job for one EDD object. It carries the EDD menu items to act on, a
 * cache-state callback, and either a window or a view working context. The constructors set
 * JobType.PostReadActions after JobBase has registered the job. The window pair leaves the context
 * null, the context pair leaves the window null, and the short overloads pass internalJob as
 * false.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.EddAccess;
using Siemens.Automation.Pdm.Common.EddAccess.Items;
using Siemens.Automation.Pdm.UI.ApplicationViews;

namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    internal class PostReadActionsJob : JobBase
    {
        private readonly IWin32Window m_Form;
        private readonly IViewWorkingContext m_ViewWorkingContext;

        public PostReadActionsJob(
            uint hEddOmObject,
            OwnerInfo ownerInfo,
            IWin32Window form,
            List<IEddItemMenu> menuItems, DLG_ChangeItemCacheState dlg)
                : this(hEddOmObject, ownerInfo, form, menuItems, false, dlg)
        {
        }

        public PostReadActionsJob(
            uint hEddOmObject,
            OwnerInfo ownerInfo,
            IWin32Window form,
            List<IEddItemMenu> menuItems,
            bool internalJob,
            DLG_ChangeItemCacheState dlg)
            : base(hEddOmObject, internalJob, ownerInfo)
        {
            m_JobType = JobType.PostReadActions;
            // The list reference is kept as given, so later changes by the caller show through
            // here, and a null list is stored without a check.
            MenuItems = menuItems;
            m_Form = form;
            m_ViewWorkingContext = null;
            DlgItemCacheStateChanged = dlg;
        }

        public PostReadActionsJob(
            uint hEddOmObject,
            IViewWorkingContext viewWorkingContext,
            OwnerInfo ownerInfo,
            List<IEddItemMenu> menuItems,
            DLG_ChangeItemCacheState dlg)
                : this(hEddOmObject, viewWorkingContext, ownerInfo, menuItems, false, dlg)
        {
        }

        public PostReadActionsJob(
            uint hEddOmObject,
            IViewWorkingContext viewWorkingContext,
            OwnerInfo ownerInfo,
            List<IEddItemMenu> menuItems,
            bool internalJob,
            DLG_ChangeItemCacheState dlg)
            : base(hEddOmObject, internalJob, ownerInfo)
        {
            m_JobType = JobType.PostReadActions;
            MenuItems = menuItems;
            m_Form = null;
            m_ViewWorkingContext = viewWorkingContext;
            DlgItemCacheStateChanged = dlg;
        }

        /// <summary>
        /// Prefers the window from the constructor and otherwise asks the context for its
        /// application's main form. It returns null if any link in that chain is null.
        /// </summary>
        public IWin32Window MainForm
        {
            get
            {
                if (null != m_Form)
                    return m_Form;
                return m_ViewWorkingContext?.ApplicationContext?.MainForm;
            }
        }

        /// <summary>
        /// Null when MainForm is null or is an IWin32Window that is not a WinForms Control; unlike
        /// in the other jobs, this property is not virtual.
        /// </summary>
        public Control MainFormControl
        {
            get
            {
                if (!(MainForm is Control))
                    return null;
                return MainForm as Control;
            }
        }

        public List<IEddItemMenu> MenuItems { get; }
        public DLG_ChangeItemCacheState DlgItemCacheStateChanged { get; }
    }
}
