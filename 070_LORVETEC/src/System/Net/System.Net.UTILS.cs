namespace System.Net {
    
    
    /// <summary>
    /// Rechazo de certificados de servidor no válidos. Ver MSDN ServicePointManager.CertificatePolicy
    /// </summary>
    [System.Flags()]
    internal enum TypePolicy {
        
        /// <summary>
        /// None
        /// </summary>
        None = 0,
        
        /// <summary>
        /// Certificado con Common Name incorrecto
        /// </summary>
        IncorrectCommonName = 1,
        
        /// <summary>
        /// Certificado de autoridad de certificación desconocida
        /// </summary>
        Untrusted = 2,
        
        /// <summary>
        /// No válido por fecha
        /// </summary>
        DateNoValid = 4,
        
        /// <summary>
        /// Todos los certificados  no válidos
        /// </summary>
        All = 7,
    }
}
