using System;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Automation.Pdm.UI.LayoutControls
{
    /// <summary>
    /// An EDD layout control, as the layout and the job queue see it.
    /// </summary>
    public interface ILayoutControlBase
    {
        /// <summary>
        /// The control that takes the user's input.
        /// </summary>
        Control InputControl { get; }

        Size Size { get; }

        string Name { get; set; }

        Padding Margin { get; set; }

        object Tag { get; set; }

        Control Parent { get; set; }

        int Height { get; set; }

        int Width { get; set; }

        bool IsDisposed { get; }

        bool ContainsFocus { get; }

        bool Focus();

        void BringToFront();

        Point PointToScreen(Point p);

        IAsyncResult BeginInvoke(Delegate method);

        object Invoke(Delegate method);

        void CreateControl();

        void SuspendLayout();

        void ResumeLayout();

        void Invalidate();

        void Invalidate(bool invalidateChildren);

        event EventHandler Enter;

        event EventHandler Leave;

        bool Visible { get; set; }

        Point Location { get; set; }
    }
}
