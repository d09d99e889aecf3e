using Siemens.Automation.Edd.Base.EddOMApiWrapper;

namespace Siemens.Automation.Pdm.Common.EddAccess.Items
{
    /// <summary>
    /// An item of a device description (variable, method, menu, ...), handed in by the caller.
    /// </summary>
    public interface IEddItem
    {
        EddItemClass ItemClass { get; }

        EddItemType ItemType { get; }

        bool ReadOnly { get; }

        IEddItem RootEddItem { get; }

        bool IsRootEddItemEntryPoint { get; }

        uint EddOmObject { get; }

        string Name { get; }

        string Label { get; }

        string Unit { get; }

        object Value { get; }

        EDD_ATTRIBUTESTATUS Status { get; }

        bool IsDisposed { get; }

        /// <summary>
        /// Runs the item as a method; 0 or an error code.
        /// </summary>
        int DoMethod();

        event EddItemChangedHandler UnitChanged;

        event EddItemChangedHandler ValueChanged;
    }
}
