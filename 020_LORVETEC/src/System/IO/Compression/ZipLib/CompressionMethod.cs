namespace System.IO.Compression.ZipLib
{
    /// <summary>
    /// Values are the numeric method codes written in archive headers, so they must not be
    /// renumbered.
    /// </summary>
    enum CompressionMethod
    {
        /// <summary>
        /// The file is stored (no compression)
        /// </summary>
        Stored = 0,
        /// <summary>
        /// The file is Deflated
        /// </summary>
        Deflated = 8,
        /// <summary>
        /// The file is Deflate-64'ed (i.e. using the Deflate64 algorithm)
        /// </summary>
        Deflate64 = 9,
        /// <summary>
        /// The file is BZip2'ed
        /// </summary>
        BZip2 = 11,
        /// <summary>
        /// WinZip AES compression packs the method in the extra data region
        /// </summary>
        WinZipAES = 99,
    }

}
