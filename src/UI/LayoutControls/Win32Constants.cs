namespace Siemens.Automation.Pdm.UI.LayoutControls
{
    /// <summary>
    /// Drawing options for the WM_PRINT message.
    /// </summary>
    public struct PRINT_PARAM
    {
        /// <summary>
        /// Flags are ORed together into the lParam of WM_PRINT, e.g. PRF_CLIENT | PRF_CHILDREN =
        /// 0x0014.
        /// </summary>
        public const int PRF_CHECKVISIBLE = 0x0001;
        public const int PRF_NONCLIENT = 0x0002;
        public const int PRF_CLIENT = 0x0004;
        public const int PRF_ERASEBKGND = 0x0008;
        public const int PRF_CHILDREN = 0x0010;
        public const int PRF_OWNED = 0x0020;
    }

    /// <summary>
    /// Window message identifiers.
    /// </summary>
    public struct WND_MESSAGE
    {
        public const int WM_PRINT = 0x0317;
    }
}
