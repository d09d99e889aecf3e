// Stand-in for the native device engine's EDDL API: not the real engine. It answers from the
// loaded device file.
using System;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;

namespace Siemens.Automation.Edd.Base.EddlApiWrapper
{
    /// <summary>
    /// EDDL attributes that can be asked for.
    /// </summary>
    public enum EDDL_ATTRID
    {
        EDD_FILENAME,
        OBJECT_ATTR_TYPE
    }

    /// <summary>
    /// EDDL type codes of variables.
    /// </summary>
    public enum EDDL_TYPE : short
    {
        Enum = 6,
        MenuEnum = 27
    }

    /// <summary>
    /// EDDL look-ups.
    /// </summary>
    public static class CEddlApiWrapper
    {
        /// <summary>
        /// Gets the EDDL object of a variable below a root handle, IntPtr.Zero when there is none.
        /// </summary>
        public static IntPtr EDDL_GetObject(IntPtr hEddRoot, string name, uint hEddObject)
        {
            return CEddOMApiWrapper.GetEddlObject(hEddRoot, name);
        }

        /// <summary>
        /// Gets an attribute of an EDDL object (root: description file; variable: type code).
        /// </summary>
        public static object EDDL_GetAttrValue(IntPtr hEddlObject, EDDL_ATTRID attrId, uint hEddObject)
        {
            return CEddOMApiWrapper.GetEddlAttribute(hEddlObject, attrId == EDDL_ATTRID.EDD_FILENAME);
        }
    }
}
