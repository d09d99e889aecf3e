/*
 * Gives short aliases for members of the EDD trace function-type enum, adds two values taken from
 * the trace level enum, and supplies a text label for most function types. Enum-typed constants
 * are compile-time values like the strings, so each use has the underlying number built in.
 */
using Siemens.Automation.Edd.Base.TraceWrapper;

namespace Siemens.Automation.Pdm
{
    /// <summary>
    /// Trace switches using EDD enums
    /// </summary>
    class PDmTraceTypes
    {
        internal const mEDD_Trace_FunctionType None = mEDD_Trace_FunctionType.None;
        internal const mEDD_Trace_FunctionType App = mEDD_Trace_FunctionType.APP;
        internal const mEDD_Trace_FunctionType Pom = mEDD_Trace_FunctionType.POM;
        internal const mEDD_Trace_FunctionType UI = mEDD_Trace_FunctionType.UI;
        internal const mEDD_Trace_FunctionType Syd = mEDD_Trace_FunctionType.SYD;
        internal const mEDD_Trace_FunctionType Prt = mEDD_Trace_FunctionType.PRT;
        internal const mEDD_Trace_FunctionType IE = mEDD_Trace_FunctionType.IE;
        internal const mEDD_Trace_FunctionType MP = mEDD_Trace_FunctionType.MP;
        internal const mEDD_Trace_FunctionType Web = mEDD_Trace_FunctionType.Web;
        internal const mEDD_Trace_FunctionType FExt = mEDD_Trace_FunctionType.FExt;
        internal const mEDD_Trace_FunctionType All = mEDD_Trace_FunctionType.All;

        /// <summary>
        /// The cast keeps only the level member's number. The result equals any function-type value
        /// with that number, and C# allows such a value even when no named member has it.
        /// </summary>
        internal const mEDD_Trace_FunctionType Private = (mEDD_Trace_FunctionType)mEDD_Trace_LevelType.Private;
        internal const mEDD_Trace_FunctionType Api = (mEDD_Trace_FunctionType)mEDD_Trace_LevelType.API;

        /// <summary>
        /// Each label is padded with spaces to four characters, so UI gets two trailing spaces.
        /// None, FExt, All, Private and Api have no label.
        /// </summary>
        internal const string AppName = "APP ";
        internal const string PomName = "POM ";
        internal const string UIName = "UI  ";
        internal const string SydName = "SYD ";
        internal const string PrtName = "PRT ";
        internal const string IEName = "IE  ";
        internal const string MPName = "MP  ";
        internal const string WebName = "Web ";
    }
}
