/*
 * Exercises the layout control base through a small derived text display. Covered are sizing from
 * layout information, sorting by screen position, accessible names, collecting sub-controls,
 * printing, resource lookup, fonts, cursors and the shared image list. The controls are shown on a
 * ContentForm, whose Changes list is read after the display's Busy calls. A second test checks
 * which items get the bulk-value entry in a context menu. A third checks which events a form
 * button's Select raises.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Pdm.Interfaces.Forms;
using Siemens.Automation.Pdm.UI.Basics.ControlAdapter;
using Siemens.Automation.Pdm.UI.Basics.Forms;
using Siemens.Automation.Pdm.UI.Layout;
using Siemens.Automation.Pdm.UI.LayoutControls;
using Siemens.Automation.Pdm.UI.SubControls;
using Xunit;

namespace Pdm.UI.Tests
{
    /// <summary>
    /// A layout control as a view derives it: a text display with a text box as input control.
    /// </summary>
    public class TextDisplay : LayoutControlBase
    {
        public TextDisplay()
        {
            // The accessible name takes its TextDisplay part from this type, as the naming asserts
            // show.
            m_ControlType = ControlType.TEXT_DISPLAY;
            InputControl = new TextBox { Text = "1.5" };
            // Placed in column 1, row 1 of the base's table layout; the test reads ColumnStyles[1]
            // to check that column's width.
            Controls.Add(InputControl, 1, 1);
        }

        /// <summary>
        /// Makes the protected cursor helpers reachable from the test: true sets the wait cursor on
        /// the content, false the default one.
        /// </summary>
        public void Busy(IContentEnable content, bool busy)
        {
            if (busy)
            {
                SetWaitCursor(content);
            }
            else
            {
                SetDefaultCursor(content);
            }
        }
    }

    public class LayoutTests
    {
        private class Theme : ILayoutTheme
        {
            /// <summary>
            /// Once a control has this theme, it reports this 11 point font instead of the one set
            /// through SetControlFont.
            /// </summary>
            public Font DefaultFont { get; } = new Font(FontFamily.GenericSansSerif, 11);
        }

        [Fact]
        public void LayoutControl_LaysOutNamesSortsPrintsAndReadsItsResources()
        {
            TestEnvironment.Init();
            using (var form = new ContentForm())
            {
                // Upper sits at y 0 and lower at y 60, so sorting by screen coordinates puts upper
                // first although it is further right and listed second.
                var upper = new TextDisplay { Name = "upper", Dock = DockStyle.None, Location = new Point(10, 0) };
                var lower = new TextDisplay { Name = "lower", Dock = DockStyle.None, Location = new Point(0, 60) };
                var panel = new Panel { Dock = DockStyle.Fill };
                panel.Controls.Add(upper);
                panel.Controls.Add(lower);
                form.Controls.Add(panel);
                form.Show();
                // With these values the control is expected to be 236 by 44, and its column 1 to
                // be 100 wide.
                upper.SetLayoutInformation(80, 100, 16, 40, 20, 24);
                lower.SetLayoutInformation(80, 100, 16, 40, 20, 24);
                Assert.Equal(new Size(236, 44), upper.Size);
                Assert.Equal(100, upper.ColumnStyles[1].Width);

                var controls = new List<ILayoutControlBase> { lower, upper };
                controls.Sort(LayoutControlBase.CompareScreenCoordinates);
                Assert.Same(upper, controls[0]);
                Assert.Same(form, upper.FindForm());

                // The m_ prefix is dropped, (noname) becomes ConstantValue, and the input control
                // gets its owner's name followed by its own type.
                LayoutControlBase.SetAccessibleName(upper, "m_Pressure");
                Assert.Equal("Pressure.TextDisplay", upper.AccessibleName);
                Assert.Equal("Pressure.TextDisplay.TextBox", upper.InputControl.AccessibleName);
                LayoutControlBase.SetAccessibleName(lower, "(noname)");
                Assert.Equal("ConstantValue.TextDisplay", lower.AccessibleName);
                var all = new List<Control>();
                // Collects under the panel recursively and expects five controls for the two
                // displays and their text boxes.
                LayoutControlBase.CollectAllSubControls(panel, all);
                Assert.Equal(5, all.Count);

                // The bitmap has the control's size and is disposed after the check.
                using (Bitmap bitmap = upper.PrintToBitmap(Color.White))
                {
                    Assert.Equal(upper.Size, bitmap.Size);
                }
                Assert.Equal(string.Empty, upper.ToPrintableText().Value);

                // Lookup is by type and key: a known key returns its text, a missing key returns a
                // message naming the key, and a text key gives no image.
                Assert.Equal("Hello", LayoutControlBase.GetString(typeof(TextDisplay), "Greeting"));
                Assert.StartsWith("A text for key 'Missing'", LayoutControlBase.GetString(typeof(TextDisplay), "Missing"));
                Assert.Null(LayoutControlBase.GetImage(typeof(TextDisplay), "Greeting"));

                var font = new Font(FontFamily.GenericMonospace, 9);
                // The static call sets the font for layout controls, and upper returns that same
                // instance until it gets a theme.
                LayoutControlBase.SetControlFont(font);
                Assert.Same(font, upper.ControlFont);
                upper.Theme = new Theme();
                Assert.Equal(11, upper.ControlFont.Size);

                upper.Busy(form, true);
                upper.Busy(form, false);
                // The wait cursor call records false and the default cursor call records true, in
                // that order.
                Assert.Equal(new[] { false, true }, form.Changes);

                upper.UpdateLanguage();
                // After a language update the shared image list holds exactly these three state
                // image keys.
                Assert.Equal(new[] { "MIS_CaHandlingSt_Changed", "MIS_CaHandlingSt_Forced", "MIS_CaHandlingSt_Frozen" }, System.Linq.Enumerable.Cast<string>(LayoutControlBase.ImageList.Images.Keys));
            }
        }

        [Fact]
        public void ContextMenu_GetsTheBulkEntryOnlyForWritableVariablesOfParameterListsOfOtherThanFFDevices()
        {
            TestEnvironment.Init();
            // The bulk entry is only offered below roots that are entry points with names such as
            // offline_root_menu or Table_Main_Specialist.
            var root = new TestItem { Name = "offline_root_menu", IsRootEddItemEntryPoint = true };
            var variable = new TestItem { RootEddItem = root };
            var menu = new ContextMenuStrip();
            menu.Items.Add("Copy");
            // The entry follows a separator added after the existing Copy item, which makes three
            // items.
            List<ToolStripItem> added = ContextMenuExtender.AddApplicationSpecificItems(variable, menu);
            Assert.Single(added);
            Assert.Equal(3, menu.Items.Count);
            Assert.IsType<ToolStripSeparator>(menu.Items[1]);
            Assert.Equal("Set value for several objects...", added[0].Text);
            // The entry's Tag carries the item and the action that a click is to perform.
            var context = (ContextMenuExtender.ContextMenuContext)added[0].Tag;
            Assert.Same(variable, context.EddItem);
            Assert.Equal(ContextMenuExtender.ContextMenuAction.SetValueBulk, context.ContextMenuAction);

            Assert.Single(ContextMenuExtender.AddApplicationSpecificItems(new TestItem { RootEddItem = new TestItem { Name = "Table_Main_Specialist", IsRootEddItemEntryPoint = true } }, new ContextMenuStrip()));
            // Read-only variables, items on engine object 4, roots with other names and roots that
            // are not entry points get nothing, and the menu keeps its three items.
            Assert.Empty(ContextMenuExtender.AddApplicationSpecificItems(new TestItem { RootEddItem = root, ReadOnly = true }, menu));
            Assert.Empty(ContextMenuExtender.AddApplicationSpecificItems(new TestItem { RootEddItem = root, EddOmObject = 4 }, menu));
            Assert.Empty(ContextMenuExtender.AddApplicationSpecificItems(new TestItem { RootEddItem = new TestItem { Name = "other", IsRootEddItemEntryPoint = true } }, menu));
            Assert.Empty(ContextMenuExtender.AddApplicationSpecificItems(new TestItem { RootEddItem = new TestItem { Name = "offline_root_menu" } }, menu));
            Assert.Equal(3, menu.Items.Count);
        }

        [Fact]
        public void FormButton_SelectRaisesClickAndActionCompletedOnlyWhileEnabled()
        {
            var events = new List<string>();
            var button = new FormButton();
            button.Click += (s, e) => events.Add("Click");
            button.ActionCompleted += (s, e) => events.Add("Completed");

            // The first Select raises Click and then ActionCompleted. With
            // ActionCompletedUserHandled set, Select raises only Click until SetActionCompleted is
            // called. A disabled button raises nothing.
            button.Select();
            button.ActionCompletedUserHandled = true;
            button.Select();
            button.SetActionCompleted();
            button.Enabled = false;
            button.Select();
            Assert.Equal(new[] { "Click", "Completed", "Click", "Completed" }, events);
            Assert.True(button.Selected);
        }
    }
}
