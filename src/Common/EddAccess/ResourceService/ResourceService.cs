using System.Globalization;
using System.Resources;

namespace Siemens.Automation.Pdm.Common.EddAccess.ResourceService
{
    /// <summary>
    /// Gives the texts of the system dictionary in the current interface culture.
    /// </summary>
    public class ResourceService
    {
        private static readonly object s_SyncRoot = new object();
        private static volatile ResourceService s_Instance;
        private readonly ResourceManager m_SystemDictionary;

        private ResourceService()
        {
            m_SystemDictionary = new ResourceManager(typeof(ResourceService).Namespace + ".SystemDictionary", typeof(ResourceService).Assembly);
        }

        /// <summary>
        /// Gets the single instance.
        /// </summary>
        public static ResourceService GetInstance()
        {
            if (s_Instance == null)
            {
                lock (s_SyncRoot)
                {
                    if (s_Instance == null)
                    {
                        s_Instance = new ResourceService();
                    }
                }
            }
            return s_Instance;
        }

        /// <summary>
        /// Gets the text of a key of the system dictionary; an unknown key is returned as it is.
        /// </summary>
        /// <param name="key">Key of the text.</param>
        /// <returns>The text in the current interface culture.</returns>
        public string GetSystemDictionaryString(string key)
        {
            return m_SystemDictionary.GetString(key, CultureInfo.CurrentUICulture) ?? key;
        }
    }
}
