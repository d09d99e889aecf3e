// Stand-in for the native device engine's catalog manager: not the real engine. It answers from
// the catalog attributes of the loaded device file.
namespace Siemens.Automation.Edd.Base.CatalogManagerWrapper
{
    using Siemens.Automation.Edd.Base.EddOMApiWrapper;

    /// <summary>
    /// Catalog attributes that can be asked for.
    /// </summary>
    public enum catalogAttributes
    {
        Attrib_EddDependency_Is_used_by_final_ff_block_type,
        Attrib_EddDependency_list_of_siemens_component_ids
    }

    /// <summary>
    /// How deep the catalog is searched.
    /// </summary>
    public enum depth
    {
        One_Level,
        Current_Class
    }

    /// <summary>
    /// Catalog look-ups.
    /// </summary>
    public static class CEddCatalogManagerWrapper
    {
        /// <summary>
        /// Gets an attribute of a catalog component; 0 when found, else an error code.
        /// </summary>
        public static int EDD_GetComponentAttribute(string catalogPath, catalogAttributes attributeId, out object value, depth searchDepth)
        {
            value = CEddOMApiWrapper.GetCatalogAttribute(catalogPath, attributeId.ToString());
            return value == null ? CEddOMApiWrapper.c_ErrorNotFound : 0;
        }
    }
}
