namespace LORVETEC.Persistency
{
    /// <summary>
    /// implicit vs explicit type serialization
    /// </summary>
    public enum eTypeSerializationMode
    {
        Implicit = 1,
        /// <summary>
        /// Explicit is zero, so it is the default value of this enum.
        /// </summary>
        Explicit = 0
    }
}
