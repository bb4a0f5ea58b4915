namespace LORVETEC.Controls.MapEngine.Extensions
{
    /// <summary>
    /// Kind of value the filter configurer (cConfigurer) offers: one per filter of the errors manager.
    /// </summary>
    public enum eTypes
    {
        Code,
        Element,
        GISFile,
        State
    }
}
