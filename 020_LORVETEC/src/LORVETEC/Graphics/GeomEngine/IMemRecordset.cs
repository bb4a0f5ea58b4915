/*
 * Keeps geometry elements in an in-memory cElements list and serves them through the IGisRecordset
 * operations, so callers can read, edit and export them like any other recordset. The list is
 * filled by one of the Open overloads (from an element list, from another recordset, or from a GIS
 * file's feature cursor) and emptied by Close. A null list means the recordset is closed. The
 * record count, overall extent and field definition are cached in fields: GetRecordCount
 * resynchronises the count with the list, GetExtent rebuilds the extent whenever it is marked
 * dummy, and GetTableDef derives the fields from the first element when none were given. Edits go
 * through AppendElement, UpdateElement, InsertElements and the Remove methods, and ToDataTable
 * exports the non-geometric attributes.
 */
#region Using directives


using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;


#endregion

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	///	Esta clase permite crear un gisrecordset en memoria.
	/// La implementación es sencilla y transitoria. Los elementos
	/// se almacenan en la estructura de datos una ArrayList.
    /// </summary>
	[Serializable]
    public class IMemRecordset : IGisRecordset, System.IDisposable
	{
		#region Miembros públicos

		/// <summary>
		/// Read-only status of this instance.
		/// </summary>
		protected bool		m_bReadOnly;

		/// <summary>
		/// Una referencia a los elementos.
		/// </summary>
		protected cElements m_oMemElements;

		/// <summary>
		/// La extensión general de los elementos.
		/// </summary>
		protected cExtent m_oExtent;

		/// <summary>
		/// If this memrecordset refers to a subset of a disk-based file, set this
		/// property to the owner file.
		/// </summary>
		public cGisFile OwnerFile;
		#endregion

		#region Crear e inicializar objecto
        /// <summary>
        /// Constructor por omisión.
        /// </summary>
        public IMemRecordset()
        {
            // The element list stays null here, so IsOpen reports false until an Open overload
            // runs or AppendElement or InsertElements creates the list.
            this.m_oExtent = new cExtent(true);
        }

		/// <summary>
		/// Constructor parametrizado 
		/// </summary>
        /// <param name="oElements">
        /// Un array de Elements que será incluido en la
        /// estructura de datos espacial.
        /// </param>
        /// <param name="oTableDef">
        /// Definición de fields (atributos) de los elementos.
        /// </param>
        public IMemRecordset(cElements oElements, bool bReadOnly, cFieldsDef oTableDef)
		{
            this.m_oExtent = new cExtent(true);
            // Open runs before the field check because the check below reads the first loaded
            // element. Open also clears OwnerFile, so the owner-aware constructors set it
            // afterwards.
            this.Open(oElements, bReadOnly);

            if (oTableDef != null)
            {
                // The given definition is copied and gets a geometry field named "shape" if it
                // lacks one. This lets it be compared with a definition built the same way from
                // the first element's properties.
                cFieldsDef oMyTableDef = new cFieldsDef(oTableDef);
                // Assure shape field is included
                if (oMyTableDef["shape"] == null)
                    oMyTableDef.Add(new cFieldDef("shape", ePropertyTypes.Geometry));

                // If first property set is different, then drop
                bool bMustEqual = true;
                if (oElements.Count > 0 && oElements[0].pProperties != null)
                {
                    cFieldsDef oCheckTableDef = new cFieldsDef(oElements[0].pProperties);
                    // Assure shape field is included
                    if (oCheckTableDef["shape"] == null)
                        oCheckTableDef.Add(new cFieldDef("shape", ePropertyTypes.Geometry));

                    // When the first element's properties do not match the given definition,
                    // m_oFields stays unset and GetTableDef later derives the fields from that
                    // first element. With no elements, or no properties on the first element, the
                    // given definition is adopted as is.
                    if (!oMyTableDef.Equivalents(oCheckTableDef, false))
                        bMustEqual = false;
                }
                if(bMustEqual) m_oFields = oMyTableDef;
            }
        }

        /// <summary>
        /// Copies the elements out of any IGisRecordset through its GetElement method; see the Open
        /// overload that takes a recordset.
        /// </summary>
        public IMemRecordset(IGisRecordset oGisRecordset, bool bReadOnly)
		{
            this.m_oExtent = new cExtent(true);
			// Assign items to the GisRecordset_MemoryIO
            this.Open(oGisRecordset, bReadOnly);
		}

        public IMemRecordset(cGisFile oOwnerFile) : this()
		{
			this.OwnerFile = oOwnerFile;
		}

        /// <summary>
        /// The owner's table definition is passed only when the file is open; otherwise null skips
        /// the field check and GetTableDef derives the fields from the elements. OwnerFile is
        /// assigned in the body because the chained constructor's Open call sets it to null.
        /// </summary>
        public IMemRecordset(cGisFile oOwnerFile, cElements oElements, bool bReadOnly) : 
            this(oElements, bReadOnly, oOwnerFile.IsOpen() ? oOwnerFile.GetTableDef() : null)
		{
			this.OwnerFile = oOwnerFile;
		}
        
        public IMemRecordset(cGisFile oOwnerFile, IGisRecordset oGisRecordset, bool bReadOnly) : 
            this(oGisRecordset, bReadOnly)
		{
			this.OwnerFile = oOwnerFile;
		}
		#endregion

        /// <summary>
        /// Releases the element list and cached fields through Close. Calling it on a recordset
        /// that is already closed does nothing.
        /// </summary>
        public void Dispose()
		{
			// Destroy or transfer resources.
            if (IsOpen()) this.Close();
		}
		
		#region Miembros de acceso
        /// <summary>
        /// Builds a new recordset from the cloned element list and this recordset's current field
        /// definition. How deeply elements are copied is left to the eAssignDataModes value. The
        /// clone is always writable and keeps the same OwnerFile.
        /// </summary>
        public IMemRecordset Clone(eAssignDataModes eAssignElements)
        {
            cElements oNewElements = m_oMemElements.Clone(eAssignElements);

            // Create new mem recordset
            IMemRecordset oNewMemRecordset = new IMemRecordset(oNewElements, false, this.GetTableDef());
            oNewMemRecordset.OwnerFile = OwnerFile;
            return oNewMemRecordset;
        }
        
        public IMemRecordset Clone()
        {
            return this.Clone(eAssignDataModes.Reference);
        }
				
		/// <summary>
		/// Plain accessor for the read-only flag; setting it does not touch the elements, and Close
		/// resets it to false.
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				return m_bReadOnly;
			}
			set
			{
				m_bReadOnly = value;
			}
		}

        public bool IsReadOnly()
        {
            return m_bReadOnly;
        }
		
		/// <summary>
		/// Open recordset from memory
		/// </summary>
		/// <param name="oElements">
		/// Un array de Elements que será incluido en la
		/// estructura de datos espacial.
		/// </param>
		public virtual bool Open(cElements oElements, bool bReadOnly)
		{
            // The list is wrapped in a new cElements built from the argument, and the count and
            // extent come straight from the argument. OwnerFile is cleared because the data is not
            // tied to a file.
            m_oMemElements = new cElements(oElements);
            m_iRecordCount = oElements.Count;
            m_oExtent = oElements.GetExtent();
            m_bReadOnly = bReadOnly;
            OwnerFile = null;
            return true;
		}

		/// <summary>
		/// Open recordset from existing GIS recordset.
		/// </summary>
		public virtual bool Open(IGisRecordset oRecordset, bool bReadOnly)
		{
            // Elements for which the source's GetElement returns false are skipped, so the list
            // can end up shorter than iCount. m_iRecordCount keeps the source count until
            // GetRecordCount resynchronises it. Example: a source of 5 records where record 2
            // fails gives a 4-element list.
            int i = 0;
            int iCount = oRecordset.GetRecordCount();
            
            m_oMemElements = new cElements(iCount);
            m_iRecordCount = iCount;
            m_oExtent = new cExtent(oRecordset.GetExtent());
            m_bReadOnly = bReadOnly;

            for (i = 0; i < iCount; i++)
            {
                // Get element, and check if it has been deleted
                cElement oElement = new cElement();
                // Each record is read into a fresh cElement with properties requested, so each
                // stored element carries the attributes as the source delivers them.
                if (oRecordset.GetElement(i, oElement, true))
                    m_oMemElements.Add(oElement);
            }
            OwnerFile = null;
            return true;
        }

		/// <summary>
		/// Open recordset from GIS file
		/// </summary>
		public virtual bool Open(cGisFile oGisFile)
		{
			// Reads NumElements elements through the file's feature cursor, takes the extent from
			// the file's own recordset and inherits its read-only state. Unlike the other Open
			// overloads, it keeps the file as OwnerFile.
			cFeatureCursor oFeatureCursor = oGisFile.FeatureCursor;
			int i = 0;
			int iCount = oFeatureCursor.NumElements;
            
			m_oMemElements = new cElements(iCount);
			m_iRecordCount = iCount;
			m_oExtent = new cExtent(oGisFile.Recordset.GetExtent());
			m_bReadOnly = oGisFile.IsReadOnly();

			for (i = 0; i < iCount; i++)
			{
				m_oMemElements.Add(oFeatureCursor.GetElement(i, true));
			}
			OwnerFile = oGisFile;
			return true;
		}
		#endregion

		#region Específico de GIS Recordset
		
		public override bool Open(string sSourceName, bool bReadOnly , System.Collections.Hashtable oUserParameters)
		{
			return true;
		}

		public override bool Create(string sSourceName, IGisRecordset oSeedRecordset, System.Collections.Hashtable oUserParameters)
		{
			return true;
		}

		/// <summary>
		/// Empties and drops the element list and field definition, rewinds the record cursor and
		/// marks the extent dummy. A later Open or AppendElement starts again from an empty state.
		/// </summary>
		public override void Close()
		{
            // Cerrar los elementos
            if (m_oMemElements != null)
            {
                m_oMemElements.Clear();
                m_oMemElements = null;
            }
			// Reset
            OwnerFile = null;
            m_iRecordIndex = 0;
            // The extent is marked dummy rather than replaced, so the next GetExtent call
            // recomputes it from whatever elements are loaded at that point.
            m_oExtent.Dummy();
            m_bReadOnly = false;
            if (m_oFields != null)
            {
                m_oFields.Clear();
                m_oFields = null;
            }
		}

		public override bool IsOpen()
		{
            return m_oMemElements != null;
        }

		/// <summary>
		/// Récord source.  Identify class of IO recordset.
		/// </summary>
        public override string GetSourceName()
		{
			return "MemRecordsetIO";
		}

		public override string GetTableName()
		{
			// Devolver el nombre temporal de la capa
			return "MemRecordsetIO";
		}

		/// <summary>
		/// If no fields are set and there is at least one element, the first element's properties
		/// become the field list, one cFieldDef per property in order. An element without
		/// properties yields a single "shape" geometry field. The result is cached until Close, and
		/// null is returned while the recordset is closed or empty.
		/// </summary>
		public override cFieldsDef GetTableDef()
		{
            if (m_oFields == null && m_oMemElements != null && m_oMemElements.Count > 0)
            {
                // The first element defines the dField structure of this
                // recordset
                cElement oElement = m_oMemElements[0];
                m_oFields = new cFieldsDef();

                if (oElement.pProperties != null)
                {
                    int i = 0, iCount = oElement.pProperties.GetLength(0);
                    for (; i < iCount; i++)
                        m_oFields.Add(cFieldDef.ToFieldDef(oElement.pProperties[i]));
                }
                else
                {
                    m_oFields.Add(new cFieldDef("shape", ePropertyTypes.Geometry, -1, 0));
                }
            }
            return m_oFields;
		}

		public override int GetRecordCount()
		{
			if (m_oMemElements == null) return 0;
			// Besides returning the count, this overwrites m_iRecordCount with the list's real
			// size. Other methods call it for that reason before comparing indexes against the
			// cached count.
			return this.m_iRecordCount = m_oMemElements.Count;
		}

		/// <summary>
		/// Reads from the record chosen by the last MoveTo call. index is a position in that
		/// element's pProperties array, which matches GetTableDef's order when the fields were
		/// derived from the first element.
		/// </summary>
		public override object GetFieldValue(int index)
		{
			cElement oElement = m_oMemElements[m_iRecordIndex];
			return oElement.pProperties[index].Value;
		}

		public override void MoveTo(int index)
		{
			// The position is stored as given and is used only when GetFieldValue is called.
			m_iRecordIndex = index;
		}

		/// <summary>
		/// The first element sets the initial type: Point, Line or Polygon, with the Z variant when
		/// its extent is 3D. Later elements can only keep that family, upgrade it to Z, or force
		/// MultiPatch. An empty recordset, or a first element of another geometry type, gives
		/// MultiPatch.
		/// </summary>
		public override eShapeFileType GetShapeType()
		{
			eShapeFileType eMyShapeFileType = eShapeFileType.MultiPatch;
			if (m_oMemElements != null && m_oMemElements.Count > 0)
			{
				// El primer tipo registrado identifica el tipo de archivo
				cElement oElement = m_oMemElements[0];
				switch (oElement.Type)
				{
					case eGeometryTypes.Point:
						eMyShapeFileType = (oElement.GetExtent().Is3D()) ? eShapeFileType.PointZ : eShapeFileType.Point;
						break;
					case eGeometryTypes.Line:
						eMyShapeFileType = (oElement.GetExtent().Is3D()) ? eShapeFileType.LineZ: eShapeFileType.Line;
						break;
					case eGeometryTypes.Polygon:
						eMyShapeFileType = (oElement.GetExtent().Is3D()) ? eShapeFileType.PolygonZ : eShapeFileType.Polygon;
						break;
				}

				// En cuanto se encuentre un tipo distinto, el tipo será MultiPatch
				int i = 1, iCount = m_oMemElements.Count;
				for (; i < iCount; i++)
				{
					oElement = m_oMemElements[i];
					switch (oElement.Type)
					{
						case eGeometryTypes.Point:
							if ((eMyShapeFileType == eShapeFileType.Point) 
								|| (eMyShapeFileType == eShapeFileType.PointZ))
							{
								if (oElement.GetExtent().Is3D()) eMyShapeFileType = eShapeFileType.PointZ;
								continue;
							}
							break;

						case eGeometryTypes.Line:
							if ((eMyShapeFileType == eShapeFileType.Line) 
								|| (eMyShapeFileType == eShapeFileType.LineZ))
							{
								if (oElement.GetExtent().Is3D()) eMyShapeFileType = eShapeFileType.LineZ;
								continue;
							}
							break;

						case eGeometryTypes.Polygon:
							if ((eMyShapeFileType == eShapeFileType.Polygon) 
								|| (eMyShapeFileType == eShapeFileType.PolygonZ))
							{
								if (oElement.GetExtent().Is3D()) eMyShapeFileType = eShapeFileType.PolygonZ;
								continue;
							}
							break;

						default:
							continue;
					}
					eMyShapeFileType = eShapeFileType.MultiPatch;
				}
			}
			return eMyShapeFileType;
		}

		/// <summary>
		/// Devuelve un array con la posición de los elementos en el
		/// recordset.
		/// </summary>
		/// <param name="bAssignMemory">
		/// Asignar la memoria necesaria o asumir que esta está asignada.
		/// </param>
		public override bool LoadFposArray(ref int[] ppFposArray, bool bAssignMemory)
		{
			// Each slot's position is its list index, or -1 when the slot holds null; elements [a,
			// null, c] give {0, -1, 2}. With bAssignMemory false, the caller's array must already
			// hold at least Count entries. On an empty or closed recordset the method returns
			// false and leaves the array untouched.
			if (m_oMemElements == null || m_oMemElements.Count <= 0) return false;
			int i = 0;
            int iCount = m_oMemElements.Count;
            if (bAssignMemory)
				ppFposArray = new int[iCount] ;

			for(i = 0 ; i < iCount ; i++)
                ppFposArray[i] = m_oMemElements[i] != null ? i : -1;
			return true;
		}

		/// <summary>
		/// Devuelve la extension del file
		/// </summary>
		public override cExtent GetExtent()
		{
            // The cached extent is rebuilt from every element's extent only when it is marked
            // dummy, which happens after RecalculateExtent or Close. The caller receives a new
            // cExtent built from the cache, not the cached object itself.
            if (m_oExtent.IsDummy() && m_oMemElements != null && m_oMemElements.Count > 0)
			{
				cExtent oMyExtent ;
				int i = 0;
                int iCount = m_oMemElements.Count;
				for (; i < iCount; i++)
				{
                    oMyExtent = m_oMemElements[i].GetExtent();
                    m_oExtent.Add(oMyExtent);
				}
			}
			return new cExtent(m_oExtent);
		}

		/// <summary>
		/// Recalcula la extensión del dataset
		/// </summary>
		public void RecalculateExtent()
		{
			// Only marks the extent dummy; the recomputation itself waits for the next GetExtent
			// call.
			m_oExtent.Dummy() ;
		}

        /// <summary>
        /// Copies the stored element's header into the caller's cElement: ids, name, type, and part
        /// and point counts. The id is set to the element's position in this list. Returns true
        /// only for a nonzero type with at least one point.
        /// </summary>
        public override bool GetElementDef(int index, cElement oElement)
        {
            if (m_oMemElements == null) return false;

            cElement oMyElement = m_oMemElements[index];
            oElement.id = index;
            oElement.idFeature = oMyElement.idFeature;
            oElement.Name = oMyElement.Name;
            oElement.Type = oMyElement.Type;
            oElement.Geometry.NumParts = oMyElement.Geometry.NumParts;
            oElement.Geometry.NumPoints = oMyElement.Geometry.NumPoints;
            // PostOnEdit and MustRefreshDimension are carried over independently. Of Added,
            // Deleted, Edited, IsNameSet and IsStyled, only the first one set, in that order, is
            // copied, and flags already on the target are never cleared. Example: a source marked
            // Added and Edited gives the target Added only.
            if ((oMyElement.State & eGeometryStates.PostOnEdit) != 0)
                oElement.State |= eGeometryStates.PostOnEdit;
            if ((oMyElement.State & eGeometryStates.MustRefreshDimension) != 0)
                oElement.State |= eGeometryStates.MustRefreshDimension;
            if ((oMyElement.State & eGeometryStates.Added) != 0)
                oElement.State |= eGeometryStates.Added;
            else if ((oMyElement.State & eGeometryStates.Deleted) != 0)
                oElement.State |= eGeometryStates.Deleted;
            else if ((oMyElement.State & eGeometryStates.Edited) != 0)
                oElement.State |= eGeometryStates.Edited;
            else if ((oMyElement.State & eGeometryStates.IsNameSet) != 0)
                oElement.State |= eGeometryStates.IsNameSet;
            else if ((oMyElement.State & eGeometryStates.IsStyled) != 0)
                oElement.State |= eGeometryStates.IsStyled;

            // A target without an extent receives a clone of the source extent, and a target whose
            // extent is dummy gets the source values copied in. A target with a real extent keeps
            // its own.
            if (oElement.pExtent == null && oMyElement.pExtent != null)
                oElement.pExtent = oMyElement.pExtent.Clone();
            else if (oElement.pExtent != null &&
                oElement.pExtent.IsDummy() && oMyElement.pExtent != null)
            {
                oElement.pExtent.Copy(oMyElement.pExtent);
            }
            return ((oElement.Type != 0) && (oElement.Geometry.NumPoints > 0));
        }

        public override bool GetElement(int index, cElement oElement, bool bReadingProperties)
        {
            // Fills the header through GetElementDef and stops if that fails. The target then gets
            // the same parts index, point array and, if requested, properties references as the
            // stored element. Success also requires the point array, and the properties when
            // requested, to be non-null.
            if (m_oMemElements == null || !GetElementDef(index, oElement)) return false;
            cElement oMyElement = m_oMemElements[index];
            oElement.Geometry.pIxParts = oMyElement.Geometry.pIxParts;
            oElement.Geometry.pPoints = oMyElement.Geometry.pPoints;

            if (bReadingProperties)
            {
                oElement.pProperties = oMyElement.pProperties;
                return (oElement.Geometry.pPoints != null) && (oElement.pProperties != null);
            }
            else
            {
                return (oElement.Geometry.pPoints != null);
            }
        }

		/// <summary>
		/// Añade un nuevo Element a los elementos en memoria.
		/// </summary>
		/// <param name="oElement">
		/// A new element structure.
		/// </param>
		public override int AppendElement(cElement oElement, cProperty[] oUseProperties)
		{
            // Appending to a closed recordset creates an empty list first, so this also opens the
            // recordset implicitly.
            if (m_oMemElements == null)
                m_oMemElements = new cElements();

            if (oUseProperties != null)
            {
                // With explicit properties, the element is wrapped in a new cElement so the given
                // property array can be attached without touching the caller's element. Without
                // them, the caller's object itself is stored.
                cElement oMyElement = new cElement(oElement);

                // No se asigna copia. se asigna solamente la referencia
                oMyElement.pProperties = oUseProperties;

                m_oMemElements.Add(oMyElement);
            }
            else
            {
                m_oMemElements.Add(oElement);
            }
            ++m_iRecordCount;
            // The returned index is Count - 1 after the add, the position of the element just
            // appended.
            return m_oMemElements.Count - 1;
		}

		/// <summary>
		/// Actualiza un Element con nuevas topologias y 
		/// atributos.
		/// </summary>
		/// <param name="index">
		/// Identifica al Element.
		/// </param>
        /// <param name="oUseProperties">
        /// Properties associated to the provided element. Only associate
        /// these values in memory.
        /// </param>
		public override int UpdateElement(int index, cElement oElement, cProperty[] oUseProperties)
		{
            // Replaces the slot at index with the given element, or with a new cElement carrying
            // oUseProperties. The record count and cached extent are not touched here;
            // RecalculateExtent marks the extent for rebuilding.
            if (oUseProperties != null)
            {
                // Use the provided properties
                cElement oMyElement = new cElement(oElement);
                oMyElement.pProperties = oUseProperties;
                m_oMemElements[index] = oMyElement;
            }
            else
            {
                m_oMemElements[index] = oElement;
            }
            return index;
		}

		/// <summary>
		/// Borra un element
		/// </summary>
		/// <param name="index">
		/// Identifica al Element.
		/// </param>
		public override bool DeleteElement(int index)
		{
			// Later elements shift down by one, so any indexes callers hold beyond this position
			// now point one element further on.
			m_oMemElements.RemoveAt(index);
			--m_iRecordCount;
			return true;
		}
		#endregion

		#region GeomStructure Members Implementation
        /// <summary>
        /// Gives direct access to the stored element objects, unlike GetElement(int, cElement,
        /// bool), which fills a caller-supplied element.
        /// </summary>
        public cElement this[int index]
        {
            get
            {
                return m_oMemElements[index];
            }
            set
            {
                m_oMemElements[index] = value;
            }
        }

        public virtual cElement GetElement(int index) 
		{
			// Returns null for positions at or past the end, or when closed, instead of throwing.
			if (m_oMemElements == null || index >= m_oMemElements.Count) return null;
			return m_oMemElements[index];
		}

		/// <summary>
		/// Devuelve el array en memoria con los elementos del recordset.
		/// </summary>
		public virtual cElements GetElements()
		{
            // Returns the internal list itself. Changes made through it are not reflected in the
            // cached count or extent until GetRecordCount or RecalculateExtent is called.
            return m_oMemElements;
		}

        /// <summary>
        /// Inserts only elements whose id is not already present, using a Hashtable filled from the
        /// current list and then from the new batch. Duplicates inside the batch are dropped too,
        /// and the first occurrence wins. Example: existing ids {1, 2} and new ids {2, 3, 3} insert
        /// one element with id 3 and return 1.
        /// </summary>
        public int InsertElements(int index, cElements oElements)
        {
            if (m_oMemElements == null) m_oMemElements = new cElements();
            if (oElements == null || oElements.Count <= 0) return 0;

            // Distinguir los que se van a añadir de verdad
            Hashtable oElementLookup = new Hashtable(GetRecordCount());
            foreach (cElement oExisting in m_oMemElements)
            {
                if (!oElementLookup.ContainsKey(oExisting.id))
                    oElementLookup.Add(oExisting.id, 0);
            }

            ArrayList oNewElementArray = new ArrayList(oElements.Count);
            foreach (cElement oNewElement in oElements)
            {
                if (!oElementLookup.ContainsKey(oNewElement.id))
                {
                    oElementLookup.Add(oNewElement.id, 0);
                    oNewElementArray.Add(oNewElement);
                }
            }

            // check for insertion limits
            if (index >= m_iRecordCount)
                m_oMemElements.AddRange(oNewElementArray);
            else
                m_oMemElements.InsertRange(index, oNewElementArray);

            // The count grows by the number of elements actually inserted, not by oElements.Count.
            m_iRecordCount += oNewElementArray.Count;
            return oNewElementArray.Count;
        }

        public int InsertElements(int index, IMemRecordset oRecordset)
        {
            // Returns 0 for a null or empty source; otherwise the source's element list goes
            // through the same id filtering.
            if (oRecordset == null || oRecordset.GetRecordCount() <= 0) return 0;
            return InsertElements(index, oRecordset.GetElements());
        }

        public int AppendElements(cElements oElements)
        {
            // The current record count is passed as the index, which sends the insert to the
            // AddRange branch.
            return InsertElements(GetRecordCount(), oElements);
        }

        public int AppendElements(IMemRecordset oRecordset)
        {
            if (oRecordset == null || oRecordset.GetRecordCount() <= 0) return 0;
            return InsertElements(GetRecordCount(),oRecordset.GetElements());
        }

        /// <summary>
        /// Removes through cElements.Remove and reports whether the size changed. It compares
        /// against GetRecordCount, which also updates the cached count.
        /// </summary>
        public bool RemoveElement(cElement oElement)
        {
            if (m_oMemElements != null)
            {
                int iPreviousSize = m_oMemElements.Count;
                m_oMemElements.Remove(oElement);
                return (iPreviousSize != GetRecordCount());
            }
            else
            {
                return false;
            }
        }

        public bool RemoveAt(int index)
        {
            // The index is checked against the cached count, so only positions 0 to m_iRecordCount
            // - 1 are accepted. The cached count is then reset from the list.
            if (index >= 0 && index < m_iRecordCount && m_oMemElements != null)
            {
                m_oMemElements.RemoveAt(index);
                m_iRecordCount = m_oMemElements.Count;
                return true;
            }

            return false;
        }

        public bool RemoveElements(cElements oElements)
        {
            // The result is true when at least one of the given elements was removed.
            bool bHasChanged = false;
            foreach (cElement oElement in oElements)
            {
                bHasChanged |= RemoveElement(oElement);
            }
            return bHasChanged;
        }

        public bool RemoveElements(IMemRecordset oRecordset)
        {
            return RemoveElements(oRecordset.GetElements());
        }
        #endregion

        /// <summary>
        /// Builds a DataTable with one column per non-geometric field from GetTableDef, typed by
        /// cFieldDef.GetObjectType, and one row per element.
        /// </summary>
        public System.Data.DataTable ToDataTable()
        {
            bool bHasGeometricField = false;
            DataTable oMyDataTable = new DataTable();
            cFieldsDef oMyFields = this.GetTableDef();
            cFieldDef oMyField = null;
            
            int i = 0;
            int iCount = oMyFields != null ? oMyFields.Count : 0;

            // Calcular estructura de campos
            for (; i < iCount; i++)
            {
                oMyField = oMyFields[i];
                if (oMyField.IsGeometricType())
                {
                    bHasGeometricField = true;
                    continue;
                }
                DataColumn oMyDataColumn = new DataColumn(oMyField.Name, cFieldDef.GetObjectType(oMyField.Type));
                oMyDataTable.Columns.Add(oMyDataColumn);
            }

            // Calcualr las filas
            // ------------------
            object[] oItemArray = new Object[bHasGeometricField ? iCount - 1 : iCount];
            cElement oElement = null;
            int j = 0, jCount = GetRecordCount();
            for (; j < jCount; j++)
            {
                // Values are taken by position i in each element's pProperties, so the property
                // arrays must follow the field order. Geometric fields are skipped both here and
                // in the columns, which keeps the values aligned. Example: fields shape, name,
                // area give two columns, and each row takes pProperties[1] and pProperties[2].
                oElement = m_oMemElements[j];
                int iItem = 0;
                for (i = 0; i < iCount; i++)
                {
                    if (oMyFields[i].IsGeometricType()) continue;
                    oItemArray[iItem++] = oElement.pProperties[i].Value;
                }
                // The same item array is reused for every row. DataRowCollection.Add copies its
                // values into a new row, so overwriting the array on the next pass leaves earlier
                // rows unchanged.
                oMyDataTable.Rows.Add(oItemArray);
            }
            return oMyDataTable;
        }
    }
}
