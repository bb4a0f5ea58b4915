/*
 * Stores a named camera view as eye, look-at and up vectors, and derives a bookmark point where
 * the line from the look-at point to the eye meets a plane built from tPoint3D.Empty and the Z
 * axis. ApplyTerrain later replaces that point's height.
 */
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
    internal class cBookmark
    {
        #region Public

        public string m_name;
        public tPoint3D m_eyePos;
        public tPoint3D m_lookAtPos;
        public tPoint3D m_upVector;
        public tPoint3D m_oBookMarkPoint;

        #endregion

        public cBookmark(string name, c3dCamera oCamera) :
            this(name, oCamera.GetEyePos(), oCamera.GetLookAtPos(), oCamera.GetUpVector())
        { }

        public cBookmark(string name, tPoint3D eyePos, tPoint3D lookAtPos, tPoint3D upVector)
        {
            m_name = name;
            m_eyePos = eyePos;
            m_lookAtPos = lookAtPos;
            m_upVector = upVector;

            cLine oLine = new cLine(m_lookAtPos, m_eyePos);
            cPlane oPlane = new cPlane(tPoint3D.Empty, tPoint3D.AxisZ);
            oPlane.Intersection(oLine, ref m_oBookMarkPoint);
        }

        public void ApplyTerrain(c3dTerrain oTerrain)
        {
            double z = 0;
            if (oTerrain != null && oTerrain.Is3D())
                oTerrain.SearchMdtZ(m_oBookMarkPoint.x, m_oBookMarkPoint.y, out z);

            // z stays 0 when no terrain is given or the terrain is not 3D, so the
            // plane-intersection height is overwritten in every case.
            m_oBookMarkPoint.z = z;
        }
    }
}
