/*
 * Combinable bit flags for member serialization; each non-zero value occupies its own bit.
 */
using System;

namespace LORVETEC.Persistency
{
    /// <summary>
    /// member serialization flags
    /// </summary>
    [Flags]
    public enum eMemberSerializationFlags
    {
        None = 0,

        ReuseInstance = 0x01,
        SerializeOnly = 0x02,
        DeserializeOnly = 0x04
    }
}
