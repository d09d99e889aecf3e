/*
 * Defines dotted, path-like string values that name what an attribute is for, grouped by area:
 * device identification, device type data, diagnosis, application texts and dates, persistent
 * attributes on nodes and networks, and system identifiers for commands, dialogs, views,
 * calibration protocols and the life list. Each member is a compile-time constant, so code that
 * uses one has the literal built in at compile time. Standard device values start with Device.,
 * and the tool-specific ones start with either Pdm. or PDM.
 */
namespace Siemens.Automation.Pdm
{
    // Attribute Purpose - EDD Attribute Schema
    class AttributePurpose
    {
        // POM Attributes
        public const string TAG = "Device.App.Ident.TAG";
        /// <summary>
        /// The identification values all sit under Device.App.Ident. From PRIORITY on, they gain a
        /// leading Pdm. segment.
        /// </summary>
        public const string DESCRIPTION = "Device.App.Ident.Description";
        public const string MESSAGE = "Device.App.Ident.Message";
        public const string INSTALLDATE = "Device.App.Ident.InstallDate";
        public const string ASSETID = "Device.App.Ident.AssetID";
        /// <summary>
        /// The field name OKZ matches only the end of its value's last segment, AssetMonOKZ.
        /// </summary>
        public const string OKZ = "Device.App.Ident.AssetMonOKZ";
        public const string PRIORITY = "Pdm.Device.App.Ident.Priority";
        /// <summary>
        /// The check flag and the write-protection flag each pair with a value of the same prefix
        /// ending in Date.
        /// </summary>
        public const string PDM_DEVICECHECKED = "Pdm.Device.App.Ident.DeviceChecked";
        public const string PDM_DEVICECHECKED_DATE = "Pdm.Device.App.Ident.DeviceCheckedDate";
        public const string PDM_PROJECTSPECIFIC_WRITEPROTECTION = "Pdm.Device.App.Ident.ProjectSpecificWriteProtection";
        public const string PDM_PROJECTSPECIFIC_WRITEPROTECTION_DATE = "Pdm.Device.App.Ident.ProjectSpecificWriteProtectionDate";

        // Device Type Information
        public const string TYPE = "Device.Type.Ident.Type";
        /// <summary>
        /// Type, manufacturer and the revision values sit under Device.Type.Ident.
        /// </summary>
        public const string MANUFACTURER = "Device.Type.Ident.Manufacturer";
        public const string ORDERNUMBER = "Device.Type.Ident.OrderNumber";
        /// <summary>
        /// This is the only member of the group without the Type segment: it lives at Device.Ident,
        /// not Device.Type.Ident.
        /// </summary>
        public const string SERIALNUMBER = "Device.Ident.SerialNumber";
        public const string HARDWAREREVISION = "Device.Type.Ident.HwRevision";
        public const string SOFTWAREREVISION = "Device.Type.Ident.SwRevision";
        public const string PROFILEREVISION = "Device.Type.Ident.ProfileRevision";

        // Diagnosis
        public const string DIAG_COMM_STATUS = "Device.Diag.Communication.Status";
        /// <summary>
        /// Communication status and message sit one level deeper, under Device.Diag.Communication.,
        /// than the general status, message and timestamp under Device.Diag.
        /// </summary>
        public const string DIAG_COMM_MESSAGE = "Device.Diag.Communication.Message";
        public const string DIAG_STATUS = "Device.Diag.Status";
        public const string DIAG_MESSAGE = "Device.Diag.Message";
        public const string DIAG_TIMESTAMP = "Device.Diag.Timestamp";
        /// <summary>
        /// The only diagnosis value that is neither a status, a message nor a timestamp.
        /// </summary>
        public const string DIAG_BLOCK_CONNECTED = "Device.Diag.BlockConnected";

        // Application-specific attributes
        public const string PDM_TEXT1 = "Pdm.Device.App.Ident.Text1";
        /// <summary>
        /// The three texts, creator, dates, comment and object path all extend the same
        /// Pdm.Device.App.Ident. prefix as the tool-specific identification values above.
        /// </summary>
        public const string PDM_TEXT2 = "Pdm.Device.App.Ident.Text2";
        public const string PDM_TEXT3 = "Pdm.Device.App.Ident.Text3";
        public const string PDM_CREATOR = "Pdm.Device.App.Ident.Creator";
        public const string PDM_LASTMODIFICATIONDATE = "Pdm.Device.App.Ident.LastModificationDate";
        public const string PDM_COMMENT = "Pdm.Device.App.Ident.Comment";
        public const string PDM_CREATIONDATE = "Pdm.Device.App.Ident.CreationDate";
        public const string PDM_LASTCOMMUNICATIONDATE = "Pdm.Device.App.Ident.LastCommunicationDate";
        public const string PDM_OBJECTPATH = "Pdm.Device.App.Ident.ObjectPath";

        // well-known persistentAttributes at node, network or PC
        public const string PDM_SYSTEMCONFIGURATION = "Pdm.Device.App.Ident.SystemConfiguration";
        /// <summary>
        /// Both values use the Pdm.Device.App.Ident. prefix, even though the group heading lists
        /// node, network and PC rather than a device.
        /// </summary>
        public const string PDM_REDUNDANCYMASTER = "Pdm.Device.App.Ident.RedundancyMaster";

        // well-known persistentAttributes at node, network, pc AND device
        public const string PDM_ADDRESSING = "Pdm.Device.App.Ident.Addressing";
        /// <summary>
        /// These share the Pdm.Device.App.Ident. prefix with the application values, differing only
        /// in the final segment.
        /// </summary>
        public const string PDM_BLOCKINDEX = "Pdm.Device.App.Ident.BlockIndex";

        // System identifiers
        public const string PDM_SYSTEMPERSISTENCE_TEMPORARY = "Pdm.System.Persistence.IsTemporary";

        // Communication command interface
        public const string PDM_SYSTEM_COMMANDINTERFACE = "PDM.System.CommandInterface";

        // Dialog identifiers
        public const string PDM_SYSTEMDIALOG = "PDM.System.Dialog";
        /// <summary>
        /// The dialog values use uppercase PDM. An ordinal, case-sensitive comparison treats PDM.
        /// and Pdm. as different prefixes, so a prefix test for one never matches the other.
        /// </summary>
        public const string PDM_SYSTEMDIALOG_RESULT = "PDM.System.Dialog.Result";
        public const string PDM_SYSTEMDIALOG_CONTEXT = "PDM.System.Dialog.Parameter.Context";
        public const string PDM_SYSTEMDIALOG_INPARAM = "PDM.System.Dialog.Parameter.Input";
        public const string PDM_SYSTEMDIALOG_OUTPARAM = "PDM.System.Dialog.Parameter.Output";

        // View identifiers
        public const string PDM_SYSTEMVIEW = "PDM.System.View";
        /// <summary>
        /// The context value sits under Parameter, as the dialog context does, while Close, Content
        /// and the three bars hang directly off PDM.System.View.
        /// </summary>
        public const string PDM_SYSTEMVIEW_CONTEXT = "PDM.System.View.Parameter.Context";
        public const string PDM_SYSTEMVIEW_CLOSE = "PDM.System.View.Close";
        public const string PDM_SYSTEMVIEW_CONTENT = "PDM.System.View.Content";
        public const string PDM_SYSTEMVIEW_MENUBAR = "PDM.System.View.MenuBar";
        public const string PDM_SYSTEMVIEW_TOOLBAR = "PDM.System.View.ToolBar";
        public const string PDM_SYSTEMVIEW_STATUSBAR = "PDM.System.View.StatusBar";
        public const string PDM_SYSTEMVIEW_HELPENTRYPOINT = "PDM.System.View.HelpEntryPoint";
        /// <summary>
        /// The last view value, again directly under PDM.System.View with no Parameter segment.
        /// </summary>
        public const string PDM_SYSTEMVIEW_POSTINITIALIZEACTION = "PDM.System.View.PostInitializeAction";

        // PDM.System.CalibrationProtocol.*
        public const string PDM_CALIBRATIONPROTOCOL_MEASURINGDATA = "PDM.System.CalibrationProtocol.MeasuringData";
        /// <summary>
        /// All three calibration values hang directly off PDM.System.CalibrationProtocol.
        /// </summary>
        public const string PDM_CALIBRATIONPROTOCOL_ATTACHMENTS = "PDM.System.CalibrationProtocol.Attachments";
        public const string PDM_CALIBRATIONPROTOCOL_SIGNATURE = "PDM.System.CalibrationProtocol.Signature";

        // PDM.System.LifeList.*
        public const string PDM_LIFELIST_SCAN_MIN_ADDRESS = "PDM.System.LifeList.Scan.MinAddress";
        /// <summary>
        /// The life-list values split into three subgroups: Scan for the address bounds, Cursor for
        /// the selected object, and Progress for value and busy.
        /// </summary>
        public const string PDM_LIFELIST_SCAN_MAX_ADDRESS = "PDM.System.LifeList.Scan.MaxAddress";
        public const string PDM_LIFELIST_CURSOR_SELECTED_OBJECT = "PDM.System.LifeList.Cursor.SelectedObject";
        public const string PDM_LIFELIST_PROGRESS_VALUE = "PDM.System.LifeList.Progress.Value";
        public const string PDM_LIFELIST_PROGRESS_BUSY = "PDM.System.LifeList.Progress.Busy";
    }
}
