using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Streaming
{
    #region IStreamItem

    /// <summary>
    /// A queued streaming request. When resolved it adds its work to the caller's counters, and
    /// Priority is used to order the requests.
    /// </summary>
    internal interface IStreamItem
    {
        ///<summary>
        ///Resolves a request
        ///</summary>
        ///<param name="pItemsResolved">a reference to resolved 3D items counter</param>
        ///<param name="pGeomsResolved">a reference to resolved representation or geometry counter</param>
        bool Resolve(ref int pItemsResolved, ref int pGeomsResolved);

        ///<summary>
        ///Gets the priority of the current request
        ///</summary>
        int Priority();
    }

    #endregion

    #region Enums

    /// <summary>
    /// Streaming granularity, by quad tile or by element, or none.
    /// </summary>
    internal enum eStreamingModes
    {
        None,
        Quad,
        Element
    }

    #endregion
}
