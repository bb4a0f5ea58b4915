/*
 * Declares an internal contract for objects that release their rendering context on request.
 */
using LORVETEC.Controls.MapEngine.Renderer;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Renderer.OpenGL
{
    #region IDisposableContext

    internal interface IDisposableContext
    {
        void DisposeContext();
    }

    #endregion
}
