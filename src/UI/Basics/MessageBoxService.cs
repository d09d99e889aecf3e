using System.Windows.Forms;
using Siemens.Automation.Pdm.Common.EddAccess.ResourceService;
using Siemens.Automation.Pdm.UI.Factory;

namespace Siemens.Automation.Pdm.UI.Basics
{
    /// <summary>
    /// Shows message boxes through the UI factory's packages.
    /// </summary>
    public class MessageBoxService
    {
        private static readonly MessageBoxService s_Instance = new MessageBoxService();

        private MessageBoxService()
        {
        }

        /// <summary>
        /// Gets the single instance.
        /// </summary>
        public static MessageBoxService GetInstance()
        {
            return s_Instance;
        }

        /// <summary>
        /// Shows a text with an OK button.
        /// </summary>
        public DialogResult ShowMessageBox(string text, Control parent, MessageBoxIcon icon)
        {
            return ShowMessageBox(text, parent, icon, MessageBoxButtons.OK, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Shows a text.
        /// </summary>
        public DialogResult ShowMessageBox(string text, IWin32Window owner, MessageBoxIcon icon, MessageBoxButtons buttons,
            MessageBoxDefaultButton defaultButton)
        {
            return ((IUIPackage)UIFactory.GetInstance()).ShowMessageBox(owner, string.Empty, text, string.Empty, buttons, defaultButton, icon);
        }

        /// <summary>
        /// Shows the text of a system dictionary key, formatted with the arguments.
        /// </summary>
        public DialogResult ShowMessageBox(string textKey, object[] args, IWin32Window owner, MessageBoxIcon icon,
            MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            string text = string.Format(ResourceService.GetInstance().GetSystemDictionaryString(textKey), args ?? new object[0]);
            return ShowMessageBox(text, owner, icon, buttons, defaultButton);
        }
    }
}
