/*
 * Declares the job queue's entry points: each Add method takes a device object handle and an
 * OwnerInfo and returns a bool, and the start and refresh methods hand back a job id through an
 * out parameter. That id is what AddStopRead, AddStopCyclicRead and RemoveRefreshActions take
 * later, since a stop job carries the id of the start job it ends. The OwnerInfo given with each
 * job lets PrepareFormClose and AllFormJobsClosed work on one owner's jobs, and the JobExecuting
 * and JobExecuted events hand listeners the job and its kind.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.EddAccess.Items;
using Siemens.Automation.Pdm.Common.EddAccess.VariableInfo;
using Siemens.Automation.Pdm.UI.Basics.ControlAdapter;

namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    /// <summary>
    /// The queue through which the views read, write and run methods on devices.
    /// </summary>
    public interface IStartReadHandler
    {
        event StartReadHandlerEventHandler JobExecuted;

        event StartReadHandlerEventHandler JobExecuting;

        bool AddStartRead(uint hEddOmObject, IVariableInfoContainer variableInfoContainer, OwnerInfo ownerInfo, DLG_CallbackRead dlg, out ulong jobID);

        bool AddStartRead(uint hEddOmObject, IVariableInfoContainer variableInfoContainer, List<IEddItemMenu> menuItems, OwnerInfo ownerInfo,
            DLG_CallbackRead dlg, out ulong jobID);

        /// <summary>
        /// Only this overload takes a cycle time together with menu items and a one-shot read
        /// callback.
        /// </summary>
        bool AddStartRead(uint hEddOmObject, IVariableInfoContainer variableInfoContainer, List<IEddItemMenu> menuItems, OwnerInfo ownerInfo,
            int cycleTime, DLG_CallbackRead dlg, out ulong jobID);

        bool AddStartCyclicRead(uint hEddOmObject, IVariableInfoContainer variableInfoContainer, OwnerInfo ownerInfo, CyclicReadDelegate dlg,
            int cycleTime, out ulong jobID);

        bool AddStopRead(uint hEddOmObject, OwnerInfo ownerInfo, ulong jobId);

        bool AddStopCyclicRead(uint hEddOmObject, OwnerInfo ownerInfo, ulong jobId);

        /// <summary>
        /// Transfer, method and template jobs take both an owner window and a change-log delegate,
        /// and report their end through DLG_JobCompleted instead of a read callback.
        /// </summary>
        bool AddTransfer(uint hEddOmObject, IVariableInfoContainer variableInfoContainer, OwnerInfo ownerInfo, IWin32Window form,
            DLG_MakeChangeLogEntry dlgChangeLogEntry, DLG_JobCompleted dlgJobCompleted);

        bool AddDoMethod(uint hEddOmObject, IVariableInfoContainer variableInfoContainer, OwnerInfo ownerInfo, IWin32Window form,
            IEddItem methodItem, DLG_MakeChangeLogEntry dlgChangeLogEntry, DLG_JobCompleted dlgJobCompleted);

        bool AddDoTemplate(uint hEddOmObject, OwnerInfo ownerInfo, IWin32Window form, IEddItem templateEddItem,
            DLG_MakeChangeLogEntry dlgChangeLogEntry, DLG_JobCompleted dlgJobCompleted);

        bool AddDoDiagnostic(uint hEddOmObject, OwnerInfo ownerInfo, IWin32Window form, DLG_ChangeItemCacheState dlg);

        bool AddPostReadActions(uint hEddOmObject, OwnerInfo ownerInfo, IWin32Window form, List<IEddItemMenu> menuList, DLG_ChangeItemCacheState dlg);

        bool AddRefreshActions(uint hEddOmObject, OwnerInfo ownerInfo, MethodInvoker dlgStartTimer, MethodInvoker dlgStopTimer,
            object archiveDataFactory, out ulong jobID);

        bool RemoveRefreshActions(ulong jobID);

        void SuspendAllRefreshActions();

        void ResumeAllRefreshActions();

        void PrepareFormClose(OwnerInfo ownerInfo);

        bool PrepareDeleteObject(uint hEddObject);

        bool AllFormJobsClosed(OwnerInfo ownerInfo);

        void SetRecursionCount();

        void ReleaseRecursionCount();
    }
}
