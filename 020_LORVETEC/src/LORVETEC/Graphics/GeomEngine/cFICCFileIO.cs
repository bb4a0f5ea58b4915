/*
 * Loads, edits and saves a set of fixed-width, 80-column text files that share one base name, one
 * file per record kind: points (.p), lines (.t), texts (.x), surfaces (.s) and attributes (.a). It
 * exposes them as a single flat record set through IGisRecordset. Open builds one manager per
 * extension, and each manager parses its whole file into a hashtable keyed by a numeric id; the
 * outer class keeps a list of those ids whose positions are the public record indexes. Reads turn
 * an index into an id and search the managers in the order points, lines, texts, surfaces. Writes
 * route a cElement to a manager by geometry type, text state and group number, and only mark the
 * set dirty; Close then rewrites every file, attributes last because writing a line marks the
 * attributes it still references. Time zone, urban flag and header are stored per manager and
 * shared by all its entities, and the current capture unit is a static value shared by every
 * parser.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;

using LORVETEC.Utils;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Reads and writes FICC files (points, lines, texts, surfaces and attributes).
	/// </summary>
	internal class cFICCFileIO: IGisRecordset, IDisposable
	{
		#region Declarations
		/// <summary>
		/// One manager per record file, each holding its own parsed entities; they are built in
		/// CreateNew or LoadElements and released in UnloadElements.
		/// </summary>
		private cPointsManager m_oPoints;
		private cLinesManager m_oLines;
		private cTextsManager m_oTexts;
		private cSurfacesManager m_oSurfaces;
		/// <summary>
		/// Holds the attribute records that line entities link to by id; it is passed into entity
		/// reads and writes, but its records never get a slot in m_lFpos.
		/// </summary>
		private cAttributesManager m_oAttributes;

		/// <summary>
		/// Maps a public record index to a boxed long entity id; a deleted record keeps its slot
		/// with -1 so later indexes do not shift. Example: after deleting index 2 of five records,
		/// GetRecordCount still returns 5 and index 3 still reaches the same entity.
		/// </summary>
		private ArrayList m_lFpos;
		private string m_sFileName;
		private bool m_bOpen;
		/// <summary>
		/// Set by AppendElement, UpdateElement and DeleteElement; Close writes the files only when
		/// this is true, so edits reach disk only through Close or Dispose.
		/// </summary>
		private bool m_bNeedFlushing;
		/// <summary>
		/// Starts true and becomes false only after a successful Create, or an Open with bReadOnly
		/// false; every edit method checks it before touching a manager.
		/// </summary>
		private bool m_bReadOnly;
		/// <summary>
		/// Running union of entity extents; Dummy resets it to an empty extent before a load or
		/// create.
		/// </summary>
		private cExtent m_oExtent;

		// Reduced element as the reader reads
		private cElement m_oCurrentElement = null;

		/// <summary>
		/// The ordinals of this enum are the column positions in m_defaultTableDef and are used
		/// directly as indexes into property arrays, so both lists must keep the same order and
		/// length; the attribute member lines up with the column named text.
		/// </summary>
		internal enum eFICCFields
		{
			shape,
			header,
			feature,
			theme,
			group,
			subgroup,
			sequence,
			captureUnit,
			timeZone,
			height,
			rotation,
			surfaceMuni,
			surfaceZone,
			surfacePol,
			surfacePar,
			surfaceSubPar,
			surfaceReference,
			surfaceData,
			attribute,
			coincidences
		}
		#endregion

		#region Construction/destruction
		/// <summary>
		/// Leaves the object closed and read-only; no manager exists until Open or Create succeeds.
		/// </summary>
		public cFICCFileIO()
		{
			m_bOpen = false;
			m_bNeedFlushing	= false;
			m_bReadOnly = true;

			m_sFileName		= "";

			m_oExtent		= new cExtent( true );

			m_oPoints		= null;
			m_oLines		= null;
			m_oTexts		= null;

			m_lFpos			= null;
			
			m_oCurrentElement = null;
		}

		/// <summary>
		/// Closing here means a dirty set is saved on Dispose as well as on Close.
		/// </summary>
		public void Dispose()
		{
			if( IsOpen() )
				Close();
		}
		//---------------------------------------------------------------------
		#endregion

		#region IGisRecordset implementation of FICC file I/O

		/// <summary>
		/// Open file (read only)
		/// </summary>
		public override bool Open( string sSourceName, bool bReadOnly, Hashtable oUserParameters )
		{
			bool bOK = false;

			// A second Open on an object that is already open returns false and keeps the current
			// file.
			if( ! m_bOpen )
			{
				// Load all basic data.
				m_sFileName = sSourceName;
				// LoadElements works from the base name of sSourceName, so whichever of the five
				// extensions is passed makes no difference; any file that is missing or fails to
				// parse makes the whole open fail and unloads the managers already read.
				bOK = LoadElements();
				m_bOpen = bOK;

				// The read-only choice is applied only after a successful load; a failed open
				// keeps the value true that UnloadElements set.
				if( m_bOpen )
					m_bReadOnly = bReadOnly;
			}
			return bOK;
		}

		/// <summary>
		/// Create/overwrite file
		/// </summary>
		public override bool Create( string sSourceName, IGisRecordset oSeedRecordset, Hashtable oUserParameters )
		{
			bool bOK = false;

			if( ! m_bOpen )
			{
				m_sFileName = sSourceName;
				// CreateNew builds empty managers in memory only; no file is written until Close
				// sees m_bNeedFlushing, which an untouched new set never raises.
				bOK = CreateNew();
				m_bOpen = bOK;

				if( m_bOpen )
					m_bReadOnly = false;
			}
			return bOK;
		}

		/// <summary>
		/// Closes the file.
		/// </summary>
		public override void Close()
		{
			// Saving must come before unloading, because UnloadElements drops the managers and
			// clears the file name that SaveElements needs.
			if( m_bOpen ) 
			{
				if( m_bNeedFlushing )
					SaveElements();
			
				UnloadElements();
			}
		}

		/// <summary>
		/// Returns true if the file is open, false in any other case.
		/// </summary>
		public override bool IsOpen()
		{
			return m_bOpen;
		}

		/// <summary>
		/// Checks the geometry type.
		/// </summary>
		public override eShapeFileType GetShapeType()
		{
			// Reports one shape type for the whole set, whatever mix of points, lines, texts and
			// surfaces the files hold.
			return eShapeFileType.MultiPatch;
		}

		/// <summary>
		/// Loads file positions in order.
		/// Builds array with an allocated memory.
		/// </summary>
		public override bool LoadFposArray( ref int[] ppFposArray, bool bAssignMemory )
		{
			if( IsOpen() )
			{
				try
				{
					// When bAssignMemory is false, the caller's array must already have at least
					// GetRecordCount slots; any exception is swallowed and returned as false.
					if( bAssignMemory )
						ppFposArray = new int[m_iRecordCount];

					for( int i = 0; i < m_iRecordCount; i++ )
						ppFposArray[i] = ((long)m_lFpos[i] != -1) ? i : -1;

					return true;
				}
				catch { }
			}

			return false;
		}

		/// <summary>
		/// Returns the extent of the file.
		/// </summary>
		public override cExtent GetExtent() { return m_oExtent; }
			
		/// <summary>
		/// Returns a base element filled with type of geometry, extent and geoid.
		/// </summary>
		public override bool GetElementDef( int index, cElement oElement )
		{
			// A deleted slot holds -1, which no manager uses as a key, so GetEntity returns null
			// and this method returns false.
			if( ! IsOpen() || index < 0 || index >= m_lFpos.Count )
				return false;

			bool bOK = false;

			// Get real entity
			long fpos = (long) m_lFpos[index];
			IEntity entity = null;
			// GetEntity tries points, lines, texts, then surfaces, and the first manager that
			// holds the id wins.
			entity = GetEntity( fpos );

			if( entity != null )
				bOK = entity.GetElementDef( oElement );

			return bOK;
		}

		/// <summary>
		/// Builds element from given internal index.
		/// </summary>
		public override bool GetElement( int index, cElement oElement, bool bReadingProperties )
		{
			if( ! IsOpen() || index < 0 || index >= m_lFpos.Count )
				return false;

			bool bOK = false;

			long fpos = (long) m_lFpos[index];
			// Deleted slots are skipped here, so no lookup is made for -1.
			if( fpos != -1 )
			{
				IEntity entity = null;

				entity = GetEntity( fpos );
				// The attributes manager is passed so that a line can expand its attribute link
				// and coincidences into text columns.
				if( entity != null )
					bOK = entity.GetElement(  oElement, m_oAttributes );
			}

			return bOK;
		}

		/// <summary>
		/// Appends element to current file.
		/// </summary>
		public override int AppendElement( cElement oElement, cProperty[] oUseProperties )
		{
			if( ! IsOpen() || m_bReadOnly )
				return -1;

			int index = -1;

			IEntity entity = null;

			// Routing: a Polygon without the Text state goes to surfaces when IsSurface finds
			// group 40 to 69, and to points otherwise; a Polygon with the Text state goes to
			// texts; a Line goes to lines; any other type leaves entity null and the method
			// returns -1.
			if( oElement.Type == eGeometryTypes.Polygon )
			{
				// Discrimate points from lines and surfaces
				if( ( oElement.State & eGeometryStates.Text ) == 0 )
				{
					// points or surface
					if( IsSurface( oElement ) )
						entity = m_oSurfaces.CreateEntity( oElement, m_oAttributes );
					else
						entity = m_oPoints.CreateEntity( oElement, m_oAttributes );
				}
				else
				{
					// texts
					entity = m_oTexts.CreateEntity( oElement, m_oAttributes );
				}
			}
			else if( oElement.Type == eGeometryTypes.Line )
			{
				// lines
				entity = m_oLines.CreateEntity( oElement, m_oAttributes );
			}

			// The new record always takes the next index at the end of m_lFpos, and deleted slots
			// are never reused. Example: with 10 slots, 2 of them deleted, the append returns
			// index 10.
			if( entity != null )
			{
				m_lFpos.Add( entity.Id );
				m_iRecordCount = m_lFpos.Count;
				index = m_iRecordCount - 1;

				// The extent only grows: appends and updates widen it, and deletes leave it
				// unchanged.
				m_oExtent.AddCheckingDummy( oElement.GetExtent() );
				m_bNeedFlushing = true;
			}

			return index;
		}

		/// <summary>
		/// Updates element at the specified internal index, with the given data.
		/// </summary>
		public override int UpdateElement( int index, cElement oElement, cProperty[] oUseProperties )
		{
			if( ! IsOpen() || m_bReadOnly || index < 0 || index >= m_lFpos.Count )
				return -1;

			int updatedIndex = -1;

			// The manager that held the old id performs the update, so an updated element stays in
			// the same file even when its new type or group would send it elsewhere in
			// AppendElement.
			long fpos = (long) m_lFpos[index];
			if( fpos != -1 )
			{
				cEntitiesManager manager = null;
				IEntity entity = GetEntity( fpos, out manager );

				// Create a new entity
				entity = manager.UpdateEntity( fpos, oElement, m_oAttributes );
				// UpdateEntity deletes the old entity and then creates one from oElement; the new
				// entity may get a new sequence and therefore a new id, which is why the slot is
				// rewritten with entity.Id.
				if( entity != null )
				{
					m_lFpos[index] = entity.Id;
					m_bNeedFlushing = true;
					// The new shape widens the extent; the old shape's area is not removed from
					// it.
					m_oExtent.Add( oElement.GetExtent() );
					updatedIndex = index;
				}
			}

			return updatedIndex;
		}

		/// <summary>
		/// Deletes element at the specified internal rows
		/// </summary>
		public override bool DeleteElement( int index )
		{
			if( ! IsOpen() || m_bReadOnly || index < 0 || index >= m_lFpos.Count )
				return false;

			bool bOK = false;

			// Deleting removes the entity from its manager but keeps the slot as -1, so
			// GetRecordCount and all later indexes stay the same.
			long fpos = (long) m_lFpos[index];
			if( fpos != -1 )
			{
				cEntitiesManager manager = null;
				IEntity entity = GetEntity( fpos, out manager );

				// Only the manager's table changes; attribute records the line linked to stay in
				// memory and are written at save time only if some saved line still marks them in
				// use.
				if( manager.DeleteEntity( fpos, null ) )
				{
					// Mark as inactive
					m_lFpos[index] = -1L;
					m_bNeedFlushing = true;
					bOK = true;
				}
			}
			
			return bOK;
		}

		/// <summary>
		/// Name of file.
		/// </summary>
		public override string GetSourceName() { return m_sFileName; }

		/// <summary>
		/// Returns the table name (with no directories of extensions)
		/// </summary>
		public override string GetTableName()
		{
			// Example: a source name of dir\map.p gives map.
			return Path.GetFileNameWithoutExtension( m_sFileName );
		}

		/// <summary>
		/// Returns the table definition for FICC file, with default columns.
		/// </summary>
		public override cFieldsDef GetTableDef()
		{
			// The field list is built once per object from the shared static default and reused by
			// later calls.
			if( m_oFields == null )
			{
				// Create a copy of the default table def
				m_oFields = new cFieldsDef( m_defaultTableDef );
			}

			return m_oFields;
		}

		/// <summary>
		/// Get the record count for the result set 
		/// </summary>
		public override int GetRecordCount()
		{
			// Counts deleted slots as well, since it is kept equal to m_lFpos.Count.
			return m_iRecordCount;
		}

		/// <summary>
		/// Returns field value for element at the specified internal row, in the same order as
		/// the table definition.
		/// </summary>
		public override object GetFieldValue( int index )
		{
			object oValue = null;

			// Works only on the element loaded by MoveTo; before any MoveTo, or after one that
			// threw, it returns null. index is a column position taken as an eFICCFields value, so
			// 4 reads the group column.
			if( m_oCurrentElement != null )
			{
				eFICCFields field = (eFICCFields) index;
				oValue = m_oCurrentElement.pProperties[(int)field].Value;
			}

			return oValue;
		}

		/// <summary>
		/// Set the current element pointer and load all properties, so GetProperty
		/// methods are available.
		/// </summary>
		public override void MoveTo( int index )
		{
			try
			{
				// Just get the element. Properties are loaded automatically.
				m_oCurrentElement = new cElement();
				// Any exception, such as a property holding an unexpected type, resets the current
				// element to null.
				GetElement( index, m_oCurrentElement, true );
			}
			catch
			{
				m_oCurrentElement = null;
			}
		}
		#endregion

		private bool CreateNew()
		{
			bool bOK = false;

			if( ! m_bOpen )
			{
				string strFile = Path.GetDirectoryName( m_sFileName ) + "\\";
				strFile += Path.GetFileNameWithoutExtension( m_sFileName );

				// Elements
				// The FICCFileIO will store the sequence for all ".p", ".t", ".s" and ".x" files.
				m_lFpos	= new ArrayList( 51 );

				// Extent
				m_oExtent.Dummy();

				// Every manager is created with Create(true), so a new set is urban and its
				// headers start with U once written.
				m_oPoints = new cPointsManager();
				bOK = m_oPoints.Create( true );
				if( bOK )
				{
					m_oLines = new cLinesManager();
					bOK = m_oLines.Create( true );
				}

				if( bOK )
				{
					m_oTexts = new cTextsManager();
					m_oTexts.Create( true );
				}

				if( bOK )
				{
					m_oAttributes = new cAttributesManager();
					m_oAttributes.Create( true );
				}

				if( bOK )
				{
					m_oSurfaces = new cSurfacesManager();
					m_oSurfaces.Create( true );
				}

				if( ! bOK )
				{
					UnloadElements();
				}
				else
				{
					// m_iRecordCount is an inherited counter that the edit methods keep equal to
					// m_lFpos.Count.
					m_iRecordCount = 0;
				}
			}

			return bOK;
		}

		/// <summary>
		/// Open file and load all read only data.
		/// </summary>
		private bool LoadElements()
		{
			bool bOK = false;

			if( ! m_bOpen )
			{
				string strFile = Path.GetDirectoryName( m_sFileName ) + "\\";
				strFile += Path.GetFileNameWithoutExtension( m_sFileName );

				// Elements
				// The FICCFileIO will store the sequence for all ".p", ".t", ".s" and ".x" files.
				m_lFpos	= new ArrayList( 51 );

				// Extent
				m_oExtent.Dummy();

				m_oPoints = new cPointsManager();
				// Each manager appends its own extension to strFile, so dir\map becomes dir\map.p,
				// .t, .x, .a and .s, read in that order; the chain stops at the first false.
				bOK = m_oPoints.Open( strFile );
				if( bOK )
				{
					m_oLines = new cLinesManager();
					bOK = m_oLines.Open( strFile );
				}

				if( bOK )
				{
					m_oTexts = new cTextsManager();
					bOK = m_oTexts.Open( strFile );
				}

				if( bOK )
				{
					m_oAttributes = new cAttributesManager();
					bOK = m_oAttributes.Open( strFile );
				}

				if( bOK )
				{
					m_oSurfaces = new cSurfacesManager();
					bOK = m_oSurfaces.Open( strFile );
				}

				if( bOK )
				{
					// Record indexes follow this concatenation: all points, then lines, texts and
					// surfaces, each group ordered by sequence through IdComparer. Example: 3
					// points and 2 lines put the points at indexes 0 to 2 and the lines at 3 and
					// 4. Attributes get no index.
					m_lFpos.AddRange( m_oPoints.Keys );
					m_lFpos.AddRange( m_oLines.Keys );
					m_lFpos.AddRange( m_oTexts.Keys );
					m_lFpos.AddRange( m_oSurfaces.Keys );

					// Each manager's Extent is the union of its own entities' extents.
					m_oExtent.Add( m_oPoints.Extent );
					m_oExtent.Add( m_oLines.Extent );
					m_oExtent.Add( m_oTexts.Extent );
					m_oExtent.Add( m_oSurfaces.Extent );
				}

				if( ! bOK )
				{
					// Any failure unloads every manager and resets the state, so the object goes
					// back to closed with no partial data.
					UnloadElements();
				}
				else
				{
					m_iRecordCount = m_lFpos.Count;
				}
			}

			return bOK;
		}

		/// <summary>
		/// Closes file and unloads all read only data.
		/// </summary>
		private void UnloadElements()
		{
			// Each manager is closed and released whether or not it opened, so the same method
			// serves after a failed load and on Close.
			if( m_oPoints != null )
			{
				m_oPoints.Close();
				m_oPoints = null;
			}

			if( m_oLines != null )
			{
				m_oLines.Close();
				m_oLines = null;
			}

			if( m_oTexts != null )
			{
				m_oTexts.Close();
				m_oTexts = null;
			}

			if( m_oSurfaces != null )
			{
				m_oSurfaces.Close();
				m_oSurfaces = null;
			}

			if( m_oAttributes != null )
			{
				m_oAttributes.Close();
				m_oAttributes = null;
			}

			if( m_lFpos != null )
			{
				m_lFpos.Clear();
				m_lFpos = null;
			}

			m_bOpen						= false;
			m_bNeedFlushing				= false;
			m_bReadOnly					= true;
			m_sFileName					= String.Empty;
			// m_iRecordIndex is an inherited cursor, reset here together with the count.
			m_iRecordCount = m_iRecordIndex		= 0;
			m_oExtent.Dummy();
		}

		/// <summary>
		/// Saves the edited file with updated extent.
		/// </summary>
		private void SaveElements()
		{
			bool bOK = false;

			// Nothing is written for a read-only set, even when m_bNeedFlushing is set.
			if( m_bOpen && ! m_bReadOnly )
			{
				// Example: a source of dir\map.p gives the base dir\map, and each manager adds its
				// own extension to it.
				string strFileName = Path.GetDirectoryName( m_sFileName ) + "\\";
				strFileName += Path.GetFileNameWithoutExtension( m_sFileName );

				// Each Save rewrites its whole file from memory. Attributes are saved last because
				// line writing marks the attributes it references as in use, and attribute writing
				// skips unmarked ones; the chain stops at the first failed save.
				bOK = m_oPoints.Save( strFileName, m_oAttributes );

				if( bOK )
					bOK = m_oLines.Save( strFileName, m_oAttributes );

				if( bOK )
					bOK = m_oTexts.Save( strFileName, m_oAttributes );

				if( bOK )
					bOK = m_oSurfaces.Save( strFileName, m_oAttributes );

				// The attributes file receives null, since attribute entities have no links of
				// their own to resolve.
				if( bOK )
					bOK = m_oAttributes.Save( strFileName, null );
			}
		}

		

		/// <summary>
		/// Returns the first hit in the fixed order points, lines, texts, surfaces and reports
		/// through manager which one held it; both outputs stay null when no manager has the id.
		/// The first test is always entered, because entity starts null.
		/// </summary>
		private IEntity GetEntity( long elementId, out cEntitiesManager manager )
		{
			IEntity entity = null;
			manager = null;

			if( entity == null )
			{
				// Try points
				entity = m_oPoints.GetEntity( elementId );
				if( entity != null )
					manager = m_oPoints;
			}

			if( entity == null )
			{
				// Try lines
				entity = m_oLines.GetEntity( elementId );
				if( entity != null )
					manager = m_oLines;
			}

			if( entity == null )
			{
				// Try texts
				entity = m_oTexts.GetEntity( elementId );
				if( entity != null )
					manager = m_oTexts;
			}

			if( entity == null )
			{
				// Try surfaces
				entity = m_oSurfaces.GetEntity( elementId );
				if( entity != null )
					manager = m_oSurfaces;
			}

			return entity;
		}

		/// <summary>
		/// Overload for callers that need only the entity and not its manager.
		/// </summary>
		private IEntity GetEntity( long elementId )
		{
			cEntitiesManager manager = null;
			return GetEntity( elementId, out manager );
		}

		/// <summary>
		/// Determines if an element must go to surfaces file.
		/// </summary>
		/// <returns>True if element must go to 'surface' file.</returns>
		private bool IsSurface( cElement oElement )
		{
			// group is read through SafeValue and cast straight to int, so the property must hold
			// a boxed int. Example: group 45 goes to surfaces, while 39 or 70 go to points.
			bool isSurface = false;

			int group = ( int ) oElement.GetProperty( "group" ).SafeValue;
			if( group >= 40 && group <= 69 )
			{
				isSurface = true;
			}

			return isSurface;
		}

		#region Internal classes


		/// <summary>
		/// This column order must match the eFICCFields ordinals, because entities and
		/// GetFieldValue index property arrays by the enum; cEntity.Properties starts every
		/// property array from this definition.
		/// </summary>
		internal static readonly cFieldsDef m_defaultTableDef =
			new cFieldsDef(
				new cFieldDef[]
				{
					new cFieldDef( "shape", ePropertyTypes.Geometry, -1, 0 ),
					new cFieldDef( "header", ePropertyTypes.String, 100 ),
					new cFieldDef( "feature", ePropertyTypes.Integer, -1, 0 ),
					new cFieldDef( "theme", ePropertyTypes.Integer, -1, 0 ),
					new cFieldDef( "group", ePropertyTypes.Integer, -1, 0 ),
					new cFieldDef( "subgroup", ePropertyTypes.Integer, -1, 0 ),
					new cFieldDef( "sequence", ePropertyTypes.Integer, -1, 0 ),
					new cFieldDef( "captunit", ePropertyTypes.String, 10, 0 ),
					new cFieldDef( "timezone", ePropertyTypes.Integer, -1, 0 ),
					new cFieldDef( "height", ePropertyTypes.Integer, -1 ),
					new cFieldDef( "rotation", ePropertyTypes.Double ),
					new cFieldDef( "surfmuni", ePropertyTypes.Integer ),
					new cFieldDef( "surfzone", ePropertyTypes.Integer ),
					new cFieldDef( "surfpol", ePropertyTypes.Integer ),
					new cFieldDef( "surfpar", ePropertyTypes.Integer ),
					new cFieldDef( "surfspar", ePropertyTypes.String, 4 ),
					new cFieldDef( "surfref", ePropertyTypes.String, 14 ),
					new cFieldDef( "surfdata", ePropertyTypes.String, 12 ),
					new cFieldDef( "text", ePropertyTypes.String, 100 ),
					new cFieldDef( "coincidences", ePropertyTypes.StringP )
				}
			);
		//-----------------------------------------------------
		/// <summary>
		/// Interface that allows the entity management.
		/// </summary>
		internal interface IEntity
		{
			/// <summary>
			/// The packed id that keys the entity in its manager's hashtable and fills the slots of
			/// m_lFpos.
			/// </summary>
			long Id { get; }
			int Theme { get; }
			int Group { get; }
			int SubGroup { get; }
			/// <summary>
			/// Sequence is settable so managers can renumber entities and resolve id clashes;
			/// changing it changes Id as well.
			/// </summary>
			int Sequence { get; set; }
			string CaptureUnit { get; set; }
			/// <summary>
			/// In cEntity, TimeZone and Urban are stored on the owning manager, so setting them on
			/// one entity affects every entity of that file.
			/// </summary>
			int TimeZone { get; set; }
			bool Urban { get; set; }

			cProperty[] Properties { get; set; }
			cExtent Extent { get; }

			bool GetElementDef( cElement oElement );

			bool GetElement( cElement oElement, cAttributesManager attribsManager );

			/// <summary>
			/// Writes the entity to the file.
			/// </summary>
			/// <returns>Returns false if an error ocurs.</returns>
			bool WriteEntity( StreamWriter writer, cAttributesManager attributesManager );
		}
		//------------------------------------
		/// <summary>
		/// Base class for entities.
		/// </summary>
		internal abstract class cEntity : IEntity
		{
			#region Members & constructor
			/// <summary>
			/// Id of this entity: theme, group, subgroup and sequence.
			/// </summary>
			protected long m_id;

			/// <summary>
			/// Capture unit
			/// </summary>
			protected string m_captureUnit;

			/// <summary>
			/// Entities' manager (parent).
			/// </summary>
			protected cEntitiesManager m_piManager;

			/// <summary>
			/// Static capture unit of the last '/' record seen by any parser; each parsed entity
			/// copies it, so the value carries across records, managers and files until the next
			/// '/' line replaces it.
			/// </summary>
			protected static string m_currentCaptureUnit = "";

			/// <summary>
			/// Constructor.
			/// </summary>
			protected cEntity( cEntitiesManager piManager )
			{
				// -1 marks an entity whose id has not yet been read from a file or built from
				// properties.
				m_id = -1;
				m_captureUnit = "";
				m_piManager = piManager;
			}
			#endregion

			#region IEntity Members
			public long Id
			{
				get { return m_id; }
			}

			public int Theme
			{
				get
				{
					// The id packs theme * 10^10 + group * 10^8 + subgroup * 10^6 + sequence.
					// Example: 123456000789 gives theme 12, group 34, subgroup 56 and sequence
					// 789.
					long i = m_id;
					// Remove all lower fields
					long x = i / 10000000000L;
					return (int) x;
				}
			}

			public int Group
			{
				get
				{
					// Drops the theme digits first: 123456000789 % 10^10 is 3456000789, and
					// dividing by 10^8 gives 34.
					long i = m_id;
					i = i % 10000000000L;
					long x = i / 100000000L;
					return (int) x;
				}
			}

			public int SubGroup
			{
				get
				{
					// 123456000789 % 10^8 is 56000789, and dividing by 10^6 gives 56.
					long i = m_id;
					i = i % 100000000L;
					long x = i / 1000000L;
					return (int) x;
				}
			}

			public int Sequence
			{
				get
				{
					// The low six digits: 123456000789 % 10^6 is 789.
					long i = m_id;
					i = i % 1000000L;
					return (int) i;
				}

				set
				{
					// Subtracting the current sequence and adding the new one leaves the other
					// fields intact, provided the new value stays below 1,000,000; a larger value
					// carries into the subgroup digits. Example: 123456000789 with Sequence set to
					// 5 becomes 123456000005.
					m_id -= Sequence;
					m_id += value;
				}
			}

			public string CaptureUnit
			{
				get { return m_captureUnit; }
				set { m_captureUnit = value; }
			}

			public int TimeZone
			{
				// The time zone lives on the manager, so all entities of one file read and write
				// the same value, and the last value parsed or assigned wins.
				get { return m_piManager.TimeZone; }
				set { m_piManager.TimeZone = value; }
			}

			public bool Urban
			{
				get { return m_piManager.Urban; }
				set { m_piManager.Urban = value; }
			}

			public virtual cProperty[] Properties
			{
				get
				{
					// Starts from the default definition and fills the common columns from the id
					// and the manager; subclasses overwrite their own columns after calling this.
					// The header column comes from the manager's HeaderProperty, which refreshes
					// the header first.
					cProperty[] dbProperties = cFICCFileIO.m_defaultTableDef.ToProperties();
					dbProperties[(int)cFICCFileIO.eFICCFields.header].Value = m_piManager.HeaderProperty;
					// feature is the id without its six sequence digits. Example: 123456000789
					// gives 123456.
					dbProperties[(int)cFICCFileIO.eFICCFields.feature].Value = m_id / 1000000;
					dbProperties[(int)cFICCFileIO.eFICCFields.theme].Value = Theme;
					dbProperties[(int)cFICCFileIO.eFICCFields.group].Value = Group;
					dbProperties[(int)cFICCFileIO.eFICCFields.subgroup].Value = SubGroup;
					dbProperties[(int)cFICCFileIO.eFICCFields.sequence].Value = Sequence;
					dbProperties[(int)cFICCFileIO.eFICCFields.captureUnit].Value = m_captureUnit;
					dbProperties[(int)cFICCFileIO.eFICCFields.timeZone].Value = TimeZone;
					// These zeros and empty strings are defaults that the point, text and surface
					// subclasses overwrite with their own values.
					dbProperties[(int)cFICCFileIO.eFICCFields.height].Value = 0;
					dbProperties[(int)cFICCFileIO.eFICCFields.rotation].Value = 0;
					dbProperties[(int)cFICCFileIO.eFICCFields.surfaceMuni].Value = 0;
					dbProperties[(int)cFICCFileIO.eFICCFields.surfaceZone].Value = 0;
					dbProperties[(int)cFICCFileIO.eFICCFields.surfacePol].Value = 0;
					dbProperties[(int)cFICCFileIO.eFICCFields.surfacePar].Value = 0;
					dbProperties[(int)cFICCFileIO.eFICCFields.surfaceSubPar].Value = "";
					dbProperties[(int)cFICCFileIO.eFICCFields.surfaceReference].Value = "";
					dbProperties[(int)cFICCFileIO.eFICCFields.surfaceData].Value = "";
					dbProperties[(int)cFICCFileIO.eFICCFields.attribute].Value = "";
					dbProperties[(int)cFICCFileIO.eFICCFields.coincidences].Value = null;

					return dbProperties;
				}

				set
				{
					cProperty[] dbProperties = value;
					// The header is pushed to the manager, so assigning properties to any one
					// entity rewrites the header for the whole file.
					m_piManager.HeaderProperty = (string)dbProperties[(int)cFICCFileIO.eFICCFields.header].Value;
					long theme = Convert.ToInt64(dbProperties[(int)cFICCFileIO.eFICCFields.theme].Value);
					long group = Convert.ToInt64(dbProperties[(int)cFICCFileIO.eFICCFields.group].Value);
					long subgroup = Convert.ToInt64(dbProperties[(int)cFICCFileIO.eFICCFields.subgroup].Value);
					long sequence = Convert.ToInt64(dbProperties[(int)cFICCFileIO.eFICCFields.sequence].Value);
					// The id is rebuilt from the four columns, which must fit their digit widths.
					// Example: theme 1, group 2, subgroup 3 and sequence 45 give 10203000045,
					// written as 010203000045.
					m_id = theme * 10000000000L;
					m_id += group * 100000000L;
					m_id += subgroup * 1000000L;
					m_id += sequence;
					// captureUnit must not be null, because ToString is called on its value.
					m_captureUnit = dbProperties[(int)cFICCFileIO.eFICCFields.captureUnit].Value.ToString();
					TimeZone = Convert.ToInt32(dbProperties[(int)cFICCFileIO.eFICCFields.timeZone].Value);
				}
			}

			public abstract cExtent Extent { get; }

			public abstract bool GetElementDef( cElement oElement );

			public abstract bool GetElement( cElement oElement, cAttributesManager attribsManager );

			/// <summary>
			/// Writes the entity to the file.
			/// </summary>
			/// <returns>Returns false if an error occurs.</returns>
			public abstract bool WriteEntity( StreamWriter writer, cAttributesManager attributesManager );

			#endregion

			/// <summary>
			/// Check if record is a capture unit.
			/// </summary>
			protected static bool IsCaptureUnit( string line )
			{
				bool bRet = false;

				// A capture unit record starts with '/' and carries the unit name in the next 10
				// columns, which is how Save writes it; the line must then be at least 11 columns
				// long. Example: "/AB12" followed by spaces sets the unit to "AB12". Any other
				// line returns false and leaves the unit as it was.
				if( line[0] == '/' )
				{
					m_currentCaptureUnit = line.Substring( 1, 10 ).TrimEnd( );
					bRet = true;
				}

				return bRet;
			}
		}

		/// <summary>
		/// Manager for an array of entities.
		/// </summary>
		internal abstract class cEntitiesManager
		{
			#region Members & constructor
			private bool m_bOpen;
			/// <summary>
			/// Entities keyed by boxed long id; null until Open or Create succeeds and again after
			/// Close.
			/// </summary>
			protected Hashtable m_mEntities;
			private bool m_bUrban;
			private int m_timeZone;
			private string m_header;
			/// <summary>
			/// Highest sequence seen while parsing or handed out by CreateEntity; new entities are
			/// numbered above it.
			/// </summary>
			private int m_higherSequence;

			/// <summary>
			/// Set by ParseEntity when a record cannot be read, so Open fails.
			/// </summary>
			internal bool m_bParseFailed;

			/// <summary>
			/// This flags enables the sequence management in the following methods:
			/// - Save(),
			/// - ParseEntity() and
			/// - CreateEntity()
			/// </summary>
			protected bool m_bManageSequence;

			/// <summary>
			/// This flag enables the capture unit writing.
			/// </summary>
			protected bool m_bWriteCaptureUnits;

			public cEntitiesManager()
			{
				m_bOpen = false;
				m_mEntities = null;
				m_header = "";
				m_bUrban = false;
				// Default time zone until an entity or a caller assigns one.
				m_timeZone = 30;
				m_higherSequence = 0;
				m_bManageSequence = true;
				m_bWriteCaptureUnits = true;
			}
			#endregion

			protected abstract string GetFileExtension();
			protected abstract char GetHeaderChar();
			protected abstract IEntity ParseEntity( StreamReaderEx reader );
			protected abstract IEntity CreateEntity_Internal( cElement element, cAttributesManager attributesManager );

			#region System capabilities
			/// <summary>
			/// Check if file is opened.
			/// </summary>
			public bool Opened
			{
				get { return m_bOpen; }
			}

			/// <summary>
			/// Check how many records has the file.
			/// </summary>
			public int RecordCount
			{
				get
				{
					// -1 distinguishes a closed manager from an open but empty one.
					return !m_bOpen ? -1 : m_mEntities.Count;
				}
			}

			public ICollection Keys
			{
				get
				{
					// Returns a new list of ids ordered by their sequence digits only, using
					// IdComparer; ids with equal sequences end up in no defined order. Example:
					// 990000000002 sorts before 010203000007.
					ArrayList sortedArray = new ArrayList( m_mEntities.Keys );
					sortedArray.Sort( new IdComparer() );
					return sortedArray;
				}
			}

			public cExtent Extent
			{
				get
				{
					// Null when the manager is not open; otherwise the union of all entity
					// extents, starting from an empty cExtent.
					cExtent extent = null;

					if( m_bOpen )
					{
						extent = new cExtent( true );

						foreach( DictionaryEntry entry in m_mEntities )
						{
							IEntity entity = (IEntity)entry.Value;
							extent.Add( entity.Extent );
						}
					}

					return extent;
				}
			}

			public bool Urban
			{
				get { return m_bUrban; }
				set { m_bUrban = value; }
			}

			public int TimeZone
			{
				get { return m_timeZone; }
				set { m_timeZone = value; }
			}

			/// <summary>
			/// Gets or sets the header.
			/// Property places: 0=U/R, 1=campana, 2=sender(*3), 3=receiver(*3), 4=desc,
			/// 
			/// Sample: R;01;IVE;CON;9700131618D229TIE26098LETRA B MURALLA RECINTO;0 ;19735330;30;00005;
			/// </summary>
			public string HeaderProperty
			{
				get
				{
					// CreateHeader runs first, so a default header exists and its last six columns
					// hold the current entity count. The result joins nine fields with ';': U or R
					// from the urban flag, then header columns 2-3, 5-7, 8-10, 20-45, 47-53,
					// 55-61, 65-66 and 68-72.
					this.CreateHeader();
					string outHeader = "";
					outHeader = m_bUrban ? "U" : "R";
					outHeader += ";" + m_header.Substring( 2, 2 );
					outHeader += ";" + m_header.Substring( 5, 3 );
					outHeader += ";" + m_header.Substring( 8, 3 );
					outHeader += ";" + m_header.Substring( 20, 26 );
					outHeader += ";" + m_header.Substring( 47, 7 );
					outHeader += ";" + m_header.Substring( 55, 7 );
					outHeader += ";" + m_header.Substring( 65, 2 );
					outHeader += ";" + m_header.Substring( 68, 5 );

					return outHeader;
				}

				set
				{
					this.CreateHeader();
					// Only a value with exactly nine ';'-separated fields is applied; anything
					// else is ignored without error. Each field is cut or padded to its column
					// width and written where the getter reads it, so a get followed by a set
					// reproduces the header. The urban flag becomes false only for an exact "R".
					if( TextUtils.GetFieldCount( value, ';' ) == 9 )
					{
						string[] fields = TextUtils.GetFields( value, ';' );
						m_bUrban = fields[0] != "R";
						m_header = TextUtils.Overwrite( m_header, TextUtils.FixedLength( fields[1], 2 ), 2 );
						m_header = TextUtils.Overwrite( m_header, TextUtils.FixedLength( fields[2], 3 ), 5 );
						m_header = TextUtils.Overwrite( m_header, TextUtils.FixedLength( fields[3], 3 ), 8 );
						m_header = TextUtils.Overwrite( m_header, TextUtils.FixedLength( fields[4], 26 ), 20 );
						m_header = TextUtils.Overwrite( m_header, TextUtils.FixedLength( fields[5], 7 ), 47 );
						m_header = TextUtils.Overwrite( m_header, TextUtils.FixedLength( fields[6], 7 ), 55 );
						m_header = TextUtils.Overwrite( m_header, TextUtils.FixedLength( fields[7], 2 ), 65 );
						m_header = TextUtils.Overwrite( m_header, TextUtils.FixedLength( fields[8], 5 ), 68 );
					}
				}
			}
			#endregion
			
			#region Entities management
			/// <summary>
			/// Opens an existent file.
			/// </summary>
			/// <param name="fileName">Name of the file without extension.</param>
			/// <returns>If returns false, a file error may ocurred. Check it.</returns>
			public bool Open( string fileName )
			{
				bool opened = false;

				// Example: dir\map plus .p opens dir\map.p; a missing file returns false and
				// leaves the manager's state unchanged.
				fileName += GetFileExtension();

				if( File.Exists( fileName ) )
				{
					m_header = "";
					m_bUrban = false;
					m_higherSequence = 0;
					// Cleared on each open, so a failure flagged while reading an earlier file
					// does not fail this one.
					m_bParseFailed = false;

					opened = false;
					StreamReaderEx reader = new StreamReaderEx( fileName );
					string line = reader.ReadLine();
					// The first line must be the header; ParseHeader checks its leading character
					// against GetHeaderChar and reads U or R from the second character.
					opened = ParseHeader( line );
					if( opened )
					{
						// The table is created only once the header passes; a rejected header
						// leaves m_mEntities as it was.
						m_mEntities = new Hashtable( 51 );
						IEntity entity = null;
						// Parsing stops at the first null entity. The null can come from end of
						// file, a blank field or a caught exception; the last fails the open below.
						while( ( entity = ParseEntity( reader ) ) != null )
						{
							// Hashtable.Add throws when two records share an id, and that
							// exception is not caught inside Open.
							m_mEntities.Add( entity.Id, entity );
							// Tracks the highest sequence read, so that CreateEntity can number
							// new entities above it.
							if( m_bManageSequence )
							{
								int sequence = entity.Sequence;
								if( sequence > m_higherSequence )
									m_higherSequence = sequence;
							}
						}
						// m_bParseFailed, raised by an entity parser's catch, turns the whole open
						// into a failure even though the entities read so far stay in the table.
						opened = ! m_bParseFailed;
					}

					reader.Close();
					// A manager whose header check failed stays closed.
					m_bOpen = opened;
				}

				return opened;
			}

			/// <summary>
			/// Closes an opened file.
			/// </summary>
			public virtual void Close()
			{
				// Only the entities are dropped; the next Open resets the header, urban flag and
				// high sequence, but not the time zone.
				if( m_mEntities != null )
				{
					m_mEntities.Clear();
					m_mEntities = null;
				}

				m_bOpen = false;
			}

			/// <summary>
			/// Creates an empty file for writing.
			/// </summary>
			/// <param name="bUrban">Create an urban file.</param>
			public bool Create( bool bUrban )
			{
				bool created = false;

				// Create only sets up memory, and no file exists until Save; the header stays as
				// it was, so a fresh manager gets a default header from CreateHeader. An open
				// manager returns false.
				if( ! m_bOpen )
				{
					m_mEntities = new Hashtable( 51 );
					m_bUrban = bUrban;
					m_higherSequence = 0;
					m_bOpen = true;
					created = m_bOpen;
				}

				return created;
			}

			/// <summary>
			/// Saves the file.
			/// </summary>
			public bool Save( string fileName, cAttributesManager attributesManager )
			{
				bool saved = false;

				if( m_bOpen )
				{
					fileName += GetFileExtension();
					// StreamWriter replaces any existing file of that name.
					StreamWriter writer = new StreamWriter( fileName );

					// CreateHeader refreshes the trailing six-digit entity count, so the written
					// header matches the count at save time.
					CreateHeader();
					writer.WriteLine( m_header );

					// Get a capture unit to IEntity hash table
					Hashtable captureUnitsTable = GetCaptureUnits();

					ArrayList sortedUnits = new ArrayList( captureUnitsTable.Keys );
					// Capture units are written in the order of the default string comparer;
					// within a unit, ids follow the hashtable's enumeration order.
					sortedUnits.Sort();

					int newSequence = 1;
					foreach( string captureUnit in sortedUnits )
					{
						ICollection idKeys = (ICollection)captureUnitsTable[captureUnit];
						// Unit record layout: '/', the unit in 10 columns, " 0000", spaces up to
						// column 74, then the unit's entity count in six digits, 80 columns in
						// all. Example: a unit with 3 entities ends in 000003.
						string unitString = "/";
						unitString += captureUnit.PadRight( 10 ).Substring( 0, 10 );
						unitString += " 0000";
						unitString = unitString.PadRight( 74 );
						unitString += idKeys.Count.ToString( "000000" );
						// The attributes manager turns this off, so its file holds only the header
						// and the attribute records.
						if( m_bWriteCaptureUnits )
							writer.WriteLine( unitString.PadRight( 80 ).Substring( 0, 80 ) );

						IEntity entity = null;
						foreach( long key in idKeys )
						{
							entity = (IEntity)m_mEntities[key];
							// With sequence management on, sequences are renumbered 1, 2, 3 and
							// onward across all units in write order, so the written sequences
							// have no gaps even after deletions.
							if( m_bManageSequence )
								entity.Sequence = newSequence++;
							entity.WriteEntity( writer, attributesManager );
						}
					}

					writer.Close();
					saved = true;
				}

				return saved;
			}
			#endregion

			/// <summary>
			/// Returns a capture unit hash table: The key is the capture unit.
			/// The value is an array of element ids.
			/// </summary>
			protected Hashtable GetCaptureUnits()
			{
				// Groups entity ids by capture unit in one pass; entities that never had a unit
				// fall under the empty-string key.
				Hashtable hTable = new Hashtable( 51 );

				ArrayList orderedList = null;
				IEntity entity = null;
				string key = "";
				foreach( DictionaryEntry item in m_mEntities )
				{
					entity = (IEntity)item.Value;
					key = entity.CaptureUnit;
					orderedList = (ArrayList)hTable[key];
					if( orderedList == null )
					{
						orderedList = new ArrayList( 51 );
						hTable.Add( key, orderedList );
					}
					orderedList.Add( item.Key );
				}

				return hTable;
			}

			protected void CreateHeader()
			{
				// Builds a default header only when none was read or set: the manager's header
				// character, U or R, fixed text, today as ddMMyy and the two-digit time zone.
				// Every call then cuts the header to 74 columns and appends the six-digit entity
				// count, for 80 columns; the header must therefore be at least 74 columns long.
				// Example: 12 entities end the header in 000012.
				if( m_header == "" )
				{
					m_header = GetHeaderChar().ToString();
					m_header += ( m_bUrban ? 'U' : 'R' ).ToString();
					m_header += "P1 000000    0101 TCENGINE                   GEOFIRM ";
					m_header += DateTime.Now.ToString( "ddMMyy" ) + " ";
					m_header += TimeZone.ToString( "00" );
					m_header += " HO 01000 ";
				}
				m_header = m_header.Substring( 0, 74 );
				m_header += m_mEntities.Count.ToString( "000000" );
			}

			private bool ParseHeader( string header )
			{
				bool ok = true;

				// Example: a points file must start with P followed by U or R; PU sets the urban
				// flag, PR clears it, and any other second character fails. The whole first line
				// is kept as the header.
				if( header[0] != GetHeaderChar() )
					ok = false;

				// 'R' or 'U'
				if( ( ok && header[1] == 'U' ) || header[1] == 'R' )
				{
					m_bUrban = ( header[1] == 'U' );
				}
				else
				{
					ok = false;
				}

				if( ok )
				{
					m_header = header;
				}

				return ok;
			}
			//-----------------------------------------------------
			public IEntity GetEntity( long entityId )
			{
				IEntity entity = null;

				// A closed manager answers null for every id, and an unknown id also gives null
				// because the Hashtable indexer returns null.
				if( m_bOpen )
				{
					entity = (IEntity)m_mEntities[entityId];
				}

				return entity;
			}

			public IEntity CreateEntity( cElement element, cAttributesManager attributesManager )
			{
				// Value is cast straight to int, so the sequence property must hold a boxed int. A
				// sequence at or below the high mark is replaced with the next number and raises
				// the mark; a higher one is kept as given. Example: with the mark at 7, sequence 3
				// becomes 8 and the mark 8, while sequence 12 stays 12 and the mark stays 7.
				int sequence = (int)element.GetProperty( "sequence" ).Value;

				if( sequence <= m_higherSequence )
				{
					element.GetProperty( "sequence" ).Value = ( m_higherSequence = m_higherSequence + 1 );
				}

				IEntity entity = CreateEntity_Internal( element, attributesManager );
				// CreateEntity_Internal may return null, as the attributes manager always does;
				// then nothing is added and null is returned.
				if( entity != null )
				{
					// The new entity takes the manager's urban flag, which is the flag shared by
					// every entity in the file.
					entity.Urban = m_bUrban;
					long key = entity.Id;
					// If the composed id is already taken, the sequence is raised past the mark
					// until the id is free. Example: if the id ending 000008 exists and the mark
					// is 8, the sequence becomes 9.
					while( m_mEntities[key] != null )
					{
						entity.Sequence = ( m_higherSequence = m_higherSequence + 1 );
						key = entity.Id;
					}
					m_mEntities.Add( entity.Id, entity );
				}

				return entity;
			}

			public IEntity UpdateEntity( long entityId, cElement element, cAttributesManager attributesManager )
			{
				IEntity entity = null;
				// The old entity is removed before the new one is built, so a create that returns
				// null leaves neither; an unknown id returns null and creates nothing.
				if( DeleteEntity( entityId, attributesManager ) )
				{
					entity = this.CreateEntity( element, attributesManager );
				}

				return entity;
			}

			/// <summary>
			/// Deletes the entity in hash table if it exists.
			/// </summary>
			/// <returns>True if an entity was deleted.</returns>
			public bool DeleteEntity( long entityId, cAttributesManager attributesManager )
			{
				bool bOK = false;
				IEntity entity = null;

				// A closed manager or an unknown id returns false and changes nothing.
				if( m_bOpen )
				{
					entity = (IEntity)m_mEntities[entityId];
					if( entity != null )
					{
						// Delete from list
						m_mEntities.Remove( entityId );
						bOK = true;
					}
					entity = null;
				}

				return bOK;
			}

			#region IdComparer


			private class IdComparer : IComparer
			{
				#region IComparer Members

				public int Compare( object x, object y )
				{
					// Compares only the six sequence digits and ignores theme, group and subgroup,
					// so sorted lists follow sequence order across all groups. Example:
					// 010203000007 against 990000000002 compares 7 with 2 and returns 1.
					int firstPart = (int)((long)x  % 1000000);
					int secondPart = (int)((long)y % 1000000);

					if( firstPart < secondPart )
						return -1;
					else if( firstPart > secondPart )
						return 1;

					return 0;
				}

				#endregion
			}
			#endregion
			#endregion
		}

		#region Points
		//------------------------------------
		/// <summary>
		/// iterates one group: id, theme, group, subgroup, sequence, location, symbol, relative height, relative rotation,
		/// Capture unit and time zone.
		/// Origin System is always Datum ETRS89/ 30 o UTM ETRS89
		/// </summary>
		internal class cPointEntity : cEntity
		{
			#region Members & constructor
			/// <summary>
			/// Location.
			/// </summary>
			protected tPoint3D m_location;

			/// <summary>
			/// Symbol id.
			/// </summary>
			protected byte m_symbol;

			/// <summary>
			/// Symbol height value.
			/// </summary>
			protected Int16 m_symbolHeight;

			/// <summary>
			/// Symbol rotation respect to north.
			/// </summary>
			protected double m_symbolRotation;

			/// <summary>
			/// Constructor (internal use).
			/// </summary>
			public cPointEntity( cEntitiesManager piManager ) : base( piManager )
			{
				m_location			= tPoint3D.Empty;
				m_symbol			    = 0;
				m_symbolHeight		= 0;
				m_symbolRotation	= 0;
			}
			#endregion
		
			/// <summary>
			/// Creates an empty point and lets the shared parser fill it, so cTextEntity can reuse
			/// the same parser with an object of its own type.
			/// </summary>
			public static IEntity ParseEntity( StreamReaderEx reader, cEntitiesManager piManager )
			{
				cPointEntity point = new cPointEntity( piManager );
				return ParseEntity_Internal( reader, point );
			}

			protected static IEntity ParseEntity_Internal( StreamReaderEx reader, cPointEntity oPoint )
			{
				cPointEntity pointEntity = null;
				string line = "";
				try
				{
					// Reads until the next data line: capture unit lines update the static unit
					// and are skipped, and one other line yields at most one point. End of file
					// returns null, which ends the manager's parse loop.
					while( ( line = reader.ReadLine() ) != null )
					{	
						if( ! IsCaptureUnit( line ) )
						{
							string field = TextUtils.GetField( line, 0 );
							// A blank first field returns null without flagging a failure, so the
							// manager treats it as the end of data and Open still succeeds.
							if( field == "" )
								return null;
							double d = 0;

							// Field 0 layout: id in columns 0-11, time zone in 12-13, x in 14-21,
							// y in 22-30 and an optional z in 31-37, all in hundredths. Example: x
							// digits 12345678 give 123456.78.
							oPoint.m_id         = Convert.ToInt64( field.Substring( 0, 12 ) );
							// Assigning TimeZone writes the manager's value, so the last point
							// read sets the time zone for the whole file.
							oPoint.TimeZone     = Convert.ToInt32( field.Substring( 12, 2 ) );
							d                   = Convert.ToDouble( field.Substring( 14, 8 ) );
							oPoint.m_location.x = d / 100.0;
							d                   = Convert.ToDouble( field.Substring( 22, 9 ) );
							oPoint.m_location.y = d / 100.0;
							
							if( field.Length > 31 )
							{
								d                   = Convert.ToDouble( field.Substring( 31, 7 ) );
								oPoint.m_location.z = d / 100.0;
							}

							field = TextUtils.GetField( line, 1 );
							if( field == "" )
								return null;

							// Field 1 layout: symbol in columns 0-1, height in 2-4 and rotation in
							// 5-8; text records carry their text from column 9.
							oPoint.m_symbol         = Convert.ToByte( field.Substring( 0, 2 ) );
							oPoint.m_symbolHeight   = Convert.ToInt16( field.Substring( 2, 3 ) );
							oPoint.m_symbolRotation = Convert.ToDouble( field.Substring( 5, 4 ) );

							// The file's rotation is stored as 90 minus that value, wrapped into 0
							// to 360. Example: 120 in the file gives -30 and then 330 in memory;
							// GetWriteString applies the same formula and turns 330 back into 120.
							oPoint.m_symbolRotation = 90 - oPoint.m_symbolRotation;
							if( oPoint.m_symbolRotation < 0 )
								oPoint.m_symbolRotation += 360;

							oPoint.CaptureUnit = m_currentCaptureUnit;
							pointEntity = oPoint;
							break;
						}
					}
				}
				catch( Exception ex )
				{
					// Any conversion or substring error shows its message, flags the manager so
					// Open fails, and returns null to stop the parse loop.
					MessageBox.Show( ex.Message );
					oPoint.m_piManager.m_bParseFailed = true;
					oPoint = null;
				}

				return pointEntity;
			}
			//-----------------------------------------------------
			public static IEntity CreateEntity( cElement element, cEntitiesManager piManager, cAttributesManager attributesManager )
			{
				cPointEntity poiEntity = new cPointEntity( piManager );
				// The group column is cast straight to int, so it must hold a boxed int. When the
				// group lies outside 80-89, the theme column, not the group, is set to 80, and the
				// change is made on the caller's own element properties.
				int group = (int) element.pProperties[(int) eFICCFields.group].Value;

				if( group < 80 || group > 89 )
				{
					// It was a surface
					element.pProperties[(int) eFICCFields.theme].Value = 80;
				}

				poiEntity.Properties = element.pProperties;
				// Only the first vertex is kept, and the element must have at least one point.
				poiEntity.Location = element.Geometry.pPoints[0];

				return poiEntity;
			}
			//-----------------------------------------------------
			/// <summary>
			/// Point location.
			/// </summary>
			public tPoint3D Location
			{
				get { return m_location; }
				set { m_location = value; }
			}

			public override cProperty[] Properties
			{
				get
				{
					// Adds the symbol rotation and height on top of the common columns; the
					// rotation is the in-memory value, not the one in the file.
					cProperty[] dbProperties = base.Properties;
					dbProperties[(int)cFICCFileIO.eFICCFields.rotation].Value = m_symbolRotation;
					dbProperties[(int)cFICCFileIO.eFICCFields.height].Value = m_symbolHeight;

					return dbProperties; 
				}

				set
				{
					cProperty[] dbProperties = value;
					// The rotation column must hold a boxed double for this cast, while height
					// goes through Convert and accepts any numeric type.
					m_symbolRotation		= (double) dbProperties[(int)cFICCFileIO.eFICCFields.rotation].Value;
					m_symbolHeight			= Convert.ToInt16( dbProperties[(int)cFICCFileIO.eFICCFields.height].Value );
					base.Properties = value;
				}
			}

			public override cExtent Extent
			{
				get
				{
					// A point's extent is the degenerate box around its single location.
					cExtent extent = new cExtent( true );
					extent.Add( m_location );
					return extent;
				}
			}

			public override bool GetElementDef( cElement oElement )
			{
				// Points and surfaces both report Polygon; texts add the Text state on top, which
				// AppendElement uses to route them back.
				oElement.Type = eGeometryTypes.Polygon;
				oElement.pExtent = Extent;

				return true;
			}

			public override bool GetElement(  cElement oElement, cAttributesManager attribsManager )
			{
				// The location becomes the element's only vertex, and the properties are rebuilt
				// on every call.
				oElement.Geometry.Add( m_location, true );
				oElement.pProperties = Properties;

				return true;
			}

			public override bool WriteEntity( StreamWriter writer, cAttributesManager attributesManager )
			{
				string writeString = GetWriteString();
				// Each record is cut or padded to exactly 80 columns.
				writer.WriteLine( writeString.PadRight( 80 ).Substring( 0, 80 ) );
				return true;
			}

			protected string GetWriteString()
			{
				string stringOut = "";

				// Layout: theme, group and subgroup in two digits each, sequence in six, time zone
				// in two, then x in eight, y in nine and z in seven digits of hundredths, 38
				// columns in all. A space and the nine-column symbol block follow, for 48.
				// Coordinates are truncated by the long cast. Example: x 123456.789 writes
				// 12345678.
				stringOut             = Theme.ToString( "00" );
				stringOut            += Group.ToString( "00" );
				stringOut            += SubGroup.ToString( "00" );
				stringOut            += Sequence.ToString( "000000" );
				stringOut            += TimeZone.ToString( "00" );
				long l                = ( long ) ( Location.x * 100 );
				stringOut            += l.ToString( "00000000" );
				l                     = ( long ) ( Location.y * 100 );
				stringOut            += l.ToString( "000000000" );
				l                     = ( long ) ( Location.z * 100 );
				stringOut            += l.ToString( "0000000" );
				// The symbol field holds the symbol, height and rotation from north, clockwise.
				double rotation       = 90 - m_symbolRotation;
				if( rotation < 0 )
					rotation         += 360;
				// This space separates the coordinate block, read back as field 0, from the symbol
				// block, read as field 1.
				stringOut            += " ";
				stringOut            += m_symbol.ToString( "00" );
				stringOut            += m_symbolHeight.ToString( "000" );
				stringOut            += rotation.ToString( "0000" );

				return stringOut;
			}
		}
		//------------------------------------
		/// <summary>
		/// Manager for an array of point objects.
		/// </summary>
		internal class cPointsManager : cEntitiesManager
		{	
			#region Construction and destruction
			public cPointsManager() : base()
			{
			}

			/// <summary>
			/// The base name plus this extension names the file, and the header character below
			/// must lead its first line.
			/// </summary>
			protected override string GetFileExtension()
			{
				return ".p";
			}

			protected override char GetHeaderChar()
			{
				return 'P';
			}
			#endregion

			#region Points management
			protected override IEntity ParseEntity( StreamReaderEx reader )
			{
				return cPointEntity.ParseEntity( reader, this );
			}

			protected override IEntity CreateEntity_Internal( cElement element, cAttributesManager attributesManager )
			{
				return cPointEntity.CreateEntity( element, this, attributesManager );
			}
			#endregion
		}
		#endregion

		#region Texts
		//------------------------------------
		/// <summary>
		/// Texts group iterator: id, theme, group, subgroup, sequence, location, symbol, relative height, relative rotation,
		/// Capture unit, time zone and text with attributes.
		/// Origin System is always Datum ETRS89/ 30 o UTM ETRS89
		/// If the theme is present in the text file and not in the header file, then it must be added to the list.
		/// </summary>
		internal class cTextEntity : cPointEntity
		{
			#region Members & constructor
			/// <summary>
			/// Text attribute.
			/// </summary>
			protected string m_text;

			/// <summary>
			/// Constructor.
			/// </summary>
			public cTextEntity( cEntitiesManager piManager ) : base( piManager )
			{
				m_text			= "";
			}
			#endregion
		
			public new static IEntity ParseEntity( StreamReaderEx reader, cEntitiesManager piManager )
			{
				cTextEntity text = new cTextEntity( piManager );
				// The point parser fills the shared fields; the cast holds because the object
				// passed in is a cTextEntity.
				text = (cTextEntity)(cPointEntity.ParseEntity_Internal( reader, text ) );

				// RollBack steps the reader back over the line the point parser just consumed, so
				// the same record is read again to take its text from column 9 of the second
				// field; without it the next record would be read instead.
				if( text != null )
				{
					// Read the text line
					reader.RollBack();
					string line = reader.ReadLine();
					string field = TextUtils.GetField( line, 1 );
					// The field must be at least 9 characters long; the text is whatever follows
					// the symbol block.
					text.m_text = field.Substring( 9 );
				}

				return text;
			}
			//-----------------------------------------------------
			public new static IEntity CreateEntity( cElement element, cEntitiesManager piManager, cAttributesManager attributesManager )
			{
				cTextEntity textEntity = new cTextEntity( piManager );
				// Same rule as for points, with the range 90-99 and theme 99 as the substitute.
				int group = (int) element.pProperties[(int) eFICCFields.group].Value;

				if( group < 90 || group > 99 )
				{
					// It was a surface
					element.pProperties[(int) eFICCFields.theme].Value = 99;
				}

				textEntity.Properties = element.pProperties;
				textEntity.Location = element.Geometry.pPoints[0];

				return textEntity;
			}

			public override cProperty[] Properties
			{
				get
				{
					cProperty[] dbProperties = base.Properties;
					// For texts, the attribute column carries the text string itself.
					dbProperties[(int)cFICCFileIO.eFICCFields.attribute].SafeValue = m_text;

					return dbProperties; 
				}

				set
				{
					cProperty[] dbProperties = value;
					m_text = (string)dbProperties[(int)cFICCFileIO.eFICCFields.attribute].SafeValue;
					
					// Call base implementation
					base.Properties = value;
				}
			}


			public override bool GetElementDef( cElement oElement )
			{
				bool bOK = base.GetElementDef( oElement );
				// The Text flag is what AppendElement checks to send an edited text back to the
				// texts manager.
				oElement.State    |= eGeometryStates.Text;
				return bOK;
			}

			public override bool WriteEntity( StreamWriter writer, cAttributesManager attributesManager )
			{
				string stringOut = GetWriteString();
				// The text is fitted to 32 columns after the 48-column point layout, filling the
				// 80-column record exactly; longer text is cut.
				stringOut       += m_text.PadRight( 32 ).Substring( 0, 32 );
				
				writer.WriteLine( stringOut.PadRight( 80 ).Substring( 0, 80 ) );

				return true;
			}
		}
		//------------------------------------
		/// <summary>
		/// Manager for an array of text objects.
		/// </summary>
		internal class cTextsManager : cEntitiesManager
		{
			#region Construction and destruction
			public cTextsManager() : base()
			{
			}

			protected override string GetFileExtension()
			{
				// Text records live in the .x file, whose header starts with X.
				return ".x";
			}

			protected override char GetHeaderChar()
			{
				return 'X';
			}
			#endregion

			#region Points management
			protected override IEntity ParseEntity( StreamReaderEx reader )
			{
				return cTextEntity.ParseEntity( reader, this );
			}

			protected override IEntity CreateEntity_Internal( cElement element, cAttributesManager attributesManager )
			{
				return cTextEntity.CreateEntity( element, this, attributesManager );
			}
			#endregion
		}
		#endregion

		#region Lines
		//------------------------------------
		/// <summary>
		/// Lines group iterator: id, theme, group, subgroup, sequence, height?, rotation?, nomenclature?, different coincidence styles.
		/// Capture unit, time zone and points.
		/// Origin System is always Datum ETRS89/ 30 o UTM ETRS89
		/// </summary>
		internal class cLineEntity : cEntity
		{
			#region Members & constructor
			/// <summary>
			/// Vertex array
			/// </summary>
			private tPoint3D[] m_pPoints;

			/// <summary>
			/// Line type (00:Line; 01:Sine; 02:Arc; 03:Circumference)
			/// </summary>
			private byte m_lineDefinition;

			/// <summary>
			/// Radius.
			/// </summary>
			private double m_radius;

			/// <summary>
			/// Attribute name.
			/// </summary>
			private Int64 m_attributeLink;

			/// <summary>
			/// Coincidences managed by the class.
			/// </summary>
			private Hashtable m_mCoincidences;

			/// <summary>
			/// Constructor.
			/// </summary>
			public cLineEntity( cEntitiesManager piManager ) : base( piManager )
			{
				m_pPoints				= null;
				m_lineDefinition		= 0;
				m_radius				= 0;
				m_attributeLink			= 0;

				m_mCoincidences = new Hashtable( 51 );
			}
			#endregion

			//-----------------------------------------------------
			public tPoint3D[] Points
			{
				get { return m_pPoints; }

				set
				{
					if( value != null )
					{
						// The setter stores a new array holding the same elements, instead of
						// keeping the caller's array.
						m_pPoints = new tPoint3D[ value.Length ];
						value.CopyTo( m_pPoints, 0 );
					}
					else
					{
						m_pPoints = null;
					}
				}
			}
			
			public static IEntity CreateEntity( cElement element, cEntitiesManager piManager, cAttributesManager attributesManager )
			{
				cLineEntity lineEntity = new cLineEntity( piManager );
				// Same group rule as the other kinds, here 1-39 with theme 1 as the substitute.
				int group = (int) element.pProperties[(int) eFICCFields.group].Value;

				if( group < 1 || group > 39 )
				{
					// Substitute for a deffault group to avoid errors
					element.pProperties[(int) eFICCFields.theme].Value = 1;
				}

				lineEntity.Properties = element.pProperties;
				lineEntity.Points = element.Geometry.pPoints;

				// The attribute column may be empty, a bare link id, or id;type;body as produced
				// by GetElement. The first item must be numeric and becomes the link; with more
				// than one item, the full string goes to AddAttribute, which needs exactly three
				// fields. Example: "123;TYPE;BODY" sets the link to 123 and stores attribute 123.
				string attribute = Convert.ToString( element.pProperties[(int)eFICCFields.attribute].Value );
				// Try to get a coincidence
				
				if( attribute != "" )
				{
					string[] items = attribute.Split( new char[]{ ';' } );
					
					if( items.Length > 0 )
						lineEntity.m_attributeLink = Convert.ToInt64( items[0] );

					if( items.Length > 1 )
					{
						// Put it on the attribute hash table
						attributesManager.AddAttribute( attribute );
					}
				}

				// Now deal with the coincidences
				string[] coincidences = (string[])element.pProperties[(int)eFICCFields.coincidences].Value;

				// Add coincidences to our list
				if( coincidences != null && coincidences.Length > 0 )
				{
					string[] aux;
					long key, val;
					// Each coincidence string is key or key;id;type;body. With more than two
					// items, the text after the first ';' is stored as an attribute. Example:
					// "42;123;TYPE;BODY" maps key 42 to 123 and stores "123;TYPE;BODY". A key of 0
					// is dropped, and a repeated key makes Hashtable.Add throw.
					foreach( string strCoinc in coincidences )
					{
						if( strCoinc != "" )
						{
							aux = strCoinc.Split( new char[]{ ';' } );
							key = 0;
							val = 0;

							if( aux.Length > 0 )
								key = Convert.ToInt64( aux[0] );

							if( aux.Length > 1 )
								val = Convert.ToInt64( aux[1] );

							if( aux.Length > 2 )
							{
								// Put it on the attribute hash table
								string strValue = aux[1];
								attributesManager.AddAttribute( strCoinc.Substring( strCoinc.IndexOf( ';' ) + 1 ) );
							}

							// Finally, add the line coincidence.
							if( key != 0 )
								lineEntity.m_mCoincidences.Add( key, val );
						}
					}
				}

				return lineEntity;
			}

			public static cLineEntity ParseEntity( StreamReaderEx reader, cEntitiesManager piManager )
			{
				cLineEntity lineEntity = null;
				string line = "";
				try
				{
					// theme holds the two-digit prefix of the vertex records, which the writer
					// fills with the time zone; it starts at 30, and the last vertex read decides
					// the line's TimeZone.
					int theme = 30;
					ArrayList points = new ArrayList( 51 );
					// One call gathers a header record, its coincidence records and every
					// following vertex record up to the next header, which RollBack pushes back so
					// the next call starts on it. End of file finishes the last line.
					while( ( line = reader.ReadLine() ) != null )
					{	
						if( ! IsCaptureUnit( line ) )
						{
							if( IsBeginOfLine( line ) )
							{
								if( lineEntity != null )
								{
									reader.RollBack();
									break;
								}

								lineEntity        = new cLineEntity( piManager );
								// Header layout: '*', the 12-digit id, a four-digit vertex count,
								// a space and the two-digit line type; type 3 adds a radius from
								// column 21, and a 16-digit attribute link may sit at columns
								// 64-79.
								lineEntity.m_id   = Convert.ToInt64( line.Substring( 1, 12 ) );
								string field      = TextUtils.GetField( line, 1 );
								if( field == "" )
									return null;
								lineEntity.m_lineDefinition = Convert.ToByte( field.Substring( 0, 2 ) );
								// Only type 3 carries a radius, stored in hundredths. Example:
								// 0001250 gives 12.5.
								if( lineEntity.m_lineDefinition == 3 )
								{
									field = line.Substring( 21, 8 ).Trim();
									if( field == "" )
										return null;
									lineEntity.m_radius = Convert.ToDouble( field ) / 100.0;
								}
								// A trimmed length over 65 means the link columns are filled.
								if( line.Trim().Length > 65 )
									lineEntity.m_attributeLink = Convert.ToInt64( line.Substring( 64, 16 ) );

								lineEntity.CaptureUnit = m_currentCaptureUnit;
							}
							else if( IsCoincidence( line ) )
							{
								// A coincidence before any header ends the loop with no entity,
								// which stops the manager's parse.
								if( lineEntity == null )
									break;

								// Coincidence layout: '*', a six-digit key and, from column 64, an
								// optional attribute id; a missing id is stored as 0, meaning no
								// attribute. A repeated key overwrites the earlier value.
								long coinc = Convert.ToInt64( line.Substring( 1, 6 ) );
								long coincText = 0;
								if( line.Trim().Length > 65 )
									coincText = Convert.ToInt64( line.Substring( 64 ) );
								lineEntity.m_mCoincidences[coinc] = coincText;
							}
							else
							{
								// Read points
								string field = "";
								double d = 0;
								// Any other line is a run of vertex fields, consumed until none
								// remain. Each has a two-digit prefix, x in 8 and y in 9 digits of
								// hundredths, and z in 7 more only when the field is 26 long.
								// Example: prefix 30, x 12345678 and y 456789012 give (123456.78,
								// 4567890.12).
								while( ( field = TextUtils.ConsumeNextField( ref line ) ) != "" )
								{
									tPoint3D point = new tPoint3D();

									theme           = Convert.ToInt32( field.Substring( 0, 2 ) );
									d               = Convert.ToDouble( field.Substring( 2, 8 ) );
									point.x         = d / 100.0;
									d               = Convert.ToDouble( field.Substring( 10, 9 ) );
									point.y         = d / 100.0;
									if( field.Length == 26 )
									{
										d               = Convert.ToDouble( field.Substring( 19, 7 ) );
										point.z         = d / 100.0;
									}

									points.Add( point );
								}
							}
						}	
					}

					if( lineEntity != null )
					{
						// TimeZone goes to the manager, so the last line parsed sets it for the
						// whole file.
						lineEntity.TimeZone = theme;
						lineEntity.Points = (tPoint3D[])points.ToArray( typeof( tPoint3D ) );
					}
				}
				catch( Exception ex )
				{
					// Errors are shown, flag the manager so Open fails, and return null.
					MessageBox.Show( ex.Message );
					piManager.m_bParseFailed = true;
					lineEntity = null;
				}

				return lineEntity;
			}
			//-----------------------------------------------------
			private static bool IsBeginOfLine( string line )
			{
				// Header and coincidence records both start with '*' and are told apart by the
				// length of the first field after it: 16 for a header (id plus vertex count) and 6
				// for a coincidence key.
				bool bRet = false;

				// Mark of begin of line (BOL)
				if( line[0] == '*' )
				{
					string field = TextUtils.GetField( line.Substring( 1 ), 0 );
					if( field.Length == 16 )
						bRet = true;
				}

				return bRet;
			}

			private static bool IsCoincidence( string line )
			{
				bool bRet = false;

				// Mark of begin of line (BOL)
				if( line[0] == '*' )
				{
					string field = TextUtils.GetField( line.Substring( 1 ), 0 );
					if( field.Length == 6 )
						bRet = true;
				}

				return bRet;
			}

			public override cExtent Extent
			{
				get
				{
					// An entity without vertices reports an empty extent.
					cExtent extent = new cExtent( true );
					if( m_pPoints != null )
						extent.Add( m_pPoints );
					return extent;
				}
			}

			public override bool GetElementDef( cElement oElement )
			{
				oElement.Type       = eGeometryTypes.Line;
				oElement.pExtent    = Extent;

				return true;
			}

			public override bool GetElement(  cElement oElement, cAttributesManager attribsManager )
			{
				// The attribute column becomes id;type;body when the linked attribute is loaded,
				// and the bare link number otherwise; with no link it keeps the empty default.
				oElement.Geometry.Add( m_pPoints, true );
				oElement.pProperties = Properties;

				ArrayList lCoincidences = new ArrayList( 51 );
				cAttributesEntity attribute = null;

				if( m_attributeLink != 0 )
				{
					attribute = (cAttributesEntity)attribsManager.GetEntity( m_attributeLink );
					if( attribute != null )
					{
						oElement.pProperties[(int) eFICCFields.attribute].Value = attribute.ToString();
					}
					else
					{
						oElement.pProperties[(int) eFICCFields.attribute].Value = m_attributeLink;
					}
				}

				// Get the coincidences
				long val;
				// The attribute variable is reset for each pair, so a zero value has no attribute.
				foreach( DictionaryEntry pair in m_mCoincidences )
				{
					// Each coincidence becomes key;id;type;body when its attribute is found and
					// the bare key otherwise, the same forms CreateEntity parses back.
					val = (long)pair.Value;
					attribute = null;
					if( val != 0 )
					{
						attribute = (cAttributesEntity)attribsManager.GetEntity( val );
					}

					// Ir just to be sure: don't know what could happen in this case.
					if( attribute != null )
					{
						lCoincidences.Add( pair.Key + ";" + attribute.ToString() );
					}
					else
					{
						lCoincidences.Add( pair.Key.ToString() );
					}
				}

				// The column receives a string array, the type CreateEntity casts it back to.
				oElement.pProperties[(int) eFICCFields.coincidences].Value = lCoincidences.ToArray( typeof( string ) );

				return true;
			}

			public override bool WriteEntity( StreamWriter writer, cAttributesManager attributesManager )
			{
				// Header record: '*', the 12-digit id, a four-digit vertex count, a space and the
				// two-digit line type, 20 columns; type 3 adds a space and a seven-digit radius at
				// columns 21-27. Example: radius 12.5 writes 0001250.
				string stringOut = "*";
				stringOut            += Theme.ToString( "00" );
				stringOut            += Group.ToString( "00" );
				stringOut            += SubGroup.ToString( "00" );
				stringOut            += Sequence.ToString( "000000" );

				stringOut            += m_pPoints.Length.ToString( "0000" );
				stringOut            += " ";
				stringOut            += m_lineDefinition.ToString( "00" );
				long l               = 0;
				if( m_lineDefinition == 3 )
				{
					l                     = ( long ) ( m_radius * 100 );
					stringOut            += " ";
					stringOut            += l.ToString( "0000000" );
				}
				// A nonzero link pads to column 64 and writes 16 digits, filling 80 columns; a
				// zero link leaves those columns blank, so the reader's length test skips them.
				if( m_attributeLink != 0 )
				{
					stringOut             = stringOut.PadRight( 64 ).Substring( 0, 64 );
					stringOut            += m_attributeLink.ToString( "0000000000000000" );
				}
				writer.WriteLine( stringOut.PadRight( 80 ).Substring( 0, 80 ) );
				//-----------------------------------------------------
				// Coincidences
				foreach( DictionaryEntry o in m_mCoincidences )
				{
					long key = (long) o.Key;
					long val = (long) o.Value;

					// Coincidence record: '*' and a six-digit key, plus a 16-digit attribute id
					// from column 64 when it is nonzero; the six-character first field is what
					// IsCoincidence looks for.
					stringOut            = "*" + key.ToString( "000000" );
					if( val != 0 )
					{
						stringOut        = stringOut.PadRight( 64 );
						stringOut       += val.ToString( "0000000000000000" );
					}
					writer.WriteLine( stringOut.PadRight( 80 ).Substring( 0, 80 ) );
				}

				//-----------------------------------------------------
				// Vertex
				stringOut = "";
				for( int i = 0; i < m_pPoints.Length; i++ )
				{
					// Three 26-column vertices fit in one 78-column record, and a new record
					// starts before every third vertex. Example: 7 vertices write records of 3, 3
					// and 1.
					if( i % 3 == 0 && i != 0 )
					{
						writer.WriteLine( stringOut.PadRight( 80 ).Substring( 0, 80 ) );
						stringOut = "";
					}

					// The vertex prefix is the manager's time zone, which ParseEntity reads back
					// into TimeZone.
					stringOut          += TimeZone.ToString( "00" );
					l                   = ( long ) ( (m_pPoints[i].x) * 100 );
					stringOut          += l.ToString( "00000000" );
					l                   = ( long ) ( m_pPoints[i].y * 100 );
					stringOut          += l.ToString( "000000000" );
					l                   = ( long ) ( m_pPoints[i].z * 100 );
					stringOut          += l.ToString( "0000000" );
				}

				if( stringOut != "" )
					writer.WriteLine( stringOut.PadRight( 80 ).Substring( 0, 80 ) );

				// Mark attributes as "in use"
				cAttributesEntity attribute = null;
				// Marking referenced attributes as in use lets the attributes manager, saved after
				// all the others, write only the records still linked.
				if( m_attributeLink != 0 )
				{
					attribute = (cAttributesEntity)attributesManager.GetEntity( m_attributeLink );
					if( attribute != null )
						attribute.InUse = true;
				}

				// Get the coincidences
				long coincidenceValue;
				foreach( DictionaryEntry pair in m_mCoincidences )
				{
					coincidenceValue = (long)pair.Value;
					if( coincidenceValue != 0 )
					{
						attribute = (cAttributesEntity)attributesManager.GetEntity( coincidenceValue );
						if( attribute != null )
							attribute.InUse = true;
					}
				}

				return true;
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Manager for an array of line identified by id, or a joined line of a full id file.
		/// </summary>
		internal class cLinesManager : cEntitiesManager
		{
			#region Construction and destruction
			public cLinesManager() : base()
			{
			}

			protected override string GetFileExtension()
			{
				// Line records live in the .t file, whose header starts with T.
				return ".t";
			}

			protected override char GetHeaderChar()
			{
				return 'T';
			}
			#endregion

			#region Lines management
			protected override IEntity ParseEntity( StreamReaderEx reader )
			{
				return cLineEntity.ParseEntity( reader, this );
			}

			protected override IEntity CreateEntity_Internal( cElement element, cAttributesManager attributesManager )
			{
				return cLineEntity.CreateEntity( element, this, attributesManager );
			}
			#endregion
		}
		#endregion

		#region Surfaces
		//------------------------------------
		/// <summary>
		/// Class that contains the control point of a surface.
		/// </summary>
		internal class cSurfaceEntity : cEntity
		{
			#region Members & constructor
			/// <summary>
			/// Location.
			/// </summary>
			private tPoint3D m_location;

			/// <summary>
			/// Attribute body.
			/// </summary>
			private string m_attribute;

			/// <summary>
			/// '0000000000054' -> 00000 00054 (municipal code: xxx + subzone code: xx)
			/// </summary>
			private int m_muni;

			/// <summary>
			/// '0000000000054' -> 000 00 054 (municipal code: xxx + subzone code: xx)
			/// </summary>
			private int m_zone;

			/// <summary>
			/// '0000000000054' -> 000 00 054 (municipal code: xxx + subzone code: xx)
			/// </summary>
			private int m_pol;

			/// <summary>
			/// '0000000000054' -> 000 00 054 (municipal code: xxx + subzone code: xx)
			/// </summary>
			private int m_parcel;

			/// <summary>
			/// '0000000000054' -> 000 00 054 (municipal code: xxx + subzone code: xx)
			/// </summary>
			private string m_subparcel;

			/// <summary>
			/// Cadastrial reference.
			/// </summary>
			private string m_cadastrialReference;

			/// <summary>
			/// Street code. Equals Addressing code-File.1
			/// </summary>
			private int m_streetCode;

			/// <summary>
			/// Police number
			/// </summary>
			private int m_policeNumber;

			/// <summary>
			/// Police character.
			/// </summary>
			private char m_policeCharacter;

			/// <summary>
			/// Constructor.
			/// </summary>
			public cSurfaceEntity( cEntitiesManager piManager ) : base( piManager )
			{
				m_location				    = new tPoint3D();
				m_attribute					= "";
				m_muni						= 0;
				m_zone 						= 0;
				m_pol 						= 0;
				m_parcel 					= 0;
				m_subparcel		 			= "";
				m_cadastrialReference 		= "";
				m_streetCode 				= 0;
				m_policeNumber 				= 0;
				m_policeCharacter 			= ' ';
			}
			#endregion

			#region Members
			public tPoint3D Location
			{
				get { return m_location; }
				set { m_location = value; }
			}
			#endregion

			#region Static methods
			#region IEntity Members		
			public static IEntity CreateEntity( cElement element, cEntitiesManager piManager, cAttributesManager attributesManager )
			{
				cSurfaceEntity poiEntity = new cSurfaceEntity( piManager );
				int group = (int) element.pProperties[(int) eFICCFields.group].Value;

				// Range 40-69, with theme 40 as the substitute; the change is made on the caller's
				// element.
				if( group < 40 || group > 69 )
				{
					// It was a point
					element.pProperties[(int) eFICCFields.theme].Value = 40;
				}

				poiEntity.Properties = element.pProperties;
				// Only the first vertex is kept as the control point, and the element must have at
				// least one.
				poiEntity.Location = element.Geometry.pPoints[0];

				return poiEntity;
			}

			public static cSurfaceEntity ParseEntity( StreamReaderEx reader, cEntitiesManager piManager )
			{
				cSurfaceEntity surface = null;
				string line = "";
				try
				{
					// Each '*' line is one surface; capture unit lines and other lines before it
					// are skipped. End of file returns null.
					while( ( line = reader.ReadLine() ) != null )
					{	
						if( ! IsCaptureUnit( line ) )
						{
							if( IsBeginOfLine( line ) )
							{
								surface = new cSurfaceEntity( piManager );

								double d = 0;

								// Common layout: id in columns 1-12, time zone in 13-14, x in
								// 15-22 and y in 23-31, in hundredths.
								surface.m_id				= Convert.ToInt64( line.Substring( 1, 12 ) );
								surface.TimeZone			= Convert.ToInt32( line.Substring( 13, 2 ) );
								d							= Convert.ToDouble( line.Substring( 15, 8 ) );
								surface.m_location.x		= d / 100.0;
								d							= Convert.ToDouble( line.Substring( 23, 9 ) );
								surface.m_location.y		= d / 100.0;

								// The layout after y depends on the manager's urban flag, taken
								// from the file header. Urban: attribute in 32-42 and cadastral
								// reference in 55-68. Rural: attribute 32-38, muni 39-41, zone
								// 42-43, pol 44-46, parcel 47-51, subparcel 52-55 and reference
								// 56-69.
								if( surface.Urban )
								{
									if( line.Length > 32 )
										surface.m_attribute					= line.Substring( 32, 11 );
									if( line.Length > 55 )
										surface.m_cadastrialReference		= line.Substring( 55, 14 );
								}
								else
								{
									if( line.Length > 32 )
										surface.m_attribute		= line.Substring( 32, 7 );
									if( line.Length > 39 )
									{
										string val				= line.Substring( 39, 3 );
										// A numeric field is taken only when TextUtils.IsNumeric
										// accepts it; otherwise it keeps the default 0.
										if( TextUtils.IsNumeric( val ) )
											surface.m_muni			= Convert.ToInt32(val);
									}
									if( line.Length > 42 )
									{
										string val				= line.Substring( 42, 2 );
										if( TextUtils.IsNumeric( val ) )
											surface.m_zone			= Convert.ToInt32(val);
									}
									if( line.Length > 44 )
									{
										string val				= line.Substring( 44, 3 );
										if( TextUtils.IsNumeric( val ) )
											surface.m_pol			= Convert.ToInt32(val);
									}
									if( line.Length > 47 )
									{
										string val				= line.Substring( 47, 5 );
										if( TextUtils.IsNumeric( val ) )
											surface.m_parcel		= Convert.ToInt32(val);
									}
									if( line.Length > 52 )
										surface.m_subparcel	= line.Substring( 52, 4 );
									if( line.Length > 56 )
										surface.m_cadastrialReference	= line.Substring( 56, 14 );
								}

								// Both layouts end with a street code in 70-74, a police number in
								// 75-78 and a police character at 79.
								if( line.Length > 70 )
								{
									string val				= line.Substring( 70, 5 );
									if( TextUtils.IsNumeric( val ) )
										surface.m_streetCode		= Convert.ToInt32(val);
								}
								if( line.Length > 75 )
								{
									string val				= line.Substring( 75, 4 );
									if( TextUtils.IsNumeric( val ) )
										surface.m_policeNumber	= Convert.ToInt32(val);
								}
								if( line.Length > 79 )
									surface.m_policeCharacter	= Convert.ToChar( line.Substring( 79, 1 ) );

								surface.CaptureUnit = m_currentCaptureUnit;
								break;
							}
						}
					}
				}
				catch( Exception ex )
				{
					MessageBox.Show( ex.Message );
					piManager.m_bParseFailed = true;
					surface = null;
				}

				return surface;
			}
			//-----------------------------------------------------
			private static bool IsBeginOfLine( string line )
			{
				// Unlike for lines, any '*' line starts a surface.
				return line[0] == '*';
			}
			#endregion
			
			public override cProperty[] Properties
			{
				get
				{
					// surfaceData packs street code, police number and police character as
					// street;number;char. Example: 123, 45 and 'B' give "123;45;B".
					cProperty[] dbProperties = base.Properties;

					dbProperties[(int)cFICCFileIO.eFICCFields.attribute].SafeValue = m_attribute;
					dbProperties[(int)cFICCFileIO.eFICCFields.surfaceReference].SafeValue = m_cadastrialReference;
					dbProperties[(int)cFICCFileIO.eFICCFields.surfaceMuni].SafeValue = m_muni;
					dbProperties[(int)cFICCFileIO.eFICCFields.surfaceZone].SafeValue = m_zone;
					dbProperties[(int)cFICCFileIO.eFICCFields.surfacePol].SafeValue = m_pol;
					dbProperties[(int)cFICCFileIO.eFICCFields.surfacePar].SafeValue = m_parcel;
					dbProperties[(int)cFICCFileIO.eFICCFields.surfaceSubPar].SafeValue = m_subparcel;
					dbProperties[(int)cFICCFileIO.eFICCFields.surfaceData].SafeValue = m_streetCode + ";" + m_policeNumber + ";" + m_policeCharacter;

					return dbProperties; 
				}

				set
				{
					// Street, number and character are reset first, so missing or rejected parts
					// of surfaceData keep their defaults; attribute, reference and data must hold
					// strings for the casts below.
					m_attribute				= "";
					m_cadastrialReference	= "";
					m_streetCode			= 0;
					m_policeNumber			= 0;
					m_policeCharacter		= ' ';

					cProperty[] dbProperties = value;

					m_attribute				= (string) dbProperties[(int)cFICCFileIO.eFICCFields.attribute].Value;
					m_cadastrialReference	= (string) dbProperties[(int)cFICCFileIO.eFICCFields.surfaceReference].Value;
					m_muni					= Convert.ToInt32( dbProperties[(int)cFICCFileIO.eFICCFields.surfaceMuni].Value );
					m_zone					= Convert.ToInt32( dbProperties[(int)cFICCFileIO.eFICCFields.surfaceZone].Value );
					m_pol					= Convert.ToInt32( dbProperties[(int)cFICCFileIO.eFICCFields.surfacePol].Value );
					m_parcel				= Convert.ToInt32( dbProperties[(int)cFICCFileIO.eFICCFields.surfacePar].Value );
					m_subparcel				= Convert.ToString( dbProperties[(int)cFICCFileIO.eFICCFields.surfaceSubPar].Value );
					string data				= (string) dbProperties[(int)cFICCFileIO.eFICCFields.surfaceData].Value;
					// Example: "123" alone sets the street code and leaves the number at 0 and the
					// character blank.
					string[] split = data.Split( new char[]{ ';' } );
					if( split.Length > 0 && TextUtils.IsNumeric( split[0] ) )
						m_streetCode		= Convert.ToInt32( split[0] );
					if( split.Length > 1 && TextUtils.IsNumeric( split[1] ) )
						m_policeNumber		= Convert.ToInt32( split[1] );
					// split[2] must be exactly one character for Convert.ToChar.
					if( split.Length > 2 && split[2] != "" )
						m_policeCharacter	= Convert.ToChar( split[2] );

					base.Properties = value;
				}
			}

			public override cExtent Extent
			{
				get
				{
					cExtent extent = new cExtent( true );
					extent.Add( m_location );
					return extent;
				}
			}

			public override bool GetElementDef( cElement oElement )
			{
				oElement.Type = eGeometryTypes.Polygon;
				oElement.pExtent = Extent;

				return true;
			}

			public override bool GetElement(  cElement oElement, cAttributesManager attribsManager )
			{
				oElement.Geometry.Add( m_location, true );
				oElement.pProperties = Properties;

				return true;
			}

			public override bool WriteEntity( StreamWriter writer, cAttributesManager attributesManager )
			{
				string stringOut = "*";
				stringOut            += Theme.ToString( "00" );
				stringOut            += Group.ToString( "00" );
				stringOut            += SubGroup.ToString( "00" );
				stringOut            += Sequence.ToString( "000000" );
				stringOut            += TimeZone.ToString( "00" );
				// Unlike points and lines, x and y are formatted as doubles, which rounds to the
				// nearest hundredth instead of truncating. Example: x 1234.567 writes 00123457
				// here but 00123456 in a point record.
				stringOut            += ( m_location.x * 100 ).ToString( "00000000" );
				stringOut            += ( m_location.y * 100 ).ToString( "000000000" );

				// Urban: attribute in 11 columns from 32, padding to 54, a space, the 14-column
				// reference from 55 and a space, reaching column 70. Rural: attribute in 7, then
				// muni, zone, pol, parcel and subparcel in 3, 2, 3, 5 and 4 columns, then the
				// reference, also reaching 70, matching the parser's columns.
				if( Urban )
				{
					stringOut        += m_attribute.PadRight( 11 ).Substring( 0, 11 );
					stringOut         = stringOut.PadRight( 54 );
					stringOut        += " ";
					stringOut        += m_cadastrialReference.PadRight( 14 ).Substring( 0, 14 );
					stringOut        += " ";
				}
				else
				{
					stringOut        += m_attribute.PadRight( 7 ).Substring( 0, 7 );
					stringOut        += m_muni.ToString( "000" );
					stringOut        += m_zone.ToString( "00" );
					stringOut        += m_pol.ToString( "000" );
					stringOut        += m_parcel.ToString( "00000" );
					stringOut        += m_subparcel.PadRight( 4 ).Substring( 0, 4 );
					stringOut        += m_cadastrialReference.PadRight( 14 ).Substring( 0, 14 );
				}
				
				// A zero street code or police number leaves its columns blank; padding to 75 and
				// 79 keeps each following field at the column the parser expects.
				if( m_streetCode != 0 )
					stringOut        += m_streetCode.ToString( "00000" );

				stringOut             = stringOut.PadRight( 75 ).Substring( 0, 75 );

				if( m_policeNumber != 0 )
					stringOut        += m_policeNumber.ToString( "0000" );

				stringOut             = stringOut.PadRight( 79 ).Substring( 0, 79 );
				stringOut            += m_policeCharacter.ToString();

				writer.WriteLine( stringOut.PadRight( 80 ).Substring( 0, 80 ) );
				return true;
			}
		}
		//------------------------------------
		/// <summary>
		/// Manager for an array of surface objects.
		/// </summary>
		internal class cSurfacesManager : cEntitiesManager
		{
			#region Construction and destruction
			public cSurfacesManager() : base()
			{
			}

			protected override string GetFileExtension()
			{
				// Surface records live in the .s file, whose header starts with S.
				return ".s";
			}

			protected override char GetHeaderChar()
			{
				return 'S';
			}
			#endregion

			#region Points management
			protected override IEntity ParseEntity( StreamReaderEx reader )
			{
				return cSurfaceEntity.ParseEntity( reader, this );
			}

			protected override IEntity CreateEntity_Internal( cElement element, cAttributesManager attributesManager )
			{
				return cSurfaceEntity.CreateEntity( element, this, attributesManager );
			}
			#endregion
		}
		#endregion

		#region Attributes
		//------------------------------------
		// iterator for attribute groups: id, attribute
		internal class cAttributesEntity : cEntity
		{
			/// <summary>
			/// False after parsing and on creation; only line writing sets it, and WriteEntity
			/// skips records left false.
			/// </summary>
			private bool m_bInUse;

			/// <summary>
			/// Attribute type.
			/// </summary>
			private string m_type = "";

			/// <summary>
			/// Attribute body.
			/// </summary>
			private string m_attribute = "";

			/// <summary>
			/// Constructor.
			/// </summary>
			public cAttributesEntity( cEntitiesManager piManager ) : base( piManager )
			{
				m_type = "";
				m_attribute = "";
				m_bInUse = false;
			}
		
			//-----------------------------------------------------
			public static cAttributesEntity ParseEntity( StreamReaderEx reader, cEntitiesManager piManager )
			{
				cAttributesEntity attribute = null;
				string line = "";
				try
				{
					// One line per attribute: 16-digit id in columns 0-15, six-column type in
					// 17-22 and the body from 24. A line of 25 columns or fewer, or end of file,
					// returns null and ends the manager's parse loop.
					line = reader.ReadLine();
					if( line != null && line.Length > 25 )
					{
						attribute         = new cAttributesEntity( piManager );
						attribute.m_id    = Convert.ToInt64( line.Substring( 0, 16 ) );
						attribute.m_type  = line.Substring( 17, 6 );
						attribute.m_attribute = line.Substring( 24 );
					}
				}
				catch( Exception ex )
				{
					MessageBox.Show( ex.Message );
					piManager.m_bParseFailed = true;
					attribute = null;
				}

				return attribute;
			}
			//-----------------------------------------------------
			public override cProperty[] Properties
			{
				// Attributes expose no columns, extent or element; callers see them only as text
				// inside line properties.
				get { return null; }
				set { }
			}

			public override cExtent Extent
			{
				get { return new cExtent( true ); }
			}

			public override bool GetElementDef( cElement oElement )
			{
				return false;
			}

			public override bool GetElement(  cElement oElement, cAttributesManager attribsManager )
			{
				return false;
			}

			public override bool WriteEntity( StreamWriter writer, cAttributesManager attributesManager )
			{
				// Layout: 16-digit id, space, type in 6 columns, space, body in 56, for 80
				// columns. Unmarked attributes are skipped, and the method still returns true.
				if( m_bInUse )
				{
					string stringOut	= "";
					stringOut			= m_id.ToString( "0000000000000000" );
					stringOut			+= " ";
					stringOut			+= m_type.PadRight( 6 ).Substring( 0, 6 );
					stringOut			+= " ";
					stringOut			+= m_attribute.PadRight( 56 ).Substring( 0, 56 );

					writer.WriteLine( stringOut.PadRight( 80 ).Substring( 0, 80 ) );
				}

				return true;
			}

			/// <summary>
			/// Special ToString method that writes attribute in the format:
			/// "id;type;attribute"
			/// </summary>
			public override string ToString()
			{
				// Example: id 123, type TYPE and body BODY give "123;TYPE;BODY"; type and body
				// keep any padding they got from Parse or from the file.
				return m_id.ToString() + ";" + m_type + ";" + m_attribute;
			}

			/// <summary>
			/// Analog to ToString method. Loads the object from the string generated with ToString.
			/// </summary>
			/// <param name="text">The attrbute string.</param>
			/// <returns>True if parse was correct.</returns>
			public bool Parse( string text )
			{
				bool bRet = false;

				// Needs exactly three fields with a numeric id, so a body that itself contains ';'
				// is rejected. Type and body are fitted to 6 and 56 columns, the widths
				// WriteEntity uses.
				string[] fields = text.Split( new char[] { ';' } );
				if( fields.Length == 3 && TextUtils.IsNumeric( fields[0] ) )
				{
					m_id		= Convert.ToInt64( fields[0] );
					m_type		= fields[1].PadRight( 6 ).Substring( 0, 6 ); 
					m_attribute = fields[2].PadRight( 56 ).Substring( 0, 56 ); 
					bRet = true;
				}

				return bRet;
			}

			/// <summary>
			/// Gets or sets if the attribute is used.
			/// </summary>
			public bool InUse
			{
				get { return m_bInUse; }
				set { m_bInUse = value; }
			}
		}

		internal class cAttributesManager : cEntitiesManager
		{
			public cAttributesManager() : base()
			{
				// With sequence management off, Save leaves attribute ids untouched; renumbering
				// would change the low six digits of the ids that lines link to. Capture unit
				// lines are not written for attributes.
				m_bManageSequence = false;
				m_bWriteCaptureUnits = false;
			}

			protected override string GetFileExtension()
			{
				return ".a";
			}

			protected override char GetHeaderChar()
			{
				return 'A';
			}

			protected override IEntity ParseEntity( StreamReaderEx reader )
			{
				return cAttributesEntity.ParseEntity( reader, this );
			}

			/// <summary>
			/// Returning null makes the inherited CreateEntity return null without adding anything;
			/// attributes enter only through Open or AddAttribute.
			/// </summary>
			protected override IEntity CreateEntity_Internal( cElement element, cAttributesManager attributesManager )
			{
				// Attributes are not created... They just are managed.
				return null;
			}

			/// <summary>
			/// Special method to add attributes: The <see cref="cEntitiesManager.CreateEntity_Internal"/> derived method
			/// expects to create an interface using managed properties.
			/// When a line or a point are parsed, the attribute property is a string in the format
			/// "id;type;attribute". The id part is used to remove an existing attibute
			/// and to add the new one.
			/// </summary>
			/// <param name="attribStr">The string to add.</param>
			/// <returns>Returns false if an error occurs.</returns>
			/// <example>
			/// This method is usually used from
			/// <see cref="cLineEntity"/> class with the text returned from <see cref="cAttributesEntity.ToString"/>.
			/// </example>
			public bool AddAttribute( string attribStr )
			{
				bool bRet = false;
				// An existing attribute with the same id is replaced, so the last line or
				// coincidence that supplies a body for an id decides it. A string that Parse
				// rejects returns false and changes nothing.
				cAttributesEntity attribute = new cAttributesEntity( this );

				// Try to add to the class
				bRet = attribute.Parse( attribStr );
				if( bRet )
				{
					// If exists, remove it
					if( m_mEntities[attribute.Id] != null )
						m_mEntities.Remove( attribute.Id );
					// Add it.
					m_mEntities.Add( attribute.Id, attribute );
				}

				return bRet;
			}
		}
		#endregion

		#endregion
	}
}
