/*
 * Serializable value structs holding double coordinates: x and y in 2D, x, y, z and w in 4D.
 */
using System;

namespace LORVETEC.Graphics.GeomEngine
{
	[Serializable]
    public struct tPoint2D
    {
        public double x;
        public double y;
    };

	[Serializable]
    public struct tPoint4D
    {
        public double x;
        public double y;
        public double z;
        public double w;
    };
}
