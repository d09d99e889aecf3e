using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.EddAccess.Items;
using Siemens.Automation.Pdm.UI.ApplicationFrame;
using Siemens.Automation.Pdm.UI.ApplicationViews;
using Siemens.Automation.Pdm.UI.SubControls;

namespace Pdm.UI.Tests
{
    /// <summary>
    /// A template item as a caller hands it in.
    /// </summary>
    public class TestTemplate : TestItem, IEddItemTemplate
    {
    }

    /// <summary>
    /// An item as a caller hands it in: a variable or a method.
    /// </summary>
    public class TestItem : IEddItem
    {
        public EddItemClass ItemClass { get; set; } = EddItemClass.Variable;
        public EddItemType ItemType { get; set; }
        public bool ReadOnly { get; set; }
        public IEddItem RootEddItem { get; set; }
        public bool IsRootEddItemEntryPoint { get; set; }
        public uint EddOmObject { get; set; } = 1;
        public string Name { get; set; } = "PV";
        public string Label { get; set; } = "Label";
        public string Unit { get; set; } = "bar";
        public object Value { get; set; }
        public EDD_ATTRIBUTESTATUS Status { get; set; }
        public bool IsDisposed { get; set; }
        public Func<int> Method { get; set; } = () => 0;
        public int Calls;

        public int DoMethod()
        {
            Interlocked.Increment(ref Calls);
            return Method();
        }

        public event EddItemChangedHandler UnitChanged;
        public event EddItemChangedHandler ValueChanged;

        public void ChangeValue(object value)
        {
            Value = value;
            ValueChanged?.Invoke(this);
        }

        public void ChangeUnit(string unit)
        {
            Unit = unit;
            UnitChanged?.Invoke(this);
        }
    }

    /// <summary>
    /// A menu with pre-read and post-read actions that counts its calls.
    /// </summary>
    public class TestMenu : IEddItemMenu
    {
        public bool HasPreReadActions { get; set; } = true;
        public bool HasPostReadActions { get; set; } = true;
        public int BeginReads;
        public int EndReads;
        public void BeginRead() { BeginReads++; }
        public void EndRead() { EndReads++; }
    }

    /// <summary>
    /// Working context and application context of a view.
    /// </summary>
    public class TestContext : IViewWorkingContext, IApplicationContext
    {
        public IApplicationContext ApplicationContext => this;
        public bool IsDisposed { get; set; }
        public bool IndicateActivity { get; set; } = true;
        public Form MainForm { get; set; }
    }

    /// <summary>
    /// A form that records whether its content is enabled.
    /// </summary>
    public class ContentForm : Form, IContentEnable
    {
        public readonly List<bool> Changes = new List<bool>();
        public void EnableContent() { lock (Changes) Changes.Add(true); }
        public void DisableContent() { lock (Changes) Changes.Add(false); }
    }

    /// <summary>
    /// A form running its own message loop on its own thread, as a host's main window does.
    /// </summary>
    public sealed class UiThread : IDisposable
    {
        public readonly Form Form;
        public int ThreadId;
        private readonly Thread m_Thread;

        public UiThread(Form form)
        {
            Form = form;
            var shown = new ManualResetEvent(false);
            Form.Shown += (s, e) => shown.Set();
            m_Thread = new Thread(() =>
            {
                ThreadId = Thread.CurrentThread.ManagedThreadId;
                Application.Run(Form);
            });
            m_Thread.SetApartmentState(ApartmentState.STA);
            m_Thread.IsBackground = true;
            m_Thread.Start();
            shown.WaitOne(10000);
        }

        public void Dispose()
        {
            Form.Invoke((MethodInvoker)Form.Close);
            m_Thread.Join(5000);
        }
    }
}
