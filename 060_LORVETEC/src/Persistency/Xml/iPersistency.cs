using System.Xml.XPath;

namespace LORVETEC.Persistency.Xml
{
    /// <summary>
    /// inteface for persistable objects
    /// </summary>
    public interface iPersistency
    {
        /// <summary>
        /// Loads state from the XML at the navigator's position; SaveToXML returns that state as a
        /// string.
        /// </summary>
        void LoadFromXML(XPathNavigator oNavigator);
        string SaveToXML();
    }

    /// <summary>
    /// extended interface for persistable objects supporting the persistence context
    /// </summary>
    public interface iPersistencyEx : iPersistency
    {
        /// <summary>
        /// Overload taking the context that selects which scope is loaded or saved.
        /// </summary>
        void LoadFromXML(ePersistencyContext oContext, XPathNavigator oNavigator);
        string SaveToXML(ePersistencyContext oContext);
    }
}
