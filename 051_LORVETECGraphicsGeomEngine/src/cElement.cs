/*
 * Holds one geometric element: a typed point, line or polygon geometry stored as cParts, along
 * with named properties, a cached extent and centroid, state flags and a list of attached user
 * objects. Copy and Clone build elements whose geometry and properties are dropped, shared by
 * reference or deep-copied. Extent and centroid are computed lazily into pExtent and pCentroid, so
 * code that edits points in place must clear them or assign through Geometry, whose setter does
 * that. CheckSpatial builds its predicates on IsPointIn, ContainsExtent and the segment tests of
 * cLine. The Make* and Generalize methods derive cParts through overlay, division, buffering,
 * offsetting and mirroring. Two static events report Dispose calls and finalization of every
 * element.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using LORVETEC.Graphics.GpcEngine;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Structure to define an element (geometry and data)
	/// </summary>
	[Serializable()]public partial class cElement:IGorgObject, IDisposable
	{
		/// <summary>
		/// Static, so one handler list serves every element; it is invoked first thing in Dispose,
		/// before any field is cleared, so handlers still see the element's data.
		/// </summary>
		private static EventHandler m_eDisposeEvent = null;
		/// <summary>
		/// Static handler list raised from the finalizer, so handlers run on the runtime's
		/// finalizer thread at a time the caller does not control.
		/// </summary>
		private static EventHandler m_eDestroyEvent = null;

		#region Public members
		/// <summary>
		/// Selects the branch taken by CheckSpatial, MakeSpatialOperation, GetPerimeter,
		/// CalculateCentroid and ToGraphicsPath; with Null, CheckSpatial returns false and
		/// MakeSpatialOperation returns null.
		/// </summary>
		public eGeometryTypes Type = 0; //!<Type of Geometry (Point, Line, Polygon
		/// <summary>
		/// Bit flags combined with | and tested with &amp;; Copy keeps only Transformed,
		/// Generalized and a single drawing kind, so edit flags never travel to a copy.
		/// </summary>
		public eGeometryStates State = 0; //!<State of Geometry (Added, Deleted, Modified and/or Generalized)
		public cProperty[] pProperties = null; //!<Associated Properties
		/// <summary>
		/// Cached bounds; null means not computed yet, and GetExtent fills it on demand. The
		/// Geometry setter resets it, but direct edits to the points do not.
		/// </summary>
		public cExtent pExtent = null; //!<Extent of element
		/// <summary>
		/// One-slot array, so a missing centroid can be told apart (null) from a computed one; the
		/// point in slot 0 is changed in place by Translate and MakeTo2D.
		/// </summary>
		public tPoint3D[] pCentroid = null; //!<Centroid of element
		/// <summary>
		/// Excluded from serialization, so a deserialized element starts with no user objects; the
		/// array grows and shrinks by exactly one slot per add or remove.
		/// </summary>
		[NonSerialized()]public object[] p_vUserData = null; //!<User data of this class
		public string Name = null; //!<Name of element (used on conventional tables)
		#endregion

		#region Internal members
		/// <summary>
		/// Created here so Copy can fill an existing cParts instead of allocating one.
		/// </summary>
		internal cParts m_oGeometry = new cParts(); //!<Higher structure to store the points of geometry (Point, Line, Polygon)
		#endregion

		/// <summary>
		/// Compared with neighbours' id by GetClosestTo and the shared-point Generalize, which skip
		/// any element carrying the same id as this one.
		/// </summary>
		public int id = -9999; //!<Id of element
		/// <summary>
		/// Kept in step with the "Feature" property by SetProperty.
		/// </summary>
		public int idFeature = -9999; //!<IdFeature value of element

		//****************************** GLOBAL ************************************

		public cElement()
		{
			// The copying constructors reach the same CheckDinkey call through Copy.
			DinkeyHelper.CheckDinkey();
		}

		public cElement(cElement oElement)
		{
			// Shares the source's properties array, centroid array and extent object, so in-place
			// edits on one element show up on the other.
			Copy(oElement);
		}

		public cElement(cElement oElement, eAssignDataModes eAssignGeometry, eAssignDataModes eAssignProperties)
		{
			Copy(oElement, eAssignGeometry, eAssignProperties);
		}

		/// <summary>
		/// Runs even after Dispose, because Dispose does not suppress finalization, so both static
		/// events can fire for one element.
		/// </summary>
		~cElement()
		{
			if (m_eDestroyEvent != null) m_eDestroyEvent(this, EventArgs.Empty);
		}

		public void Dispose()
		{
			// Raised before the references below are dropped, so handlers can still read geometry,
			// properties and user data.
			if (m_eDisposeEvent != null) m_eDisposeEvent(this, EventArgs.Empty);

			p_vUserData = null;
			Name = null;
			// Clears the arrays on this element's own cParts instead of replacing the cParts, so
			// the object that Geometry returns stays non-null.
			Geometry.pIxParts = null;
			Geometry.pPoints = null;
			pProperties = null;
			pCentroid = null;
			pExtent = null;
		}

		/// <summary>
		/// Synchronized accessors on a static event lock on the type, so concurrent subscriptions
		/// from different threads cannot lose a handler.
		/// </summary>
		public static event EventHandler OnDisposeElement
		{
			[MethodImpl(MethodImplOptions.Synchronized)]add
			{
				m_eDisposeEvent = (EventHandler)Delegate.Combine(m_eDisposeEvent, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]remove
			{
				m_eDisposeEvent = (EventHandler)Delegate.Remove(m_eDisposeEvent, value);
			}
		}
		
		public static event EventHandler OnDestroyElement
		{
			[MethodImpl(MethodImplOptions.Synchronized)]add
			{
				m_eDestroyEvent = (EventHandler)Delegate.Combine(m_eDestroyEvent, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]remove
			{
				m_eDestroyEvent = (EventHandler)Delegate.Remove(m_eDestroyEvent, value);
			}
		}

		/// <summary>
		/// Only forwards to Forms.LoginDlg; this class adds no logic to either conversion.
		/// </summary>
		public static string DecodeConnectionString(string sSourceName)
		{
			return Forms.LoginDlg.DecodeConnectionString(sSourceName);
		}
		public static string EncodeConnectionString(string sSourceName)
		{
			return Forms.LoginDlg.EncodeConnectionString(sSourceName);
		}


		//****************************** CONVERSION ************************************

        public static int TypeToID(eGeometryTypes eGeometryType, eGeometryStates eGeometryState)
        {
            // Null, Polygon and Line map straight to fixed codes; every other type is resolved
            // from state flags in the order Cell, Circle, Arc, Text, falling back to 3. For
            // example, a Point whose state has both Circle and Text returns 15, because Circle is
            // tested first.
            switch(eGeometryType)
            {
                case eGeometryTypes.Null:    return 0;
                case eGeometryTypes.Polygon: return 14;
                case eGeometryTypes.Line:    return 12;
                default:
                {
                    if ((eGeometryState & eGeometryStates.Cell) != 0)
						return 2;
					if ((eGeometryState & eGeometryStates.Circle) != 0)
						return 15;
					if ((eGeometryState & eGeometryStates.Arc) != 0)
						return 16;
					if ((eGeometryState & eGeometryStates.Text) != 0)
						return 17;
                    return 3;
                }
            }
        }

        public static int TypeToID(eGeometryTypes eGeometryType)
        {
            // The flag tests in the default branch run against eGeometryStates.None, so only the
            // bits of None decide a non-line, non-polygon code here.
            return TypeToID(eGeometryType, eGeometryStates.None);
        }

        //****************************** GLOBAL ************************************

		/// <summary>
		/// Get or Set Geometry of Element
		/// </summary>
		public cParts Geometry
		{ 
			get
			{
				// Returns the live cParts, not a copy; writing its points directly leaves pExtent
				// and pCentroid stale.
				return m_oGeometry;
			}
			set
			{
				// Replacing the geometry invalidates both caches, which were derived from the old
				// points; they are rebuilt on the next GetExtent or GetCentroid.
				m_oGeometry = value;
				pExtent = null;
				pCentroid = null;
			}
		}

		/// <summary>
		/// Make a shallow copy of Element
		/// </summary>
		/// <param name="oElement">Element to copy</param>
		public void Copy(cElement oElement)
		{
			// Same CheckDinkey call as the default constructor, so every copy path passes through
			// it.
			DinkeyHelper.CheckDinkey();

			id = oElement.id;
			Name = oElement.Name;
			idFeature = oElement.idFeature;
			Type = oElement.Type;

			// Rebuilds State from scratch: Added, Edited, Deleted and the GL flags are dropped,
			// Transformed and Generalized carry over, and only one drawing kind survives, chosen
			// in the order Text, Arc, Cell, Curve, Circle. A source with Arc | Circle | Edited
			// yields Arc.
			State = eGeometryStates.None;
			if ((oElement.State & eGeometryStates.Transformed) != 0)
				State |= eGeometryStates.Transformed;
			if ((oElement.State & eGeometryStates.Generalized) != 0)
				State |= eGeometryStates.Generalized;
			// Tipo de Geometria para Dibujo (Vectorial)
			if ((oElement.State & eGeometryStates.Text) != 0)
				State |= eGeometryStates.Text;
			else if ((oElement.State & eGeometryStates.Arc) != 0)
				State |= eGeometryStates.Arc;
			else if ((oElement.State & eGeometryStates.Cell) != 0)
				State |= eGeometryStates.Cell;
			else if ((oElement.State & eGeometryStates.Curve) != 0)
				State |= eGeometryStates.Curve;
			else if ((oElement.State & eGeometryStates.Circle) != 0)
				State |= eGeometryStates.Circle;

			// Reference assignments: the properties array, centroid array and extent object are
			// shared with the source, so Translate on either element moves the other's centroid
			// and extent too.
			pProperties = oElement.pProperties;
			pCentroid = oElement.pCentroid;
			// Copies into this element's existing cParts rather than swapping in the source's
			// object.
			Geometry.Copy(oElement.Geometry);
			pExtent = oElement.pExtent;
		}

		/// <summary>
		/// Make a copy of Element according parameters
		/// </summary>
		/// <param name="oElement">Element to copy</param>
		/// <param name="eAssignGeometry">Mode to copy geometry</param>
		/// <param name="eAssignProperties">Mode to copy properties</param>
		public void Copy(cElement oElement, eAssignDataModes eAssignGeometry, eAssignDataModes eAssignProperties)
		{
			DinkeyHelper.CheckDinkey();
			// Same id, name, type and state handling as the shallow Copy; only properties and
			// geometry follow the two mode arguments.
			int i, iNumProperties;

			id = oElement.id;
			Name = oElement.Name;
			idFeature = oElement.idFeature;
			Type = oElement.Type;

			State = eGeometryStates.None;
			if ((oElement.State & eGeometryStates.Transformed) != 0)
				State |= eGeometryStates.Transformed;
			if ((oElement.State & eGeometryStates.Generalized) != 0)
				State |= eGeometryStates.Generalized;
			// Tipo de Geometria para Dibujo (Vectorial)
			if ((oElement.State & eGeometryStates.Text) != 0)
				State |= eGeometryStates.Text;
			else if ((oElement.State & eGeometryStates.Arc) != 0)
				State |= eGeometryStates.Arc;
			else if ((oElement.State & eGeometryStates.Cell) != 0)
				State |= eGeometryStates.Cell;
			else if ((oElement.State & eGeometryStates.Curve) != 0)
				State |= eGeometryStates.Curve;
			else if ((oElement.State & eGeometryStates.Circle) != 0)
				State |= eGeometryStates.Circle;

			// None drops properties, Reference shares the source array, and Clone builds a new
			// array whose entries come from the cProperty copy constructor.
			switch(eAssignProperties)
			{
				case eAssignDataModes.None:
				{
					pProperties = null;
					break;
				}
				case eAssignDataModes.Reference:
				{
					pProperties = oElement.pProperties;
					break;
				}
				case eAssignDataModes.Clone:
				{
					if (oElement.pProperties != null)
					{
						iNumProperties = oElement.pProperties.GetLength(0);
						pProperties = new cProperty[iNumProperties];
						for (i = 0; i < iNumProperties; i++)
							pProperties[i] = new cProperty(oElement.pProperties[i]);
					}
					break;
				}
			}

			// None clears centroid and extent and still passes the mode to Geometry.Copy;
			// Reference shares the source caches; Clone gives this element its own copies.
			switch(eAssignGeometry)
			{
				case eAssignDataModes.None:
				{
					pCentroid = null;
					Geometry.Copy(oElement.Geometry, eAssignGeometry);
					pExtent = null;
					break;
				}
				case eAssignDataModes.Reference:
				{
					pCentroid = oElement.pCentroid;
					Geometry.Copy(oElement.Geometry, eAssignGeometry);
					pExtent = oElement.pExtent;
					break;
				}
				case eAssignDataModes.Clone:
				{
					// tPoint3D is a struct, so placing the source's slot 0 into a new one-element
					// array copies the value and later in-place edits stay separate.
					if (oElement.pCentroid != null) 
						pCentroid = new tPoint3D[] {oElement.pCentroid[0]};
					if (oElement.Geometry != null)
						Geometry.Copy(oElement.Geometry, eAssignGeometry);
					if (oElement.pExtent != null)
						pExtent = new cExtent(oElement.pExtent);
					break;
				}
			}
		}

		#region UserData Members
		/// <summary>
		/// Add a new object User Data, if already exist the user object of the same class,
		/// that user object will be substituted for new object parameter.
		/// </summary>
		/// <param name="oObject">New user object</param>
		public void AddUserData(object oObject)
		{
			// A null argument throws here through GetType. An existing entry counts as the same
			// kind when ClassHelper.IsDerivedOfType accepts it for the new object's runtime type,
			// and that entry is replaced in place.
			int i = GetUserDataIndex(oObject.GetType());
			int iLen;
			object[] aUserData;

			if (i != -1)
			{
				p_vUserData[i] = oObject;
				return;
			}
			if (p_vUserData == null)
			{
				p_vUserData = new object[]{oObject};
			}
			else
			{
				// Grows the array by exactly one slot, keeping earlier entries in order and
				// putting the new object last.
				iLen = p_vUserData.GetLength(0);
				aUserData = p_vUserData;
				p_vUserData = new object[iLen + 1];
				aUserData.CopyTo(p_vUserData, 0);
				p_vUserData[iLen] = oObject;
			}
		}

		/// <summary>
		/// Remove an User Data from User Data list
		/// </summary>
		/// <param name="eUserType">Type of User Data what want to removed</param>
		/// <returns>Removed user data if success, or null if nonexistent</returns>
		public object DelUserData(Type eUserType)
		{
			int i;
			// Only the first matching entry is removed; a second entry of the same kind would
			// stay.
			int iIndex = GetUserDataIndex(eUserType);
			int iOldLength;
			int iNewLength;
			object[] aOldUserData;
			object oUserObject = null;

			if (iIndex != -1)
			{
				iOldLength = p_vUserData.GetLength(0);
				oUserObject = p_vUserData[iIndex];
				// Removing the last entry sets the array back to null, which GetUserDataIndex
				// treats as empty.
				if (iOldLength > 1)
				{
					aOldUserData = p_vUserData;
					p_vUserData = new object[iOldLength - 1];
					iNewLength = 0;
					// Copies every slot except iIndex, so the remaining entries keep their
					// relative order.
					for (i = 0; i < iOldLength; i++)
					{
						if (iIndex != i)
							p_vUserData[iNewLength++] = aOldUserData[i];
					}
				}
				else 
					p_vUserData = null;
			}
			return oUserObject;
		}

		/// <summary>
		/// Get a User Data object from User Data list
		/// </summary>
		/// <param name="eClassType">Type of object to find</param>
		/// <returns>User data object, or null if nonexistent</returns>
		public object GetUserData(Type eClassType)
		{
			int i = GetUserDataIndex(eClassType);
			// Returns the first matching object in insertion order, or null when none matches.
			return i == -1 ? null : p_vUserData[i];
		}

		/// <summary>
		/// Get the index of a User Data object from User Data list
		/// </summary>
		/// <param name="eClassType">Type of object to find</param>
		/// <returns>Index of object into User Data list, or -1 if not found</returns>
		public int GetUserDataIndex(Type eClassType)
		{
			// A null list gives a count of 0 and so returns -1. The scan stops at the first entry
			// ClassHelper.IsDerivedOfType accepts, so insertion order decides which of several
			// matches wins.
			for (int i = 0, iLen = p_vUserData?.GetLength(0) ?? 0; i < iLen; i++)
			{
				if (ClassHelper.IsDerivedOfType(p_vUserData[i], eClassType))
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Find if exist a object from User Data list
		/// </summary>
		/// <param name="eClassType">Type of object to find</param>
		/// <returns>True if found, or false if nonexistent</returns>
		public bool HasUserData(Type eClassType)
		{
			return GetUserDataIndex(eClassType) != -1;
		}
		#endregion UserData Members

		//****************************** PROPIEDADES ************************************

		/// <summary>
		/// Get the Property by index in Element Properties collection
		/// (0-Based)
		/// </summary>
		/// <param name="index">Index of property to retrieve</param>
		/// <returns>Property or null if it does not exist</returns>
		public cProperty GetProperty(int index)
		{
			// Returns null when there are no properties or the index falls outside 0 to length-1,
			// instead of throwing.
			return pProperties != null && index >= 0 &&
					index < pProperties.GetLength(0) ?
					pProperties[index] : null;
		}

		/// <summary>
		/// Indexer for element object
		/// </summary>
		public cProperty this[int index] { get { return GetProperty(index); } }

		/// <summary>
		/// Get the Property by name in Element Properties collection
		/// </summary>
		/// <param name="name">Name of property to retrieve</param>
		/// <returns>Property or null if it does not exist</returns>
		public cProperty GetProperty(string name)
		{
			// Any index other than -1 is used directly against pProperties.
			int i = cProperty.IndexOfProperty(name, pProperties);
			return i == -1 ? null : pProperties[i];
		}

		/// <summary>
		/// Indexer for element object
		/// </summary>
		public cProperty this[string name] { get { return GetProperty(name); } }

		public int IndexOfProperty(string name)
		{
			// Exposes the same lookup the name-based GetProperty uses, returning -1 when the name
			// is absent.
			return cProperty.IndexOfProperty(name, pProperties);
		}

		/// <summary>
		/// Set value for a Property by name in Element Properties collection
		/// </summary>
		/// <param name="name">Name of property</param>
		/// <param name="value">New value of property</param>
		/// <returns>True if success, false otherwise</returns>
		public bool SetProperty(string name, object value)
		{
			// Updates only a property that already exists; an unknown name returns false and adds
			// nothing.
			cProperty oProperty = GetProperty(name);
			if (oProperty != null)
			{
				oProperty.Value = value;
				// A case-insensitive match on "Feature" also copies the value into idFeature,
				// converted with ClassHelper.ToInt32, so the field and the property stay in step.
				if (String.Compare(name, "Feature", true) == 0)
					idFeature = ClassHelper.ToInt32(value);
				return true;
			}
			return false;
		}

		//****************************** INCLUSION ************************************

		/// <summary>
		/// Check if a specific point is close entire or in zone contained by geometry
		/// </summary>
		/// <param name="oPoint">Point object to check if it is inside of element</param>
		/// <returns></returns>
		public bool IsPointIn2(tPoint3D oPoint)
		{
			int i = IsPointIn(oPoint);
			// Only results 1 (inside) and 2 (on the boundary) count as in; 0, 4 and 8 give false.
			return i == 1 || i == 2;
		}

		/// <summary>
		/// Check if a specific geometry of part is close entire or in zone contained by geometry
		/// </summary>
		/// <param name="oPart"></param>
		/// <returns></returns>
		public bool IsPointIn2(cPart oPart)
		{
			int i, iNumPoints;

			// Every point of the part must pass; the first failure returns false, and a part with
			// no points returns true. Points are read from pElmPoints offset by StartIndex.
			for (i = 0, iNumPoints = oPart.NumPoints; i < iNumPoints; i++)
			{
				if (!IsPointIn2(oPart.pElmPoints[oPart.StartIndex + i]))
					return false;
			}
			return true;
		}

		public bool IsPointIn2(tPoint3D[] pPoints, int iStartIndex, int iNumPoints)
		{
			int i;

			// Checks the iNumPoints points starting at iStartIndex; a count of 0 returns true.
			for (i = 0; i < iNumPoints; i++)
			{
				if (!IsPointIn2(pPoints[iStartIndex + i]))
					return false;
			}
			return true;
		}

		public bool IsPointIn2(tPoint3D[] pPoints)
		{
			int i, iNumPoints;

			// Every point in the array must be inside or on the boundary; an empty array returns
			// true.
			for (i = 0, iNumPoints = pPoints.GetLength(0); i < iNumPoints; i++)
			{
				if (!IsPointIn2(pPoints[i]))
					return false;
			}
			return true;
		}


		/// <summary>
		/// Check if a specific point is contained by geometry
		/// </summary>
		/// <param name="oPoint">Point object to check if it is contained by Element</param>
		/// <returns>True if the point belongs to the element, False otherwise</returns>
		public bool IsPointContained(tPoint3D oPoint)
		{
			int i = IsPointIn(oPoint);
			// Like IsPointIn2, but result 0 also counts as contained.
			return i == 1 || i == 2 || i == 0;
		}

		
		/// <summary>
		/// Check if a specific point is in a position of the geometry of this element 
		/// relative to its area, if it is inside it returns 1. if it is outside it returns 4, 
		/// if it is on the line between the interior and exterior it returns 2.
		/// </summary>
		/// <param name="oPoint"></param>
		/// <returns></returns>
		public int IsPointIn(tPoint3D oPoint)
		{
			// With part indices present, each ring votes; without them the whole point list is
			// treated as one part.
			if (Geometry.pIxParts != null)
			{
				cPart oPart; 
				int j, iIP, iInt = 0, iExt = 0;

				// Scans rings from last to first. A clockwise ring adds 1 to iInt for inside (1)
				// or to iExt for boundary (2), and a counterclockwise ring subtracts. With a
				// clockwise outer ring and a counterclockwise hole both holding the point, iInt is
				// 1 - 1 = 0, and the result falls through to 4.
				for (j = Geometry.GetSafeNumParts() - 1; j >= 0; j--)
				{
					oPart = new cPart(Geometry, j);
					// A ring result of 0 is returned at once, without consulting the remaining
					// rings.
					if ((iIP = oPart.IsPointIn(oPoint)) == 0) 
                    	return iIP;

					if (oPart.IsCCW())
					{
						switch (iIP)
						{
							case 1: iInt--; break;
							case 2: iExt--; break;
						}
					}
					else 
					{
						switch (iIP)
						{
							case 1: iInt++; break;
							case 2: iExt++; break;
						}
					}
				}
				// A positive iInt gives 1 and a negative one gives 4; only when iInt is 0 does the
				// boundary tally decide, giving 2 when positive and 8 when negative.
				if (iInt != 0)
				{
					if (iInt > 0)
						return 1; // Adentro
					else
						return 4;
				}
				if (iExt != 0)
				{
					if (iExt > 0)
						return 2; // Borde del Area
					else
						return 8;
				}
				return 4; // Afuera de Borde del area
			}
			else
			{
				// Part 0 built from the element covers all its points here, since no part index
				// array exists.
				cPart oPart = new cPart(this, 0);
				return oPart.IsPointIn(oPoint);
			}
		}


		/// <summary>
		/// Check if element is new, deleted or modified
		/// </summary>
		/// <returns>True if Element is new, deleted or modified, false otherwise</returns>
		public bool IsModified()
		{
			// True when any one of Deleted, Edited or Added is set.
			return Convert.ToBoolean(State & eGeometryStates.Deleted) ||
				Convert.ToBoolean(State & eGeometryStates.Edited) ||
				Convert.ToBoolean(State & eGeometryStates.Added);
		}

		/// <summary>
		/// Clear Element State flags about modification
		/// </summary>
		public void ClearModified()
		{
			// Added, Edited and Deleted are cleared, so IsModified is false afterwards, together
			// with the GL and Transformed flags.
			State &= ~(eGeometryStates.Added | eGeometryStates.Edited | eGeometryStates.Deleted);
			State &= ~eGeometryStates.FreeObjGL;
			State &= ~eGeometryStates.OwnsObjGL;
			State &= ~eGeometryStates.Transformed;
		}

		/// <summary>
		/// Check if element must be serialized back to DB.
		/// An Element need to serialize when it is new or modified, but if an element was deleted 
		/// before of insertion/addition to database. This element does not need to 
		/// serialize back to database
		/// </summary>
		/// <returns>True if element need to serialize back to DB, False otherwise</returns>
		public bool NeedSerialize()
		{
			// False only when the element is unmodified or has both Deleted and Added set; an
			// element added and then deleted is never written back, while one that is only deleted
			// still is.
			return ((!Convert.ToBoolean(State & eGeometryStates.Deleted)) ||
				(!Convert.ToBoolean(State & eGeometryStates.Added))) && IsModified();
		}

		/// <summary>
		/// Check if Element has a flag state enabled or modified
		/// </summary>
		/// <param name="eElfState">Flag state (or combine flags) to check</param>
		/// <returns>True if Element has flag state enabled or modified, otherwise false</returns>
		public bool HasFlagState(eGeometryStates eElfState)
		{
			// With combined flags, every bit in eElfState must be set; one of them alone is not
			// enough.
			return (State & eElfState) == eElfState;
		}

		
		/// <summary>
		/// Remove a set of properties of Element by Names
		/// </summary>
		/// <param name="pPropertyNames">array of string with the name of each property</param>
		public void PurgeProperties(string[] pPropertyNames)
		{
			// Builds a new array holding the kept properties in their original order; name
			// matching ignores case. An empty name list keeps every property.
			if (pProperties != null && pProperties.GetLength(0) > 0)
			{
				int i, iLenProp = pProperties.GetLength(0);
				int j, iLenName = pPropertyNames.GetLength(0);
				var oProperties = new List<cProperty>(iLenProp);
				bool bFound;

				for (i = 0; i < iLenProp; i++)
				{
					bFound = false;
					// La propiedad P no puede ser purgada
					for (j = 0; j < iLenName; j++)
					{
						if (pProperties[i].Type == ePropertyTypes.PropertyP ||
							(String.Compare(pPropertyNames[j], pProperties[i].Name, true) == 0))
						{
							bFound = true;
							break;
						}
					}
					if (!bFound)
						oProperties.Add(pProperties[i]);
				}
				pProperties = oProperties.ToArray();
			}
		}

		public void PurgeProperties(string sPropertyName)
		{
			// Skips the wrapping array when there are no properties to purge.
			if (pProperties != null && pProperties.GetLength(0) > 0)
				PurgeProperties(new string[]{sPropertyName});
		}
		

		/// <summary>
		/// Get Z value of a point projected with normal vector to geometry current
		/// </summary>
		/// <param name="pt">Point to project</param>
		/// <returns>Z value for projected point</returns>
		public double GetZproject(tPoint3D pt)
		{
			// Fewer than three points cannot define a plane, so the -9999.0 result is returned
			// instead.
			if (Geometry.NumPoints < 3)
				return -9999.0;
			if (Geometry.NumPoints > 4)
			{
				// The third plane point starts in the middle of the point list; with 10 points it
				// starts at index 5.
				int i = Geometry.NumPoints / 2;
				tPoint3D pt1 = Geometry.pPoints[0];
				tPoint3D pt2 = Geometry.pPoints[1];
				tPoint3D pt3 = Geometry.pPoints[i];

				// Moves the third point forward while cLine.Aligned reports it as aligned with the
				// first two, stopping at the end of the list; if no point passes, the last one
				// examined is used.
				while(cLine.Aligned(pt1, pt2, pt1, pt3) != 0 &&
					(++i) < Geometry.NumPoints)
					pt3 = Geometry.pPoints[i];
				return tPoint3D.GetZproject(pt1, pt2, pt3, pt);
			}
			else
				return tPoint3D.GetZproject(
					Geometry.pPoints[0], Geometry.pPoints[1], Geometry.pPoints[2], pt);
		}

		public bool CheckSpatial(eSearchingModes eSearchingMode,cElement oTstElement)
		{
			// CheckSpatial answers whether this element relates to oTstElement in the given mode.
			// Null type, empty geometry on either side, or non-overlapping 2D extents return false
			// before any detailed test.
			int i = 0, j = 0, k, l;
			int n = 0, m = 0, a = 0, b = 0;
			cPart poPart = null, taPart1 = null, saPart1 = null, raPart1 = null, raPart2 = null;

			if (Type == eGeometryTypes.Null)
				return false;
			if (Geometry.NumPoints <= 0 || oTstElement.Geometry.NumPoints <= 0)
				return false;
			if (!GetExtent().Overlaps2D(oTstElement.GetExtent()))
				return false;
			// Overlaps is decided on extents alone; no geometry is compared.
			if (eSearchingMode == eSearchingModes.Overlaps)
				return true;
			
			switch(Type)
			{
				case eGeometryTypes.Point:
				{
					switch(eSearchingMode)
					{
						case eSearchingModes.Contains:
						{
							// A point contains only another point equal to it within the 2D
							// tolerance of CmpDp2dTol.
							return oTstElement.Type == eGeometryTypes.Point &&
								tPoint3D.CmpDp2dTol(Geometry.pPoints[0], oTstElement.Geometry.pPoints[0]);
						}
						case eSearchingModes.Crosses:
						case eSearchingModes.Touches:
						{
							if (oTstElement.Type == eGeometryTypes.Point)
							{
								return tPoint3D.CmpDp2dTol(Geometry.pPoints[0], oTstElement.Geometry.pPoints[0]);
							}
							else if (oTstElement.Type == eGeometryTypes.Line)
							{
								// The point touches or crosses a line when it lies on any segment
								// of any part, meaning PointInSegment2D returns a value other than
								// -1.
								for (i = 0, j = oTstElement.Geometry.GetSafeNumParts(); i < j; i++)
								{
									taPart1 = new cPart(oTstElement.Geometry, i);
									for (k = 0, l = taPart1.NumPoints - 1; k < l; k++)
									{
										if (cLine.PointInSegment2D(taPart1.pElmPoints[taPart1.StartIndex + k],
											taPart1.pElmPoints[taPart1.StartIndex + k + 1], Geometry.pPoints[0]) != -1)
											return true;
									}
								}
								return false;
							}
							else if (oTstElement.Type == eGeometryTypes.Polygon)
							{
								// Boundary-type results 2, 0 and 8 satisfy Touches; anything other
								// than outside (4) or 8 satisfies Crosses, so an interior point
								// (1) crosses without touching.
								int iRV = oTstElement.IsPointIn(Geometry.pPoints[0]);
								switch(iRV)
								{
									case 2: case 0: case 8: 
									{
										if (eSearchingMode == eSearchingModes.Touches)
											return true;
										break;
									}
								}
								switch(iRV)
								{
									case 4: case 8:
										break;
									default:
									{
										if (eSearchingMode == eSearchingModes.Crosses)
											return true;
										break;
									}
								}
								return false;
							}
							return false;
						}
						case eSearchingModes.Within:
						{
							// Within needs a polygon holding the point inside or on its boundary.
							return oTstElement.Type == eGeometryTypes.Polygon &&
								oTstElement.IsPointIn2(Geometry.pPoints[0]);
						}
					}
					// Modes not handled above break out and reach the final return true.
					break;
				}
				case eGeometryTypes.Line:
				{
					switch(eSearchingMode)
					{
						case eSearchingModes.Contains:
						{
							// A line contains only points lying on one of its segments; for any
							// other operand type Contains is false.
							if (oTstElement.Type == eGeometryTypes.Point)
							{
								for (i = 0, j = Geometry.GetSafeNumParts(); i < j; i++)
								{
									poPart = new cPart(Geometry, i);
									for (k = 0, l = poPart.NumPoints - 1; k < l; k++)
									{
										if (cLine.PointInSegment2D(poPart.pElmPoints[poPart.StartIndex + k],
											poPart.pElmPoints[poPart.StartIndex + k + 1], oTstElement.Geometry.pPoints[0]) != -1)
											return true;
									}
								}
                                return false;
							}
							return false;
						}
						case eSearchingModes.Crosses:
						{
							// A point crosses the line when it lies on a segment, the same test as
							// Contains.
							if (oTstElement.Type == eGeometryTypes.Point)
							{
								for (i = 0, j = Geometry.GetSafeNumParts(); i < j; i++)
								{
									poPart = new cPart(Geometry, i);
									for (k = 0, l = poPart.NumPoints - 1; k < l; k++)
									{
										if (cLine.PointInSegment2D(poPart.pElmPoints[poPart.StartIndex + k],
											poPart.pElmPoints[poPart.StartIndex + k + 1], oTstElement.Geometry.pPoints[0]) != -1)
											return true;
									}
								}
								return false;
							}
							else if (oTstElement.Type == eGeometryTypes.Polygon)
							{
								// For a polygon operand, any vertex of this line inside or on the
								// polygon is enough; otherwise the segment crossing test below
								// runs.
								for (k = 0,l = Geometry.NumPoints; k < l; k++)
								{
									if (oTstElement.IsPointIn2(Geometry.pPoints[k]))
										return true;
								}
							}
							for (i = 0, j = Geometry.GetSafeNumParts(); i < j; i++)
							{
								saPart1 = new cPart(Geometry, i);
								for (k = 0, l = oTstElement.Geometry.GetSafeNumParts(); k < l; k++)
								{
									raPart2 = new cPart(oTstElement.Geometry, k);
									for (n = 0, m = saPart1.NumPoints - 1; n < m; n++)
									{
										for (a = 0, b = raPart2.NumPoints - 1; a < b; a++)
										{
											// Compares every segment of every part of this line
											// with every segment of the operand; any crossing
											// (result other than -1) returns true.
											if (cLine.Crossings2D(
												saPart1.pElmPoints[saPart1.StartIndex + n], 
												saPart1.pElmPoints[saPart1.StartIndex + n + 1], 
												raPart2.pElmPoints[raPart2.StartIndex + a], 
												raPart2.pElmPoints[raPart2.StartIndex + a + 1], out _, out _) != -1)
												return true;
										}
									}
								}
							}
							return false;
						}
						case eSearchingModes.Touches:
						{
							// Against a point, touching means the point lies on one of the line's
							// segments.
							if (oTstElement.Type == eGeometryTypes.Point)
							{
								for (i = 0, j = Geometry.GetSafeNumParts(); i < j; i++)
								{
									poPart = new cPart(Geometry, i);
									for (k = 0, l = poPart.NumPoints - 1; k < l; k++)
									{
										if (cLine.PointInSegment2D(poPart.pElmPoints[poPart.StartIndex + k],
											poPart.pElmPoints[poPart.StartIndex + k + 1], oTstElement.Geometry.pPoints[0]) != -1)
											return true;
									}
								}
							}
							else
							{
								for (i = 0, j = Geometry.GetSafeNumParts(); i < j; i++)
								{
									taPart1 = new cPart(Geometry, i);
									for (k = 0, l = oTstElement.Geometry.GetSafeNumParts(); k < l; k++)
									{
										raPart2 = new cPart(oTstElement.Geometry, k);
										for (n = 0, m = taPart1.NumPoints - 1; n < m; n++)
										{
											// Tests every vertex of the operand part against this
											// segment, so the bound is the full point count, not
											// count - 1.
											for (a = 0, b = raPart2.NumPoints; a < b; a++)
											{
												if (cLine.PointInSegment2D(
													taPart1.pElmPoints[taPart1.StartIndex + n], 
													taPart1.pElmPoints[taPart1.StartIndex + n + 1], raPart2.pElmPoints[raPart2.StartIndex + a]) != -1)
													return true;
											}
										}
										// The reverse direction: vertices of this line lying on
										// the operand's segments also count as touching.
										for (a = 0, b = raPart2.NumPoints - 1; a < b; a++)
										{
											for (n = 0, m = taPart1.NumPoints; n < m; n++)
											{
												if (cLine.PointInSegment2D(raPart2.pElmPoints[raPart2.StartIndex + a], 
													raPart2.pElmPoints[raPart2.StartIndex + a + 1], taPart1.pElmPoints[taPart1.StartIndex + n]) != -1)
													return true;
											}
										}
									}
								}
							}
							return false;
						}
						case eSearchingModes.Within:
						{
							if (oTstElement.Type == eGeometryTypes.Polygon)
							{
								// Fast path: if the polygon holds this line's whole extent box,
								// the line is within it.
								if (oTstElement.ContainsExtent(GetExtent()))
									return true;
								// Every vertex must be inside the polygon; then the line must not
								// cross it, which reuses the Crosses branch above.
								for (k = 0,l = Geometry.NumPoints; k < l; k++)
								{
									if (!oTstElement.IsPointContained(Geometry.pPoints[k]))
										return false;
								}
								return !CheckSpatial(eSearchingModes.Crosses, oTstElement);
							}
							return false;
						}
					}
					break;
				}
				case eGeometryTypes.Polygon:
				{
					switch(eSearchingMode)
					{
						case eSearchingModes.Contains:
						{
							// Fast path: the operand's extent box lying fully inside this polygon
							// settles Contains at once.
							if (ContainsExtent(oTstElement.GetExtent()))
								return true;
							if (oTstElement.Type == eGeometryTypes.Polygon)
							{
								// For a polygon operand, its inner centroid must also be
								// contained, in addition to the vertex test below.
								tPoint3D ptInTest = oTstElement.GetCentroid(eCentroidSearchingModes.Within);
								if (!IsPointContained(ptInTest))
									return false;
							}
							for (k = 0,l = oTstElement.Geometry.NumPoints; k < l; k++)
							{
								if (!IsPointContained(oTstElement.Geometry.pPoints[k]))
									return false;
							}
							// A point operand passes once its single vertex is contained.
							if (oTstElement.Type == eGeometryTypes.Point)
								return true;
							// Any proper crossing between this polygon's rings and the operand's
							// segments fails Contains; crossings that land exactly on one of the
							// four segment end points, compared with tPoint3D's != operator, are
							// tolerated, so shared vertices do not count.
							for (i = 0, j = Geometry.GetSafeNumParts(); i < j; i++)
							{
								taPart1 = new cPart(Geometry, i);
								tPoint3D[] ptlsL1 = taPart1.pElmPoints;
								int strL1 = taPart1.StartIndex;
								for (k = 0, l = oTstElement.Geometry.GetSafeNumParts(); k < l; k++)
								{
									saPart1 = new cPart(oTstElement.Geometry, k);
									tPoint3D[] ptLsL2 = saPart1.pElmPoints;
									int strl2 = saPart1.StartIndex;
									for (n = 0, m = taPart1.NumPoints - 1; n < m; n++)
									{
										for (a = 0, b = saPart1.NumPoints - 1; a < b; a++)
										{
											tPoint3D ptLtRet, ptL1Start = ptlsL1[strL1 + n];
											tPoint3D ptL1End = ptlsL1[strL1 + n + 1];
											tPoint3D ptL2Start = ptLsL2[strl2 + a];
											tPoint3D ptL2End = ptLsL2[strl2 + a + 1];
											if (cLine.Crossings(
												ptL1Start, ptL1End, ptL2Start, ptL2End,
												out ptLtRet) == 1 && (ptL1Start != ptLtRet) &&
												(ptL1End != ptLtRet) && (ptL2Start != ptLtRet) && 
												(ptL2End != ptLtRet))
											{
												return false;
											}
										}
									}
								}
							}
							return true;
						}
						case eSearchingModes.Crosses:
						{
							// Any operand vertex inside or on this polygon already means crossing.
							for (k = 0,l = oTstElement.Geometry.NumPoints; k < l; k++)
							{
								if (IsPointContained(oTstElement.Geometry.pPoints[k]))
									return true;
							}
							// For a line operand, any segment crossing between the ring and the
							// line counts; other operand types instead test this polygon's
							// vertices against the operand.
							if (oTstElement.Type == eGeometryTypes.Line)
							{
								for (i = 0, j = Geometry.GetSafeNumParts(); i < j; i++)
								{
									saPart1 = new cPart(Geometry, i);
									tPoint3D[] ptlsL1 = saPart1.pElmPoints;
									int strL1 = saPart1.StartIndex;
									for (k = 0, l = oTstElement.Geometry.GetSafeNumParts(); k < l; k++)
									{
										raPart1 = new cPart(oTstElement.Geometry, k);
										tPoint3D[] ptLsL2 = raPart1.pElmPoints;
										int strl2 = raPart1.StartIndex;
										for (n = 0, m = saPart1.NumPoints - 1; n < m; n++)
										{
											for (a = 0, b = raPart1.NumPoints - 1; a < b; a++)
											{
												if (cLine.Crossings(
													ptlsL1[strL1 + n], ptlsL1[strL1 + n + 1],
													ptLsL2[strl2 + a], ptLsL2[strl2 + a + 1],
													out _) == 1)
													return true;
											}
										}
									}
								}
							}
							else // Another Geometry
							{
								for (k = 0,l = Geometry.NumPoints; k < l; k++)
								{
									if (oTstElement.IsPointContained(Geometry.pPoints[k]))
										return true;
								}
							}
							return false;
						}
						case eSearchingModes.Touches:
						{
							// A point touches when it lies on one of the ring segments.
							if (oTstElement.Type == eGeometryTypes.Point)
							{
								for (i = 0, j = Geometry.GetSafeNumParts(); i < j; i++)
								{
									taPart1 = new cPart(Geometry, i);
									for (k = 0, l = taPart1.NumPoints - 1; k < l; k++)
									{
										if (cLine.PointInSegment2D(taPart1.pElmPoints[taPart1.StartIndex + k],
											taPart1.pElmPoints[taPart1.StartIndex + k + 1], oTstElement.Geometry.pPoints[0]) != -1)
											return true;
									}
								}
							}
							else
							{
								// Otherwise a vertex of either geometry lying on a segment of the
								// other counts as touching, in both directions.
								for (i = 0, j = Geometry.GetSafeNumParts(); i < j; i++)
								{
									raPart1 = new cPart(Geometry, i);
									for (k = 0, l = oTstElement.Geometry.GetSafeNumParts(); k < l; k++)
									{
										raPart2 = new cPart(oTstElement.Geometry, k);
										for (n = 0, m = raPart1.NumPoints - 1; n < m; n++)
										{
											for (a = 0, b = raPart2.NumPoints; a < b; a++)
											{
												if (cLine.PointInSegment2D(raPart1.pElmPoints[raPart1.StartIndex + n], 
													raPart1.pElmPoints[raPart1.StartIndex + n + 1], raPart2.pElmPoints[raPart2.StartIndex + a]) != -1)
													return true;
											}
										}
										for (a = 0, b = raPart2.NumPoints - 1; a < b; a++)
										{
											for (n = 0, m = raPart1.NumPoints; n < m; n++)
											{
												if (cLine.PointInSegment2D(raPart2.pElmPoints[raPart2.StartIndex + a], 
													raPart2.pElmPoints[raPart2.StartIndex + a + 1], raPart1.pElmPoints[raPart1.StartIndex + n]) != -1)
													return true;
											}
										}
									}
								}
							}
							return false;
						}
						case eSearchingModes.Within:
						{
							if (oTstElement.Type == eGeometryTypes.Polygon)
							{
                                // Fast path through the operand's containment of this polygon's
                                // extent box.
                                if (oTstElement.ContainsExtent(GetExtent()))
                                    return true;
								if (Type == eGeometryTypes.Polygon)
								{
									// This polygon's inner centroid must lie in the operand, then
									// every vertex must.
									tPoint3D ptInside = GetCentroid(eCentroidSearchingModes.Within);
									if (!oTstElement.IsPointContained(ptInside))
										return false;
								}
								for (k = 0,l = Geometry.NumPoints; k < l; k++)
								{
									if (!oTstElement.IsPointContained(Geometry.pPoints[k]))
										return false;
								}
								// Any vertex of either geometry lying on the other's segments
								// makes Within false, so polygons sharing a boundary are not
								// within each other.
								for (i = 0, j = Geometry.GetSafeNumParts(); i < j; i++)
								{
									saPart1 = new cPart(Geometry, i);
									for (k = 0, l = oTstElement.Geometry.GetSafeNumParts(); k < l; k++)
									{
										raPart1 = new cPart(oTstElement.Geometry, k);
										for (n = 0, m = saPart1.NumPoints - 1; n < m; n++)
										{
											for (a = 0, b = raPart1.NumPoints; a < b; a++)
											{
												if (cLine.PointInSegment2D(saPart1.pElmPoints[saPart1.StartIndex + n], 
													saPart1.pElmPoints[saPart1.StartIndex + n + 1], raPart1.pElmPoints[raPart1.StartIndex + a]) != -1)
													return false;
											}
										}
										for (a = 0, b = raPart1.NumPoints - 1; a < b; a++)
										{
											for (n = 0, m = saPart1.NumPoints; n < m; n++)
											{
												if (cLine.PointInSegment2D(raPart1.pElmPoints[raPart1.StartIndex + a], 
													raPart1.pElmPoints[raPart1.StartIndex + a + 1], saPart1.pElmPoints[saPart1.StartIndex + n]) != -1)
													return false;
											}
										}
									}
								}
								return true;
							}
							return false;
						}
					}
					break;
				}
				default:
					// Null and any other type not listed above are never related.
					return false;
			}
			// Reached only when a type's inner switch had no case for the mode.
			return true;
		}

		/// <summary>
		/// Check if an Extent object is inside of perimeter or contained by current Polygon or MultiPolygon geometry
		/// </summary>
		/// <param name="oExtent">Extent to check if it is contained</param>
		/// <returns>True if extent is contained by perimeter, false otherwise</returns>
		internal bool ContainsExtent(cExtent oExtent)
		{
			int i, j, k, l;
			// Indices 0 to 4 of the bound points are read below, so GetBoundPoints must return at
			// least five points; the first four corners must all be contained before any edge
			// tests run.
			tPoint3D[] poPts = oExtent.GetBoundPoints();

			if (!IsPointContained(poPts[0]) ||
				!IsPointContained(poPts[1]) ||
				!IsPointContained(poPts[2]) ||
				!IsPointContained(poPts[3]))
				return false;

			// The box must also stay clear of the boundary: a bound point on any ring segment, or
			// any ring vertex on a box edge, returns false.
			for (i = 0, j = Geometry.GetSafeNumParts(); i < j; i++)
			{
				cPart taPart = new cPart(Geometry, i);
				
				for (k = 0, l = taPart.NumPoints - 1; k < l; k++)
				{
					// Tests the five bound points against this ring segment.
					for (int x = 0, y = 5; x < y; x++)
					{
						if (cLine.PointInSegment2D(
							taPart.pElmPoints[taPart.StartIndex + k],
							taPart.pElmPoints[taPart.StartIndex + k + 1], poPts[x]) != -1)
							return false;
					}
				}
				// Walks the four box edges from poPts[x] to poPts[x + 1] and tests each ring
				// vertex against them.
				for (int x = 0, y = 4; x < y; x++)
				{
					for (k = 0, l = taPart.NumPoints - 1; k < l; k++)
					{
						if (cLine.PointInSegment2D(poPts[x], poPts[x + 1], 
							taPart.pElmPoints[taPart.StartIndex + k]) != -1)
							return false;
					}
				}
			}
			return true;
		}


		/// <summary>
		/// Checks points and validity of element geometry
		/// </summary>
		/// <param name="bPurgeInvalid">Nullifies a element and marks it as null ("Deleted") if it's invalid</param>
		/// <returns>True if the element is valid, false otherwise</returns>
		public bool CheckElement(bool bPurgeInvalid)
		{
			// si tiene menos de 3 puntos, el polígono es inválido
			bool bValido = true;
			// Thresholds: a point needs one vertex, a line two vertices and a perimeter of at
			// least 0.0001, a polygon three vertices and an area above 0.0001; other types are
			// always valid.
			switch(Type)
			{
				case eGeometryTypes.Point:
				{
					if (Geometry.NumPoints < 1)
						bValido = false;
					break;
				}
				case eGeometryTypes.Line:
				{
					if (Geometry.NumPoints < 2 || GetPerimeter() < 0.0001)
						bValido = false;
					break;
				}
				case eGeometryTypes.Polygon:
				{
					if (Geometry.NumPoints < 3 || GetArea() <= 0.0001)
						bValido = false;
					break;
				}
			}
			if (bValido)
			{
				if (Type == eGeometryTypes.Polygon)
				{
					// Valid polygons get closed rings, and their first part is reversed when
					// counterclockwise, so the outer ring ends up clockwise; later parts are left
					// as they are.
					Geometry.CloseRings();
					cPart tmpPart = new cPart(Geometry, 0);
					if (tmpPart.IsCCW())
						tmpPart.SwapPoints();
				}
			}
			if (bPurgeInvalid && (!bValido))
            {
				// Purging unloads the geometry and sets the type to Null, so spatial checks and
				// operations later ignore the element.
				Geometry.Unload();
				Type = eGeometryTypes.Null; // This is for Destruction Process
            }
			return bValido;
		}

		/// <summary>
		/// Change ccordinates values of geometry with x, y and z real values to apply as displacement
		/// </summary>
		/// <param name="dx">Horizontal displacement (to Right in Y positive coord +Y)</param>
		/// <param name="dy">Vertical displacement (to Top in X positive coord +X)</param>
		/// <param name="dz">Verical displacement (to Outer in Z positive coord)</param>
		public void Translate(double dx, double dy, double dz)
		{
			// Points are moved before the extent check below, so that check compares the moved
			// first point with the moved extent.
			if (m_oGeometry != null && m_oGeometry.pPoints != null)
				m_oGeometry.Translate(dx, dy, dz);
			// The centroid array may be shared with a Reference copy, in which case that copy's
			// centroid moves as well.
			if (pCentroid != null)
				pCentroid[0].Translate(dx, dy, dz);
			if (pExtent != null)
			{   // Bounding offset problems
				// The cached extent moves only when the moved first vertex falls inside the moved
				// extent widened by CNS_MIN_TOLERANCE. Extent x 0..10 with dx 5 and a first vertex
				// at 3 (now 8) gives a window of about 5..15, so the extent is shifted; with no
				// points it is always shifted.
				bool bProcess = true;
				if (m_oGeometry != null && m_oGeometry.pPoints != null)
				{
					double xP = Geometry.pPoints[0].x;
					double yP = Geometry.pPoints[0].y;
					double xL = dx + pExtent.xLow - tPoint3D.CNS_MIN_TOLERANCE;
					double yL = dy + pExtent.yLow - tPoint3D.CNS_MIN_TOLERANCE;
					double xH = dx + pExtent.xHigh + tPoint3D.CNS_MIN_TOLERANCE;
					double yH = dy + pExtent.yHigh + tPoint3D.CNS_MIN_TOLERANCE;
					
					if (xP < xL || yP < yL || xP > xH || yP > yH)
					{
						// Tolerance is high and exceeded.
						bProcess = false;
					}
				}
				if (bProcess)
					pExtent.Translate(dx, dy, dz);
			}
		}
		public void Translate(double dx, double dy)
		{
			// A two-dimensional shift leaves Z unchanged.
			Translate(dx, dy, 0);
		}
		public void Translate(tPoint3D oOffset)
		{
			Translate(oOffset.x, oOffset.y, oOffset.z);
		}
		public void MakeTo2D()
		{
			// Flattens the cached extent and centroid together with the points, so the caches stay
			// consistent without being rebuilt.
			if (pExtent != null)
				pExtent.zLow = pExtent.zHigh = 0.0;
			if (pCentroid != null)
				pCentroid[0].z = 0.0;

			// When the element owns a GL object, FreeObjGL is set as well, so that the flattened
			// geometry is rebuilt there.
			if ((State & eGeometryStates.OwnsObjGL) != 0)
				State |= eGeometryStates.FreeObjGL;

			Geometry.MakeTo2D();
		}

		/// <summary>
		/// Get a copy of cExtent of element
		/// </summary>
		/// <param name="bForceRecalculate">Flag to recalculate values after validate with current geometry</param>
		/// <returns>Extent of element, null if geometry is empty</returns>
		public cExtent GetExtent(bool bForceRecalculate)
		{
			int i, j;

			// Recomputes in place only when an extent is already cached and there are points;
			// otherwise this is the same as GetExtent(). Either way the caller receives a copy.
			if (bForceRecalculate && pExtent != null && m_oGeometry.NumPoints > 0)
			{
				pExtent.Copy(m_oGeometry.pPoints[0]);
				// The start cicle point has been exhaustively checked and 
				// the rest of the points will be checked if any is a marginal point

				// only one point of circle, It has radius properties
				if ((State & eGeometryStates.Circle) != 0 && 
					Geometry.NumPoints == 1 && (GetProperty("radius") != null || 
					GetProperty("xscale") != null || GetProperty("yscale") != null))
				{
					// A single-point circle with a radius property spans radius on both axes;
					// xscale overrides the X half-width and yscale the Y half-width, and each
					// defaults to 1.0. A circle at (10,20) with radius 5 gives 5..15 by 15..25,
					// and adding xscale 2 gives 8..12 in X.
					double radio = 1.0, desp = 1.0;
					tPoint3D pt;
					int index = 0;

					if ((index = cProperty.IndexOfProperty("radius", pProperties)) != -1)
						radio = desp = Convert.ToDouble(pProperties[index].Value);
					if ((index = cProperty.IndexOfProperty("xscale", pProperties)) != -1)
						radio = Convert.ToDouble(pProperties[index].Value);
					if ((index = cProperty.IndexOfProperty("yscale", pProperties)) != -1)
						desp = Convert.ToDouble(pProperties[index].Value);

					pt = m_oGeometry.pPoints[0];
					pExtent.Add(new tPoint3D(pt.x - radio, pt.y - desp));
					pExtent.Add(new tPoint3D(pt.x + radio, pt.y + desp));
				}
				// Starts from point 0 and grows over the remaining points.
				for (i = 1, j = Geometry.NumPoints; i < j; i++)
					pExtent.Add(Geometry.pPoints[i]);
			}
			return GetExtent();
		}
		/// <summary>
		/// Get a copy of cExtent of element
		/// </summary>
		/// <returns>Extent of element, null if geometry is empty</returns>
		public cExtent GetExtent()
		{
			// A cached extent is returned as a copy; an element without points gets a new
			// cExtent(true) and nothing is cached.
			if (pExtent != null)
				return new cExtent(pExtent);
			else if (Geometry.NumPoints <= 0)
				return new cExtent(true);
			else
			{
				cExtent oRetVal = new cExtent(true);
				int i, j;

				// Same circle handling as the recalculating overload, but built into a new extent.
				oRetVal.Copy(m_oGeometry.pPoints[0]);
				// The start cicle point has been exhaustively checked and 
				// the rest of the points will be checked if any is a marginal point

				// only one point of circle, It has radius and scale property
				if ((State & eGeometryStates.Circle) != 0 && 
					Geometry.NumPoints == 1 && (GetProperty("radius") != null || 
					GetProperty("xscale") != null || GetProperty("yscale") != null))
				{
					double radio = 1.0, desp = 1.0;
					tPoint3D pt;
					int index = 0;

					if ((index = cProperty.IndexOfProperty("radius", pProperties)) != -1)
						radio = desp = Convert.ToDouble(pProperties[index].Value);
					if ((index = cProperty.IndexOfProperty("xscale", pProperties)) != -1)
						radio = Convert.ToDouble(pProperties[index].Value);
					if ((index = cProperty.IndexOfProperty("yscale", pProperties)) != -1)
						desp = Convert.ToDouble(pProperties[index].Value);

					pt = m_oGeometry.pPoints[0];
					oRetVal.Add(new tPoint3D(pt.x - radio, pt.y - desp));
					oRetVal.Add(new tPoint3D(pt.x + radio, pt.y + desp));
				}
				for (i = 1, j = Geometry.NumPoints; i < j; i++)
					oRetVal.Add(Geometry.pPoints[i]);
				// This first computation caches and returns the same instance, so changes made to
				// it by the caller change the cache; later calls return copies.
				pExtent = oRetVal;
				return oRetVal;
			}
		}

		public double GetPerimeter()
		{
			// Polygons measure closed rings, other types measure open paths.
			return Geometry.GetPerimeter(Type == eGeometryTypes.Polygon);
		}
		
		public double GetArea()
		{
			return Geometry.GetArea();
		}

		/// <summary>
		/// Get or Set the extent of real geometry
		/// In undefined or unloaded extent a unit extent will be generated
		/// </summary>
		public cExtent Extent
		{
			get
			{
				// Returns the cached object itself, not a copy, so changes through this property
				// alter the cache; when nothing is cached, GetExtent computes and caches it first.
				return pExtent != null ? pExtent : GetExtent();
			}
			set
			{
				pExtent = value;
			}
		}

		/// <summary>
		/// Check if Element has a centroid calculated
		/// </summary>
		/// <returns>if Centroid is calculated and loaded in memory returns true, otherwise false</returns>
		public bool HasLoadedCentroid()
		{
			return pCentroid != null;
		}
		
		public cElement GetClosestTo(cElements oElements, bool bOnly2D)
		{
			// Null, an empty list, or a list holding only this element gives null; a single other
			// element is returned without any measuring.
			if (oElements == null || oElements.Count <= 0 ||
				(oElements.Count == 1 && oElements[0] == this))
				return null;
			else if (oElements.Count == 1)
				return (cElement)oElements[0];

			// An inner centroid is used so that containment can break ties among candidates.
			tPoint3D oCentroid = GetCentroid(eCentroidSearchingModes.Within);
			cElement oMin = (cElement)oElements[0];
			double dMin = bOnly2D ? oMin.GetMinVertexDistance2D(this) :
				oMin.GetMinVertexDistance(this), dNext;
			bool bMinIn = oMin.IsPointIn2(oCentroid), bNextIn;

			for(int i = 1, j = oElements.Count; i < j; i++)
			{
				// Elements sharing this element's id are skipped.
				if (oElements[i].id != this.id)
				{
				   dNext = bOnly2D ? oElements[i].GetMinVertexDistance2D(this) :
					   oElements[i].GetMinVertexDistance(this);
				   bNextIn = oElements[i].IsPointIn2(oCentroid);
				   // A strictly shorter vertex distance wins; at equal distance, a candidate
				   // holding the centroid replaces a minimum that does not.
				   if (dNext < dMin || 	// is the nearest
					   (dNext == dMin && !bMinIn && bNextIn))	// nearest and contains
				   {
					   oMin = (cElement)oElements[i];
					   dMin = dNext;
					   bMinIn = bNextIn;
				   }
				}
			}
			return oMin;
		}

		/// <summary>
		/// Devuelve la distancia mínima que existe entre el punto enviado por parámetro y 
		/// los puntos que forman la geometría del elemento actual
		/// </summary>
		public double GetMinVertexDistance(cElement oElement)
		{
			// Brute force over all vertex pairs, O(n·m); squared lengths are compared and the root
			// is taken once at the end. Null point arrays throw, and zero points give the square
			// root of double.MaxValue.
			if (Geometry.pPoints == null || oElement.Geometry.pPoints == null)
				throw new Exception("La función 'GetMinVertexDistance' no puede operar contra elementos sin geometría");
			
			int i, j;
			int iSourceLen = Geometry.NumPoints;
			int iTargetLen = oElement.Geometry.NumPoints;
			double dLenSquareMin = double.MaxValue;

			for (i = 0; i < iSourceLen; i++)
			{
				for (j = 0; j < iTargetLen; j++)
				{
					double dLenSquare = tPoint3D.LengthSquared(Geometry.pPoints[i],
						oElement.Geometry.pPoints[j]);
					if (dLenSquare < dLenSquareMin)
						dLenSquareMin = dLenSquare;
				}
			}
			return Math.Sqrt(dLenSquareMin);
		}

		/// <summary>
		/// Devuelve la distancia mínima que existe entre el punto enviado por parámetro y 
		/// los puntos que forman la geometría del elemento actual
		/// </summary>
		public double GetMinVertexDistance(tPoint3D pt)
		{
			if (Geometry.pPoints == null)
				throw new Exception("La función 'GetMinVertexDistance' no puede operar contra elementos sin geometría");

			// Same vertex scan against a single point, using 3D squared length.
			double dLenSquareMin = double.MaxValue;
			for (int i = 0, j = Geometry.NumPoints; i < j; i++)
			{
				double dLenSquare = tPoint3D.LengthSquared(Geometry.pPoints[i], pt);
				if (dLenSquare < dLenSquareMin)
					dLenSquareMin = dLenSquare;
			}
			return Math.Sqrt(dLenSquareMin);
		}

		/// <summary>
		/// Devuelve la distancia mínima que existe entre el punto enviado por parámetro y 
		/// los puntos que forman la geometría del elemento actual
		/// </summary>
		public double GetMinVertexDistance2D(cElement oElement)
		{
			// Like GetMinVertexDistance, but ignores Z through LengthSquared2D.
			if (Geometry.pPoints == null || oElement.Geometry.pPoints == null)
				throw new Exception("La función 'GetMinVertexDistance' no puede operar contra elementos sin geometría");

			int i, j;
			int iSourceLen = Geometry.NumPoints;
			int iTargetLen = oElement.Geometry.NumPoints;
			double dLenSquareMin = double.MaxValue;

			for (i = 0; i < iSourceLen; i++)
			{
				for (j = 0; j < iTargetLen; j++)
				{
					double dLenSquare = tPoint3D.LengthSquared2D(Geometry.pPoints[i],
						oElement.Geometry.pPoints[j]);
					if (dLenSquare < dLenSquareMin)
						dLenSquareMin = dLenSquare;
				}
			}
			return Math.Sqrt(dLenSquareMin);
		}

		/// <summary>
		/// Devuelve la distancia mínima que existe entre el punto enviado por parámetro y 
		/// los puntos que forman la geometría del elemento actual
		/// </summary>
		public double GetMinVertexDistance2D(tPoint3D pt)
		{
			if (Geometry.pPoints == null)
				throw new Exception("La función 'GetMinVertexDistance' no puede operar contra elementos sin geometría");

			// 2D scan of every vertex against one point.
			double dLenSquareMin = double.MaxValue;
			for (int i = 0, j = Geometry.NumPoints; i < j; i++)
			{
				double dLenSquare = tPoint3D.LengthSquared2D(Geometry.pPoints[i], pt);
				if (dLenSquare < dLenSquareMin)
					dLenSquareMin = dLenSquare;
			}
			return Math.Sqrt(dLenSquareMin);
		}
		
		public tPoint3D GetCentroid(eCentroidSearchingModes eSearchingMode)
		{
			// Returns the cached centroid whatever mode is asked for; the mode matters only when
			// nothing is cached yet.
			if (pCentroid != null)
				return pCentroid[0];
			else if (Geometry.NumPoints <= 0)
				return new tPoint3D(true);
			else 
				return CalculateCentroid(eSearchingMode, false);
		}

		public tPoint3D GetCentroid()
		{
			// Normal mode with the cache allowed.
			return GetCentroid(eCentroidSearchingModes.Normal, false);
		}

		public tPoint3D GetCentroid(eCentroidSearchingModes eSearchingMode, bool bForceRecalculate)
		{
			// With bForceRecalculate set, the cached centroid is ignored and overwritten.
			if (pCentroid != null && (!bForceRecalculate))
				return pCentroid[0];
			else if (Geometry.NumPoints <= 0)
				return new tPoint3D(true);
			else 
				return CalculateCentroid(eSearchingMode, bForceRecalculate);
		}

		public tPoint3D GetCentroid(bool bForceRecalculate)
		{
			return GetCentroid(eCentroidSearchingModes.Normal, bForceRecalculate);
		}
		
		internal tPoint3D CalculateCentroid(eCentroidSearchingModes eSearchingMode, bool bForceRecalculate)
		{
			// Returns the cache unless forced; every computed result is stored in pCentroid.
			if (pCentroid != null && !bForceRecalculate)
				return pCentroid[0];

			// Without points, the extent's center or an empty point is returned and nothing is
			// cached.
			if (Geometry.pPoints == null)
			{
				if (pExtent != null)
					return pExtent.GetCenterPoint();
				else
					return new tPoint3D(true);
			}

			// The cache slot is created before the type switch; each branch writes slot 0 and the
			// method returns it.
			pCentroid = new tPoint3D[1];

			switch(Type)
			{
				case eGeometryTypes.Polygon:
				{
					int i;

					// Multi-part polygons combine their rings; a single ring uses its own part
					// centroid.
					if (Geometry.NumParts > 1 && Geometry.pIxParts != null)
					{
						int iMajIX = -1;
						// dMajArea starts far below any real area, so the first clockwise ring
						// always becomes the largest.
						double dSumArea = 0, dMajArea = -1E+31;
						tPoint3D[] aCents = new tPoint3D[Geometry.NumParts];
						double[] adAreas = new double[Geometry.NumParts];
						bool[] abCCW = new bool[Geometry.NumParts];
						bool bCcwFound = false;

						for(i = 0; i < Geometry.NumParts; i++)
						{
							cPart tmpPart = new cPart(this, i);
							adAreas[i] = tmpPart.GetArea();
							aCents[i] = tmpPart.CalculateCentroid(eSearchingMode);
							abCCW[i] = tmpPart.IsCCW();
							// Counterclockwise rings have their area negated, so they subtract
							// from the total as holes, and they are never candidates for the
							// largest ring.
							if (abCCW[i])
							{
								adAreas[i] = -adAreas[i];
								bCcwFound = true;
							}
							else 
							{
								if (adAreas[i] > dMajArea)
								{
									dMajArea = adAreas[i];
									iMajIX = i;
								}
							}
							dSumArea += adAreas[i];
						}
						// In Within mode with no counterclockwise ring, the centroid of the
						// largest ring is used instead of a weighted mean.
						if (eSearchingMode == eCentroidSearchingModes.Within && !bCcwFound)
						{
							pCentroid[0].x = aCents[iMajIX].x;
							pCentroid[0].y = aCents[iMajIX].y;
							pCentroid[0].z = aCents[iMajIX].z;
						}
						else
						{
							// Area-weighted mean of ring centroids. An outer ring of area 100
							// centered at (5,5) and a hole of area 20 centered at (2,2) give x =
							// (500 - 40) / 80 = 5.75.
							pCentroid[0].x = pCentroid[0].y = pCentroid[0].z = 0;
							for(i = 0; i < Geometry.NumParts; i++)
							{
								pCentroid[0].x += aCents[i].x * adAreas[i];
								pCentroid[0].y += aCents[i].y * adAreas[i];
								pCentroid[0].z += aCents[i].z * adAreas[i];
							}
							pCentroid[0].x /= dSumArea;
							pCentroid[0].y /= dSumArea;
							pCentroid[0].z /= dSumArea;
						}
						adAreas = null;
						aCents = null;
						abCCW = null;
					}
					else
					{
						cPart tmpPart = new cPart(this, 0);
						pCentroid[0] = tmpPart.CalculateCentroid(eSearchingMode);
					}

					// Normal mode accepts the centroid wherever it falls; the other modes require
					// it inside or on the boundary, or go on searching below.
					if (eSearchingMode == eCentroidSearchingModes.Normal ||
						IsPointIn2(pCentroid[0]))
						return pCentroid[0];
					else // Centroid not inside
					{
						bool found = false;
						tPoint3D inpoint = new tPoint3D(0, 0, 0);

						// Casts rays from the centroid along +X, -X, +Y and -Y, and stops at the
						// first direction that hits at least two boundary crossings.
						for (i = 0; i < 4; i++)
						{
							tPoint3D? dir = null;
							
							switch(i)
							{
								case 0: dir = tPoint3D.AxisX; break;
								case 1: dir = tPoint3D.AxisX.Negative(); break;
								case 2: dir = tPoint3D.AxisY; break;
								case 3: dir = tPoint3D.AxisY.Negative(); break;
							}
							tPoint3D[] crossings = m_oGeometry.GetCrossingPoints(pCentroid[0], dir.Value, out int icr);

							if (crossings != null && crossings.GetLength(0) >= 2)
							{
								// Takes the midpoint between the nearest crossing and its
								// neighbour in the list, which is the previous crossing when the
								// nearest one is last.
								tPoint3D first = crossings[icr];	// Crossing more near
								tPoint3D second = (icr == crossings.GetLength(0) - 1 ? 
													crossings[icr - 1] : crossings[icr + 1]);
								// Centroid found
								inpoint.x = first.x + 0.5 * (second.x - first.x);
								inpoint.y = first.y + 0.5 * (second.y - first.y);
								inpoint.z = first.z + 0.5 * (second.z - first.z);
								found = true;
							}
							if (found)
								break;
						}
						if (!found)
						{
							// Grid fallback: splits the extent into 1, 4, 9 and then 16 cells and
							// tests each cell center, keeping the inner center closest to the
							// original centroid.
							cExtent oExtBase =  GetExtent();
							cExtent oExtAux = new cExtent(oExtBase);
							
							// At this point, only one centroid can be found inside with a very special (not regular) geometry.
							for (int divs = 1; divs < 5; divs++)
							{
								// With an extent of 0..10 in both axes and divs = 2, the tested
								// centers are (2.5,2.5), (2.5,7.5), (7.5,2.5) and (7.5,7.5).
								double xstep = (oExtBase.xHigh - oExtBase.xLow) / divs;
								double ystep = (oExtBase.yHigh - oExtBase.yLow) / divs;
								for (i = 0; i < divs; i++)
								{
									oExtAux.xLow = oExtBase.xLow + (i * xstep);
									oExtAux.xHigh = oExtAux.xLow + xstep;
									for (int j = 0; j < divs; j++)
									{
										oExtAux.yLow = oExtBase.yLow + (j * ystep);
										oExtAux.yHigh = oExtAux.yLow + ystep;
										tPoint3D ptAux = oExtAux.GetCenterPoint();
										if (this.IsPointIn2(ptAux))
										{
											if (found)
											{
												if (tPoint3D.LengthSquared2D(pCentroid[0], ptAux) <
													tPoint3D.LengthSquared2D(pCentroid[0], inpoint))
													inpoint = ptAux;
											}
											else
											{
												inpoint = ptAux;
												found = true;
											}
										}
									}
								}
								// Within mode stops at the first grid level that yields a point;
								// other modes go through all four levels.
								if (found && eSearchingMode == eCentroidSearchingModes.Within)
									break;
							}
						}
						// When nothing inside was found, the computed centroid is kept.
						if (found)
							pCentroid[0] = inpoint;
					}
					break;
				}
				case eGeometryTypes.Line:
				{
					// Lines use the middle point of all their points, as computed by
					// GetMiddlePoint.
					pCentroid[0] = tPoint3D.GetMiddlePoint(Geometry.pPoints, 0, Geometry.NumPoints);
					break;
				}
				default:
				{
					// Points and any other type use the first vertex.
					pCentroid[0] = Geometry.pPoints[0];
					break;
				}
			}
			return pCentroid[0];
		}

		public GraphicsPath ToGraphicsPath(eGeometryTypes eGeometryType)
		{
			// Alternate (even-odd) filling makes nested rings render as holes.
			GraphicsPath oPath = new GraphicsPath(FillMode.Alternate);
			System.Drawing.PointF[] pPoints;
			RectangleF oBox;
			int i, j;

			switch(eGeometryType)
			{
				case eGeometryTypes.Point:
				{
					for (i = 0, j = Geometry.GetSafeNumParts(); i < j; i++)
					{
						cPart tmpPart = new cPart(this, i);
						pPoints = tmpPart.ToGdiPoints();
						foreach(var pPt in pPoints)
						{
							// Each point becomes a 6 by 6 square centered on it.
							oBox = new RectangleF(pPt.X - 3, pPt.Y - 3, 6, 6);
							oPath.AddRectangle(oBox);
						}
					}
					break;
				}
				case eGeometryTypes.Line:
				{
					for (i = 0, j = Geometry.GetSafeNumParts(); i < j; i++)
					{
						cPart tmpPart = new cPart(this, i);
						if (tmpPart.NumPoints > 1)
						{
							// With several parts, each line goes in as a separate unconnected
							// figure, so the parts are not joined to one another.
							if (j > 1)
							{
								GraphicsPath oPathAux = new GraphicsPath();
								oPathAux.AddLines(tmpPart.ToGdiPoints());
								oPath.AddPath(oPathAux, false);
							}
							else
							{
								oPath.AddLines(tmpPart.ToGdiPoints());
							}
						}
					}
					break;
				}
				case eGeometryTypes.Polygon:
				{
					for (i = 0, j = Geometry.GetSafeNumParts(); i < j; i++)
					{
						cPart tmpPart = new cPart(this, i);
						// Rings with fewer than three points are skipped; each ring is closed as
						// its own figure.
						if (tmpPart.NumPoints > 2)
						{
							oPath.AddPolygon(tmpPart.ToGdiPoints());
							oPath.CloseFigure();
						}
					}
					break;
				}
			}
			return oPath;
		}

		public GraphicsPath ToGraphicsPath()
		{
			return ToGraphicsPath(Type);
		}

		public Region ToRgnElement()
		{
			// Only polygons have an area, so other types give no region.
			if (Type != eGeometryTypes.Polygon)
				return null;
			return new Region(ToGraphicsPath(Type));
		}
		
		public object ToGpcElement()
		{
			// Conversion for the Gpc clipping engine is left to cParts, which is passed the
			// element type.
			return Geometry.ToGpcElement(Type);
		}

		private static void ConcatPtArray(System.Collections.ArrayList pts, tPoint3D[] gts)
		{
			// Merges when ends meet. [A,B,C] plus [C,D] gives [A,B,C,D]; [C,D,E] plus [A,B,C]
			// gives [A,B,C,D,E]; otherwise gts is appended.
			if (pts.Count > 0 && (tPoint3D)pts[pts.Count - 1] == gts[0])
			{
				pts.RemoveAt(pts.Count - 1);
				pts.AddRange(gts);
			}
			else if (pts.Count > 0 && (tPoint3D)pts[0] == gts[gts.GetLength(0) - 1])
			{
				pts.RemoveAt(0);
				pts.InsertRange(0, gts);
			}
			else 
				pts.AddRange(gts);
		}

		public virtual cParts Generalize(eGeneralizingModes eGeneralizingMode, 
				double dTolerance, cElements oElements, bool bCheckNonSharedPoints)
		{
			int i, j, iUse;

			// Se reduce la listas de posibles elementos con quien compartir puntos.
			if (oElements != null && oElements.Count > 0)
			{
				// Keeps only neighbours with a different id, non-point type, loaded points and an
				// extent overlapping this element. Reading Extent also caches pExtent for each
				// kept neighbour with points, which the non-shared check below reads directly.
				var oCloneClosers = new cElements(oElements.Count);
				foreach(cElement oClos in oElements)
				{
					if (oClos.id != this.id && oClos.Type != eGeometryTypes.Point && 
						oClos.m_oGeometry.pPoints != null && oClos.Extent.Overlaps2D(this))
						oCloneClosers.Add(oClos);
				}
				oElements = oCloneClosers;
			}

			// Points, a null list, or a list holding only this element are simplified as a whole,
			// without regard to neighbours.
			if (Type == eGeometryTypes.Point || oElements == null || 
				(oElements.Count == 1 && oElements[0] == this))
			{
				return m_oGeometry.Generalize(eGeneralizingMode, dTolerance);
			}
			// Algoritmo Extraído de Gorg para clipeo inteligente
			tPoint3D pt;
			cParts oRetVal = new cParts();
			var oResult = new System.Collections.ArrayList();
			var oStack = new System.Collections.ArrayList();
			var oPending = new System.Collections.ArrayList();
			tPoint3D[] aRet;
			int iPtOpStatus;
						
			// Identificar los puntos potencialmente con coincidencia
			System.Collections.Hashtable oPointsChecking = 
				new System.Collections.Hashtable(m_oGeometry.NumPoints);
			// Every distinct vertex of this element starts with a count of 1.
			for (i = 0, j = m_oGeometry.NumPoints; i < j; i++)
			{
				if (!oPointsChecking.ContainsKey(pt = m_oGeometry.pPoints[i]))
					oPointsChecking.Add(pt, 1);
			}

			// Calcular el número de repeticiones del punto en los poligonos clipeadores
			foreach (cElement oclOperator in oElements)
			{
				foreach (cPart oclPart in oclOperator.m_oGeometry)
				{
					// Adds 1 for each occurrence in a neighbour; closed polygon rings skip their
					// repeated closing vertex so it is not counted twice.
					for (i = 0, j = 
						(oclOperator.Type == eGeometryTypes.Polygon && oclPart.IsClosed() ? 
						oclPart.NumPoints - 1 : oclPart.NumPoints); i < j; i++)
					{
						if (oPointsChecking.ContainsKey(pt = oclPart.pElmPoints[oclPart.StartIndex + i]))
							oPointsChecking[pt] = (int)oPointsChecking[pt] + 1;
					}
				}
			}

			// Eliminar de la lista de chequeo los puntos non shared
			if (bCheckNonSharedPoints)
			{
				System.Collections.IDictionaryEnumerator oEnumerator = oPointsChecking.GetEnumerator();
				while(oEnumerator.MoveNext())
				{
					if ((int)oEnumerator.Value <= 1)
					{
						pt = (tPoint3D)oEnumerator.Key;
						foreach (cElement oOperator in oElements)
						{
							// For a vertex no neighbour shares, the first neighbour whose extent
							// overlaps it and on whose geometry PointInSegment finds it decides:
							// status 3 removes it from the table, and any other status just ends
							// the search.
							if (oOperator.pExtent.Overlaps2D(pt) &&
								(iPtOpStatus = cLine.PointInSegment(oOperator.m_oGeometry, pt)) != -1)
							{
								if (iPtOpStatus == 3) // inside vertex
									oResult.Add(pt);
								break;
							}
						}
					}
				}
				for (i = 0, j = oResult.Count; i < j; i++)
				{
					oPointsChecking.Remove(oResult[i]);
				}
				oResult.Clear();
			}

			// Algoritmo Principal de detección de SlicePoint para Puntos Compartidos
			foreach(cPart oclPart in m_oGeometry)
			{
				// Each part is cut into runs of consecutive vertices with the same share count,
				// and each run is simplified separately. Vertices that were dropped from the table
				// are skipped and do not reach the output.
				oResult.Clear();
				oStack.Clear();
				oPending.Clear();
				iUse = int.MaxValue; // iUse ### veces en los poligonos clipeadores (gratuitas)
				
				for (i = 0, j = oclPart.NumPoints; i < j; i++)
				{
					pt = oclPart.pElmPoints[oclPart.StartIndex + i];
					object vRetVal;
					if ((vRetVal = oPointsChecking[pt]) != null)
					{
						iPtOpStatus = (int)vRetVal;
						if (iPtOpStatus > 0)
						{
							// A change of share count with at least two stacked points closes a
							// run. A rising count adds the current point to that run, a falling
							// count carries the run's last point into the next one, and the first
							// run is held in oPending so it can be joined with the part's end.
							if (iPtOpStatus != iUse && oStack.Count > 1)
							{
								if (iPtOpStatus > iUse)
									oStack.Add(pt);
								if (oPending.Count > 0)
								{ //Clipear
									aRet = cPart.Generalize(eGeneralizingMode, 
										dTolerance, (tPoint3D[])oStack.ToArray(typeof(tPoint3D)), 0, oStack.Count);
									ConcatPtArray(oResult, aRet);
								}
								else
									oPending.AddRange(oStack);
								if (iPtOpStatus < iUse)
								{
									pt = (tPoint3D)oStack[oStack.Count - 1];
									oStack.Clear();
									oStack.Add(pt);
									pt = oclPart.pElmPoints[oclPart.StartIndex + i];
								}
								else oStack.Clear();
							}
							oStack.Add(pt);
							iUse = iPtOpStatus;
						}
					}
				}
				// If the last run has the same share count as the pending first run and does not
				// end where the result starts, the two are merged across the part's start;
				// otherwise the pending run is simplified alone.
				if (oPending.Count > 0)
				{
					iPtOpStatus = (int)oPointsChecking[oStack[oStack.Count-1]];
					iUse = (int)oPointsChecking[oPending[1]];
					if (oStack.Count > 0 && oResult.Count > 0 &&
						(iPtOpStatus == iUse && ((tPoint3D)oStack[oStack.Count-1]) != (tPoint3D)oResult[0]))
					{
						oStack.RemoveAt(oStack.Count - 1);
						oStack.AddRange(oPending);
					}
					else // Tengo que Clipear lo que reste en Pendientes
					{
						aRet = cPart.Generalize(eGeneralizingMode, 
							dTolerance, (tPoint3D[])oPending.ToArray(typeof(tPoint3D)), 0, oPending.Count);
						ConcatPtArray(oResult, aRet);
					}
				}
				// Any run still open at the end of the part is simplified and appended.
				if (oStack.Count > 1) // Me queda no clipeado al final del Ciclo
				{
					aRet = cPart.Generalize(eGeneralizingMode, 
						dTolerance, (tPoint3D[])oStack.ToArray(typeof(tPoint3D)), 0, oStack.Count);
					ConcatPtArray(oResult, aRet);
				}

				// A part is added only when something remains of it.
				if (oResult.Count > 0)
				{
					oRetVal.Add((tPoint3D[])oResult.ToArray(typeof(tPoint3D)), true);
				}
			}
			return oRetVal;
		}

		public virtual cParts Generalize(eGeneralizingModes eGeneralizingMode, double dTolerance)
		{
			// Points and empty geometry return this element's own cParts, not a copy.
			if (Type == eGeometryTypes.Point || m_oGeometry.pPoints == null)
				return m_oGeometry;
			return m_oGeometry.Generalize(eGeneralizingMode, dTolerance);
		}

		public virtual cElement ToGeneralized(eGeneralizingModes eGeneralizingMode, double dTolerance)
		{
			// The copy first shares geometry and properties with this element; assigning Geometry
			// then clears the shared extent and centroid, so the new element computes its own.
			var oRetVal = new cElement(this, eAssignDataModes.Reference, eAssignDataModes.Reference);
			oRetVal.Geometry = oRetVal.Generalize(eGeneralizingMode, dTolerance);
			return oRetVal;
		}

		public virtual cParts MakeSpatialOperation(eSpatialOperationTypes eSpOperation, 
			cElement oOperator, out eGeometryTypes eResultType)
		{
			// eResultType stays Null whenever null is returned for mismatched or empty input.
			eResultType = eGeometryTypes.Null;
			if (Type == eGeometryTypes.Null || oOperator.Type == eGeometryTypes.Null)
				return null;
			if (Geometry.pPoints == null || oOperator.Geometry.pPoints == null)
				return null;

			cParts oRetVal;

			switch (eSpOperation)
			{
				case eSpatialOperationTypes.Intersection:
				{
					switch(Type)
					{
						case eGeometryTypes.Point:
						{
							eResultType = eGeometryTypes.Point;
							if (oOperator.Type == eGeometryTypes.Point)
							{
								// Point with point: this geometry is returned itself when both
								// coincide within tolerance.
								if (!tPoint3D.CmpDp2dTol(Geometry.pPoints[0], oOperator.Geometry.pPoints[0]))
									return null;
								return Geometry;
							}
							else if (oOperator.Type == eGeometryTypes.Line)
							{
								// Point with line: the result depends on the Touches test; with
								// any other type, on the point being inside or on the operand.
								if (!CheckSpatial(eSearchingModes.Touches, oOperator))
									return null;
								return Geometry;
							}
							if (!oOperator.IsPointIn2(Geometry.pPoints[0]))
								return null;
							return Geometry;
						}
						case eGeometryTypes.Line:
						{
							if (oOperator.Type == eGeometryTypes.Point)
							{
								eResultType = eGeometryTypes.Point;
								// Swaps the operands so the point-based branch handles it; the out
								// value from that call replaces the type set above.
								return oOperator.MakeSpatialOperation(eSpOperation, this, out eResultType);
							}
							else if (oOperator.Type == eGeometryTypes.Line)
							{
								eResultType = eGeometryTypes.Point;
								// Line against line returns the crossing points of both lines,
								// flagged as Point.
								System.Collections.ArrayList oCross = new System.Collections.ArrayList();
								// Line with line: collects each distinct crossing point, where
								// Contains relies on tPoint3D equality, and returns them all as a
								// single part of points.
								for (int i = 0, j = Geometry.GetSafeNumParts(); i < j; i++)
								{
									cPart oP1 = new cPart(Geometry, i);
									for (int k = 0, l = oOperator.Geometry.GetSafeNumParts(); k < l; k++)
									{
										cPart oP2 = new cPart(oOperator.Geometry, k);
										for (int n = 0, m = oP1.NumPoints - 1; n < m; n++)
										{
											for (int a = 0, b = oP2.NumPoints - 1; a < b; a++)
											{
												if (cLine.Crossings(
													oP1.pElmPoints[oP1.StartIndex + n], oP1.pElmPoints[oP1.StartIndex + n + 1],
													oP2.pElmPoints[oP2.StartIndex + a], oP2.pElmPoints[oP2.StartIndex + a + 1],
													out tPoint3D ptX) == 1 && !oCross.Contains(ptX))
													oCross.Add(ptX);
											}
										}
									}
								}
								if (oCross.Count == 0)
									return null;
								oRetVal = new cParts();
								oRetVal.Add((tPoint3D[])oCross.ToArray(typeof(tPoint3D)));
								return oRetVal;
							}
							eResultType = eGeometryTypes.Line;
							// Line with any other type is clipped against it; LineClip throws
							// unless the operand is a single-ring polygon.
							return LineClip(oOperator);
						}
						case eGeometryTypes.Polygon:
						{
							if (oOperator.Type == eGeometryTypes.Point)
							{
								eResultType = eGeometryTypes.Point;
								return oOperator.MakeSpatialOperation(eSpOperation, this, out eResultType);
							}
							else if (oOperator.Type == eGeometryTypes.Line)
							{
								eResultType = eGeometryTypes.Polygon;
								// Polygon with line: this polygon's own geometry is returned
								// unchanged.
								return Geometry;
							}
							eResultType = eGeometryTypes.Polygon;
							// Polygon with polygon: the overlay itself is done by GpcPolygonClip.
							return Geometry.GpcPolygonClip(eSpOperation, oOperator.Geometry);
						}
					}
					break;
				}
				case eSpatialOperationTypes.Difference:
				case eSpatialOperationTypes.ExclusiveOr:
				{	// Solo puede operarse con polígonos del mismo tipo
					// Difference and exclusive-or accept polygon pairs only.
					if (Type != oOperator.Type || Type != eGeometryTypes.Polygon)
						return null;
					eResultType = eGeometryTypes.Polygon;
					return Geometry.GpcPolygonClip(eSpOperation, oOperator.Geometry);
				}
				case eSpatialOperationTypes.Join:
				{	// Solo puede operarse con líneas y polígonos del mismo tipo
					// Join needs equal types; points cannot be joined.
					if (Type != oOperator.Type)
						return null;
					switch(Type)
					{
						case eGeometryTypes.Point:
						{
							return null;
						}
						case eGeometryTypes.Line:
						{
							eResultType = eGeometryTypes.Line;
							// Lines are joined by copying this geometry by reference and appending
							// the operand's parts; polygons are unioned through GpcPolygonClip.
							oRetVal = new cParts(Geometry, eAssignDataModes.Reference);
							oRetVal.Add(oOperator.Geometry);
							return oRetVal;
						}
						case eGeometryTypes.Polygon:
						{
							eResultType = eGeometryTypes.Polygon;
							return Geometry.GpcPolygonClip(eSpOperation, oOperator.Geometry);
						}
					}
					break;
				}
			}
			return null;
		}	

		public virtual cParts MakeSpatialOperation(eSpatialOperationTypes eSpOperation, cElement oOperator)
		{
			return MakeSpatialOperation(eSpOperation, oOperator, out _);
		}	

		public virtual cParts MakeSpatialOperation(eSpatialOperationTypes eSpOperation, cElements oOperators)
		{
			return cElements.MakeSpatialOperation(this, eSpOperation, oOperators);
		}	

		public virtual cParts[] MakeLinearDivision(tPoint3D pt, bool bAdjustNodesToCuttingPoint)
		{
			// Null when cParts.DivideGeometry reports failure; otherwise the pieces it produced.
			if (!cParts.DivideGeometry(m_oGeometry, pt, bAdjustNodesToCuttingPoint, out var oclPr))
				return null;
			return oclPr;
		}
		public virtual cParts[] MakeLinearDivision(tPoint3D pt)
		{
			// Node adjustment toward the cutting point is on by default.
			return MakeLinearDivision(pt, true);
		}
		
		public virtual cParts[] MakeLinearDivision(tPoint3D[] pts, bool bAdjustNodesToCuttingPoint)
		{
			if (!cParts.DivideGeometry(m_oGeometry, pts, bAdjustNodesToCuttingPoint, out var oclPr))
				return null;
			return oclPr;
		}
		public virtual cParts[] MakeLinearDivision(tPoint3D[] pts)
		{
			return MakeLinearDivision(pts, true);
		}
		
		public virtual cParts[] MakePolygonalDivision(tPoint3D[] pts)
		{
			// Needs a polygon with points and a cutting polyline of at least two points. Its rings
			// are closed in place first.
			if (Type == eGeometryTypes.Polygon && m_oGeometry.NumPoints > 0 && pts != null && pts.GetLength(0) > 1)
			{
				m_oGeometry.CloseRings();

				// Se verifica que los dos puntos de intersección pertenezcan a un border del geometry
				int i, j = pts.GetLength(0);
				bool bAffect = false; // Pts is not affected because after it return splitter parts
				cPart oPart = new cPart(this, 0);
				tPoint3D[] aPts = null;
				tPoint3D pt1 = pts[0], pt2 = pts[j - 1], proj12, proj11;
				// A start point inside the polygon is pushed outward. The ray continues from
				// pts[1] through pt1 for 1,000,000 units, and pt1 moves to the first boundary
				// crossing on that ray plus 0.02 times the last segment vector.
				if (IsPointIn2(pt1))
				{
					proj11 = pt1 - pts[1];
					proj12 = pt1 + proj11.ToLength(1000000.0);
					if ((aPts = oPart.GetCrossingPoints(pt1, proj12, true)) != null)
					{
						if (!bAffect)
							pts = tPoint3D.Clone(pts);
						pt1 = pts[0] = aPts[0] + proj11 * 0.02;
						bAffect = true;
					}
				}
				// The end point is pushed outward the same way, along the direction from pts[j -
				// 2] to pt2.
				if (IsPointIn2(pt2))
				{
					proj11 = pt2 - pts[j - 2];
					proj12 = pt2 + proj11.ToLength(1000000.0);
					if ((aPts = oPart.GetCrossingPoints(pt2, proj12, true)) != null)
					{
						if (!bAffect)
							pts = tPoint3D.Clone(pts);
						pt2 = pts[j - 1] = aPts[0] + proj11 * 0.02;
						bAffect = true;
					}
				}

				// The division proceeds only if the straight chord from pt1 to pt2 crosses the
				// first ring; otherwise pts is used unchanged as the cutting polygon.
				if ((aPts = oPart.GetCrossingPoints(pt1, pt2, true)) != null &&
					aPts.GetLength(0) > 0)
				{
					int iIdxA, iIdxB, iStartA, iStartB, iPivStartA, iPivStartB;
					tPoint3D ptA, ptB, ptBase, ptPivot;
					System.Collections.ArrayList oPivPart = new System.Collections.ArrayList();
					cPart oPivPartB;
					cElement oPivElement;
					cParts oPivGeometryTmp;

					ptBase = pt1;
					ptPivot = pt1;
					// Se busca el primer punto de corte más próximo al pt1
					i = 0;
					// Walks the cutting line from its start to the first segment that crosses the
					// ring and keeps the crossing nearest pt1; the second loop does the same from
					// the end, nearest pt2.
					do
					{
						ptA = pts[i++];
						ptB = pts[i];
						aPts = oPart.GetCrossingPoints(ptA, ptB, true);
					}
					while (aPts == null || aPts.GetLength(0) <= 0);
					aPts = tPoint3D.SortByDistance(aPts, true, pt1);
					pt1 = aPts[0];
					// Se busca el segundo punto de corte mas próximo al pt2
					i = j - 1;
					do
					{
						ptA = pts[i--];
						ptB = pts[i];
						aPts = oPart.GetCrossingPoints(ptA, ptB, true);
					}
					while (aPts == null || aPts.GetLength(0) <= 0);
					aPts = tPoint3D.SortByDistance(aPts, true, pt2);
					pt2 = aPts[0];

					ptBase = pt1;
					ptA = (ptBase - ptPivot).Normalized();
					ptPivot = pt1 - ptA * 0.01; // Punto interior en la primera recta de corte

					// Finds, for each crossing, the ring vertex index just after it; if the second
					// comes first, the crossings are swapped and the cutting line is run through
					// SwapPoints so both follow the ring's order.
					oPart.GetClosestStretch2D(pt1, eSearchingClosestModes.ProjectAndInsideTo, out ptA, out iIdxA, out ptB, out iIdxB);
					iStartA = Math.Max(iIdxA, iIdxB);
					oPart.GetClosestStretch2D(pt2, eSearchingClosestModes.ProjectAndInsideTo, out ptA, out iIdxA, out ptB, out iIdxB);
					iStartB = Math.Max(iIdxA, iIdxB);
					if (iStartB < iStartA) // Debo intercambiar 'a' con 'b'
					{
						ptA = pt1;
						pt1 = pt2;
						pt2 = ptA;
						i = iStartA;
						iStartA = iStartB;
						iStartB = i;
						if (!bAffect)
							pts = tPoint3D.Clone(pts);
						bAffect = true;
						tPoint3D.SwapPoints(pts, 0, j);
					}
					// The same index search on the cutting line itself locates the vertices that
					// lie between the two crossings.
					oPivPartB = new cPart(pts, 0, j);
					oPivPartB.GetClosestStretch2D(pt1, eSearchingClosestModes.ProjectAndInsideTo, out ptA, out iIdxA, out ptB, out iIdxB);
					iPivStartA = Math.Max(iIdxA, iIdxB);
					oPivPartB.GetClosestStretch2D(pt2, eSearchingClosestModes.ProjectAndInsideTo, out ptA, out iIdxA, out ptB, out iIdxB);
					iPivStartB = Math.Max(iIdxA, iIdxB);
					// Clamps the indices into each point list's range.
					if (iStartA < 0)
						iStartA = 0;
					if (iStartB > oPart.NumPoints - 1)
						iStartB = oPart.NumPoints - 1;
					if (iPivStartA < 0)
						iPivStartA = 0;
					if (iPivStartB > oPivPartB.NumPoints - 1)
						iPivStartB = oPivPartB.NumPoints - 1;

					// Borde del poligono entre los dos puntos de corte
					oPivPart.Add(pt1);
					for (i = iStartA; i < iStartB; i++)
						oPivPart.Add(oPart.pElmPoints[oPart.StartIndex + i]);
					oPivPart.Add(pt2);
					oPivElement = new cElement();
					oPivElement.Type = eGeometryTypes.Line;
					oPivElement.Geometry.pPoints = (tPoint3D[])oPivPart.ToArray(typeof(tPoint3D));
					oPivElement.Geometry.NumPoints = oPivElement.Geometry.pPoints.GetLength(0);
					// The ring stretch between the crossings is offset toward the inner pivot; the
					// cutting line's inner vertices are then appended in reverse order to close a
					// loop.
					oPivGeometryTmp = oPivElement.MakeNonsafeEquidistance(ptPivot, ptBase);
					aPts = oPivGeometryTmp.pPoints;
					oPivPart.Clear();
					for (i = iPivStartB - 1; i >= iPivStartA; i--)
						oPivPart.Add(oPivPartB.pElmPoints[oPivPartB.StartIndex + i]);
					pts = (tPoint3D[])oPivPart.ToArray(typeof(tPoint3D));
					pts = pts.GetLength(0) > 0 ? tPoint3D.ConcatPoints(aPts, pts) : aPts;
					j = pts.GetLength(0);
				}
				// The loop becomes a closed polygon with normalized ring orientation and is handed
				// to the polygon overload, which does the overlay.
				cElement oDivElement = new cElement();
				oDivElement.Type = eGeometryTypes.Polygon;
				oDivElement.m_oGeometry.pPoints = pts;
				oDivElement.m_oGeometry.NumPoints = pts.GetLength(0);
				oDivElement.m_oGeometry.CloseRings();
				oDivElement.m_oGeometry.FixCounterClockwiseRings();
				return MakePolygonalDivision(oDivElement);
			}
			return null;
		}

		public virtual cParts[] MakePolygonalDivision(cElement oOperator)
		{
			// Only a polygon can be divided, and both geometries need points.
			if (oOperator.m_oGeometry.pPoints == null || m_oGeometry.pPoints == null ||
				Type != eGeometryTypes.Polygon)
				return null;
			
			cParts oPolElem, oClipElem;
			double dPolElem, dClipElem;
			cPart oClipParts;

			if (oOperator.Type == eGeometryTypes.Polygon)
			{
				// The two pieces are this polygon minus the operator and the operator's overlap
				// with it; pieces of area 30 and 70 come back as [70, 30], larger first.
				oPolElem = MakeSpatialOperation(eSpatialOperationTypes.Difference, oOperator);
				oClipElem = oOperator.MakeSpatialOperation(eSpatialOperationTypes.Intersection, this);
				if (oPolElem != null && oClipElem != null)
				{
					dPolElem = oPolElem.GetArea();
					dClipElem = oClipElem.GetArea();
					if (dPolElem > dClipElem)
						return new cParts[]{oPolElem, oClipElem};
					return new cParts[]{oClipElem, oPolElem};
				}
				else if (oPolElem != null)
				{
					return new cParts[]{oPolElem};
				}
				else if (oClipElem != null)
				{
					return new cParts[]{oClipElem};
				}
			}
			else 
			{
				// A non-polygon operator is used as a cutting line through the points of its first
				// part.
				oClipParts = new cPart(oOperator, 0);
				return MakePolygonalDivision(oClipParts.ToPoints() );
			}
			return null;
		}

		public virtual cParts[] MakeSplittingDivision(tPoint3D[] pts)
		{
			int i, j, k, l, iIndex1, iIndex2, iPos1, iPos2, iLen;
			System.Collections.ArrayList oArrayList = new System.Collections.ArrayList();

			// Polygon rings are closed first, so index 0 and the last index hold the same point.
			if (Type == eGeometryTypes.Polygon)
				Geometry.CloseRings();
			for (i = 0, j = m_oGeometry.GetSafeNumParts(); i < j; i++)
			{
				cPart oPart = new cPart(this, i);
				System.Collections.ArrayList oPointsInPart = new System.Collections.ArrayList();
				// Keeps each given point that matches a vertex of this part within the 3D
				// tolerance of CmpDp3dTol.
				foreach (tPoint3D ptAux in pts)
				{
					for (k = 0, l = oPart.NumPoints; k < l; k++)
					{
						if (tPoint3D.CmpDp3dTol(ptAux, oPart.pElmPoints[oPart.StartIndex + k]))
						{
							oPointsInPart.Add(ptAux);
							break;
						}
					}
				}
				if (oPointsInPart.Count == 0)
					continue;

				// The first two matches, in the order they were given, decide below whether the
				// pieces have to be reversed.
				iIndex1 = oPart.IndexOf((tPoint3D)oPointsInPart[0]);
				iIndex2 = oPointsInPart.Count > 1 ? 
					oPart.IndexOf((tPoint3D)oPointsInPart[1]) : -1;
				// Split points are the part's first vertex, the matched vertices in index order,
				// and its last vertex.
				tPoint3D[] aSplitPts = new tPoint3D[oPointsInPart.Count + 2];
				aSplitPts[0] = oPart.pElmPoints[oPart.StartIndex];
				int[] aPointsInPart = new int[l = oPointsInPart.Count];
				for (k = 0; k < l; k++)
					aPointsInPart[k] = oPart.IndexOf((tPoint3D)oPointsInPart[k]);
				Array.Sort(aPointsInPart);
				for (k = 0; k < l; k++)
					aSplitPts[k+1] = oPart.pElmPoints[oPart.StartIndex + aPointsInPart[k]];
				aSplitPts[l + 1] = oPart.pElmPoints[oPart.StartIndex + oPart.NumPoints - 1];

				for (k = 0, l = aSplitPts.GetLength(0) - 1; k < l; k++)
				{
					tPoint3D ptAux1 = aSplitPts[k], ptAux2 = aSplitPts[k+1];
					iPos1 = oPart.IndexOf(ptAux1);
					iPos2 = oPart.IndexOf(ptAux2);
					// Consecutive split points bound each piece, endpoints included. On a closed
					// ring, the last vertex is found at index 0, so it is mapped to the last
					// index. Ring vertices 0..6 split at 2 and 4 give pieces 0..2, 2..4 and 4..6.
					if (iPos1 != iPos2)
					{
						if (iPos2 == 0 && k > 0 && Type == eGeometryTypes.Polygon)
							iPos2 = oPart.NumPoints-1;
						if (iPos1 != iPos2)
						{   // Generate Polygon or line
							iLen = iPos2 - iPos1 + 1;
							tPoint3D[] aSplittedPts = new tPoint3D[iLen];
							Array.Copy(oPart.pElmPoints, oPart.StartIndex + iPos1, 
											aSplittedPts, 0, iLen);
							oArrayList.Add(aSplittedPts);
						}
					}
				}
				// For polygons with more than two pieces, the first piece is joined by
				// ConcatPoints into the last slot, since both meet at the ring's start.
				if (Type == eGeometryTypes.Polygon && oArrayList.Count > 2)
				{
					tPoint3D[] aAux0 = (tPoint3D[])oArrayList[0];
					tPoint3D[] aAuxL = (tPoint3D[])oArrayList[oArrayList.Count - 1];
					oArrayList.RemoveAt(0);
					oArrayList[oArrayList.Count - 1] = tPoint3D.ConcatPoints(aAux0, aAuxL);
				}

				// If the second given point comes before the first along the part, every collected
				// piece is run through SwapPoints.
				if (iIndex1 != -1 && iIndex2 != -1 && iIndex2 < iIndex1)
				{ // Verify correct order
					for (k = 0, l = oArrayList.Count; k < l; k++)
					{
						tPoint3D[] aAuxPts = (tPoint3D[])oArrayList[k];
						tPoint3D.SwapPoints(aAuxPts, 0, aAuxPts.GetLength(0));
					}
				}
			}
			if (oArrayList.Count > 0)
			{
				// Each piece becomes a one-part cParts; null means no given point matched any
				// vertex.
				System.Collections.ArrayList oArrRet = new System.Collections.ArrayList(oArrayList.Count);
				foreach(tPoint3D[] aPtsAux in oArrayList)
				{
					cParts newPart = new cParts();
					newPart.Add(aPtsAux);
					oArrRet.Add(newPart);
				}
				return (cParts[])oArrRet.ToArray(typeof(cParts));
			}
			return null;
		}

		internal virtual cParts MakeNonsafeEquidistance(tPoint3D oEqPivot, tPoint3D oEqBase)
		{
			// Offsets each part through cPart's own MakeNonsafeEquidistance, moving from oEqBase
			// toward oEqPivot.
			if (m_oGeometry.NumPoints <= 0 || m_oGeometry.pPoints == null)
				return null;

			cParts oRetVal = new cParts();
			switch (Type)
			{
				case eGeometryTypes.Point:
				case eGeometryTypes.Line:
				{
					for (int i = 0, iLen = m_oGeometry.GetSafeNumParts(); i < iLen; i++)
					{
						oRetVal.Add(m_oGeometry[i].MakeNonsafeEquidistance(Type, oEqPivot, oEqBase), true);
					}
					break;
				}
				case eGeometryTypes.Polygon:
				{
					for (int i = 0, iLen = m_oGeometry.GetSafeNumParts(); i < iLen; i++)
					{
						cPart part = m_oGeometry[i].MakeNonsafeEquidistance(Type, oEqPivot, oEqBase);
						// For polygons, a first ring whose offset has no area ends the loop and
						// drops every ring; later rings with no area are just skipped.
						if (i == 0 && part.GetArea() <= 0)
							break;
						if (part.GetArea() > 0)
							oRetVal.Add(part, true);
					}
					break;
				}
			}
			if (oRetVal == null || oRetVal.NumPoints <= 0)
				return null;
			return oRetVal;
		}

		
		/// <summary>
		/// Buffer around the geometry by the native helper; bGotoExterior false shrinks a polygon.
		/// </summary>
		public virtual cParts MakeBuffer(double dDistance, bool bGotoExterior, int iQuadrantSegments, eEndLineCapBufferStyles eEndCapStyle)
		{
			if (m_oGeometry.pPoints == null || m_oGeometry.NumPoints <= 0)
				return null;
			eGeometryTypes eResultType;
			// A negative distance is passed when bGotoExterior is false, so the buffer shrinks
			// inward; polygon results have their ring orientation normalized.
			cParts oResult = GpcHelper.BuffGeometry(Type, m_oGeometry, bGotoExterior ? dDistance : -dDistance, iQuadrantSegments, eEndCapStyle, out eResultType);
			if (oResult != null && eResultType == eGeometryTypes.Polygon)
				oResult.FixCounterClockwiseRings();
			return oResult;
		}

		/// <summary>
		/// Smallest convex polygon holding every point; null when the geometry has no points.
		/// </summary>
		public virtual cParts MakeConvexHull()
		{
			if (m_oGeometry.pPoints == null || m_oGeometry.NumPoints <= 0)
				return null;
			eGeometryTypes eResultType;
			// Polygon hulls get the same ring orientation step as buffers.
			cParts oResult = GpcHelper.ConvexHull(Type, m_oGeometry, out eResultType);
			if (oResult != null && eResultType == eGeometryTypes.Polygon)
				oResult.FixCounterClockwiseRings();
			return oResult;
		}

		public virtual cParts MakeEquidistance(double dDistance, bool bGotoExterior)
		{
			// Flat end caps, and the quadrant segment count used here is -9999.
			return MakeBuffer(dDistance, bGotoExterior, -9999, eEndLineCapBufferStyles.Flat);
		}
		
		public virtual cParts MakeEquidistance(tPoint3D oEqPivot, tPoint3D oEqBase)
		{
			// Non-polygons are offset directly. Polygons are buffered by the pivot-to-base
			// distance, inward when the pivot lies inside or on the boundary.
			if (Type != eGeometryTypes.Polygon)
				return MakeNonsafeEquidistance(oEqPivot, oEqBase);
			bool bExterior = true;
			if (Type == eGeometryTypes.Polygon && IsPointIn2(oEqPivot))
				bExterior = false;
			return MakeEquidistance(tPoint3D.Length(oEqPivot, oEqBase), bExterior);
		}

		public virtual cParts MakeEquidistance(tPoint3D oEqPivot)
		{
			if (m_oGeometry.pPoints != null)
			{
				// The base is the pivot's projection onto the first part, so the offset distance
				// is the pivot's distance from that part.
				cLine.ProjectToGeometry(m_oGeometry[0], oEqPivot, out tPoint3D _pt);
				return MakeEquidistance(oEqPivot, _pt);
			}
			return null;
		}
		
		public virtual cParts MakeEquidistance(tPoint3D oEqPivot, double dDistance)
		{
			if (m_oGeometry.pPoints != null)
			{
				cLine.ProjectToGeometry(m_oGeometry[0], oEqPivot, out tPoint3D _pt);
				// Places a new pivot at |dDistance| from the projection, in the pivot's direction.
				// With the projection at (0,0), pivot (3,4) and dDistance -10, the new pivot is
				// (6,8).
				tPoint3D _pt_2 = oEqPivot - _pt;
				return MakeEquidistance(_pt + _pt_2.ToLength(Math.Abs(dDistance)), _pt);
			}
			return null;
		}

		public virtual cParts MakeMirror(double x1, double y1, double z1, double x2, double y2, double z2)
		{
			if (m_oGeometry.pPoints == null || m_oGeometry.NumPoints <= 0)
				return null;
			// A half-turn rotation (Math.PI) about the unit direction from (x1,y1,z1) to
			// (x2,y2,z2).
			var oMtrx = new cMatrix44();
			oMtrx.Rotate(Math.PI, 
				new tPoint3D(x2 - x1, y2 - y1, z2 - z1).Normalized());
			var pts = new tPoint3D[m_oGeometry.NumPoints];
			for (int i = 0, iLen = m_oGeometry.NumPoints; i < iLen; i++)
			{
				// tPoint3D is a struct, so the element's own points stay unchanged; each copy is
				// moved so the first axis point sits at the origin, transformed, and moved back.
				pts[i] = m_oGeometry.pPoints[i];
				pts[i].Translate(-x1, -y1, -z1);
				pts[i] = oMtrx.Transform(pts[i]);
				pts[i].Translate(x1, y1, z1);
			}
			cParts oRetVal = new cParts();
			oRetVal.NumParts = m_oGeometry.NumParts;
			// The part index array is cloned, so the result does not share it with this element.
			oRetVal.pIxParts = m_oGeometry.pIxParts != null ? (int[])m_oGeometry.pIxParts.Clone() : null;
			oRetVal.NumPoints = m_oGeometry.NumPoints;
			oRetVal.pPoints = pts;
			// Polygon rings are reversed after mirroring, since a mirror flips the direction the
			// ring runs in.
			if (Type == eGeometryTypes.Polygon)
			{
				for (int i = 0, iLen = m_oGeometry.GetSafeNumParts(); i < iLen; i++)
				{
					cPart oPart = new cPart(oRetVal, i);
					oPart.SwapPoints(); // Recorrer geometria a la inversa (clocwise si era counterclockwise y viceverza)
				}
			}
			return oRetVal;
		}
		public virtual cParts MakeMirror(cLine oLine)
		{
			// Mirrors across the line through the cLine's two points.
			return MakeMirror(oLine.pt1, oLine.pt2);
		}
		public virtual cParts MakeMirror(tPoint3D pt1, tPoint3D pt2)
		{
			return MakeMirror(pt1.x, pt1.y, pt1.z, pt2.x, pt2.y, pt2.z);
		}
		
		private cParts LineClip(cElement oClipper)
		{
			// Throws unless the clipper is a polygon with at most one part.
			if (Geometry.pPoints == null || oClipper.Geometry.pPoints == null)
				return null;
			if (oClipper.Type != eGeometryTypes.Polygon)
				throw new Exception("LineClip: El elemento clipeador debe ser un recinto");
			if (oClipper.Geometry.NumParts > 1)
				throw new Exception("LineClip: El elemento clipeador debe ser solo un recinto");

			int i, j;
			System.Collections.ArrayList oList = new System.Collections.ArrayList();

			// Clips each part separately and keeps only results with more than one point.
			for (i = 0,j = m_oGeometry.GetSafeNumParts(); i < j; i++)
			{   // clip Each individual line of Target
				cParts oAuxRes;
				cPart oPart = new cPart(this, i);
				if ((oAuxRes = oPart.ClipLine(oClipper)) != null)
				{
					if (oAuxRes.NumPoints > 1)
						oList.Add(oAuxRes);
				}
			}
			if (oList.Count <= 0)
				return null;
			
			cParts oRetVal = new cParts();
			for (i = 0,j = oList.Count; i < j; i++)
			{
				cParts oTmpRes = (cParts)oList[i];
				if (oTmpRes.NumPoints >= 2)
					oRetVal.Add(oTmpRes);
			}
			// The clipped pieces are passed this element's original geometry for their Z
			// coordinates.
			oRetVal.FixCoordinateZs(new cParts[] { m_oGeometry });
			return oRetVal;
		}

		#region IGorgObject methods


		public cElement Clone()
		{
			// Full deep copy: new geometry, new property objects and separate caches.
			return new cElement(this, eAssignDataModes.Clone, eAssignDataModes.Clone);
		}
		
		public cElement Clone(eAssignDataModes eAssignGeometry, eAssignDataModes eAssignProperties)
		{
			// Each mode works as described in the three-argument Copy.
			return new cElement(this, eAssignGeometry, eAssignProperties);
		}

		public void ApplyGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
		{
			Geometry.ApplyGorgTransform(eInputSRS, eOutputSRS, oOrgWorld);
			// Marks the element as transformed after its geometry is converted; Copy carries this
			// flag over.
			State |= eGeometryStates.Transformed;
		}

		public void ResetGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
		{
			Geometry.ResetGorgTransform(eInputSRS, eOutputSRS, oOrgWorld);
			// Clears the flag once the geometry has been converted back.
			State &= ~eGeometryStates.Transformed;
		}
		
		public bool Is3D()
		{
			// Deferred entirely to the geometry.
			return Geometry.Is3D();
		}

		#endregion

	}
}
