using System;
using System.Globalization;
using Siemens.Automation.Edd.Base.TraceWrapper;

namespace Siemens.Automation.Pdm.UI.Basics
{
    /// <summary>
    /// Traces what the system runs on.
    /// </summary>
    public static class SystemInformationHelper
    {
        private const string c_StrModuleName = "UI.Basics";

        /// <summary>
        /// Set once the interface culture of the threads has been applied.
        /// </summary>
        public static bool ThreadCultureInitalized { get; set; }

        /// <summary>
        /// Traces the operating system, the runtime and the cultures.
        /// </summary>
        /// <param name="languageChanged">True after a change of the interface language, false at start.</param>
        public static void TraceSystemInformation(bool languageChanged)
        {
            CTraceWrapper.TraceMessage(mEDD_Trace_Level.TRACE_LEVEL_INFO, mEDD_Trace_FunctionType.UI, c_StrModuleName,
                "SystemInformationHelper.TraceSystemInformation",
                "LanguageChanged: {0} OS: {1} Runtime: {2} Culture: {3} UICulture: {4}", languageChanged, Environment.OSVersion,
                Environment.Version, CultureInfo.CurrentCulture.Name, CultureInfo.CurrentUICulture.Name);
        }
    }
}
