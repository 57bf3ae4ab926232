/*
 * Declares PDF object-type codes and plain sequential structs for passing metadata properties
 * across interop. The top-level record pairs each of three pointers (simple, array, structure)
 * with a count, and each entry struct holds pointers to its property or name and its values.
 */
namespace TalvoDor.PdfImagerLP
{
    using System;
    using System.Runtime.InteropServices;

    public enum PrmObjectType
    {
        PRM_ARRAY_OBJ = 8,
        PRM_BOOL_OBJ = 2,
        PRM_DICTIONARY_OBJ = 9,
        PRM_INDIRECT_OBJ = 10,
        PRM_INT_OBJ = 3,
        PRM_NAME_OBJ = 7,
        PRM_NMBER_OBJ = 5,
        /// <summary>
        /// PRM_NUL_OBJ and PRM_NULL_OBJ share the value 1, so they compare equal and converting 1
        /// back to a name may yield either.
        /// </summary>
        PRM_NUL_OBJ = 1,
        PRM_NULL_OBJ = 1,
        /// <summary>
        /// At 11, this is one above the highest type code, 10.
        /// </summary>
        PRM_NUMBER_OF_OBJS = 11,
        PRM_REAL_OBJ = 4,
        PRM_STRING_OBJ = 6,
        PRM_UNKNOWN_OBJ = 0
    }

    internal struct _MetaArrayProperty
    {
        internal IntPtr prop;
        internal IntPtr valueAry;
        /// <summary>
        /// Each count marshals as a 4-byte unsigned integer, after the pointer it accompanies.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        internal uint value_count;
    }

    internal struct _MetaSimpleProperty
    {
        internal IntPtr name;
        internal IntPtr value;
    }

    internal struct _MetaStructureProperty
    {
        internal IntPtr prop;
        internal IntPtr nameAry;
        internal IntPtr valueAry;
        [MarshalAs(UnmanagedType.U4)]
        internal uint value_count;
    }

    internal struct _MetadataProperty
    {
        internal IntPtr simple;
        [MarshalAs(UnmanagedType.U4)]
        internal uint simple_count;
        internal IntPtr array;
        [MarshalAs(UnmanagedType.U4)]
        internal uint array_count;
        internal IntPtr structure;
        [MarshalAs(UnmanagedType.U4)]
        internal uint structure_count;
    }
}
