/*
 * Combinable flags naming the persistence contexts.
 */
using System;

namespace LORVETEC.Persistency
{
    /// <summary>
    /// persistency context
    /// </summary>
    [Flags]
    public enum ePersistencyContext
    {
        None = 0,
        Global = 0x01,
        Local = 0x02,
        /// <summary>
        /// -1 sets every bit, so it covers both Global and Local.
        /// </summary>
        All = -1
    }
}
