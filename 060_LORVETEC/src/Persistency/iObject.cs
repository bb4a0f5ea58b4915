using System;

namespace LORVETEC.Persistency
{
    /// <summary>
    /// object with typical properties
    /// </summary>
    public interface iObject
    {
        /// <summary>
        /// Settable so that loading can restore a saved identity.
        /// </summary>
        Guid Id { get; set; }
        string Name { get; set; }
    }
}
