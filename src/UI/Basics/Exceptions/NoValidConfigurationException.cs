using System;

namespace Siemens.Automation.Pdm.UI.Basics.Exceptions
{
    /// <summary>
    /// No valid configuration was found.
    /// </summary>
    public sealed class NoValidConfigurationException : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NoValidConfigurationException() { }

        /// <summary>
        /// Constructor
        /// </summary>
        public NoValidConfigurationException( String message )
            : base( message )
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        public NoValidConfigurationException( String message, Exception innerException )
            : base( message, innerException )
        { }
    }
}
