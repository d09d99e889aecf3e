using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

using Siemens.Automation.Edd.Base.CatalogManagerWrapper;
using Siemens.Automation.Edd.Base.EddlApiWrapper;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Edd.Base.TraceWrapper;
using Siemens.Automation.Pdm.Common.EddAccess.ResourceService;
using Siemens.Automation.Pdm.UI.ApplicationViews;

namespace Siemens.Automation.Pdm.UI.Basics
{
    /// <summary>
    /// This service opens application and device help. One instance is shared through GetInstance,
    /// and it holds only the fixed list of suppressed dialog names.
    /// </summary>
    public class HelpService : IHelpService
    {
         #region private members

        /// <summary>
        /// indicator if the help file name is based on siemens component IDs ("T15ET_of_comp_65637.chm") 
        /// or based on the ddl_name_proj ("Sample_HomeAndBuilding_ETCOG_of_block_6_pdm_en-US.chm")
        /// </summary>
        private readonly bool m_UseCatAttrComponentID;

        private static volatile IHelpService s_HelpService;

        private const string c_StrModuleName = "Basics";

        /// <summary>
        /// the head for application help filenames: pdm_application_[locale].chm
        /// </summary>
        private const string c_AppHelpFilenameHead = "pdm_application";

        /// <summary>
        /// gui language setting attribute name of application settings dictionary of EDD
        /// </summary>
        private const string c_HelpGuiLanguageSettingsAttrName = "GUI_Language";

        /// <summary>
        /// the protocol of a chm file: mk:@MSITStore:[path]::[htmFile]
        /// </summary>
        private const string c_ChmFileProtocol = "mk:@MSITStore:";

        /// <summary>
        /// the extention of a application help key file
        /// </summary>
        private const string c_PDMAppHelpKeyFileExtention = ".htm";

        /// <summary>
        /// the extention of a device help key file
        /// </summary>
        private const string c_PDMDeviceHelpKeyFileExtention = ".html";

        /// <summary>
        /// suffix for device help files: _of_comp_[id]
        /// </summary>
        private const string c_PDMCompIdSuffix = "_of_comp_";

        /// <summary>
        /// suffix for device help files: _of_block_[ff_type]
        /// </summary>
        private const string c_PDMFFBlockSuffix = "_of_block_";

        /// <summary>
        /// suffix for device help files: _pdm_
        /// </summary>
        private const string c_PDMDeviceHelpSuffix = "_pdm_";

        /// <summary>
        /// device item name that should be suppressed in device help for PADT
        /// </summary>
        private const string c_DeviceItemNameToSuppress1 = "std_PDM_DocManager_Help";

        /// <summary>
        /// device item name that should be suppressed in device help for PADT
        /// </summary>
        private const string c_DeviceItemNameToSuppress2 = "method_PDM_DocManager_ListEmpty";

        /// <summary>
        /// devices item name that should be suppressed in device help for PADT
        /// </summary>
        private const string c_DeviceItemNameToSuppressDocManagerItems = "method_PDM_DocManager_OpenFile_";

        /// <summary>
        /// private lock object for singleton patterns
        /// </summary>
        private static readonly object s_SyncRoot = new object();

        #endregion private members

        #region HelpService external access
        [DllImport("hhctrl.ocx", EntryPoint = "HtmlHelpW", CharSet = CharSet.Unicode)]
        private static extern int HtmlHelp(int caller, string file, uint command, uint data);

        /// <summary>
        /// Singleton Thread save
        /// </summary>
        /// <returns>HelpService Instance</returns>
        public static IHelpService GetInstance()
        {
            // This uses double-checked locking. The field is volatile so that a thread skipping
            // the lock cannot see a reference to a partly constructed instance.
            if (s_HelpService == null) // early out, avoid a lock operation
            {
                lock (s_SyncRoot)
                {
                    // The second check is needed because another thread may have created the
                    // instance while this one waited for the lock.
                    if (s_HelpService == null)
                    {
                        s_HelpService = new HelpService();
                    }
                }
            }

            return s_HelpService;
        }

        readonly IList<string> m_ListDeviceItemNamesToSuppress = new List<string>();

        /// <summary>
        /// The constructor only fills the suppression list. It is private so that instances are
        /// created only through GetInstance.
        /// </summary>
        private HelpService()
        {
            if (!m_ListDeviceItemNamesToSuppress.Contains(c_DeviceItemNameToSuppress1))
            {
                m_ListDeviceItemNamesToSuppress.Add(c_DeviceItemNameToSuppress1);
            }

            if (!m_ListDeviceItemNamesToSuppress.Contains(c_DeviceItemNameToSuppress2))
            {
                m_ListDeviceItemNamesToSuppress.Add(c_DeviceItemNameToSuppress2);
            }

            // This adds the names "method_PDM_DocManager_OpenFile_0" through
            // "method_PDM_DocManager_OpenFile_10", eleven entries in all. A dialog with a higher
            // index is not suppressed.
            for (int i = 0; i < 11; i++)
            {
                string itemName = string.Format("{0}{1}", c_DeviceItemNameToSuppressDocManagerItems, i);

                if (!m_ListDeviceItemNamesToSuppress.Contains(itemName))
                {
                    m_ListDeviceItemNamesToSuppress.Add(itemName);
                }
            }
        }

        /// <summary>
        /// To get the App Help filename
        /// </summary>
        /// <param name="parent">Control to determine the processor architecture</param>
        public void ShowAppHelp(Control parent)
        {
            // filename of application help file and keyword
            string url = GetAppHelpUrl();
            // An empty keyword makes Help.ShowHelp open the file at its default page instead of a
            // topic.
            string keyword = string.Empty; // content page is default alternative

            // ...and open it if it exists (chm file is also returned if the content do not exists)
            if (File.Exists(url))
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.OFF, mEDD_Trace_FunctionType.Basics, c_StrModuleName, "HelpService.ShowAppHelp", "ShowHelp called, help url found. Url:<{0}> Keyword:<{1}>", url, keyword);

                ShowHelp(parent, url, keyword);
            }
            else
            {
                // log message
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.ERROR, mEDD_Trace_FunctionType.Basics, c_StrModuleName, "HelpService.ShowAppHelp", "ShowHelp failed, help url found. Url:<{0}> Keyword:<{1}>", url, keyword);
            }
        }

        /// <summary>
        /// Show Application Help
        /// </summary>
        /// <param name="parent">Control to determine the processor architecture</param>
        /// <param name="viewType">Application Type (PDM,MT,DIM,Pactware ...)</param>
        /// <param name="helpId">Help Id</param>
        public void ShowAppHelp(Control parent, ApplicationViewType viewType, string helpId)
        {
            // filename of application help file and keyword
            string keyword;
            // The path is built even when the file is absent, and the File.Exists check below
            // decides whether help is opened. Only a trace records a missing file, and no message
            // box is shown.
            string url = GetAppHelpFileName(viewType, helpId, out keyword);

            // ...and open it if it exists (chm file is also returned if the content do not exists)
            if (File.Exists(url))
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.OFF, mEDD_Trace_FunctionType.Basics, c_StrModuleName, "HelpService.ShowAppHelp", "ShowHelp called, help url found. Url:<{0}> Keyword:<{1}>", url, keyword);

                ShowHelp(parent, url, keyword);
            }
            else
            {
                // log message
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.ERROR, mEDD_Trace_FunctionType.Basics, c_StrModuleName, "HelpService.ShowAppHelp", "ShowHelp failed, help url found. Url:<{0}> Keyword:<{1}>", url, keyword);
            }
        }


        /// <summary>
        /// Returns the pathname to the App Help filename
        /// </summary>
        public string GetAppHelpFileName(ApplicationViewType viewType, string helpId, out string keyword)
        {
            // filename of application help file and keyword
            string url = GetAppHelpUrl();
            keyword = GetAppHelpKeyword(viewType, helpId);

            return url;
        }

        /// <summary>
        /// Returns the pathname to the App Help filename for PDF
        /// </summary>
        public string GetAppPdfHelpFileName()
        {
            // filename of application help file and keyword
            string url = GetAppHelpPdfUrl();
            return url;
        }

        /// <summary>
        /// Tries to find the help file depending from the catalog entry ID.
        /// </summary>
        /// <param name="parent">Control to determine the processor architecture</param>
        /// <param name="hEDDObject"></param>
        public void ShowDeviceHelp(Control parent, uint hEDDObject)
        {
            ShowDeviceHelp(parent, hEDDObject, string.Empty);
        }

        /// <summary>
        /// Returns the pathname to the Device Help filename
        /// </summary>
        /// <param name="hEDDObject"></param>
        /// <param name="dialogName"></param>
        /// <returns></returns>
        public string GetDeviceHelpUrl(uint hEDDObject, string dialogName)
        {
            string resolvedUrl;

            // This call only resolves a URL, with no parent and show off, so no message box is
            // shown when no file is found.
            HandleDeviceHelp(null, hEDDObject, dialogName, false, out resolvedUrl);

            return resolvedUrl;
        }

        /// <summary>
        /// Tries to find the help file depending from the catalog entry ID.
        /// </summary>
        /// <param name="parent">Control to determine the processor architecture</param>
        /// <param name="hEDDObject"></param>
        /// <param name="dialogName"></param>
        public void ShowDeviceHelp(Control parent, uint hEDDObject, string dialogName)
        {
            string resolvedUrl;

            HandleDeviceHelp(parent, hEDDObject, dialogName, true, out resolvedUrl);
        }

        /// <summary>
        /// Handle the DeviceHelp
        /// </summary>
        /// <param name="parent">Control to determine the processor architecture</param>
        /// <param name="hEDDObject"></param>
        /// <param name="dialogName"></param>
        /// <param name="show">if yes show Device Help otherwise do nothing</param>
        /// <param name="resolvedUrl">the resolved Url ofr the Device Help</param>
        public void HandleDeviceHelp(Control parent, uint hEDDObject, string dialogName, bool show, out string resolvedUrl)
        {
            resolvedUrl = string.Empty;

            // The suppression list is checked before the handle, so suppressed dialog names return
            // silently, without an error trace and with resolvedUrl left empty.
            if (m_ListDeviceItemNamesToSuppress.Contains(dialogName))
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.OFF, mEDD_Trace_FunctionType.Basics, c_StrModuleName, "HelpService.ShowDeviceHelp", "DialogName <{0}> is not supported by device help", dialogName);

                // Do Nothing -> Help not supported for current view
                return;
            }

            // A zero handle cannot be resolved to an EDD file, so it ends the search with an empty
            // resolvedUrl and no message box.
            if (0 == hEDDObject)
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.ERROR, mEDD_Trace_FunctionType.Basics, c_StrModuleName, "HelpService.ShowDeviceHelp", "Invalid hEDDObject <{0}>", hEDDObject);
                return;
            }

            string ddlPath = GetEddFileName(hEDDObject);
            // GetEddFileName returns an empty string when the attribute cannot be read. Returning
            // here keeps the URL builders, which need a path containing a backslash, from running.
            if (string.IsNullOrEmpty(ddlPath))
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.ERROR, mEDD_Trace_FunctionType.Basics, c_StrModuleName, "HelpService.ShowDeviceHelp", "EddFileName not found. hEDDObject <{0}>", hEDDObject);
                return;
            }

            // filename of device help file and keyword
            string keyword = GetDeviceHelpKeyword(dialogName);
            bool deviceHelpFound = false;
            string url;

            // Device help is searched in a fixed order, and the first file found wins: the
            // component-ID scheme (only when m_UseCatAttrComponentID is set), then the block
            // scheme, then alternative 1, then alternative 2. Each scheme is tried in the UI
            // language first and then in English. Reordering these blocks changes which file opens
            // when several exist side by side.
            if (m_UseCatAttrComponentID)
            {
                url = GetDeviceHelpURL_PDM_ComponentID(ddlPath, hEDDObject, false);
                deviceHelpFound = FindAndShowDeviceHelp(parent, url, keyword, show, out resolvedUrl);

                if (!deviceHelpFound)
                {
                    // ...and open it if it exists

                    url = GetDeviceHelpURL_PDM_ComponentID(ddlPath, hEDDObject, true);
                    deviceHelpFound = FindAndShowDeviceHelp(parent, url, keyword, show, out resolvedUrl);
                }
            }

            if (!deviceHelpFound)
            {
                // ...and open it if it exists

                url = GetDeviceHelpURL_PDM(ddlPath, hEDDObject, false);
                deviceHelpFound = FindAndShowDeviceHelp(parent, url, keyword, show, out resolvedUrl);
            }

            if (!deviceHelpFound)
            {
                // ...and open it if it exists

                url = GetDeviceHelpURL_PDM(ddlPath, hEDDObject, true);
                deviceHelpFound = FindAndShowDeviceHelp(parent, url, keyword, show, out resolvedUrl);
            }

            if (!deviceHelpFound)
            {
                // Alternative 1 ignores the object handle, so block and component information
                // plays no part in it.
                string deviceHelpFilenameAlternative1 = GetDeviceHelpURL_Alternative_1(ddlPath, false);
                deviceHelpFound = FindAndShowDeviceHelp(parent, deviceHelpFilenameAlternative1, keyword, show, out resolvedUrl);
            }

            if (!deviceHelpFound)
            {
                string deviceHelpFilenameAlternative1 = GetDeviceHelpURL_Alternative_1(ddlPath, true);
                deviceHelpFound = FindAndShowDeviceHelp(parent, deviceHelpFilenameAlternative1, keyword, show, out resolvedUrl);
            }

            if (!deviceHelpFound)
            {
                string deviceHelpFilenameAlternative2 = GetDeviceHelpURL_Alternative_2(ddlPath, false);
                deviceHelpFound = FindAndShowDeviceHelp(parent, deviceHelpFilenameAlternative2, keyword, show, out resolvedUrl);
            }

            if (!deviceHelpFound)
            {
                string deviceHelpFilenameAlternative2 = GetDeviceHelpURL_Alternative_2(ddlPath, true);
                deviceHelpFound = FindAndShowDeviceHelp(parent, deviceHelpFilenameAlternative2, keyword, show, out resolvedUrl);
            }

            // file not found
            if (!deviceHelpFound)
            {
                // If nothing is found, resolvedUrl is set to the primary block-scheme name in the
                // UI language rather than left empty, so GetDeviceHelpUrl still returns a path
                // even though that file does not exist. The message box below is shown only when
                // the help was to be shown.
                resolvedUrl = GetDeviceHelpURL_PDM(ddlPath, hEDDObject, false);

                CTraceWrapper.TraceMessage(mEDD_Trace_Level.ERROR, mEDD_Trace_FunctionType.Basics, c_StrModuleName, "HelpService.ShowDeviceHelp", "Help url not found. url:<{0}> keyword:<{1}>", resolvedUrl, keyword);
                
                if (show)
                {
                    string messageToDisplay = ResourceService.GetInstance().GetSystemDictionaryString("pdm_help_file_of_device_not_found");
                    MessageBoxService.GetInstance().ShowMessageBox(messageToDisplay, parent,MessageBoxIcon.Asterisk);
                }
            }
        }

        /// <summary>
        /// tries to find and show the device help
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="url">the url which should be verified</param>
        /// <param name="keyword">keyword which should be shown, empty string for content page</param>
        /// <param name="show">indicator, if the help should be shown</param>
        /// <param name="resolvedUrl">url, if help file was found, empty string otherwise</param>
        /// <returns>indicator if the help file was found</returns>
        static bool FindAndShowDeviceHelp(Control parent, string url, string keyword, bool show, out string resolvedUrl)
        {
            string funcName = "FindAndShowDeviceHelp";
            bool helpFound = false;
            // resolvedUrl is set to the candidate even when the file is missing. HandleDeviceHelp
            // relies on overwriting it with every attempt, and on the final fallback.
            resolvedUrl = url;

            // The long-path test is done on the URL with the "mk:@MSITStore:" prefix added,
            // because that prefixed string is what the help viewer receives. A path that is short
            // on disk can still count as long once prefixed.
            if (FileSystemAccess.IsFileLongPath(c_ChmFileProtocol + url))
            {
                // check for long path url (url = "mk:@MSITStore:" + longPathDir + htmlfile)

                if (FileSystemAccess.ExistsFileLongPath(url))
                {
                    // log message
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.OFF, mEDD_Trace_FunctionType.Basics, c_StrModuleName, funcName, "ShowHelp called, help url found. url:<{0}> keyword:<{1}>", url, keyword);

                    // for long path it is not possible to navigate in help to a specific part
                    // instead as workaround we copy the files localy to an allowed directory
                    resolvedUrl = FileSystemAccess.GetTempCopyOfLongPath(url);

                    if (show)
                    {
                        ShowHelp(parent, resolvedUrl, keyword);
                    }

                    helpFound = true;
                }
            }
            else if (File.Exists(url))
            {
                // chm file found

                // log message
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.OFF, mEDD_Trace_FunctionType.Basics, c_StrModuleName, funcName, "ShowHelp called, help url found. url<{0}> keyword:<{1}>", url, keyword);

                if (show)
                {
                    ShowHelp(parent, url, keyword);
                }

                helpFound = true;
            }

            if (!helpFound)
            {
                // log search message in early out
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.OFF, mEDD_Trace_FunctionType.Basics, c_StrModuleName, funcName, "ShowHelp not called, help url not found. url<{0}> keyword:<{1}>", url, keyword);
            }

            return helpFound;
        }

        /// <summary>
        /// closes all help windows
        /// </summary>
        public void CloseAllHelpWindows()
        {
            // Command 18 closes every HTML Help window opened by this process. The file argument
            // is not used for this command, so null is passed.
            HtmlHelp(0, null, 18u, 0u); // HH_CLOSE_ALL
        }

        #endregion HelpService external access

        #region HelpService internal methods

        /// <summary>
        /// Returns the filename of the current Edd
        /// </summary>
        /// <param name="hOmObject"></param>
        /// <returns></returns>
        private static string GetEddFileName(uint hOmObject)
        {
            IntPtr hEDD = IntPtr.Zero;

            // hEDD stays IntPtr.Zero if no root is found. The attribute read then gets the zero
            // handle.
            CEddOMApiWrapper.EDD_GetEDDRoot(hOmObject, ref hEDD);

            object attrValue = CEddlApiWrapper.EDDL_GetAttrValue(hEDD, EDDL_ATTRID.EDD_FILENAME, hOmObject);

            // return default when something went wrong to ensure that always the fallback implementation will be executed.we added this blank check in order to suppress P2VGUI.5146 for CEddlApiWrapper.EDDL_GetAttrValue() function
            if (null != attrValue)
            {
                return attrValue.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Wrapper method for test. This mehtod calls the static method Help.ShowHelp with orginal behaviour.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="keyword"></param>
        private static void ShowHelp(Control parent, string url, string keyword)
        {
            // All display goes through this method. Help.ShowHelp treats the keyword as a topic
            // inside the .chm.
            Help.ShowHelp(parent, url, keyword);
        }

        /// <summary>
        /// Determines if the given instance of an EDDObject is an FF-Block
        /// </summary>
        /// <param name="hEDDObject">EDD-Object to determine FF-Block</param>
        /// <param name="blockType">corresponding FF-BlockType</param>
        /// <returns>true - is a FF-Block, false otherwise</returns>
        public static bool IsFFBlock(UInt32 hEDDObject, ref string blockType)
        {
            // suppose no FF-Block
            bool isFFBlock = false;
            blockType = string.Empty;

            // get object class for hEDDObject
            mEDD_OBJECTCLASS eddObjectClass = new mEDD_OBJECTCLASS();
            CEddOMApiWrapper.EDD_GetObjectClass(hEDDObject, ref eddObjectClass);

            // Only these four object classes count as FF blocks. Any other class returns false
            // with an empty blockType.
            switch (eddObjectClass)
            {
                case mEDD_OBJECTCLASS.mEDD_CLASS_BLOCK:
                case mEDD_OBJECTCLASS.mEDD_CLASS_BLOCK_DEV:
                case mEDD_OBJECTCLASS.mEDD_CLASS_BLOCK_HOST:
                case mEDD_OBJECTCLASS.mEDD_CLASS_BLOCK_MANAGER:
                    isFFBlock = true;

                    break;

                // do nothing if not a corresponding Object
                default:
                    break;
            }

            if (isFFBlock)
            {
                // get CatPath belonging to hEDDObject
                string catPath = string.Empty;
                CEddOMApiWrapper.EDD_GetCatalogPath(hEDDObject, ref catPath);

                // Only one catalog level is searched for the block type attribute, while the
                // component ID lookup uses depth.Current_Class.
                depth searchDepth = depth.One_Level; // only inspect path to component

                catalogAttributes blockTypeAttrId = catalogAttributes.Attrib_EddDependency_Is_used_by_final_ff_block_type;
                object blockTypeAttrValue;

                CEddCatalogManagerWrapper.EDD_GetComponentAttribute( catPath, blockTypeAttrId, out blockTypeAttrValue, searchDepth );

                string actualBlockType = blockTypeAttrValue as string;

                // set default for undefined if actualBlockType is null
                blockType = !string.IsNullOrEmpty(actualBlockType) ? actualBlockType : "Unknown";
            }

            return isFFBlock;
        }

        /// <summary>
        /// Returns the URL to the Apps Help
        /// </summary>
        /// <returns></returns>
        private static string GetAppHelpUrl()
        {
            string fullFileName = string.Empty;

            // begin with the StartUpPath of the program
            string appHelpPathName = Application.StartupPath;

            // add the name part and the locale
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(c_AppHelpFilenameHead);
            stringBuilder.Append("_");
            stringBuilder.Append(GetAppHelpLanguageSuffix());
            stringBuilder.Append(".chm");
            string appHelpFileName = stringBuilder.ToString();

            if (!string.IsNullOrEmpty(appHelpFileName) && !string.IsNullOrEmpty(appHelpPathName))
            {
                // Example: for language "fr", this gives "[startup]\pdm_application_fr-FR.chm".
                fullFileName = Path.Combine(appHelpPathName, appHelpFileName);
            }

            return fullFileName;
        }

        /// <summary>
        /// Returns the URL to the Apps Help for PDF file
        /// </summary>
        /// <returns></returns>
        private static string GetAppHelpPdfUrl()
        {
            string fullFileName = string.Empty;

            // begin with the StartUpPath of the program
            string appHelpPathName = Application.StartupPath;

            // add the name part and the locale
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(c_AppHelpFilenameHead);
            stringBuilder.Append("_");
            stringBuilder.Append(GetAppHelpLanguageSuffix());
            stringBuilder.Append(".pdf");
            string appHelpFileName = stringBuilder.ToString();

            if (!string.IsNullOrEmpty(appHelpFileName) && !string.IsNullOrEmpty(appHelpPathName))
            {
                // The PDF is expected in the parent of the startup directory, not next to the
                // .chm. Directory.GetParent returns null for a root directory, and FullName would
                // then throw.
                fullFileName = Path.Combine(Directory.GetParent(appHelpPathName).FullName, appHelpFileName);
            }

            return fullFileName;
        }

        /// <summary>
        /// returns the URL of device help for PDM with searching Help Files base on Siemens ids
        /// </summary>
        /// <param name="ddlPath">path to the ddl file</param>
        /// <param name="hEDDObject">device eddl object</param>
        /// <param name="defaultLanguage">indicator if the url should use the current locale or English as default</param>
        /// <returns></returns>
        private static string GetDeviceHelpURL_PDM_ComponentID(string ddlPath, uint hEDDObject, bool defaultLanguage)
        {
            //  [ddl-path]\[DDNameProj]_of_comp_[ComponentId][_of_block_[fft_block type]]_pdm_[locale].chm
            //  ..\CategoryTest-Help\T15ET_of_comp_65637_pdm_en-US.chm 

            string url = string.Empty;

            //  [ddl-path]\
            string ddlDirectoryName = ddlPath.Substring(0, ddlPath.LastIndexOf(@"\", StringComparison.Ordinal));

            //  [DDNameProj]
            string ddlFilename = ddlPath.Substring(ddlPath.LastIndexOf(@"\", StringComparison.Ordinal) + 1);
            // ddlPath must contain a backslash and its file name must contain a dot. Otherwise
            // LastIndexOf returns -1 and Substring throws ArgumentOutOfRangeException. Only the
            // text after the last dot is removed, e.g. "a.b.ddl" gives "a.b".
            ddlFilename = ddlFilename.Substring(0, ddlFilename.LastIndexOf(".", StringComparison.Ordinal));  // remove .ddl

            //  [_of_comp_[ComponentId]]
            //  [_of_block_[fft_block type]]
            //  _pdm_
            //  [locale]

            string locale = defaultLanguage ? "en-US" : GetDeviceHelpLanguageSuffix();

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(ddlFilename);

            string catPath = string.Empty;
            CEddOMApiWrapper.EDD_GetCatalogPath(hEDDObject, ref catPath);

            if (!string.IsNullOrEmpty(catPath))
            {
                object value;
                depth depthId = depth.Current_Class;
                catalogAttributes attrId = catalogAttributes.Attrib_EddDependency_list_of_siemens_component_ids;

                CEddCatalogManagerWrapper.EDD_GetComponentAttribute(catPath, attrId, out value, depthId);

                // the last one should be the local id
                string localId = value as string;

                if (!string.IsNullOrEmpty(localId))
                {
                    // The last ';'-separated entry is taken as the component ID, e.g. "100;65637"
                    // gives "_of_comp_65637". A trailing ';' makes the last entry empty, and then
                    // no component suffix is added. Split always returns at least one element, so
                    // the length check never fails here.
                    string[] compIdsList = localId.Split(';');

                    if (compIdsList.Length > 0)
                    {
                        // get the last one
                        string compId = compIdsList[compIdsList.Length - 1];

                        if (!string.IsNullOrEmpty(compId))
                        {
                            stringBuilder.Append(c_PDMCompIdSuffix);
                            stringBuilder.Append(compId);
                        }
                    }
                }

            }


            // Without a catalog path or component ID, the name falls back to
            // "[name]_pdm_[locale].chm". This is the same name the block scheme builds for
            // non-block objects, so that file may be probed twice.
            stringBuilder.Append(c_PDMDeviceHelpSuffix);
            stringBuilder.Append(locale);
            stringBuilder.Append(@".chm");

            string helpFileName = stringBuilder.ToString();

            if ((!string.IsNullOrEmpty(helpFileName)) && (!string.IsNullOrEmpty(ddlDirectoryName)))
            {
                // Example: for "C:\Dev\T15ET.ddl" with component ID 65637 and locale en-US, this
                // gives "C:\Dev\T15ET_of_comp_65637_pdm_en-US.chm".
                url = ddlDirectoryName + "\\" + helpFileName;
            }
            return url;
        }

        /// <summary>
        /// returns the URL of device help for PDM
        /// </summary>
        /// <param name="ddlPath">path to the ddl file</param>
        /// <param name="hEDDObject">device eddl object</param>
        /// <param name="defaultLanguage">indicator if the url should use the current locale or English as default</param>
        /// <returns></returns>
        private static string GetDeviceHelpURL_PDM(string ddlPath, uint hEDDObject, bool defaultLanguage)
        {
            // [ddl-path]\[DDNameProj][_of_block_[ff_type]]_pdm_[locale].chm
            // ..\CategoryTest-Help\Sample_HomeAndBuilding_ETCOG_of_block_6_pdm_en-US.chm

            string url = string.Empty;
            string blockType = string.Empty;

            // determine FF-Block suffix
            IsFFBlock(hEDDObject, ref blockType);


            // [ddl-path]\
            string ddlDirectoryName = ddlPath.Substring(0, ddlPath.LastIndexOf(@"\", StringComparison.Ordinal));

            // [DDNameProj]
            string ddlFilename = ddlPath.Substring(ddlPath.LastIndexOf(@"\", StringComparison.Ordinal) + 1);
            ddlFilename = ddlFilename.Substring(0, ddlFilename.LastIndexOf(".", StringComparison.Ordinal));  // remove .ddl

            // [_ff_type_]
            // for browse sheet "caption_block"
            // [_of_block_[ff_type]]
            // [_pdm_]
            // _[locale]
            string locale = defaultLanguage ? "en-US" : GetDeviceHelpLanguageSuffix();

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(ddlFilename);

            if (!string.IsNullOrEmpty(blockType))
            {
                stringBuilder.Append(c_PDMFFBlockSuffix);
                stringBuilder.Append(blockType);
            }

            stringBuilder.Append(c_PDMDeviceHelpSuffix);
            stringBuilder.Append(locale);
            stringBuilder.Append(@".chm");

            string helpFileName = stringBuilder.ToString();

            if ((!string.IsNullOrEmpty(helpFileName)) && (!string.IsNullOrEmpty(ddlDirectoryName)))
            {
                // Example: for "C:\Dev\Sample.ddl" with block type 6 and locale de-DE, this gives
                // "C:\Dev\Sample_of_block_6_pdm_de-DE.chm".
                url = ddlDirectoryName + "\\" + helpFileName;
            }
            return url;
        }

        /// <summary>
        /// returns the URL of device help for alternative 1
        /// </summary>
        /// <param name="ddlPath">path to the ddl file</param>
        /// <param name="defaultLanguage">indicator if the url should use the current locale or English as default</param>
        /// <returns></returns>
        private static string GetDeviceHelpURL_Alternative_1(string ddlPath, bool defaultLanguage)
        {
            // [ddl-path]\[DDNameProj]_[locale].chm
            // ..\CategoryTest-Help\Sample_HomeAndBuilding_ETCOG_GASFM_en-US.chm

            string url = string.Empty;

            // [ddl-path]\
            string ddlDirectoryName = ddlPath.Substring(0, ddlPath.LastIndexOf(@"\", StringComparison.Ordinal));

            // [DDNameProj]
            string ddlFilename = ddlPath.Substring(ddlPath.LastIndexOf(@"\", StringComparison.Ordinal) + 1);
            ddlFilename = ddlFilename.Substring(0, ddlFilename.LastIndexOf(".", StringComparison.Ordinal));  // remove .ddl

            // _[locale]
            string locale = defaultLanguage ? "en-US" : GetDeviceHelpLanguageSuffix();

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(ddlFilename);
            stringBuilder.Append("_");
            stringBuilder.Append(locale);
            stringBuilder.Append(@".chm");

            string helpFileName = stringBuilder.ToString();

            if ((!string.IsNullOrEmpty(helpFileName)) && (!string.IsNullOrEmpty(ddlDirectoryName)))
            {
                // Example: for "C:\Dev\Sample.ddl" in English, this gives
                // "C:\Dev\Sample_en-US.chm".
                url = ddlDirectoryName + "\\" + helpFileName;
            }
            return url;
        }

        /// <summary>
        /// returns the URL of device help for alternative 2
        /// </summary>
        /// <param name="ddlPath">path to the ddl file</param>
        /// <param name="defaultLanguage">indicator if the url should use the current locale or English as default</param>
        /// <returns></returns>
        private static string GetDeviceHelpURL_Alternative_2(string ddlPath, bool defaultLanguage)
        {
            // [ddl-path]\[DDNameProj][Locale].chm
            // ..\CategoryTest-Help\Sample_HomeAndBuilding_ETCOG_GASFMB.chm

            string url = string.Empty;

            // [ddl-path]\
            string ddlDirectoryName = ddlPath.Substring(0, ddlPath.LastIndexOf(@"\", StringComparison.Ordinal));

            // [DDNameProj]
            string ddlFilename = ddlPath.Substring(ddlPath.LastIndexOf(@"\", StringComparison.Ordinal) + 1);
            ddlFilename = ddlFilename.Substring(0, ddlFilename.LastIndexOf(".", StringComparison.Ordinal));  // remove .ddl

            // [Locale]
            string locale = defaultLanguage ? "B" : GetDeviceHelpLanguageSuffixAlternative_2();

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(ddlFilename);
            stringBuilder.Append(locale);
            stringBuilder.Append(@".chm");

            string helpFileName = stringBuilder.ToString();

            if ((!string.IsNullOrEmpty(helpFileName)) && (!string.IsNullOrEmpty(ddlDirectoryName)))
            {
                // Example: for "C:\Dev\Sample.ddl" in German, this gives "C:\Dev\SampleA.chm",
                // with no separator before the letter.
                url = ddlDirectoryName + "\\" + helpFileName;
            }
            return url;
        }

        /// <summary>
        /// Returns the keyword to the App Help
        /// </summary>
        /// <param name="viewType"></param>
        /// <param name="helpId"></param>
        /// <returns></returns>
        private static string GetAppHelpKeyword(ApplicationViewType viewType, string helpId)
        {
            // Help Function OS for PDM
            // [DIM|PDM|DD]_[ur_string_id]
            string helpFunctionOS = string.Empty;

            switch (viewType)
            {
                case ApplicationViewType.PDM:
                case ApplicationViewType.PACTware:
                    helpFunctionOS = @"PDM_";
                    break;

                case ApplicationViewType.DIM:
                    helpFunctionOS = @"DIM_";
                    break;
            }

            StringBuilder stringBuilder = new StringBuilder();
            // Example: with SipsId "X" and view type PDM, helpId "ur_1" gives "/X/PDM_ur_1.htm".
            // Without a SipsId the keyword starts with "//". View types other than PDM, PACTware
            // and DIM get no prefix.
            stringBuilder.Append("/");
            stringBuilder.Append(GetSipsId());
            stringBuilder.Append("/");
            stringBuilder.Append(helpFunctionOS);
            stringBuilder.Append(helpId);
            stringBuilder.Append(c_PDMAppHelpKeyFileExtention);

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns the keyword to the Device Help
        /// </summary>
        /// <param name="dialogId"></param>
        /// <returns></returns>
        private static string GetDeviceHelpKeyword(string dialogId)
        {
            // With an empty dialog ID the keyword is empty, so the device help opens at its
            // default page.
            if (!string.IsNullOrEmpty(dialogId))
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append("/");
                // Example: dialogId "menu_main" gives "/menu_main.html". Device topics use ".html"
                // while application topics use ".htm".
                stringBuilder.Append(dialogId);
                stringBuilder.Append(c_PDMDeviceHelpKeyFileExtention);

                return stringBuilder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the SIPS id of the Application
        /// </summary>
        /// <returns></returns>
        private static string GetSipsId()
        {
            string sipsId = string.Empty;

            // Read from PDM_Config.xml Value[@id='SipsId']/Value
            string startupPath = Application.StartupPath;
            // The config file is read on every keyword request. If it is missing, GetSipsId
            // returns an empty string and a trace is written.
            string xmlConfig = GetXmlConfig(startupPath, "PDM_Config.xml");
            string xPath = "PDM_Config/ConfigAttribute[@id='SipsId']/Value";

            if (!string.IsNullOrEmpty(xmlConfig))
            {
                // Malformed XML makes LoadXml throw XmlException, which is not caught here.
                sipsId = GetFirstValue(xmlConfig, xPath);
            }

            return sipsId;
        }

        /// <summary>
        /// Returns the contents of a XML Config file
        /// </summary>
        /// <param name="configPath"></param>
        /// <param name="configFile"></param>
        /// <returns></returns>
        private static string GetXmlConfig(string configPath, string configFile)
        {
            string xmlConfig = string.Empty;

            if (!string.IsNullOrEmpty(configPath) && (!string.IsNullOrEmpty(configFile)))
            {
                string fileName = Path.Combine(configPath, configFile);

                if (File.Exists(fileName))
                {
                    xmlConfig = File.ReadAllText(fileName);
                }
                else
                {
                    // log message
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.ERROR, mEDD_Trace_FunctionType.Basics, c_StrModuleName, "HelpService.GetXmlConfig", "Configuration file of Application PDM cannot be found {0}", fileName);
                }
            }

            return xmlConfig;
        }

        /// <summary>
        /// Returns the value of the first Xml xPath node
        /// </summary>
        /// <param name="xmlString"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        private static string GetFirstValue(string xmlString, string xpath)
        {
            string firstValue = string.Empty;

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities in the config file are not fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlString);

            XPathNavigator navigator = xmlDoc.CreateNavigator();
            XPathExpression xPathExpression = navigator.Compile(xpath);
            XPathNodeIterator valueIterator = navigator.Select(xPathExpression);

            // look for the first one!
            if (valueIterator.MoveNext())
            {
                firstValue = valueIterator.Current.Value;
            }

            return firstValue;
        }

        /// <summary>
        /// Returns de-DE,en-US or fr-FR for App help
        /// </summary>
        /// <returns></returns>
        private static string GetAppHelpLanguageSuffix()
        {
            string helpCultureInfo;  // the CultureInfo of the help file (pdm_application_[locale].chm)

            string languageAttr = string.Empty;                 // [[locale] | [language]]
            string languageAttrBaseCulture = string.Empty;      // [language]

            GetGuiLanguage(ref languageAttr, ref languageAttrBaseCulture);

            // Only the part before the first '-' is compared. "en-US-SIEMENSGBALL" and "en-GB"
            // therefore both map to en-US, and the comparison is case-sensitive, so "EN" falls to
            // the default.
            switch (languageAttrBaseCulture)
            {
                case "de":
                    helpCultureInfo = "de-DE";
                    break;
                case "en":
                    helpCultureInfo = "en-US";
                    break;
                case "fr":
                    helpCultureInfo = "fr-FR";
                    break;
                case "es":
                    helpCultureInfo = "es-ES";
                    break;
                case "it":
                    helpCultureInfo = "it-IT";
                    break;
                case "ja":
                    helpCultureInfo = "ja-JP";
                    break;
                case "zh": //zh-CHS
                    helpCultureInfo = "zh-CHS";
                    break;
                // An unknown or unreadable language logs an error and falls back to English, so a
                // file name is always built.
                default: // use en-us as fallback
                    // log message
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.ERROR, mEDD_Trace_FunctionType.Basics, c_StrModuleName, "HelpService.GetAppHelpLanguageSuffix", "Invalid value of EDD SettingsAttribute GUI_Language <{0}>", languageAttr);
                    helpCultureInfo = "en-US";
                    break;
            }

            return helpCultureInfo;
        }

        /// <summary>
        /// Returns de-DE,en-US or fr-FR for Device help
        /// </summary>
        /// <returns></returns>
        private static string GetDeviceHelpLanguageSuffix()
        {
            string helpCultureInfo;  // the CultureInfo of the help file (pdm_application_[locale].chm)

            string languageAttr = string.Empty;                 // [[locale] | [language]]
            string languageAttrBaseCulture = string.Empty;      // [language]

            GetGuiLanguage(ref languageAttr, ref languageAttrBaseCulture);

            switch (languageAttrBaseCulture)
            {
                case "de":
                    helpCultureInfo = "de-DE";
                    break;
                case "en":
                    helpCultureInfo = "en-US";
                    break;
                case "fr":
                    helpCultureInfo = "fr-FR";
                    break;
                case "es":
                    helpCultureInfo = "es-ES";
                    break;
                case "it":
                    helpCultureInfo = "it-IT";
                    break;
                case "ja":
                    helpCultureInfo = "ja-JP";
                    break;
                case "zh": //zh-CHS
                    helpCultureInfo = "zh-CHS";
                    break;
                // This has the same English fallback as for application help. The device schemes
                // then try en-US twice: once here and once as the default-language attempt.
                default: // use en-us as fallback
                    // log message
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.ERROR, mEDD_Trace_FunctionType.Basics, c_StrModuleName, "HelpService.GetDeviceHelpLanguageSuffix", "Invalid value of EDD SettingsAttribute GUI_Language <{0}>", languageAttr);
                    helpCultureInfo = "en-US";
                    break;
            }

            return helpCultureInfo;
        }

        /// <summary>
        /// Returns device help language suffix for alternative 2
        /// </summary>
        /// <returns></returns>
        private static string GetDeviceHelpLanguageSuffixAlternative_2()
        {
            string helpCultureInfo;  // the language letter of the help file ([DDNameProj][Locale].chm)

            string languageAttr = string.Empty;                 // [[locale] | [language]]
            string languageAttrBaseCulture = string.Empty;      // [language]

            GetGuiLanguage(ref languageAttr, ref languageAttrBaseCulture);

            switch (languageAttrBaseCulture)
            {
                case "de":
                    helpCultureInfo = "A";
                    break;
                case "en":
                    helpCultureInfo = "B";
                    break;
                case "fr":
                    helpCultureInfo = "C";
                    break;
                case "es":
                    helpCultureInfo = "D";
                    break;
                case "it":
                    helpCultureInfo = "E";
                    break;
                case "ja":
                    helpCultureInfo = "J";
                    break;
                case "zh": //zh-CHS
                    helpCultureInfo = "K";
                    break;
                // Unknown languages map to "B", the same letter used for English.
                default: // use en-us as fallback
                    // log message
                    CTraceWrapper.TraceMessage(mEDD_Trace_Level.ERROR, mEDD_Trace_FunctionType.Basics, c_StrModuleName, "HelpService.GetDeviceHelpLanguageSuffixAlternative_2", "Invalid value of EDD SettingsAttribute GUI_Language <{0}>", languageAttr);
                    helpCultureInfo = "B";
                    break;
            }

            return helpCultureInfo;
        }

        /// <summary>
        /// Returns GUI Language and Base Culture
        /// </summary>
        /// <param name="languageAttr"></param>
        /// <param name="languageAttrBaseCulture"></param>
        private static void GetGuiLanguage(ref string languageAttr, ref string languageAttrBaseCulture)
        {
            object value = null; // attribute value

            // read current language
            CEddOMApiWrapper.EDD_GetSettingsAttribute( c_HelpGuiLanguageSettingsAttrName, ref value );

            // value is Culture language tag like "en-US" which is the default
            // but it can also be a specific culture name like Siemens en-US-SIEMENSGBALL 
            string attrValue = value as string;

            if (!string.IsNullOrEmpty(attrValue))
            {
                // [[locale] | [language]]
                languageAttr = attrValue;

                // [language]
                string[] languages = languageAttr.Split('-');

                // Split always returns at least one element, so a value without '-' such as "de"
                // is used as the base culture unchanged.
                if (languages.Length > 0)
                {
                    languageAttrBaseCulture = languages[0];
                }
            }
        }

        #endregion HelpService internal methods
    }
}
