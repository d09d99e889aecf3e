/*
 * Implements the progress dialog interface as a fixed-size form with a message, a bar and an abort
 * button. The Abort button, Escape and a user close all raise AbortClicked instead of closing, so
 * the dialog goes away only when its owner disposes it. Dispose sets a flag before calling Close,
 * so that close is not turned into another abort request.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Pdm.UI.SubControls;

namespace Pdm.Example
{
    /// <summary>
    /// The example's progress dialog; closing it by the user or Escape asks to abort.
    /// </summary>
    public class ProgressForm : Form, IProgressDialog
    {
        private readonly Label m_Message = new Label { Left = 12, Top = 12, Width = 330 };
        private readonly ProgressBar m_Bar = new ProgressBar { Left = 12, Top = 40, Width = 330 };
        private readonly Button m_Abort = new Button { Text = "Abort", Left = 267, Top = 72 };

        public event EventHandler AbortClicked;

        public ProgressForm()
        {
            Size = new Size(370, 140);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Controls.AddRange(new Control[] { m_Message, m_Bar, m_Abort });
            m_Abort.Click += (s, e) => AbortClicked?.Invoke(this, EventArgs.Empty);
            // KeyPreview lets the form see Escape before the focused control, such as the abort
            // button, handles it.
            KeyPreview = true;
            KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Escape)
                {
                    AbortClicked?.Invoke(this, EventArgs.Empty);
                }
            };
            FormClosing += (s, e) =>
            {
                // Only closes by the user are cancelled and turned into an abort request;
                // m_Closing lets the Close issued from Dispose pass through.
                if (e.CloseReason == CloseReason.UserClosing && !m_Closing)
                {
                    e.Cancel = true;
                    AbortClicked?.Invoke(this, EventArgs.Empty);
                }
            };
        }

        public bool IsShown => Visible;

        /// <summary>
        /// The handler disposes the dialog to close it: the modal loop is ended first, so the
        /// owner is enabled again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Setting DialogResult ends the modal loop so ShowDialog returns Cancel; a dialog
            // shown without ShowDialog skips this and is only disposed.
            if (disposing && Modal)
            {
                m_Closing = true;
                DialogResult = DialogResult.Cancel;
                Close();
            }
            base.Dispose(disposing);
        }

        private bool m_Closing;

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public string MessageText
        {
            get { return m_Message.Text; }
            set { m_Message.Text = value; }
        }

        public int MaxNumberOfSteps
        {
            get { return m_Bar.Maximum; }
            set { m_Bar.Maximum = value; }
        }

        public int CurrentStepNumber
        {
            get { return m_Bar.Value; }
            // Values above the maximum are clamped: with 10 steps, setting 12 shows 10.
            set { m_Bar.Value = Math.Min(value, m_Bar.Maximum); }
        }

        public bool DisplayAbortButton
        {
            get { return m_Abort.Visible; }
            set { m_Abort.Visible = value; }
        }
    }
}
