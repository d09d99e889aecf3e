/*
 * Shows the process values of device object 1 in a list and lets the user write a fixed set of
 * that object's parameters. The constructor builds the rows and initialises the archive factory
 * with the process values. Communication starts when the form is first shown and stops when it
 * closes. Data events and write callbacks never touch controls directly: each one is queued onto
 * the form's thread with BeginInvoke, and only then updates the list or the status label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Pdm.Common.EddAccess.VariableInfo;
using Siemens.Automation.Pdm.UI.Basics.DataProvider;
using Siemens.Automation.Pdm.UI.ControlAdapter;

namespace Pdm.Example
{
    /// <summary>
    /// The example's application form: the device's process values as they are read cyclically,
    /// and a button that writes the device's parameters.
    /// </summary>
    public class ApplicationForm : Form
    {
        /// <summary>
        /// Handle of the device object; it is the archive's device (cast to int) and the object of
        /// every written parameter identifier.
        /// </summary>
        private const uint c_Device = 1;
        private static readonly string[] s_ProcessValues = { "PV", "SV" };
        private static readonly string[] s_Parameters = { "LOWER_RANGE", "UPPER_RANGE", "DAMPING" };

        private readonly ListView m_Values = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        private readonly Label m_Status = new Label { Dock = DockStyle.Bottom, Height = 24, Text = "Reading..." };
        private readonly ArchiveDataFactory m_Archive = new ArchiveDataFactory(false, "Example");

        public ApplicationForm()
        {
            Text = "PT-101 process values";
            Size = new Size(520, 260);
            m_Values.Columns.Add("Variable", 110);
            m_Values.Columns.Add("Value", 110);
            m_Values.Columns.Add("Time", 130);
            m_Values.Columns.Add("Status", 120);
            foreach (string name in s_ProcessValues)
            {
                // The row's Name is the variable name, so ShowValue can find it by key through
                // Items[name]; the value, time and status columns stay empty until the first data
                // event for that name.
                m_Values.Items.Add(new ListViewItem(new[] { name, string.Empty, string.Empty, string.Empty }) { Name = name });
            }
            var write = new Button { Text = "Write to device", Dock = DockStyle.Bottom, Height = 30 };
            write.Click += (s, e) => WriteParameters();
            Controls.AddRange(new Control[] { m_Values, write, m_Status });

            var variables = new List<VariableParams>();
            foreach (string name in s_ProcessValues)
            {
                variables.Add(new VariableParams(name, true, null));
            }
            // Init runs before the event is hooked and before StartCommunication, which is only
            // called from Shown.
            m_Archive.Init((int)c_Device, 1000, variables, true);
            // Communication only starts on Shown, so the window handle exists by the time
            // BeginInvoke is called; BeginInvoke queues ShowValue without blocking the caller that
            // raised the event.
            m_Archive.NewDataEvent += (s, e) => BeginInvoke(new Action(() => ShowValue(e)));
            Shown += (s, e) => m_Archive.StartCommunication();
            FormClosing += (s, e) => m_Archive.StopCommunication();
        }

        private void ShowValue(ArchiveDataFactory.NewDataEventArgs e)
        {
            // Lookup by key returns null for a name with no row, so data for any other variable is
            // ignored.
            ListViewItem item = m_Values.Items[e.VariableName];
            if (item != null)
            {
                item.SubItems[1].Text = e.Value.ToString();
                item.SubItems[2].Text = e.TimeStamp.ToLongTimeString();
                item.SubItems[3].Text = e.Status.ToString();
            }
        }

        private void WriteParameters()
        {
            var container = new VariableInfoContainer();
            foreach (string name in s_Parameters)
            {
                container.AddIdentifier(c_Device, name);
            }
            m_Status.Text = "Writing...";
            // The first callback replaces the status with the action, the first result and the
            // comment; the second appends the final result to that text.
            StartReadHandler.GetInstance().AddTransfer(c_Device, container, new OwnerInfo(OwnerType.PdmEditor, 1), this,
                (action, handle, results, info, comment, owner) => BeginInvoke(new Action(() => m_Status.Text = action + ": " + results[0] + " " + comment)),
                (sender, e) => BeginInvoke(new Action(() => m_Status.Text += " / done: " + e.Result)));
        }
    }
}
