using System;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Renderer
{
    /// <summary>
    /// Per-object drawing contract. PushDrawingState, RenderObject and PopsDrawingState are meant
    /// to be called in that order on the same renderer and object.
    /// </summary>
    public interface IObjectRenderer
    {
        /// <summary>
        /// Pushs the next rendering state for the input object
        /// </summary>
        /// <param name="oRenderer">the base renderer</param>
        /// <param name="theObject">the object to be drawed</param>
        void PushDrawingState(IRenderer oRenderer, object theObject);

        /// <summary>
        /// Renders the input object on a surface by using an input renderer
        /// </summary>
        /// <param name="oRenderer">the base renderer</param>
        /// <param name="oOwnerObject">the object owner for this object</param>
        /// <param name="oCamera">the camera in charge of scene rendering</param>
        /// <param name="oFullExtent">the general cartesian extent covering all the renderable objects</param>
        /// <param name="theOwner">the owner object</param>
        /// <param name="theObject">the object to be drawed</param>
        /// <param name="pParameters">additional rendering parameters</param>
        void RenderObject(IRenderer oRenderer, c3dObject oOwnerObject, c3dCamera oCamera, cExtent oFullExtent, object theOwner, object theObject, object[] pParameters);

        /// <summary>
        /// Pops the current rendering state for the input object
        /// </summary>
        /// <param name="oRenderer">the base renderer</param>
        /// <param name="theObject">the object to be drawed</param>
        void PopsDrawingState(IRenderer oRenderer, object theObject);

        /// <summary>
        /// Releases what the renderer holds.
        /// </summary>
        void Dispose();
    }

    [Serializable]
    internal enum eHardwareVendors
    {
        Unknown,
        nVIDIA,
        ATI,
        Matrox,
        Intel,
        Generic
    }

    [Serializable]
    public  enum eLightingTypes
    {
        None,
        Flat,
        Shadow,
        SoftShadow
    }

    [Serializable]
    internal enum eQualityRenderers
    {
        Fastest,
        Normal,
        Highest
    }
}
