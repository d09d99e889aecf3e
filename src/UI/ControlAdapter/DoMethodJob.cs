/*
 * Describes a transfer job that runs one EDD method item. It reuses TransferJob for the variable
 * info container, active control, change-log and completion callbacks, and adds MethodItem. The
 * window overloads give TransferJob a null context and then store the window in the inherited
 * m_Form. The context overloads leave m_Form null, so MainForm resolves from whichever was given.
 * The short overloads pass internalJob as false.
 */
using Siemens.Automation.Pdm.Common.EddAccess.Items;
using Siemens.Automation.Pdm.Common.EddAccess.VariableInfo;
using Siemens.Automation.Pdm.UI.ApplicationViews;
using System.Windows.Forms;

namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    internal class DoMethodJob : TransferJob
    {
        public DoMethodJob(
            uint hEddOmObject,
            IVariableInfoContainer variableInfoContainer,
            OwnerInfo ownerInfo,
            IWin32Window form,
            Control activeControl,
            IEddItem methodItem,
            DLG_MakeChangeLogEntry dlgChangeLogEntry,
            DLG_JobCompleted dlgJobCompleted)
            : this(hEddOmObject, variableInfoContainer, ownerInfo, form, activeControl, methodItem, false, dlgChangeLogEntry, dlgJobCompleted)
        {
        }

        public DoMethodJob(
            uint hEddOmObject,
            IVariableInfoContainer variableInfoContainer,
            OwnerInfo ownerInfo,
            IWin32Window form,
            Control activeControl,
            IEddItem methodItem,
            bool internalJob,
            DLG_MakeChangeLogEntry dlgChangeLogEntry,
            DLG_JobCompleted dlgJobCompleted)
                : base(hEddOmObject, variableInfoContainer, ownerInfo, null, activeControl, internalJob, dlgChangeLogEntry, dlgJobCompleted)
        {
            // TransferJob's constructor has just set JobType.Transfer, and this line overwrites it
            // with DoMethod.
            m_JobType = JobType.DoMethod;
            MethodItem = methodItem;
            // The base constructor used here has no window parameter, so the window goes straight
            // into TransferJob's protected field, where MainForm returns it first.
            m_Form = form;
        }

        public DoMethodJob(
            uint hEddOmObject,
            IVariableInfoContainer variableInfoContainer,
            IViewWorkingContext workingContext,
            OwnerInfo ownerInfo,
            Control activeControl,
            IEddItem methodItem,
            DLG_MakeChangeLogEntry dlgChangeLogEntry,
            DLG_JobCompleted dlgJobCompleted)
            : this(hEddOmObject, variableInfoContainer, workingContext, ownerInfo, activeControl, methodItem, false, dlgChangeLogEntry, dlgJobCompleted)
        {
        }

        public DoMethodJob(
            uint hEddOmObject,
            IVariableInfoContainer variableInfoContainer,
            IViewWorkingContext workingContext,
            OwnerInfo ownerInfo,
            Control activeControl,
            IEddItem methodItem,
            bool internalJob,
            DLG_MakeChangeLogEntry dlgChangeLogEntry,
            DLG_JobCompleted dlgJobCompleted)
                : base(hEddOmObject, variableInfoContainer, workingContext, ownerInfo, activeControl, internalJob, dlgChangeLogEntry, dlgJobCompleted)
        {
            m_JobType = JobType.DoMethod;
            MethodItem = methodItem;
            // Because m_Form stays null, MainForm falls back to the application main form of the
            // context.
            m_Form = null;
        }

        public IEddItem MethodItem { get; }
    }
}
