using System.IO;

namespace Siemens.Automation.Pdm.UI.Basics
{
    /// <summary>
    /// File access for paths that may be longer than MAX_PATH.
    /// </summary>
    public static class FileSystemAccess
    {
        /// <summary>
        /// MAX_PATH of Windows, including the terminating null.
        /// </summary>
        private const int c_MaxPath = 260;

        /// <summary>
        /// Tells whether a path is too long for the ordinary file functions.
        /// </summary>
        public static bool IsFileLongPath(string path)
        {
            return path != null && path.Length >= c_MaxPath;
        }

        /// <summary>
        /// Tells whether a file of a long path exists.
        /// </summary>
        public static bool ExistsFileLongPath(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// Copies a file of a long path to the temporary folder and returns the copy's path.
        /// </summary>
        public static string GetTempCopyOfLongPath(string path)
        {
            string copy = Path.Combine(Path.GetTempPath(), Path.GetFileName(path));
            File.Copy(path, copy, true);
            return copy;
        }
    }
}
