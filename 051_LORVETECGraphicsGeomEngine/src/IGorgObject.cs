// *** Interface to be implemented by MapObjects ***

using System;

namespace LORVETEC.Graphics.GeomEngine
{
	// Interface to be implemented by MapObjects

  /* Every graph object, that can be used in some geometric computations, has to implement following 
	 * two methods.
	 * 
	 * First is ApplyGorgTransform. It is applicable to the objects, which geometric properties 
	 * are specified by using any "point representation" depended geographic reference system (GRS). 
	 * Following GRS types are recognised: UTM, StateCS, LL84, GEM.
	 * 
	 * It is assumed that any object, which implements this methods, has general coordinate arrays (buffers),
	 * either 3 dimensional or 2 dimensional, in which those positions are stored. positions data type in 
	 * this case is defined as dynamic 1D Array of specified point data type PointXXX, which are for instance:
	 * PointUTM, PointLL84 etc. This data type depends on specified from arguments GRS types.
	 * Each positions array belongs to some geometric component, which essentially can be a line, 
	 * a surface (simple polygon) or a point. Each geometric component data structure in general can be 
	 * described as:
	 * 
	 *	sGeomCompStruct
	 *  {
	 *		double[][] m_arrOrigPositions; // ARRAY INITIALISED IN CONSTRUCTOR !!!
	 *		public void Constructor()
	 *		{
	 *			m_arrOrigPositions = new double[m_arrPositions.Length][];
	 *			System.Array.Copy(m_arrPositions, m_arrOrigPositions, m_arrPositions.Length);
	 *		}
	 *	}
	 *
	 * Most general struct for geometric objects looks like this (for instance ComplexPolygon) :
   * 
	 *	sGeomObjectStruct
	 *	{
	 *		sGeomComponentStruct[] m_arrGeomComponents;
	 *	}
	 *
	 * In description above, this element (m_arrOrigPositions) is a buffer, that holds copy of the positions. 
	 *	
	 * Argument eInputSRS describes system shown above. Argument eOutputSRS describes output system, to wich
	 * must point data be converted. Converted data then must be written to the m_arrPositions array of each
	 * sGeomComponentStruct object. This data format is the most common format, suitable for passing to any
	 * Graph Engine primitive drawing functions.Similarly, the array of points belonging m_arrOrigPositions
	 * must be updated upon change of input coordinate systems.
	 * it is reasonble to implement ApplyGorgTransform method in the same manner, for each sGeomComponentStruct
	 * "sright" point data (such as tPoints2D[] arrays) before doing any 
	 * Observe that originally positions are saved in the m_arrOrigData. This is necessary for an "undo"
	 * operation, which can be considered as inverse operation for ApplyGorgTransform, named 
	 * ResetGorgTransform.
   * 
	 * It is recommended to implement ApplyGorgTransform for 2D and 3D geometric objects. Implementation of this
	 * isn't difficult and usable for output systems supporting 3D coordinates. In general, is a geometric 
	 * object is 3D object, then it has within its properties a flag indicating it: m_bIs3D, for instance.
	 * In such a case, for 2D objects, third coordinate is 0 and z value zero has to be applied prior, to "undo" ApplyGorgTransform call.
   * 
	 * There are two different kind of inverse transformation: first is defined as the "undo" operation and second one as a
	 * ResetGorgTransform. When applying geometric transformations for some objects various computations has to be done, 
   * described in terms of input SRSs, what is usually not the case in regular visual data processing. On the other
   * hand resetting Gorg objects is the case only in the strictly limited context. In other case, this operation requires
   * much more "overhead" due to additional debugging subroutines.
   * 
   * 
	 * This interface defines common methods and properties, which must be implemented by all geometric objects (MapObject 
	 * in this case) that can be rendered by TcGraphEngine -- it distinguishes geo specific object from other 
   * graph entities.
	 * 
	 * You should observe that GorgObject in this context is a vector-geometry specific object. Thus, in a 
	 * context of topological objects, synonim for the GorgObject will be Geack. In some other context 
	 * this term will be resrved to the Geomobject, as a pair of vector-geometry specific object and 
	 * an attribute tacket, which yields for instance user defined, specific color settings, etc.
	 */

	public interface IGorgObject
	{
    // Actions
    
    // Observe: eInputSRS parameter is neccessary to perform conversion. Syetm properties can't be accessed
    //          directly from methods implemeting IGorgObject
    
    void ApplyGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld); // not const (modifications are made in internal buffer objects)

    /// <summary>
    /// Restores the positions kept in the original-position buffers, undoing ApplyGorgTransform for
    /// the same input and output systems.
    /// </summary>
    void ResetGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld); // not const (modifications are made in internal buffer objects)

    /// <summary>
    /// Offsets all stored positions by the given amounts along each axis.
    /// </summary>
    void Translate(double dx, double dy, double dz);
      

		// Queries

		// Returns true if object  is 3D object
		bool Is3D();
	}
}
