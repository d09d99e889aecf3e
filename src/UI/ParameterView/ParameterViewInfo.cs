/*
 * Groups the menu name strings for each view entry point as static fields on a nested struct, so
 * callers read them by type name without creating any instance.
 */
using System;

namespace Siemens.Automation.Pdm.UI.ParameterView
{
    public class ParameterViewInfo
    {
        public ParameterViewInfo() { }

        /// <summary>
        /// These fields are static but neither const nor readonly, so any code can reassign one,
        /// and every later reader then sees the new string.
        /// </summary>
        public struct EntryPointName
        {
            public static String Parameter           = "editor_root_menu";
            public static String Parameter_List      = "offline_root_menu";
            public static String Parameter_List_1    = "Table_Main_Specialist";
            public static String Parameter_Mask      = "mask_root_menu";
            public static String Parameter_Wizard    = "wizard_root_menu";
            public static String Commisioning        = "device_root_menu";
            public static String Commisioning_1      = "Menu_Main_Specialist";
            public static String Maintenance         = "maintenance_root_menu";
            public static String Diagnostics         = "diagnostic_root_menu";
            public static String Diagnostics_Online  = "diagnostic_online_root_menu";
            public static String ProcessData         = "process_variables_root_menu";
            public static String Properties          = "offline_property_menu";
           
        }
     }
}
