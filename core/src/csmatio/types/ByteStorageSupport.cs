using System;

namespace csmatio.types
{
    public interface ByteStorageSupport
    {

        /// <summary>
        /// returns the number of bytes that the element will allocate
        /// </summary>
        int GetBytesAllocated{ get;}

        /// <summary>
        /// This returns object, so callers must cast the result.
        /// </summary>
        object BuildFromBytes(byte[] bytes);

        byte[] GetByteArray(object val);

        Type GetStorageType { get;}

    }
}
