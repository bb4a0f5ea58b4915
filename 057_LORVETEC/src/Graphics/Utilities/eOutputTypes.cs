/*
 * Declares three output modes, numbered zero to two in order.
 */
using System;

using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.Utilities
{
    [Serializable]
    internal enum eOutputTypes
    {
	    OneToOne,
	    AllToOne,
	    AllToEcf
    }
}
