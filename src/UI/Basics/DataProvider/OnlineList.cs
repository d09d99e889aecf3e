using System.Collections.Generic;

namespace Siemens.Automation.Pdm.UI.Basics.DataProvider
{
    /// <summary>
    /// The names of the variables read online.
    /// </summary>
    public class OnlineList : List<string>
    {
        /// <summary>
        /// Lists the names, separated by commas.
        /// </summary>
        public override string ToString()
        {
            return string.Join(", ", this);
        }
    }
}
