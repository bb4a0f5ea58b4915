namespace LORVETEC.Controls.MapEngine.Extensions
{
    /// <summary>
    /// Configuración del navegador NaCU1: carpeta raíz de los croquis (municipios, polígonos,
    /// parcelas), archivo de simbología y archivo de parcelas urbanas.
    /// </summary>
    internal class cNaCU1BrowserConfig
    {
        public string Path;
        public string SymbologyFile;
        public string ParcelsFile;

        public cNaCU1BrowserConfig()
        {
        }

        public cNaCU1BrowserConfig(string sPath, string sSymbologyFile, string sParcelsFile)
        {
            Path = sPath;
            SymbologyFile = sSymbologyFile;
            ParcelsFile = sParcelsFile;
        }
    }
}
