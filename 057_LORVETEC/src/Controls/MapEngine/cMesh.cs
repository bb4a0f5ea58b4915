using System;
using System.Collections.Generic;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine
{
    /// <summary>
    /// This class is the core definition of the tessellated textured Mesh object.
    /// This is the Typical textured surface.
    /// </summary>
    [Serializable]
    internal class cMesh : cParts
    {
        public tPoint2F[] pTexVtx;			// Texture Verticies if exist
        public tPoint3D[] pNmrVtx;			// Normal Vertices if exist

        //########################################################################

        #region Constructos/Destructor

        /// <summary>
        /// Default Constructor
        /// </summary>
        public cMesh()
        {
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        public cMesh (cMesh oGeometry)
            :base(oGeometry)
        {
            pTexVtx = oGeometry.pTexVtx;
            pNmrVtx = oGeometry.pNmrVtx;
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        public cMesh (cMesh oGeometry, eAssignDataModes eAssignGeometry)
            :base(oGeometry, eAssignGeometry)
        {
            switch (eAssignGeometry)
            {
                // Texture and normal data start empty. The base decides what happens to the
                // points.
                case eAssignDataModes.None:
                    pTexVtx = null;
                    pNmrVtx = null;
                    break;
                // The arrays are shared, so writes through either mesh show in both.
                case eAssignDataModes.Reference:
                    pTexVtx = oGeometry.pTexVtx;
                    pNmrVtx = oGeometry.pNmrVtx;
                    break;
                case eAssignDataModes.Clone:
                    if (oGeometry.pTexVtx != null)
                    {
                        // CopyTo throws if the source array holds more than NumPoints entries.
                        pTexVtx = new tPoint2F[NumPoints];
                        oGeometry.pTexVtx.CopyTo(pTexVtx, 0);
                    }
                    if (oGeometry.pNmrVtx != null)
                    {
                        pNmrVtx = new tPoint3D[NumPoints];
                        oGeometry.pNmrVtx.CopyTo(pNmrVtx, 0);
                    }
                    break;
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~cMesh()
        {
            pTexVtx = null;
            pNmrVtx = null;
        }

        #endregion

        //########################################################################

        #region Geometry Generator Methods
        /// <summary>
        /// Generates a textured ellipsoid (or hemi-ellipsoid) mesh
        /// </summary>
        /// <param name="resolution">master resolution value used to determine the granularity of the sphere</param>
        /// <param name="bHemisphere">half or full sphere?</param>
        /// <returns>cMesh</returns>
        public static cMesh CreateEllipsoid(double size_x, double size_y, double size_z, int resolution, bool bHemisphere)
        {
            cMesh output = new cMesh();

            float two_pi = (float)(Math.PI * 2.0);
            float pi = (float)Math.PI;
            float half_pi = (float)(Math.PI * 0.5);
            float blo_a;         // (a) latitude value
            float blo_b;         // (b) latitude value
            float ogee_min;
            int numa, numb;         // number of points in a and b directions
            int d, k;               // various counters
            int g;
            if (bHemisphere == true)
            {
                // Integer division, so an odd resolution loses one row. A resolution below 4 gives
                // numb below 2.
                numb = resolution / 2;
                ogee_min = half_pi;
            }
            else
            {
                numb = resolution;
                ogee_min = pi;
            }
            numa = (resolution * 2);
            // The step divides by numa - 1, so the last column lands on 2π and repeats the first.
            // This gives the texture seam its own u = 1 column. For resolution 8: numa = 16 and
            // the step is 2π/15.
            blo_a = two_pi / (float)(numa - 1); // dTheta
            // k runs from the top pole (0) to the bottom pole (π), or to the equator (π/2) for a
            // hemisphere. numb must be at least 2, or this divides by zero. For a full sphere at
            // resolution 8: numb = 8 and the step is π/7.
            blo_b = ogee_min / (float)(numb - 1);
            output.NumPoints = numa * numb;
            output.pPoints = new tPoint3D[output.NumPoints];
            output.pTexVtx = new tPoint2F[output.NumPoints];
            // There is one part per longitude column. Points are stored column by column.
            output.NumParts = numa;
            // Each entry is the exclusive end index of one column of numb points. With numb = 8
            // the entries are 8, 16, 24 and so on.
            output.pIxParts = new int[output.NumParts];	//point at the end of a particular line segment
            for (d = 0, g = 0; d < numa; d++)
            {
                float tta = (d * blo_a);
                for (k = 0; k < numb; k++)
                {
                    float ttb = k * blo_b;
                    // circle in x-y plane with radius of sphere
                    output.pPoints[g].x = size_x * Math.Cos(tta) * Math.Sin(ttb);
                    output.pPoints[g].y = size_y * Math.Sin(tta) * Math.Sin(ttb);
                    // compute the height
                    output.pPoints[g].z = size_z * Math.Cos(ttb);
                    // u runs from 0 to exactly 1 across the columns, matching the duplicated seam
                    // column.
                    output.pTexVtx[g].x = (float)d / (float)(numa - 1);
                    // This reduces to k/(numb - 1): 0 at the top pole and 1 at the last row.
                    output.pTexVtx[g].y = 1F - (float)((float)(numb - k - 1) / (float)(numb - 1));
                    g++;
                }
                //This is the '0' index of the next immediate line
                output.pIxParts[d] = g;
            }//next A
            return (output);
        }
        #endregion
    }
}
