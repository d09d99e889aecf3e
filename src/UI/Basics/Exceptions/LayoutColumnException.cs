using System;

namespace Siemens.Automation.Pdm.UI.Basics.Exceptions
{
    /// <summary>
    /// Invalid ColumnLayout was used.
    /// </summary>
    public sealed class LayoutColumnException : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LayoutColumnException() { }
        /// <summary>
        /// Constructor
        /// </summary>
        public LayoutColumnException( String message ) : base( message ) { }
        /// <summary>
        /// Constructor
        /// </summary>
        public LayoutColumnException( String message, Exception innerException ) : base( message, innerException ) { }
    }
}
