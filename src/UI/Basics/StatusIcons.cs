using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Siemens.Automation.Pdm.UI.Basics.Properties;

namespace Siemens.Automation.Pdm.UI.Basics
{
    /// <summary>
    /// The status icons shown beside the values of layout controls.
    /// </summary>
    public static class StatusIcons
    {
        /// <summary>
        /// Prefix of the embedded icon files; each file is named after the icon.
        /// </summary>
        private const string c_IconResourcePrefix = "Siemens.Automation.Pdm.UI.Basics.Icons.";

        /// <summary>
        /// Fills the image list with the status icons, each keyed by its name.
        /// </summary>
        public static void UpdateImageList(ref ImageList imageList)
        {
            imageList.Images.Clear();
            foreach (string iconName in new[] { Resources.ICON_STATE_CHANGED, Resources.ICON_STATE_FORCE, Resources.ICON_STATE_FROZEN })
            {
                using (Stream stream = typeof(StatusIcons).Assembly.GetManifestResourceStream(c_IconResourcePrefix + iconName + ".png"))
                {
                    if (stream != null)
                    {
                        imageList.Images.Add(iconName, Image.FromStream(stream));
                    }
                }
            }
        }
    }
}
