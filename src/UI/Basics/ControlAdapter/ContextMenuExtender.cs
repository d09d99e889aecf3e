using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.Pdm.Common.EddAccess;
using Siemens.Automation.Pdm.Common.EddAccess.Items;
using Siemens.Automation.Pdm.Common.EddAccess.ResourceService;
using Siemens.Automation.Pdm.UI.ParameterView;

namespace Siemens.Automation.Pdm.UI.Basics.ControlAdapter
{
    /// <summary>
    /// Context menu extension functionality.
    /// </summary>
    public static class ContextMenuExtender
    {
        /// <summary>
        /// Attaches application specific behavior to context menus found from PDM.
        /// </summary>
        public static List<ToolStripItem> AddApplicationSpecificItems(IEddItem eddItem, ToolStrip contextMenu )
        {
            // Returns only the items added here. The caller can use the list to remove or handle
            // them without searching the whole menu.
            var addedMenuItems = new List<ToolStripItem>();

            // Only writable variables get the bulk entry.
            if ( ( eddItem != null ) &&
                ( eddItem.ItemClass == EddItemClass.Variable ) &&
                ( contextMenu != null ) &&
                ( !eddItem.ReadOnly ))
            {
                IEddItem rootEddItem = eddItem.RootEddItem;

                // Offered only for non-FF devices and only when the item's root is a
                // parameter-list entry point.
                if ( !EddManager.IsFFProtocol( eddItem.EddOmObject ) && // bei den FF-Geräten benutzen wir support_write_access nicht
                   ( rootEddItem != null && rootEddItem.IsRootEddItemEntryPoint ) )
                {
                    if ( ( rootEddItem.Name == ParameterViewInfo.EntryPointName.Parameter_List ) ||
                            ( rootEddItem.Name == ParameterViewInfo.EntryPointName.Parameter_List_1 ) )
                    {
                        // The separator is added only when earlier items exist, so the menu never
                        // starts with a separator.
                        if ( contextMenu.Items.Count > 0 )
                        {
                            //Add separator only when a context menu Item is added
                            contextMenu.Items.Add( new ToolStripSeparator() );
                        }
                        //WriteValueBulk
                        contextMenu.Items.Add( ResourceService.GetInstance().GetSystemDictionaryString( "pdm_bulkaction_setvalue" ) );
                        // Count - 1 is the item just added. The Tag carries the item and action
                        // for whoever handles the click, so it must be set before anything else is
                        // added.
                        contextMenu.Items[ contextMenu.Items.Count - 1 ].Tag = new ContextMenuContext()
                        {
                            EddItem = eddItem,
                            ContextMenuAction = ContextMenuAction.SetValueBulk
                        };
                        contextMenu.Items[ contextMenu.Items.Count - 1 ].Enabled = true;

                        addedMenuItems.Add( contextMenu.Items[ contextMenu.Items.Count - 1 ] );
                    }
                }
            }

            return addedMenuItems;
        }

        /// <summary>
        /// Context part struct used to perform requested context menu handling.
        /// </summary>
        public struct ContextMenuContext
        {
            /// <summary>
            /// Associated EDD item
            /// </summary>
            public IEddItem EddItem { get; internal set; }

            /// <summary>
            /// Associated context menu action
            /// </summary>
            public ContextMenuAction ContextMenuAction { get; internal set; }
        }

        /// <summary>
        /// The actions that are supported by the application specific context menu extension. (Defines buttons on the context menu.)
        /// </summary>
        public enum ContextMenuAction
        {
            /// <summary>
            /// Undefined
            /// </summary>
            Unknown,
            /// <summary>
            /// Did user selected the 'Write process value bulk mode' EddItem
            /// </summary>
            SetValueBulk
        }
    }
}
