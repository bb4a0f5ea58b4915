/*
 * Lists the primitive shapes selectable by value, numbered from zero in declaration order, from
 * Square to Globe.
 */
using System;

using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine
{
    #region Enumerations
   
    [Serializable]
    public enum eQuadricTypes
    {
        Square,
        Sphere,
        Cylinder,
        Cone,
        Disk,
        Cube,
        Tetrahedron,
        Octahedron,
        Dodecahedron,
        Icosahedron,
        Torus,
        Teapot,
        Globe
    }

    #endregion    
}
