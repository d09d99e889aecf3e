using System;
using System.Windows.Forms;
using Siemens.Automation.Pdm.Common.EddAccess.Items;
using Siemens.Automation.Pdm.UI.ControlAdapter;

namespace Siemens.Automation.Pdm.UI.Basics.ControlAdapter
{
    /// <summary>
    /// A job that performs updatable process value writing of template.
    /// </summary>
    class DoTemplateJob : JobBase
    {
        /// <summary>
        /// The job keeps a reference to the form but does not own it; no disposal happens here.
        /// </summary>
        protected readonly IWin32Window m_Form;
        private readonly IEddItemTemplate m_TemplateEddItem;

        /// <summary>
        /// Constructs an instance of this class.
        /// </summary>
        public DoTemplateJob(UInt32 hEddObject, OwnerInfo ownerInfo, 
            IWin32Window form, 
            IEddItem eddItem,
            DLG_MakeChangeLogEntry dlgChangeLogEntry, 
            DLG_JobCompleted dlgJobCompleted )
            : base( hEddObject, false, ownerInfo )
        {
            m_JobType = JobType.DO_TEMPLATE;
            m_Form    = form;

            // Only template items are accepted. Any other item, or null, fails construction with
            // an InvalidOperationException.
            IEddItemTemplate eddItemTemplate = eddItem as IEddItemTemplate;
            if ( eddItemTemplate == null )
            {
                throw new InvalidOperationException( "The given EddItem was not of type EddItemTemplate" );
            }
            m_TemplateEddItem = eddItemTemplate;

            CallBackMakeChangeLogEntry = dlgChangeLogEntry;
            DelegateJobCompleted       = dlgJobCompleted;
        }

        /// <summary>
        /// Form callback delegate that is called after a job was successfully completed 
        /// </summary>
        public DLG_JobCompleted DelegateJobCompleted { get; }

        /// <summary>
        /// Form / Control delegate that is called before writing a template to the device
        /// </summary>
        public DLG_MakeChangeLogEntry CallBackMakeChangeLogEntry { get; }

        /// <summary>
        /// Gets the corresponding eddItem of type EddItemTemplate.
        /// </summary>
        public IEddItem TemplateEddItem
        {
            get { return m_TemplateEddItem; }
        }

        /// <summary>
        /// The associated Form instance.
        /// </summary>
        public IWin32Window MainForm
        {
            get { return m_Form; }
        }

        /// <summary>
        /// The associated control instance.
        /// </summary>
        public virtual Control MainFormControl
        {
            // Null when the window is not a WinForms Control.
            get { return MainForm as Control; }
        }
    }
}
