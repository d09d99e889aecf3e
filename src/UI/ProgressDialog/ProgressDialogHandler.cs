/*
 * Keeps one process-wide progress dialog that callers on any thread share, and decides which
 * caller may drive it. ShowProgress calls are marshalled to the owner form's thread when another
 * thread makes them. They then go through the ShowProgressInternal overloads under m_DialogLock,
 * which decide whether the caller may use the dialog, store values through UpdateProgress, and
 * create, update or hide the dialog. Ownership is tracked in m_EddOmObject and
 * m_IsReadyToShowNewProgress. m_CounterRegistratedCallbacks counts registrations that take the
 * display away from this handler. An abort click sets m_ProgressState, and the next
 * value-reporting ShowProgress call returns it.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Siemens.Automation.Pdm.UI.Factory;
using Siemens.Automation.Pdm.UI.SubControls;
using Siemens.Automation.Pdm.UI.Basics;

namespace Siemens.Automation.Pdm.UI.ProgressDialog
{
	public sealed class ProgressDialogHandler : IProgressDialogHandler
	{
		private static readonly object s_SyncRoot = new Object();

		/// <summary>
		/// Volatile together with the double check in GetInstance, so only the first caller creates
		/// the handler under s_SyncRoot and later callers read it without locking.
		/// </summary>
		private static volatile IProgressDialogHandler s_Handler;
		public static IProgressDialogHandler GetInstance()
		{
			if (s_Handler == null)
			{
				lock (s_SyncRoot)
				{
					if (s_Handler == null)
					{
						s_Handler = new ProgressDialogHandler();
					}
				}
			}

			return s_Handler;
		}

		internal static ProgressDialogHandler GetInstanceInternal()
		{
			return GetInstance() as ProgressDialogHandler;
		}

		private readonly object m_DialogLock;

		/// <summary>
		/// Handle of the EDD object whose progress holds the dialog; 0 means no object owns it, and
		/// unowned progress may then update it.
		/// </summary>
		private UInt32 m_EddOmObject;

		public enum PROGRESS_STATE
		{
			Progress_Run = 0,
			Progress_Abort = 1
		};
		PROGRESS_STATE m_ProgressState;

		/// <summary>
		/// Number of registrations made through ShowProgress(handle, false) and not yet released;
		/// while it is above 0, this handler does not display progress.
		/// </summary>
		int m_CounterRegistratedCallbacks;
		bool m_Show;
		/// <summary>
		/// True while no progress holds the dialog; UpdateProgress clears it while steps remain and
		/// sets it again once the last step is reached.
		/// </summary>
		bool m_IsReadyToShowNewProgress = true;

		Form m_FormOwner;
		IProgressDialog m_FormProgress;
		private string m_DialogTitle;
		private string m_DialogMessageText;
		private int m_DialogMaxNumberOfSteps;
		private int m_DialogCurrentStepNumber;

		private ProgressDialogHandler()
        {
			m_DialogLock = new object();
		}

		/// <summary>
		/// With no owner set, calls run on the caller's thread and the dialog is shown on a thread
		/// of its own.
		/// </summary>
		public void SetFormOwner(Form owner)
		{
			m_FormOwner = owner;
		}

		private delegate int DelegateShowProgressWithAbortButton(string progressCaption, string progressMessage, int nStepsTotal, int nStepsPerformed, bool displayAbortButton);
		private delegate int DelegateShowProgressOfObject(string progressCaption, string progressMessage, int nStepsTotal, int nStepsPerformed, UInt32 hEddObject);
		private delegate void DelegateShowProgress(UInt32 hEddObject, bool performProgressDisplay);

		public int ShowProgress(string progressCaption, string progressMessage, int nStepsTotal, int nStepsPerformed, bool displayAbortButton)
		{
			// A pending abort is consumed here: the state is reset to run, the dialog hidden, and
			// the abort state tells the caller to stop.
			if (m_ProgressState == PROGRESS_STATE.Progress_Abort)
			{
				m_ProgressState = PROGRESS_STATE.Progress_Run;
				HideControlProgressDialog();
				return (int)PROGRESS_STATE.Progress_Abort;
			}
			// BeginInvoke queues the update on the owner's thread and returns at once, so the
			// state returned is the one from before this update.
			if (m_FormOwner != null && m_FormOwner.InvokeRequired == true)
			{
                var delegateShowProgress = new DelegateShowProgressWithAbortButton(this.ShowProgressInternal);
				m_FormOwner.BeginInvoke(delegateShowProgress, new object[] {progressCaption, progressMessage, nStepsTotal, nStepsPerformed, displayAbortButton });
				return (int)m_ProgressState;
			}
			else if (AppConfiguration.GetInstance().ApplicationType == ApplicationType.PDM)
			{
				ShowProgressInternal(progressCaption, progressMessage, nStepsTotal, nStepsPerformed, displayAbortButton);	
				return (int)m_ProgressState;
			}
			// Not marshalled and not the PDM application type: nothing is shown and the run state is returned.
			return (int)PROGRESS_STATE.Progress_Run;
		}

        /// <summary>
        /// Owned variant: it takes the same abort and marshalling steps, but the update only takes
        /// effect if hEddObject may hold the dialog.
        /// </summary>
        public int ShowProgress(string progressCaption, string progressMessage, int nStepsTotal, int nStepsPerformed, UInt32 hEddObject)
		{
			if (m_ProgressState == PROGRESS_STATE.Progress_Abort)
			{
				m_ProgressState = PROGRESS_STATE.Progress_Run;
				HideControlProgressDialog();
				return (int)PROGRESS_STATE.Progress_Abort;
			}

			if (m_FormOwner != null && m_FormOwner.InvokeRequired == true)
			{
				var delegateShowProgress = new DelegateShowProgressOfObject(this.ShowProgressInternal);
				m_FormOwner.BeginInvoke(delegateShowProgress, new object[] { progressCaption, progressMessage, nStepsTotal, nStepsPerformed, hEddObject });
				return (int)m_ProgressState;
			}
			else if (AppConfiguration.GetInstance().ApplicationType == ApplicationType.PDM)
			{
				ShowProgressInternal(progressCaption, progressMessage, nStepsTotal, nStepsPerformed, hEddObject);
				return (int)m_ProgressState;
			}
			return (int)PROGRESS_STATE.Progress_Run;
		}

		/// <summary>
		/// Registers or releases a caller that does its own progress display: false registers and
		/// true releases. Unlike the other overloads, it also runs when the application type is not
		/// PDM.
		/// </summary>
		public void ShowProgress(UInt32 hEddObject, bool performProgressDisplay)
		{
			if (m_FormOwner != null && m_FormOwner.InvokeRequired == true)
			{
				var delegateShowProgress = new DelegateShowProgress(this.ShowProgressInternal);
				m_FormOwner.BeginInvoke(delegateShowProgress, new object[] { hEddObject, performProgressDisplay });
			}
			else
			{
				ShowProgressInternal(hEddObject, performProgressDisplay);
			}
		}

		private bool IsResponsibleForDisplay
		{
			get { return ((m_CounterRegistratedCallbacks == 0)); }
		}
        
		private int ShowProgressInternal(string progressCaption, string progressMessage, int nTotalSteps, int nPerformedSteps, bool displayAbortButton)
		{
			lock (m_DialogLock)
			{
                // Progress with fewer than 3 total steps never opens the dialog and is reported as
                // running.
                if (nTotalSteps < 3)
                {
                    return (int)PROGRESS_STATE.Progress_Run;
                }
				// An idle dialog is taken for unowned progress, and any previous owner handle is
				// dropped. If the dialog is busy without an owner, the values are updated too; if
				// an EDD object owns it, the call changes nothing.
				if (m_IsReadyToShowNewProgress == true)
				{
					m_EddOmObject = 0;
					m_ProgressState = PROGRESS_STATE.Progress_Run;
					UpdateProgress(progressCaption, progressMessage, nTotalSteps, nPerformedSteps, displayAbortButton);
				}
				else if (m_EddOmObject == 0)
				{
					m_ProgressState = PROGRESS_STATE.Progress_Run;
					UpdateProgress(progressCaption, progressMessage, nTotalSteps, nPerformedSteps, displayAbortButton);
				}
				return (int)m_ProgressState;
			}
		}

        private int ShowProgressInternal(string progressCaption, string progressMessage, int nTotalSteps, int nPerformedSteps, UInt32 eddOmObject)
		{
			lock (m_DialogLock)
			{
                if (nTotalSteps < 3)
                {
                    return (int)PROGRESS_STATE.Progress_Run;
                }
				// While another display is registered, the values are dropped and m_Show is
				// cleared, which keeps CreateProgressDialogInternal from opening a dialog.
				if (IsResponsibleForDisplay == false)
				{
					m_Show = false;
					return (int)m_ProgressState;
				}
				// The owned variant refuses object 0 and reports abort.
				if (eddOmObject == 0)
					return (int)PROGRESS_STATE.Progress_Abort;

				// Another object holds the dialog, so this progress is ignored and reported as
				// running.
				if (m_IsReadyToShowNewProgress == false && m_EddOmObject != eddOmObject)
				{
					return (int)PROGRESS_STATE.Progress_Run;
				}

				// new EddOmObject
				if (m_EddOmObject != eddOmObject && m_IsReadyToShowNewProgress == true)
				{
					m_EddOmObject = eddOmObject;
					m_IsReadyToShowNewProgress = false;
					m_ProgressState = PROGRESS_STATE.Progress_Run;
				}

				// An aborted owner releases the dialog, so another object may claim it, and the
				// abort is returned.
				if ((m_EddOmObject == eddOmObject) && (m_ProgressState == PROGRESS_STATE.Progress_Abort))
				{
					m_EddOmObject = 0;
					m_IsReadyToShowNewProgress = true;
					return (int)m_ProgressState;
				}

				// The abort-button flag passed here is not read by UpdateProgress.
				if ((m_EddOmObject == eddOmObject) && (m_ProgressState == PROGRESS_STATE.Progress_Run))
					UpdateProgress(progressCaption, progressMessage, nTotalSteps, nPerformedSteps, true);

				return (int)m_ProgressState;
			}
		}

        /// <summary>
        /// Handle 0 changes the registration count for every caller. A non-zero handle claims the
        /// dialog when no object owns it or the state is abort, and it changes the count only when
        /// it matches the owner. Example: two calls with false raise the count to 2 and hide a
        /// shown dialog; two later calls with true bring it back to 0, and the count never goes
        /// below 0.
        /// </summary>
        private void ShowProgressInternal(UInt32 eddOmObject, bool performProgressDialog)
		{
			lock (m_DialogLock)
			{
				if (eddOmObject == 0)
				{
					m_ProgressState = PROGRESS_STATE.Progress_Run;
					if (performProgressDialog == true)
					{
						if (m_CounterRegistratedCallbacks > 0)
							m_CounterRegistratedCallbacks--;
					}
					else
					{
						m_CounterRegistratedCallbacks++;
					}

					if (IsResponsibleForDisplay == false &&
						m_FormProgress != null && m_FormProgress.IsShown)
					{
						HideControlProgressDialog();
					}
				}
				else
				{
					if (m_EddOmObject == 0)
					{
						m_EddOmObject = eddOmObject;
					}

					if (m_EddOmObject != eddOmObject && m_ProgressState == PROGRESS_STATE.Progress_Abort)
					{
						// Abgebrochenen Prozess nun wieder starten
						m_EddOmObject = eddOmObject;
					}

					if ((m_EddOmObject == eddOmObject))
					{
						m_ProgressState = PROGRESS_STATE.Progress_Run;
						if (performProgressDialog == true)
						{
							if (m_CounterRegistratedCallbacks > 0)
								m_CounterRegistratedCallbacks--;
						}
						else
						{
							m_CounterRegistratedCallbacks++;
						}

						if (IsResponsibleForDisplay == false)
						{
							HideControlProgressDialog();
						}
					}
				}
			}
		}

		/// <summary>
		/// Stores the values, then either shows them or finishes. With 10 total steps, 3 performed
		/// opens or updates the dialog; 10 performed releases the owner, clears m_Show and hides a
		/// shown dialog.
		/// </summary>
		private void UpdateProgress(string progressCaption, string progressMessage, int nTotalSteps, int nPerformedSteps, bool displayAbortButton)
		{
			m_DialogTitle = !string.IsNullOrEmpty(progressCaption) ? progressCaption : string.Empty;
			m_DialogMessageText = progressMessage;
			m_DialogMaxNumberOfSteps = nTotalSteps;
			m_DialogCurrentStepNumber = nPerformedSteps;

			if (m_DialogCurrentStepNumber < m_DialogMaxNumberOfSteps)
			{
				m_Show = true;
				m_IsReadyToShowNewProgress = false;

				CreateProgressDialog();

				// Updated only when a dialog exists; when CreateProgressDialogInternal opens a new
				// dialog, it has already pushed the stored values.
				if (m_FormProgress != null)
				{
					UpdateControlProgressDialog();
					return;
				}
			}
			else
			{
				m_EddOmObject = 0;
				m_Show = false;
				m_IsReadyToShowNewProgress = true;

				if (m_FormProgress != null && m_FormProgress.IsShown)
				{
					HideControlProgressDialog();
				}
			}
		}

		private delegate void DelegateCreateProgressDialog(bool withParent);
		private void CreateProgressDialog()
        {
			if (m_FormOwner != null && m_FormOwner.InvokeRequired == true)
			{
				var delegateCreateProgressDialog = new DelegateCreateProgressDialog(this.CreateProgressDialogInternal);
				m_FormProgress.BeginInvoke(delegateCreateProgressDialog, new object[] { true });
			}
			else
			{
				CreateProgressDialogInternal(m_FormOwner!=null);
			}
		}

		/// <summary>
		/// ShowDialog is modal and blocks its thread until the dialog closes. With an owner that is
		/// the owner's thread; without one the dialog gets a thread of its own, so the thread that
		/// reports the progress goes on and can finish it.
		/// </summary>
		private void CreateProgressDialogInternal(bool withOwner)
		{
            lock (m_DialogLock)
            {
                 // Creates a dialog only once while m_Show is set; later calls made while a dialog
                 // exists do nothing.
                 if (m_Show == true && m_FormProgress == null)
                {
                    m_FormProgress =((IUIPackage) UIFactory.GetInstance()).CreateProgressDialog();
					m_FormProgress.AbortClicked += EventHandler_FormProgress_AbortClicked;
					UpdateControlProgressDialog();
					if (withOwner == true)
						m_FormProgress.ShowDialog(m_FormOwner);
					else
					{
						// Copied to a local so the new thread shows this instance even if a hide
						// clears the field in the meantime.
						IProgressDialog formProgress = m_FormProgress;
						var dialogThread = new Thread(() => formProgress.ShowDialog());
						// WinForms dialogs need a single-threaded apartment, and as a background
						// thread it does not keep the process alive.
						dialogThread.SetApartmentState(ApartmentState.STA);
						dialogThread.IsBackground = true;
						dialogThread.Start();
						// Later updates and the hiding go to the dialog's thread once it is shown.
						while (!formProgress.IsShown && dialogThread.IsAlive)
						{
							Thread.Sleep(10);
						}
					}
				}
            }
		}
		private delegate void HideControlProgressDialogCallback();
		/// <summary>
		/// Runs the hide on the owner's thread when there is one, otherwise on the dialog's own
		/// thread if that differs from the caller's, otherwise directly.
		/// </summary>
		private void HideControlProgressDialog()
		{
			if (m_FormOwner != null && m_FormOwner.InvokeRequired == true)
			{
				var hideProgressDialogCallback = new HideControlProgressDialogCallback(this.HideControlProgressDialog_Internal);
				m_FormOwner.BeginInvoke(hideProgressDialogCallback);
			}
			else if (m_FormProgress != null && m_FormProgress.InvokeRequired == true)
			{
				// A dialog shown on its own thread is closed there.
				m_FormProgress.BeginInvoke(new HideControlProgressDialogCallback(this.HideControlProgressDialog_Internal));
			}
			else
			{
				HideControlProgressDialog_Internal();
			}
		}

		private void HideControlProgressDialog_Internal()
		{
			// Checked before the lock is taken; a second queued hide finds the field null and does
			// nothing.
			if (m_FormProgress != null)
			{
				lock (m_DialogLock)
				{
					m_FormProgress.AbortClicked -= EventHandler_FormProgress_AbortClicked;
                    if (m_FormProgress is IDisposable disposable)
                        disposable.Dispose();
					m_FormProgress = null;
					// Hiding also clears a pending abort and frees the dialog for any new
					// progress.
					m_ProgressState = PROGRESS_STATE.Progress_Run;
                    m_IsReadyToShowNewProgress = true;
				}
			}
		}

		private delegate void UpdateControlProgressDialogCallback();

		private void UpdateControlProgressDialog()
		{
			if (m_FormProgress.InvokeRequired == true)
			{
				var updateProgressDialogCallback = new UpdateControlProgressDialogCallback(this.UpdateControlProgressDialog_Internal);
				m_FormProgress.BeginInvoke(updateProgressDialogCallback);
			}
			else
			{
				UpdateControlProgressDialog_Internal();
			}
		}

		private void UpdateControlProgressDialog_Internal()
		{
			m_FormProgress.Title = m_DialogTitle;
			m_FormProgress.MessageText = m_DialogMessageText;
			m_FormProgress.MaxNumberOfSteps = m_DialogMaxNumberOfSteps;
			m_FormProgress.CurrentStepNumber = m_DialogCurrentStepNumber;
			m_FormProgress.DisplayAbortButton = false; //JIRA:OF-273 -> continue funktionality needs more effort in communication layer
		}

		/// <summary>
		/// Only records the abort; the next value-reporting ShowProgress call returns it to its
		/// caller and hides the dialog.
		/// </summary>
		private void EventHandler_FormProgress_AbortClicked(object sender, EventArgs e)
		{
            m_ProgressState = PROGRESS_STATE.Progress_Abort;
        }
	}
}
