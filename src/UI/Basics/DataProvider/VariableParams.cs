using Siemens.Automation.Pdm.Common.EddAccess.Items;

namespace Siemens.Automation.Pdm.UI.Basics.DataProvider
{
    /// <summary>
    /// A variable to archive: its name, whether it is read online, and its item.
    /// </summary>
    public class VariableParams
    {
        /// <summary>
        /// The item of the variable; it tells changes of value and unit.
        /// </summary>
        public IEddItem m_EddItem;

        public VariableParams(string name, bool dynamic, IEddItem eddItem)
        {
            Name = name;
            Dynamic = dynamic;
            m_EddItem = eddItem;
        }

        public string Name { get; }

        /// <summary>
        /// True for a variable read cyclically from the device.
        /// </summary>
        public bool Dynamic { get; }
    }
}
