// Stand-in for the native device engine's trace wrapper: not the real engine. It writes each
// trace as one line to System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace Siemens.Automation.Edd.Base.TraceWrapper
{
    /// <summary>
    /// Trace levels; the names used by the callers are aliases of five levels.
    /// </summary>
    public enum mEDD_Trace_Level
    {
        OFF = 0,
        ERROR = 1,
        TRACE_LEVEL_ERROR = ERROR,
        mEDD_TL_ERROR = ERROR,
        EDD_UI_TRACE_IMPORTANT = 2,
        TRACE_LEVEL_WARNING = EDD_UI_TRACE_IMPORTANT,
        mEDD_TL_WARN = EDD_UI_TRACE_IMPORTANT,
        LEVEL_WARNING = EDD_UI_TRACE_IMPORTANT,
        EDD_TRACE_WARNING = EDD_UI_TRACE_IMPORTANT,
        TRACE_LEVEL_INFO = 3,
        mEDD_TL_INFO = TRACE_LEVEL_INFO,
        LEVEL_INFORMATION = TRACE_LEVEL_INFO,
        LEVEL_DETAILED = 4,
        EDD_UI_TRACE_MAX_DETAIL = LEVEL_DETAILED,
        DONT_KNOW = 5
    }

    /// <summary>
    /// Trace function flags; the callers' own names are aliases of these flags.
    /// </summary>
    [Flags]
    public enum mEDD_Trace_FunctionType
    {
        None = 0,
        APP = 0x001,
        POM = 0x002,
        UI = 0x004,
        SYD = 0x008,
        PRT = 0x010,
        IE = 0x020,
        MP = 0x040,
        Web = 0x080,
        FExt = 0x100,
        All = 0x1FF,
        CONTROL_NONE = None,
        EDD_TRACE_FUNCTIONTYPE_INTERNAL = APP,
        TRACE_FUNCTIONMASK_ACCESS = UI,
        EDD_UI_TRACEFLAG_DIALOGMESSBOX = UI,
        Basics = UI,
        EDD_UI_TRACEFLAG_DATAPROVIDERDATABUFFER = UI,
        pdmUI = UI,
        mEDD_FUNCTYPE_CONTROLFW = UI
    }

    /// <summary>
    /// Trace level types; their values lie outside the function flags.
    /// </summary>
    public enum mEDD_Trace_LevelType
    {
        Private = 0x1000,
        API = 0x2000
    }

    /// <summary>
    /// Writes trace messages.
    /// </summary>
    public static class CTraceWrapper
    {
        /// <summary>
        /// Writes one formatted line; a format that does not fit its arguments is written as it is.
        /// </summary>
        public static void TraceMessage(mEDD_Trace_Level level, mEDD_Trace_FunctionType functionType, string moduleName,
            string functionName, string format, params object[] args)
        {
            try
            {
                string text;
                try
                {
                    text = (args == null || args.Length == 0) ? format : string.Format(format, args);
                }
                catch (FormatException)
                {
                    text = format + " " + string.Join(", ", args);
                }
                Trace.WriteLine(string.Format("{0:HH:mm:ss.fff} {1} {2} {3} {4}: {5}", DateTime.Now, level, functionType,
                    moduleName, functionName, text));
            }
            catch (Exception)
            {
                // Tracing never disturbs the caller.
            }
        }
    }
}
