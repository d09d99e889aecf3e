/*
 * A plain in-memory model of a form button. The setters of Visible, Text, HelpKey and Enabled
 * store the new value and then raise the matching change event, so a bound view can follow. Select
 * works only while the button is enabled. It sets Selected, raises Click, and then raises
 * ActionCompleted at once, unless a Click handler has set ActionCompletedUserHandled to take over
 * completion.
 */
using System;

using Siemens.Automation.Pdm.Common.UiCore.ActionItems;
using Siemens.Automation.Pdm.Interfaces.Forms;

namespace Siemens.Automation.Pdm.UI.Basics.Forms
{
    /// <summary>
    /// FormButton class.
    /// </summary>
    public class FormButton : IFormButton
    {
        /// <summary>
        ///  Creates a new instance of the <see cref="FormButton"/> class.
        /// </summary>
        public FormButton()
        {
            // Type has only a getter, so this constructor is the only place it is set.
            Type = ActionItemType.FORMBUTTON;
            ActionResult = ActionResult.NONE;
            Alignment = Alignment.Center;
            IsAcceptButton = false;
            IsCancelButton = false;
            AccName = string.Empty;

            // The backing fields are assigned directly, so no change events are raised while the
            // button is being built.
            m_Text = String.Empty;
            m_Enabled = true;
            m_Visible = true;
            m_HelpKey = String.Empty;

            ActionItemContext = ActionItemContext.NOT_APPLICABLE;
            ActionCompletedUserHandled = false;
            Selected = false;
        }

        public ActionResult ActionResult { get; set; }
        public Alignment Alignment { get; set; }

        private bool m_Visible;
        public bool Visible
        {
            get { return m_Visible; }
            // The event is raised on every assignment, even when the value does not change.
            set
            {
                m_Visible = value;
                VisibleChanged?.Invoke( this, EventArgs.Empty );
            }
        }

        public bool IsAcceptButton { get; set; }
        public bool IsCancelButton { get; set; }
        /// <summary>
        /// A disabled button ignores Select. Selected is set before Click, so Click handlers
        /// already see it as true, and nothing in this class resets it.
        /// </summary>
        public void Select()
        {
            if ( Enabled )
            {
                Selected = true;
                Click?.Invoke( this, EventArgs.Empty );
                // If a Click handler sets ActionCompletedUserHandled, it must call
                // SetActionCompleted itself later, or ActionCompleted is never raised.
                if ( !ActionCompletedUserHandled )
                {
                    SetActionCompleted();
                }
            }
        }

        public void SetActionCompleted()
        {
            // ActionCompletedEventRegistered is only a null check on ActionCompleted, so the event
            // is raised only when a handler is subscribed.
            if ( ActionCompletedEventRegistered && ActionCompleted != null )
            {
                ActionCompleted( this, EventArgs.Empty );
            }
        }

        public bool ActionCompletedEventRegistered => ActionCompleted != null;

        public string AccName { get; set; }

        private string m_Text;
        public string Text
        {
            get { return m_Text; }
            set
            {
                m_Text = value;
                TextChanged?.Invoke( this, EventArgs.Empty );
            }
        }

        private string m_HelpKey;
        public string HelpKey
        {
            get { return m_HelpKey; }
            set
            {
                m_HelpKey = value;
                HelpKeyChanged?.Invoke( this, EventArgs.Empty );
            }
        }

        private bool m_Enabled;
        public bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                EnabledChanged?.Invoke( this, EventArgs.Empty );
            }
        }

        public object Tag { get; set; }
        public bool ActionCompletedUserHandled { get; set; }
        public ActionItemContext ActionItemContext { get; set; }
        public ActionItemType Type { get; }

        /// <summary>
        /// Nothing is released here; the call only suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize( this );
        }

        public event EventHandler VisibleChanged;

        public event EventHandler Click;

        public event EventHandler TextChanged;

        public event EventHandler EnabledChanged;

        public event EventHandler HelpKeyChanged;

        public event EventHandler ActionCompleted;

        public bool Selected { get; private set; }
    }
}
