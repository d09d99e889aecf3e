/*
 * Declares help lookup and display for application views, keyed by view type and help id, and for
 * devices, keyed by an EDD object handle with an optional dialog name, plus a call that closes
 * every help window.
 */
using System.Windows.Forms;
using Siemens.Automation.Pdm.UI.ApplicationViews;

namespace Siemens.Automation.Pdm.UI.Basics
{
    /// <summary>
    /// Finds and shows the help of the application and of devices.
    /// </summary>
    public interface IHelpService
    {
        void ShowAppHelp(Control parent);

        void ShowAppHelp(Control parent, ApplicationViewType viewType, string helpId);

        string GetAppHelpFileName(ApplicationViewType viewType, string helpId, out string keyword);

        string GetAppPdfHelpFileName();

        void ShowDeviceHelp(Control parent, uint hEDDObject);

        string GetDeviceHelpUrl(uint hEDDObject, string dialogName);

        void ShowDeviceHelp(Control parent, uint hEDDObject, string dialogName);

        void HandleDeviceHelp(Control parent, uint hEDDObject, string dialogName, bool show, out string resolvedUrl);

        void CloseAllHelpWindows();
    }
}
