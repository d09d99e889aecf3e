using System.Windows.Forms;

namespace Siemens.Automation.Pdm.UI.Basics
{
    /// <summary>
    /// Knows the open forms of the program.
    /// </summary>
    public class FormManager
    {
        private static readonly FormManager s_Instance = new FormManager();

        private FormManager()
        {
        }

        /// <summary>
        /// Gets the single instance.
        /// </summary>
        public static FormManager GetInstance()
        {
            return s_Instance;
        }

        /// <summary>
        /// Gets the most recently opened form that is still open, or null.
        /// </summary>
        public IWin32Window GetLastOpenedForm()
        {
            FormCollection openForms = Application.OpenForms;
            return openForms.Count > 0 ? openForms[openForms.Count - 1] : null;
        }
    }
}
