namespace LORVETEC.Services.TerrainServer.es.selrevel.seldavo.raster {
    
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.selrevel.es/ws")]
    public enum Language {
        
        castellano,
        
        Spanish,
        
        English,
        
        French,
        
        Basque,
    }
}
