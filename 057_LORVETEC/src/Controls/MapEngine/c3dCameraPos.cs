/*
 * Holds a serializable snapshot of a 3D camera's eye point, look-at point, up vector and viewport
 * size, and moves these four values to and from a c3dCamera's fields. Equality operators compare a
 * snapshot with another snapshot or with a live camera.
 */
#region

using System;
using System.Drawing;
using LORVETEC.Graphics.GeomEngine;

#endregion

namespace LORVETEC.Controls.MapEngine
{
    [Serializable]
    public class c3dCameraPos
    {
        public Size Viewport;
        public LORVETEC.Graphics.GeomEngine.tPoint3D EyePos;
        public LORVETEC.Graphics.GeomEngine.tPoint3D LookAtPos;
        public LORVETEC.Graphics.GeomEngine.tPoint3D UpVector;

        /// <summary>
        /// The default camera sits at (0, 0, 260), looks at tPoint3D.Empty, uses tPoint3D.AxisY as
        /// up, and has an empty viewport, so the viewport is ignored in comparisons.
        /// </summary>
        public c3dCameraPos()
        {
            this.EyePos = new LORVETEC.Graphics.GeomEngine.tPoint3D(0, 0, 260);
            this.LookAtPos = LORVETEC.Graphics.GeomEngine.tPoint3D.Empty;
            this.UpVector = LORVETEC.Graphics.GeomEngine.tPoint3D.AxisY;
            this.Viewport = Size.Empty;
        }

        /// <summary>
        /// Takes all four values from the given snapshot through Copy.
        /// </summary>
        public c3dCameraPos(c3dCameraPos oCameraPos) { this.Copy(oCameraPos); }

        public c3dCameraPos(c3dCamera oCamera) { this.Copy(oCamera); }

        #region Object 표준 함수

        public override bool Equals(object Object)
        {
            return base.Equals(Object);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Overwrites all four fields from the source. CopyAt does the reverse, writing this
        /// snapshot into a camera, so a saved view can be restored.
        /// </summary>
        public void Copy(c3dCameraPos oSrcCamera)
        {
            this.EyePos = oSrcCamera.EyePos;
            this.LookAtPos = oSrcCamera.LookAtPos;
            this.UpVector = oSrcCamera.UpVector;
            this.Viewport = oSrcCamera.Viewport;
        }

        public void Copy(c3dCamera oSrcCamera)
        {
            this.EyePos = oSrcCamera.m_oEyePos;
            this.LookAtPos = oSrcCamera.m_oLookAtPos;
            this.UpVector = oSrcCamera.m_oUpVector;
            this.Viewport = oSrcCamera.m_oViewport;
        }

        public void CopyAt(c3dCamera oDstCamera)
        {
            oDstCamera.m_oEyePos = this.EyePos;
            oDstCamera.m_oLookAtPos = this.LookAtPos;
            oDstCamera.m_oUpVector = this.UpVector;
            oDstCamera.m_oViewport = this.Viewport;
        }
        #endregion // Object 표준 함수

        #region 연산자 재정의

        /// <summary>
        /// The viewport is checked only when both sides have one set. An 800x600 snapshot equals an
        /// Empty-viewport snapshot whose eye, look-at and up values match, but does not equal one
        /// at 1024x768.
        /// </summary>
        public static bool operator ==(c3dCameraPos c1, c3dCameraPos c2)
        {
            if (c1.Viewport != Size.Empty && c2.Viewport != Size.Empty && c1.Viewport != c2.Viewport)
                return false;
            return (
                   c1.EyePos == c2.EyePos
                && c1.LookAtPos == c2.LookAtPos
                && c1.UpVector == c2.UpVector
                   );
        }

        public static bool operator !=(c3dCameraPos c1, c3dCameraPos c2)
        { return !(c1 == c2); }


        public static bool operator ==(c3dCameraPos c1, c3dCamera c2)
        {
            if (c1.Viewport != Size.Empty && c2.m_oViewport != Size.Empty && c1.Viewport != c2.m_oViewport) //Viewport == Empty가 될 경우 둘 중 Viewport를 검사하지 않는다.
                return false;
            return (
                   c1.EyePos == c2.m_oEyePos
                && c1.LookAtPos == c2.m_oLookAtPos
                && c1.UpVector == c2.m_oUpVector
                   );
        }

        /// <summary>
        /// Swaps the arguments so the camera-first form reuses the snapshot-first comparison.
        /// </summary>
        public static bool operator ==(c3dCamera c1, c3dCameraPos c2)
        { return (c2 == c1); }

        public static bool operator !=(c3dCameraPos c1, c3dCamera c2)
        { return !(c2 == c1); }

        /// <summary>
        /// Negates the camera-first equality, which in turn swaps the arguments.
        /// </summary>
        public static bool operator !=(c3dCamera c1, c3dCameraPos c2)
        { return !(c1 == c2); }
        #endregion // 연산자 재정의

    }
}
