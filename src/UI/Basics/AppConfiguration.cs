using System;
using System.Configuration;

namespace Siemens.Automation.Pdm.UI.Basics
{
    /// <summary>
    /// The program's configuration as the UI layer needs it.
    /// </summary>
    public class AppConfiguration
    {
        /// <summary>
        /// Name of the appSettings key that gives the kind of program.
        /// </summary>
        private const string c_ApplicationTypeKey = "ApplicationType";

        private static readonly object s_SyncRoot = new object();
        private static volatile AppConfiguration s_Instance;

        private AppConfiguration()
        {
            string setting = ConfigurationManager.AppSettings[c_ApplicationTypeKey];
            ApplicationType = Enum.TryParse(setting, true, out ApplicationType type) ? type : ApplicationType.PDM;
        }

        /// <summary>
        /// Gets the single instance.
        /// </summary>
        public static AppConfiguration GetInstance()
        {
            if (s_Instance == null)
            {
                lock (s_SyncRoot)
                {
                    if (s_Instance == null)
                    {
                        s_Instance = new AppConfiguration();
                    }
                }
            }
            return s_Instance;
        }

        /// <summary>
        /// The kind of program, read from appSettings; PDM when absent.
        /// </summary>
        public ApplicationType ApplicationType { get; }
    }
}
