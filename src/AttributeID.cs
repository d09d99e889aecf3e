/*
 * Gathers the string keys of EDD attributes into three groups, each a struct nested in one class:
 * common attributes such as silent mode and diagnosis status, settings keys sorted by area, and
 * standard keys for object name and addressing. Nothing here holds state or runs code. Each member
 * is a compile-time constant, so code that uses a field gets the literal built into it. The outer
 * class has default internal access, so its public nested structs are reachable only inside this
 * assembly.
 */
namespace Siemens.Automation.Pdm
{
    // Attribute ID - EDD Attribute Schema
    class AttributeID
    {
        // Common EDD Attributes (EDD_)
        public struct CommonAttribute
        {
            /// <summary>
            /// The id_ prefix is part of the value. No other key in this struct uses it, since the
            /// diagnosis keys below all start with PDM_.
            /// </summary>
            public const string METHOD_SILENTMODE = "id_Method_In_SilentMode";

            // Diagnosis
            public const string DIAG_COMMUNICATION = "PDM_Diag_Status_Communication";
            /// <summary>
            /// These flat PDM_Diag_ names are separate strings from the dotted Device.Diag.* values
            /// in AttributePurpose, so a key from one class never equals a key from the other.
            /// </summary>
            public const string DIAG_STATUS = "PDM_Diag_Status_Diagnosis";
            public const string DIAG_TIMESTAMP = "PDM_Diag_Status_TimeStamp";
            /// <summary>
            /// The message keys leave out the Status segment that the three keys above share.
            /// </summary>
            public const string DIAG_MESSAGE = "PDM_Diag_Rule_Message";
            public const string DIAG_COMM_MESSAGE = "PDM_Diag_Communication_Message";
        }

        // Settings attributes
        public struct SettingsAttribute
        {
            // General Settings
            public const string WORKINGDIR = "WorkingDirectory";
            /// <summary>
            /// Most settings keys carry a lowercase pdm_ prefix, but this one, WorkingDirectory and
            /// the trace keys do not. The prefix alone therefore cannot mark a string as a settings
            /// key.
            /// </summary>
            public const string GUI_LANGUAGE = "GUI_Language";
            /// <summary>
            /// The name segment here is FILENAME, while the next seven keys all share pdm_FOLDER_.
            /// </summary>
            public const string PATH_EXPORTXSLT = "pdm_FILENAME_ExportXSLT";
            public const string FOLDER_EXPORT = "pdm_FOLDER_Export";
            public const string FOLDER_EXPORT_ASSET = "pdm_FOLDER_ExportAsset";
            public const string FOLDER_DOCUMENTS = "pdm_FOLDER_Documents";
            public const string FOLDER_MESSAGE_PROTOCOL = "pdm_FOLDER_MessageProtocol";
            public const string FOLDER_COMPARE_LOG = "pdm_FOLDER_CompareLog";
            public const string FOLDER_CALIBRATION_PROTOCOL = "pdm_FOLDER_CalibrationProtocol";
            public const string FOLDER_ARCHIVES = "pdm_FOLDER_Archives";

            // Project Specific Settings
            public const string PROJECT_HART_USE_MESSAGE_AS_LONGTAG = "HART_Use_Message_As_LongTag";
            /// <summary>
            /// The project keys use three prefix styles: none for the HART key, pdm_ here, and
            /// pdm_PROJECT_ on the next key.
            /// </summary>
            public const string PROJECT_SHOWPARAMETERVIEW_AS_TABLE = "pdm_ShowParameterViewAsTable";
            public const string PROJECT_ACTIVE_DEVICETYPE_SELECTION = "pdm_PROJECT_ActiveDeviceTypeSelection";

            // Communication Settings
            public const string COMM_IDENTCHECK_ENABLED = "IdentCheck_Enabled";
            /// <summary>
            /// Both communication keys have no prefix and end in _Enabled.
            /// </summary>
            public const string COMM_DIAGNOSIS_ENABLED = "Diagnosis_Enabled";

            // Load Back Settings
            public const string LOAD_SILENT = "pdm_LOAD_ExecuteInSilentMode";
            /// <summary>
            /// This value and LOAD_TO_DEVICE_TAG_MISMATCH differ only in the LoadToPC and
            /// LoadToDevice segment.
            /// </summary>
            public const string LOAD_TO_PC_TAG_MISMATCH = "pdm_LOAD_LoadToPC_ExecuteOnInconsitentTAG";
            /// <summary>
            /// The two plain settings keys have no pdm_ prefix and use PgPc where the tag-mismatch
            /// key uses PC.
            /// </summary>
            public const string LOAD_TO_PC_SETTINGS = "LoadTo_PgPc_Settings";
            public const string LOAD_TO_DEVICE_TAG_MISMATCH = "pdm_LOAD_LoadToDevice_ExecuteOnInconsitentTAG";
            public const string LOAD_TO_DEVICE_SETTINGS = "LoadTo_Device_Settings";
            public const string LOAD_EXCLUDE_PASSIVATED_BLOCKS = "pdm_LOAD_ExcludePassivatedBlocks";

            // Asset Maintenance Settings
            public const string ASSET_MAINTENANCE_PROJECT = "pdm_MAINT_MaintenanceProject";
            /// <summary>
            /// Both asset maintenance keys share the pdm_MAINT_ prefix.
            /// </summary>
            public const string ASSET_TRANSFER_MAINTENANCEALARM = "pdm_MAINT_TransferMaintenanceAlarm";

            // Catalog Manager Settings
            public const string CATALOG_CATALOG_IMPORT_MODE = "CatalogImportMode";
            public const string CATALOG_COMPILE_AFTER_IMPORT = "CatalogCompileAfterImport";
            public const string CATALOG_SEMANTICCHECKING = "pdm_DIM_SemanticChecking";
            public const string CATALOG_SYNTAXCHECKING = "pdm_DIM_SyntaxChecking";
            public const string CATALOG_DIM_COLUMNS = "pdm_DIM_Columns";

            // Change Log
            public const string CHANGELOG_ACTIVATED = "pdm_CHANGELOG_activated";
            /// <summary>
            /// All five change-log keys share pdm_CHANGELOG_, and the field names drop that prefix
            /// to CHANGELOG_.
            /// </summary>
            public const string CHANGELOG_SHOWCOMMENTDIALOG = "pdm_CHANGELOG_ShowCommentDialog";
            public const string CHANGELOG_AUTOARCHIVE = "pdm_CHANGELOG_AutoArchive";
            public const string CHANGELOG_AUTOARCHIVEINTERVAL = "pdm_CHANGELOG_AutoArchiveInterval";
            public const string CHANGELOG_AUTOARCHIVESIZE = "pdm_CHANGELOG_AutoArchiveSize";

            // Service / Debug
            public const string SERVICE_DEBUG_SHOW_EDD_IDS = "pdm_DEBUG_Show_Edd_IDs";
            /// <summary>
            /// The two debug keys use pdm_DEBUG_, while the three trace keys have bare names.
            /// </summary>
            public const string SERVICE_DEBUG_SHOW_ONLINEDIALOGS = "pdm_DEBUG_Show_OnlineDialogs";
            public const string SERVICE_TRACE_MODE = "TraceMode";
            public const string SERVICE_TRACE_LEVEL = "TraceLevel";
            public const string SERVICE_TRACE_FUNCTIONTYPE = "TraceFunctionType";
        }

        // Standard Attributes
        public struct StandardAttribute
        {
            /// <summary>
            /// These two are the only keys in one struct that all share one prefix, EDD_.
            /// </summary>
            public const string OBJECT_NAME = "EDD_ObjectName";
            public const string ADDRESSING = "EDD_Addressing";
        }
    }
}
