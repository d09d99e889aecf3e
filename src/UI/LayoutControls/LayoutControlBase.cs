using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.Globalization;
using System.Security.Permissions;
using Siemens.Automation.Edd.Base.EddlApiWrapper;
using Siemens.Automation.Pdm.UI.Basics;
using Siemens.Automation.Pdm.UI.Basics.Properties;
using Siemens.Automation.Edd.Base.TraceWrapper;
using Siemens.Automation.Pdm.UI.Layout;
using Siemens.Automation.Pdm.UI.SubControls;
using System.Runtime.InteropServices;

namespace Siemens.Automation.Pdm.UI.LayoutControls
{
    /// <summary>
    /// One control's content as plain text for printing; ToPrintableText in the base returns all
    /// four members empty or false.
    /// </summary>
    public struct PrintableItem
    {

        /// <summary>
        /// Gets or sets the Label to be printed.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the Value to be printed.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the unit to be printed.
        /// </summary>
        public string Unit { get; set; }
       
        /// <summary>
        /// Gets or Sets whether the label item is on top of the value item or not.
        /// </summary>
        public bool IsLabelOnTop { get; set; }
    }

     /// <summary>
    /// Summary description for LayoutControlBase.
    /// </summary>
    public abstract class LayoutControlBase : TableLayoutPanel, ILayoutControlBase
    {
        /// <summary>Specifies the MAIN control of the composite EDD control</summary>
        protected Control m_InputControl = null;

        /// <summary>Specifies the Type of the EDD Control.</summary>
        protected ControlType m_ControlType;

        /// <summary>
        /// Backing value for Enabled, which hides the inherited Enabled rather than overriding it,
        /// so the state read here can differ from Control.Enabled.
        /// </summary>
        protected bool m_Enabled;
        /// <summary>
        /// Backing value for ReadOnly; setting it writes Enabled on the input control, so the last
        /// of Enabled or ReadOnly to be set decides whether the input control is enabled.
        /// </summary>
        protected bool m_ReadOnly;
        protected bool m_Validating;

        /// <summary>The calculated minimum Size of the Control.</summary>
        protected System.Drawing.Size m_EddControlMinimumSize;

        /// <summary>The calculated default Size of the Control.</summary>
        protected System.Drawing.Size m_EddControlDefaultSize;

        /// <summary>The calculated maximum Size of the Control.</summary>
        protected System.Drawing.Size m_EddControlMaximumSize;

        /// <summary>
        /// Gets or sets the Theme.
        /// </summary>
        [System.ComponentModel.Description("The current used Theme."),
         System.ComponentModel.Category("Control Info")]
        public ILayoutTheme Theme
        {
            get
            {
                return m_Theme;
            }

            set
            {
                m_Theme = value;
            }
        }

        /// <summary>
        /// Gets the ControlFont.
        /// </summary>
        [System.ComponentModel.Description("The current used Theme."),
         System.ComponentModel.Category("Control Info")]
        public System.Drawing.Font ControlFont
        {
            get
            {
                // The theme font wins; the static font from SetControlFont is used only while no
                // theme is set, and is null until SetControlFont has been called.
                if (m_Theme != null)
                {
                    return m_Theme.DefaultFont;
                }
                return s_ControlFont;
            }
        }

        /// <summary>
        /// TheName of the Module for Error and Crash handling
        /// </summary>
        public const string ModuleName = "LayoutControls";

        /// <summary>
        /// Null until a theme is assigned; ControlFont then falls back to the static font.
        /// </summary>
        protected ILayoutTheme m_Theme = null;

        #region static members

        private static Font s_ControlFont;

        /// <summary>
        /// Accessible name used for controls whose name contains "(noname".
        /// </summary>
        private static string s_AccStringConstantValue = "ConstantValue";

        /// <summary>
        /// Dictionary to store the ResMan for each used assemblies.
        /// </summary>
        private static readonly Dictionary<Assembly, ResourceManager> s_DictResourceManager = new Dictionary<Assembly, ResourceManager>();

        // hold images at static level so any instance can use them for free
        private static ImageList s_ImageList = null;

        #endregion

        /// <summary>
        /// Static Constructor.
        /// </summary>
        static LayoutControlBase()
        {
            // Builds the shared image list once per process, before the first instance exists.
            SetImages();
        }

        /// <summary>
        /// Default Constructor.
        /// </summary>
        protected LayoutControlBase()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            //Initialize default values
            m_ControlType = ControlType.UNKNOWN;
            m_Theme = null;
          
            // Overrides the zero margin from InitializeComponent again, so a derived designer
            // cannot leave a margin set here.
            this.Margin = new Padding(default(int));
            m_Enabled = true;
            m_ReadOnly = false;
            m_Validating = false;
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Drops the reference held in Tag before the base disposes, so the control no longer
            // keeps that object alive.
            Tag = null;

            base.Dispose(disposing);
        }

        #region Code generated by the Forms Designer

        /// <summary>
        /// Required method for Designer support - does not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            this.ColumnCount = 4;
            this.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
            this.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 0F));
            this.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));

            this.Dock = DockStyle.Fill;
            this.Location = new Point(0, 0);
            this.Margin = new Padding(0);
            this.RowCount = 2;
            this.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            TabStop = false;
            Name = "EddBaseControl";
            Size = new Size(300, 48);
            ResumeLayout(false);
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the bool representing the ControlType
        /// </summary>
        [System.ComponentModel.Description("Specifies the Type of the EDD Control."),
         System.ComponentModel.Category("Control Info")]
        public ControlType ControlType
        {
            get
            {
                return m_ControlType;
            }
        }

        /// <summary>
        /// Gets/Sets the INPUT control, which can be located in row[1] or [2] this depends on the unit of the parameter.
        /// If no control has been set yet, the control in row[1|1] is returned and set permanently as the standard
        /// input control. (Some controls do not allow for a public property InputControl because the input control is
        /// used ba multiple controls. If an input control is not available, the LayoutControl returns the first control
        /// in row [1|1] instead.)
        /// </summary>
        [System.ComponentModel.Description("Specifies the MAIN control of the composite EDD control"),
         System.ComponentModel.Category("Control Info")]
        public Control InputControl
        {
            get
            {
                // While no input control has been assigned, the control in column 1, row 1 of the
                // grid is returned; it is not stored, so a later change in that cell is picked up.
                return m_InputControl ?? GetControlFromPosition(1, 1);
            }
            set
            {
                m_InputControl = value;
            }
        }

        /// <summary>
        /// Indicates the Layouting-Mode of the Control.
        /// TRUE  ... Units are shown above the input control BUT next to the label
        /// FALSE ... Units are shown above the label
        /// </summary>
        [System.ComponentModel.Description("Indicates the Layouting-Mode of the Control."),
         System.ComponentModel.Category("Control Info")]
        public bool EnhancedLayouting { get; set; }

        /// <summary>
        /// Indicates the Location of the underlying INPUT control.
        /// </summary>
        [System.ComponentModel.Description("Indicates the Location of the underlying INPUT control."),
         System.ComponentModel.Category("Control Info")]
        public virtual Point LocationOfInputControl
        {
            get
            {
                if (InputControl != null)
                {
                    return InputControl.Location;
                }

                return new Point();
            }
        }

        /// <summary>
        /// Indicates the Size of the underlying INPUT control.
        /// </summary>
        [System.ComponentModel.Description("Indicates the Size of the underlying INPUT control."),
         System.ComponentModel.Category("Control Info")]
        public virtual Size SizeOfInputControl
        {
            get
            {
                if (InputControl != null)
                {
                    return InputControl.Size;
                }

                return new Size();
            }
        }

        /// <summary>
        /// Gets or sets the calculated minimum Size of the underlying Control.
        /// </summary>
        [System.ComponentModel.Description("The Minimum Size of th EddControl"),
         System.ComponentModel.Category("Control Info")]
        public System.Drawing.Size EddControlMinimumSize
        {
            get
            {
                return m_EddControlMinimumSize;
            }
            set
            {
                m_EddControlMinimumSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the calculated default Size of the underlying Control.
        /// </summary>
        [System.ComponentModel.Description("The Default Size of th EddControl"),
         System.ComponentModel.Category("Control Info")]
        public System.Drawing.Size EddControlDefaultSize
        {
            get
            {
                return m_EddControlDefaultSize;
            }
            set
            {
                m_EddControlDefaultSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the calculated maximum Size of the underlying Control.
        /// </summary>
        [System.ComponentModel.Description("The Maximum Size of th EddControl"),
         System.ComponentModel.Category("Control Info")]
        public System.Drawing.Size EddControlMaximumSize
        {
            get
            {
                return m_EddControlMaximumSize;
            }
            set
            {
                m_EddControlMaximumSize = value;
            }
        }

        public bool IsCompatibilityModeActive { get; set; }

        /// <summary>
        /// Specifies whether the control should be active or disabled.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.m_Enabled;
            }
            set
            {
                this.m_Enabled = value;
                // Only the input control is switched; the labels and unit controls of the grid
                // keep their own enabled state.
                if (this.InputControl != null)
                {
                    this.InputControl.Enabled = value;
                }
            }
        }

        /// <summary>
        /// Specifies whether the control should display its value as read-only.
        /// </summary>
        [System.ComponentModel.Description("Indicates whether the control is readonly."),
            System.ComponentModel.Category("Behavior")]
        public virtual bool ReadOnly
        {
            get
            {
                return this.m_ReadOnly;
            }
            set
            {
                this.m_ReadOnly = value;
                if (this.InputControl != null)
                {
                    // Read-only is shown by disabling the input control, so it also overwrites
                    // what Enabled set before.
                    this.InputControl.Enabled = !value;
                }
            }
        }

        /// <summary>
        /// The ImageList to be used.
        /// Images can be added here.
        /// </summary>
        public static ImageList ImageList
        {
            get
            {
                return s_ImageList;
            }
        }

        #endregion properties

        #region static methods
        public static void SetControlFont(System.Drawing.Font font)
        {
            s_ControlFont = font;
        }



        private static void SetImages()
        {
            // The list is created only once; later calls refill the same instance, so references
            // handed out by ImageList stay valid.
            if (s_ImageList == null)
            {
                s_ImageList = new ImageList()
                {
                    ColorDepth = ColorDepth.Depth32Bit
                };
            }
            // Passed by ref, so StatusIcons may replace the list instance.
            StatusIcons.UpdateImageList(ref s_ImageList);
        }
        #endregion static methods

        #region virtuals

        /// <summary>
        /// Initializes the control.
        /// </summary>
        public virtual void InitializeControl()
        {
        }

        #endregion virtuals

        #region methods

        /// <summary>
        /// Demands UI permission for all windows before the form is searched.
        /// </summary>
        [UIPermission(SecurityAction.Demand, Window = UIPermissionWindow.AllWindows)]
        public new Form FindForm()
        {
            Form foundForm = base.FindForm();
            // Falls back to the input control when the panel itself is not yet parented to a form.
            if (foundForm == null && InputControl != null)
            {
                foundForm = InputControl.FindForm();
            }
            return foundForm;
        }

        public static void SetAccessibleName(Control control, string accName)
        {
            if (control != null)
            {
                // The name is checked before the "m_" prefix is stripped, so a "(noname" entry
                // becomes the constant name; accName must not be null here or Contains throws.
                if (accName.Contains("(noname"))
                {
                    accName = s_AccStringConstantValue;
                }

                if (accName.StartsWith("m_"))
                {
                    // TrimStart removes every leading 'm' and then every leading '_', so "m_mode"
                    // becomes "ode", not "mode".
                    accName = accName.TrimStart('m');
                    accName = accName.TrimStart('_');
                }


                if (control is LayoutControlBase)
                { //Add the control type to the AccessibleName
                    string typeString = control.GetType().ToString();
                    // Appends the short type name, e.g. "Pressure" on a NumericControl becomes
                    // "Pressure.NumericControl".
                    accName = string.Format("{0}.{1}", accName, typeString.Substring(typeString.LastIndexOf('.') + 1));
                }

                control.AccessibleName = accName;

                foreach (Control childControl in control.Controls)
                {
                    // Unnamed children are named by their type, named ones by their Name, both
                    // under the parent's accessible name.
                    if (string.IsNullOrEmpty(childControl.Name))
                    { //Add the control type to the AccessibleName
                        string typeString = childControl.GetType().ToString();
                        childControl.AccessibleName = string.Format("{0}.{1}", accName, typeString.Substring(typeString.LastIndexOf('.') + 1));
                    }
                    else
                        childControl.AccessibleName = string.Format("{0}.{1}", accName, childControl.Name);

                    if (childControl.Controls.Count != 0)
                    {
                        // Recurses only into children that have children of their own, so names
                        // build up as a dotted path down the tree.
                        SetAccessibleName(childControl, childControl.AccessibleName);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the given control and all of its sub controls.
        /// </summary>
        /// <param name="control">Control to start with.</param>
        /// <param name="controlList">List receiving the controls.</param>
        public static void CollectAllSubControls(Control control, List<Control> controlList)
        {
            // Adds depth first in parent-before-child order; the control itself is always the
            // first entry, and a null control throws.
            controlList.Add(control);

            foreach (Control childControl in control.Controls)
            {
                CollectAllSubControls(childControl, controlList);
            }
        }

        /// <summary>
        /// Composes the layout of the current EddControl.
        /// </summary>
        /// <param name="columnWidhtLabel">Column width of label column (0)</param>
        /// <param name="columnWidthValue">Column width of value column (1)</param>
        /// <param name="columnWidthIcon">Column width of icon column (2)</param>
        /// <param name="columnwidthUnit">Column width of unit column (3)</param>
        /// <param name="rowHeightLabel">Row height of label row (0)</param>
        /// <param name="rowHeightValue">Row height of value row (1)</param>
        public void SetLayoutInformation(int columnWidhtLabel, int columnWidthValue, int columnWidthIcon, int columnwidthUnit,
            int rowHeightLabel, int rowHeightValue)
        {
            // Sums the four column widths, e.g. 80 + 140 + 0 + 80 gives a width of 300.
            int totalWidth = columnWidhtLabel + columnWidthValue + columnWidthIcon + columnwidthUnit;
            int totalHeight = rowHeightLabel + rowHeightValue;

            this.Size = new Size(totalWidth, totalHeight);

            // A maximum of 0 by 0 means no limit in Windows Forms, so the size set above is not
            // clamped.
            this.MaximumSize = new Size(0, 0);

            // Indices match the four columns and two rows created in InitializeComponent; each
            // keeps the size type it was created with, so value column and value row stay
            // percent-based.
            this.ColumnStyles[0].Width = columnWidhtLabel;
            this.ColumnStyles[1].Width = columnWidthValue;
            this.ColumnStyles[2].Width = columnWidthIcon;
            this.ColumnStyles[3].Width = columnwidthUnit;

            this.RowStyles[0].Height = rowHeightLabel;
            this.RowStyles[1].Height = rowHeightValue;
        }

        /// <summary>
        /// Updates the language of all graphics.
        /// </summary>
        public virtual void UpdateLanguage()
        {
            // update the language of the images
            if (LayoutControlBase.ImageList != null)
            {
                // The list is emptied and refilled so the images follow the current language;
                // other instances see the change because the list is shared.
                LayoutControlBase.ImageList.Images.Clear();
                LayoutControlBase.SetImages();
            }
        }

        /// <summary>
        /// Compare two controls to sort them according to their actual screen coords.
        /// </summary>
        /// <param name="c1">IActiveLayoutControl 1 to compare</param>
        /// <param name="c2">IActiveLayoutControl 2 to compare</param>
        /// <returns>1 if c1 after c2, -1 if c1 before c2, 0 if c1 at the same position</returns>
        public static int CompareScreenCoordinates(ILayoutControlBase c1, ILayoutControlBase c2)
        {
            // Compares screen positions, not positions in the parent, so controls in different
            // containers can be ordered against each other.
            Point origin = new Point(0, 0);
            Point p1 = c1.PointToScreen(origin);
            Point p2 = c2.PointToScreen(origin);
            // Orders top to bottom first, then left to right within the same row; usable as a
            // Comparison for List.Sort.
            int result = p1.Y.CompareTo(p2.Y);
            
            // if both are at the same y level, compare the x
            if (result == 0)
            {
                result = p1.X.CompareTo(p2.X);
            }

            return result;            
        }

        /// <summary>
        /// Returns the string for the given key from ResMan 'Resources'
        /// </summary>
        /// <param name="type">Type of caller to determine the module to load (for VS Designer).</param>
        /// <param name="key">Key for the required title.</param>
        /// <returns></returns>
        public static string GetString(Type type, string key)
        {
            // Try to load the texts from the calling Assembly.
            ResourceManager resMan = GetResourceManager(type);

            // Returns an empty string when no resource manager is available.
            string s = string.Empty;
            if (resMan != null)
            {
                try
                {
                    // A key that is missing returns null, which is raised as a
                    // NullReferenceException, so the en-US fallback and then the error text run.
                    s = resMan.GetString(key) ?? throw new NullReferenceException();
                }

                catch (System.NullReferenceException)
                {
                    // try to get the backup value from EN
                    try
                    {
                        s = resMan.GetString(key, new System.Globalization.CultureInfo("en-US")) ?? throw new NullReferenceException();
                    }
                    catch (System.NullReferenceException)
                    {
                        // On a second failure the returned text names the key and the resource
                        // base name instead of throwing.
                        s = string.Format("A text for key '{0}' couldn't be found in '{1}'", key, resMan.BaseName);
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// Returns an image from the given assembly if exists using the same technique as seen in GetString.
        /// </summary>
        /// <param name="type">Type of caller to determine the module to load (for VS Designer).</param>
        /// <param name="key">Key for the required title.</param>
        /// <returns></returns>
        public static Image GetImage(Type type, string key)
        {
            // Try to load the texts from the calling Assembly.
            ResourceManager resMan = GetResourceManager(type);

            Image img = null;
            if (resMan != null)
            {
                try
                {
                    // Objects that are not images come back as null.
                    img = resMan.GetObject(key) as Image;
                }

                catch (System.NullReferenceException)
                {
                    // try to get the backup value from EN
                    try
                    {
                        img = resMan.GetObject(key, new System.Globalization.CultureInfo("en-US")) as Image;
                    }
                    catch (System.NullReferenceException)
                    {
                        // On a second failure no image is returned, so callers must handle null.
                        img = null;
                    }
                }
            }
            return img;
        }

        /// <summary>
        /// This method returns the ResMan for an type of given assembly.
        /// </summary>
        /// <param name="type">Type of caller to determine the module to load (for VS Designer).</param>
        /// <returns></returns>
        [System.ComponentModel.Description("Indicates whether the control is readonly."),
            System.ComponentModel.Category("Behavior")]
        private static ResourceManager GetResourceManager(Type type)
        {
            // One resource manager per assembly, keyed by the assembly; the resource name comes
            // from the namespace of the first type seen for that assembly, e.g. "X.Y" gives
            // "X.Y.Properties.Resources".
            ResourceManager resMan;
            lock (s_DictResourceManager)
            {
                if (!s_DictResourceManager.ContainsKey(type.Assembly))
                {
                    resMan = new ResourceManager(type.Namespace + ".Properties.Resources", type.Assembly);
                    // The outer lock is already held and Monitor locks are re-entrant, so this
                    // inner lock and second check do not change the result.
                    lock (s_DictResourceManager)
                    {
                        if (!s_DictResourceManager.ContainsKey(type.Assembly))
                        {
                            s_DictResourceManager.Add(type.Assembly, resMan);
                        }
                    }
                }
                else
                {
                    resMan = s_DictResourceManager[type.Assembly];
                }
            }
            return resMan;
        }

        /// <summary>
        /// This method disables the content of the given parent if it is contentenable
        /// </summary>
        /// <param name="contentEnable">contentEnable object.</param>
        protected virtual void SetWaitCursor(IContentEnable contentEnable)
        {
            // A null argument is ignored; the content is only disabled, not the cursor changed.
            if (contentEnable != null)
            {
                contentEnable.DisableContent();
            }
        }

        /// <summary>
        /// This method enables the content of the given parent again if it is contentenable
        /// </summary>
        /// <param name="contentEnable">contentEnable object.</param>
        protected virtual void SetDefaultCursor(IContentEnable contentEnable)
        {
            // Undoes SetWaitCursor; calls should come in pairs on the same object.
            if (contentEnable != null)
            {
                contentEnable.EnableContent();
            }
        }

        /// <summary>
        /// Returns the instance as string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0} - DefaultSize: {1}, MinSize: {2}, MaxSize: {3}",
                base.ToString(),
                EddControlDefaultSize, EddControlMinimumSize, EddControlMaximumSize);
        }

        /// <summary>
        /// Renders the whole control with its background made transparent, then overlays the input
        /// control for the types listed in the switch.
        /// </summary>
        public virtual Bitmap PrintToBitmap(Color backgroundColor)
        {
            Bitmap myBitmap = new Bitmap(this.Width, this.Height);

            Color originalBkg = this.BackColor;
            // An opaque background is drawn as is and that color is keyed out of the bitmap
            // afterwards.
            if (originalBkg != Color.Transparent)
            {
                this.DrawToBitmap(myBitmap, new Rectangle(0, 0, myBitmap.Width, myBitmap.Height));
                myBitmap.MakeTransparent(originalBkg);
            }
            else
            {
                // A transparent background cannot be keyed out, so the control is drawn on white
                // and white is then made transparent; white pixels in the content become
                // transparent too.
                Color white = Color.White;
                try
                {
                    this.BackColor = white;
                }
                catch (InvalidOperationException)
                {
                    // The thing is those parent container backcolor has been set.
                    // However, this Exception has no impact because once the control is rendering, both window area color and relevant transparentcy color are set well
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.DONT_KNOW, mEDD_Trace_FunctionType.CONTROL_NONE,
                        ModuleName, "LayoutControlBase.PrintToBitmap", "Error setting temporary backcolor");
                }

                this.DrawToBitmap(myBitmap, new Rectangle(0, 0, myBitmap.Width, myBitmap.Height));
                myBitmap.MakeTransparent(white);

                try
                {
                    this.BackColor = originalBkg;
                }
                catch (InvalidOperationException)
                {
                    // The thing is those parent container backcolor has been set.
                    // However, this Exception has no impact because once the control is rendering, both window area color and relevant transparentcy color are set well
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.DONT_KNOW, mEDD_Trace_FunctionType.CONTROL_NONE,
                        ModuleName, "LayoutControlBase.PrintToBitmap", "Error setting original backcolor");
                }
            }

            // Some input controls do not render properly as part of the parent, so they are drawn
            // again on their own bitmap and pasted at their location.
            if (this.InputControl != null)
            {
                Bitmap bmp = new Bitmap(this.InputControl.Width, this.InputControl.Height);
                bool process;
                switch (this.ControlType)
                {
                    case ControlType.TEXT_DISPLAY:
                    case ControlType.DOUBLE_DISPLAY:
                    case ControlType.STATE_COLOR:
                    case ControlType.ANALOG_BAR_GRAPHIC:
                    case ControlType.ENUM_LIST_VARIABLE:
                    case ControlType.USERVIEWURL:
                        {
                            process = true;
                            this.InputControl.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));

                            // draw with gray border
                            Graphics myCanvas = Graphics.FromImage(bmp);
                            // Gives display-only controls a light gray one-pixel frame; width and
                            // height minus 1 keep the frame inside the bitmap.
                            Pen grayPen = new Pen(Color.FromArgb(236, 236, 236));
                            myCanvas.DrawRectangle(grayPen, new Rectangle(0, 0, bmp.Width - 1, bmp.Height - 1));
                            grayPen.Dispose();
                            myCanvas.Dispose();
                            break;
                        }
                    // Sets the panel back color to white only while the combo box is drawn and
                    // then restores it; unlike the path above, no exception is caught here.
                    case ControlType.CHOICE_COMBOBOX_RW_ENUM:
                        {
                            process = true;
                            //Temporarily set Back color to white
                            this.BackColor = Color.White;

                            this.InputControl.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));

                            //Restore the original Back color
                            this.BackColor = originalBkg;

                            break;
                        }
                    default:
                        {
                            process = false;
                            break;
                        }
                }
                // Other control types keep what the whole-control render produced.
                if (process)
                {
                    Graphics myCanvas = Graphics.FromImage(myBitmap);
                    myCanvas.DrawImage(bmp, new Rectangle(this.InputControl.Location, new Size(bmp.Width, bmp.Height)));
                    myCanvas.Dispose();
                }
                bmp.Dispose();
            }
            return myBitmap;
        }

        /// <summary>
        /// Derived controls override this to give their label, value and unit; the base has no
        /// content to print.
        /// </summary>
        public virtual PrintableItem ToPrintableText()
        {
            return new PrintableItem
            {
                Label = "",
                Value = "",
                Unit = "",
                IsLabelOnTop = false
            };
        }

        #endregion methods

        #region ILayoutControlBase
        /// <summary>
        /// Explicit interface members map the interface to the panel's own members, so code typed
        /// as ILayoutControlBase does not need the Control type.
        /// </summary>
        Size ILayoutControlBase.Size
        {
            get { return Size; }
        }

        string ILayoutControlBase.Name
        {
            get
            {
                return this.Name;
            }
            set
            {
                this.Name = value;
            }
        }

        Padding ILayoutControlBase.Margin
        {
            get
            {
                return this.Margin;
            }
            set
            {
                this.Margin = value;
            }
        }

        object ILayoutControlBase.Tag
        {
            get
            {
                return this.Tag;
            }
            set
            {
                this.Tag = value;
            }
        }

        Control ILayoutControlBase.Parent
        {
            get
            {
                return this.Parent;
            }
            set
            {
                this.Parent = value;
            }
        }

        int ILayoutControlBase.Height
        {
            get
            {
                return this.Height;
            }
            set
            {
                this.Height = value;
            }
        }

        int ILayoutControlBase.Width
        {
            get
            {
                return this.Width;
            }
            set
            {
                this.Width = value;
            }
        }


        bool ILayoutControlBase.IsDisposed
        {
            get { return base.IsDisposed; }
        }

        bool ILayoutControlBase.ContainsFocus
        {
            get { return base.ContainsFocus; }
        }

        /// <summary>
        /// Calls the base members directly, so overrides in derived classes are bypassed for Focus,
        /// BringToFront and the like.
        /// </summary>
        bool ILayoutControlBase.Focus()
        {
            return base.Focus();
        }

        void ILayoutControlBase.BringToFront()
        {
            base.BringToFront();
        }


        Point ILayoutControlBase.PointToScreen(Point p)
        {
            return this.PointToScreen(p);
        }


        IAsyncResult ILayoutControlBase.BeginInvoke(Delegate method)
        {
            return this.BeginInvoke(method);
        }

        object ILayoutControlBase.Invoke(Delegate method)
        {
            return this.Invoke(method);
        }

        void ILayoutControlBase.CreateControl()
        {
            base.CreateControl();
        }

        void ILayoutControlBase.SuspendLayout()
        {
            base.SuspendLayout();
        }

        void ILayoutControlBase.ResumeLayout()
        {
            base.ResumeLayout();
        }

        void ILayoutControlBase.Invalidate()
        {
            this.Invalidate();
        }

        void ILayoutControlBase.Invalidate(bool invalidateChildren)
        {
            this.Invalidate(invalidateChildren);
        }

        event EventHandler ILayoutControlBase.Enter
        {
            add { base.Enter += value; }
            remove { base.Enter -= value; }
        }

        event EventHandler ILayoutControlBase.Leave
        {
            add { base.Leave += value; }
            remove { base.Leave -= value; }
        }

        bool ILayoutControlBase.Visible
        {
            get
            {
                return this.Visible;
            }
            set
            {
                this.Visible = value;
            }
        }


        Point ILayoutControlBase.Location
        {
            get
            {
                return this.Location;
            }
            set
            {
                this.Location = value;
            }
        }
        #endregion

        #region Extern Functions

        [DllImport("user32.dll")]
        internal static extern int SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        #endregion Extern Functions
    }
}
