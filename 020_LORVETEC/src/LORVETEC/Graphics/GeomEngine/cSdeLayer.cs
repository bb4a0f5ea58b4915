/*
 * Describes one layer registered in the SDE catalog tables of a database, and creates or removes
 * such a layer. A layer comes from one of two places. It can be read from a layer catalog row,
 * where the eflags bit set is decoded into a shape type. It can also be built by CreateSdeLayer,
 * which derives the flags from a shape type and writes rows into the spatial reference, layer,
 * geometry column, table registry and GDB tables inside one transaction, then creates the
 * f-prefixed geometry table and the attribute table. AssignShapeTypeZ can later widen the shape
 * type to its Z form from the geometry table's z range, and DeleteFeatureDef removes the same rows
 * and tables one statement at a time.
 */
using System;
using System.Data;
using System.Windows.Forms;

using LORVETEC.Data;

using System.Text;

namespace LORVETEC.Graphics.GeomEngine
{
	# region cSdeLayer
	/// <summary>
	/// Holds the catalog ids, names, flags, extent and spatial reference of one layer; all fields
	/// are public and are filled by one of the constructors or by CreateSdeLayer.
	/// </summary>
	internal class cSdeLayer
	{
		#region Constants
		/// <summary>
		/// Bit masks tested against and added into LayerFlags; each is a single distinct bit, so
		/// adding them as CreateSdeLayer does gives the same value as combining them with OR.
		/// </summary>
		public const int SE_NIL_TYPE_MASK = 0x00000001;
		public const int SE_POINT_TYPE_MASK = 0x00000002;
		public const int SE_LINE_TYPE_MASK = 0x00000004;
		public const int SE_SIMPLE_LINE_TYPE_MASK = 0x00000008;
		public const int SE_AREA_TYPE_MASK = 0x00000010;
		public const int SE_UNVERIFIED_SHAPE_MASK = 0x00000800;
		public const int SE_MULTIPART_TYPE_MASK = 0x00040000;
		public const int SE_SHAPE_HAS_Z_MASK = 0x00010000;
		public const int SE_SHAPE_HAS_M_MASK = 0x00080000;
		public const int SE_LAYER_PRECISION_BASIC = 0x00000020;
        public const int SE_LAYER_PRECISION_HIGH = 0x00000040;
		public const int SE_STORAGE_NORMALIZED_TYPE = 0x00800000;
		public const int SE_STORAGE_SDEBINARY_TYPE = 0x01000000;
		public const int SE_STORAGE_WKB_TYPE = 0x02000000;
		public const int SE_STORAGE_SQL_TYPE = 0x04000000;
		public const int SE_STORAGE_SPATIAL_TYPE = 0x08000000;
		public const int SE_STORAGE_LOB_TYPE = 0x10000000;

		/// <summary>
		/// Shape type codes where each multipart code is the single-part code plus
		/// SG_SHAPE_MULTI_PART_MASK, for example SG_MULTI_AREA_SHAPE = 0x100 + 8 = 0x108.
		/// </summary>
		public const int SG_NIL_SHAPE               = 0;            /* Nil shape */
		public const int SG_POINT_SHAPE             = 1;            /* Point shape */
		public const int SG_LINE_SHAPE              = 2;            /* Line shape */
		public const int SG_SIMPLE_LINE_SHAPE       = 4;            /* Simple line shape */
		public const int SG_AREA_SHAPE              = 8;            /* Area shape */
		public const int SG_SHAPE_MULTI_PART_MASK   = 0x0100;       /* Multipart shape portion mask */
		public const int SG_MULTI_POINT_SHAPE       = SG_SHAPE_MULTI_PART_MASK + SG_POINT_SHAPE;
		public const int SG_MULTI_LINE_SHAPE        = SG_SHAPE_MULTI_PART_MASK + SG_LINE_SHAPE;
		public const int SG_MULTI_SIMPLE_LINE_SHAPE = SG_SHAPE_MULTI_PART_MASK + SG_SIMPLE_LINE_SHAPE;
		public const int SG_MULTI_AREA_SHAPE        = SG_SHAPE_MULTI_PART_MASK + SG_AREA_SHAPE;
		#endregion

		/// <summary>
		/// Layer id, -1 until read or allocated; the layer's geometry table is named f followed by
		/// this number, such as f7 for layer 7.
		/// </summary>
		public int id_layer;
		/// <summary>
		/// Spatial reference id, used both as the key into cSdeSpatialReferences and as the srid
		/// written into the catalog rows.
		/// </summary>
		public int id_sr;
		/// <summary>
		/// Bit set made from the SE_ masks above, read from eflags or built in CreateSdeLayer.
		/// </summary>
		public int LayerFlags;
		public string DatabaseName;
		public string TableName;
		public string SpatialColumn;
		public string ObjectColumn;
		public eShapeFileType ShapeType;
		/// <summary>
		/// Set to true only by the reader constructor, when the M bit is present.
		/// </summary>
		public bool ShapeHasMs;
		public cExtent oExtent;
        public cSdeSpatialReference sr;

		/// <summary>
		/// Blank layer for CreateSdeLayer to fill in; the column names SHAPE and ObjectID set here
		/// are passed on to the attribute table, the table registry and the GDB field rows.
		/// </summary>
		public cSdeLayer()
		{
			oExtent = new cExtent();
			id_layer = id_sr = -1;
			DatabaseName = TableName = string.Empty;
			SpatialColumn = "SHAPE";
			ObjectColumn = "ObjectID";
		}

		/// <summary>
		/// Reads one layer catalog row by column name; the z range starts at zero and is filled in
		/// later by AssignShapeTypeZ.
		/// </summary>
		public cSdeLayer(IDataReader oFreader, cSdeSpatialReferences oSpatialReferences)		
		{
			oExtent = new cExtent();
			id_layer = Convert.ToInt32(oFreader.GetValue(oFreader.GetOrdinal("layer_id")));
			id_sr    = Convert.ToInt32(oFreader.GetValue(oFreader.GetOrdinal("srid")));
			DatabaseName = Convert.ToString(oFreader.GetValue(oFreader.GetOrdinal("database_name")));
			TableName = Convert.ToString(oFreader.GetValue(oFreader.GetOrdinal("table_name")));
			SpatialColumn = Convert.ToString(oFreader.GetValue(oFreader.GetOrdinal("spatial_column")));
			// Layers read from the catalog carry no object column name, unlike the default
			// constructor.
			ObjectColumn  = string.Empty;
			oExtent.xLow = Convert.ToDouble(oFreader.GetValue(oFreader.GetOrdinal("minx")));
			oExtent.yLow = Convert.ToDouble(oFreader.GetValue(oFreader.GetOrdinal("miny")));
			oExtent.xHigh = Convert.ToDouble(oFreader.GetValue(oFreader.GetOrdinal("maxx")));
			oExtent.yHigh = Convert.ToDouble(oFreader.GetValue(oFreader.GetOrdinal("maxy")));
			oExtent.zLow  = oExtent.zHigh = 0.0;
			LayerFlags = Convert.ToInt32(oFreader.GetValue(oFreader.GetOrdinal("eflags")));
			// Shape kinds are tested in the order point, line, area, multipart, nil, and the first
			// kind whose bit is set wins; with none set, ShapeType keeps its default value. Within
			// a kind the M test runs before the Z test, so flags with both bits end as the Z type
			// while ShapeHasMs stays true, e.g. 0x2 | 0x10000 | 0x80000 gives PointZ.
			if ((LayerFlags & SE_POINT_TYPE_MASK) != 0)
			{
				ShapeType = eShapeFileType.Point;
				if ((LayerFlags & SE_SHAPE_HAS_M_MASK) != 0)
				{
					ShapeType = eShapeFileType.PointM;
					ShapeHasMs = true;
				}
				if ((LayerFlags & SE_SHAPE_HAS_Z_MASK) != 0)
					ShapeType = eShapeFileType.PointZ;
			}
			else if ((LayerFlags & SE_LINE_TYPE_MASK) != 0 || (LayerFlags & SE_SIMPLE_LINE_TYPE_MASK) != 0)
			{
				ShapeType = eShapeFileType.Line;
				if ((LayerFlags & SE_SHAPE_HAS_M_MASK) != 0)
				{
					ShapeType = eShapeFileType.LineM;
					ShapeHasMs = true;
				}
				if ((LayerFlags & SE_SHAPE_HAS_Z_MASK) != 0)
					ShapeType = eShapeFileType.LineZ;
			}
			else if ((LayerFlags & SE_AREA_TYPE_MASK) != 0)
			{
				ShapeType = eShapeFileType.Polygon;
				if ((LayerFlags & SE_SHAPE_HAS_M_MASK) != 0)
				{
					ShapeType = eShapeFileType.PolygonM;
					ShapeHasMs = true;
				}
				if ((LayerFlags & SE_SHAPE_HAS_Z_MASK) != 0)
					ShapeType = eShapeFileType.PolygonZ;
			}
			else if ((LayerFlags & SE_MULTIPART_TYPE_MASK) != 0)
				ShapeType = eShapeFileType.MultiPatch;
			else if ((LayerFlags & SE_NIL_TYPE_MASK) != 0)
				ShapeType = eShapeFileType.NullShape;

			// A srid missing from the collection gets a new reference with zero offsets and unit
			// scales, so sr is never left null here.
			cSdeSpatialReference sr = oSpatialReferences[id_sr];
			this.sr = (sr==null)? new cSdeSpatialReference(id_sr) : sr;
		}

		/// <summary>
		/// Doubles single quotes so the value can sit inside a '...' SQL literal, e.g. O'Neil
		/// becomes O''Neil; null passes through, and string.Format then writes nothing in its
		/// place.
		/// </summary>
		private static string SqlText(string s)
		{
			return (s == null) ? s : s.Replace("'", "''");
		}

		/// <summary>
		/// Doubles closing brackets so the name can sit inside [...], e.g. a]b becomes a]]b.
		/// </summary>
		private static string SqlName(string s)
		{
			return (s == null) ? s : s.Replace("]", "]]");
		}

		/// <summary>
		/// Reads the z range of the layer's geometry table and, when the extent then reports 3D,
		/// switches a point, line or polygon type to its Z variant. The aggregate query yields one
		/// row, so the loop runs at most once and each break works as an early exit.
		/// </summary>
		public void AssignShapeTypeZ(IDbConnection oDbConnection)
		{
			IDataReader oFReader = AdoHelper.OpenRecordset(oDbConnection, 
								string.Format("SELECT Min(eminz) AS zLow, Max(emaxz) AS zHigh FROM f{0};", this.id_layer));
			while (oFReader.Read())
			{
				object oMinZ = oFReader.GetValue(oFReader.GetOrdinal("zLow"));
				object oMaxZ = oFReader.GetValue(oFReader.GetOrdinal("zHigh"));
				// A null minimum or maximum, as when the table has no rows or no z values, leaves
				// the extent and the shape type unchanged.
				if ((oMinZ.GetType()==typeof(System.DBNull)) || (oMaxZ.GetType()==typeof(System.DBNull)))
					break;
				this.oExtent.zLow = Convert.ToDouble(oMinZ);
				this.oExtent.zHigh = Convert.ToDouble(oMaxZ);
				// The z values stay in the extent even when it turns out not to be 3D.
				if (!this.oExtent.Is3D())
					break;
				// Point, line and polygon families are checked in that order; other types such as
				// MultiPatch keep their shape type.
				if (IGisRecordset.IsPointType(this.ShapeType))
				{
					this.ShapeType = eShapeFileType.PointZ;
					break;
				}
				if (IGisRecordset.IsLineType(this.ShapeType))
				{
					this.ShapeType = eShapeFileType.LineZ;
					break;
				}
				if (IGisRecordset.IsPolygonType(this.ShapeType))
				{
					this.ShapeType = eShapeFileType.PolygonZ;
					break;
				}
			}
			oFReader.Close();
		}

		/// <summary>
		/// Registers a new layer and creates its tables on one transaction over an open connection.
		/// The transaction commits only when every step up to the return has run; an exception from
		/// any statement outside the two inner try blocks rolls back everything done so far.
		/// </summary>
		public static cSdeLayer CreateSdeLayer(IDbConnection oDbConnection, 
			string sDbmsDatabase, string sDbmsInitialCatalog, string sDbmsOwner, string sDbmsFeature, 
			eShapeFileType eShapeType, cFieldsDef oTableDef, cSdeSpatialReferences oSpatialReferences)
		{
			cSdeLayer oNew = new cSdeLayer();
			IDataReader oFReader = null;
			IDbCommand oCommand = oDbConnection.CreateCommand();
			IDbTransaction oTransaction = oDbConnection.BeginTransaction();
			oCommand.CommandType = CommandType.Text;
			oCommand.Transaction = oTransaction;
			bool bCommit = false;
            try
			{
				// A non-empty initial catalog wins over the database name, and a dotted feature
				// name overrides both: GIS.ROADS gives database GIS and table ROADS, and any
				// tokens after the second are ignored.
				oNew.DatabaseName = ((sDbmsInitialCatalog!=null)&&(sDbmsInitialCatalog.Length > 0))? sDbmsInitialCatalog : sDbmsDatabase;
				string[] tokens = sDbmsFeature.Split(new char [] {'.'});
				if (tokens.GetLength(0) > 1)
				{
					oNew.DatabaseName = tokens[0];
					oNew.TableName = tokens[1];
				}
				else 
					oNew.TableName = sDbmsFeature;
				oNew.ShapeType = eShapeType;
				// Flags start from the binary storage bit and add one kind bit plus optional Z and
				// M bits. For example, Polygon, when IGisRecordset reports it neither 3D nor
				// measured, gives 0x01000000 + 0x10 = 0x01000010. Types outside the three families
				// get the multipart bit.
				oNew.LayerFlags = SE_STORAGE_SDEBINARY_TYPE;
				switch (eShapeType)
				{
					case eShapeFileType.Point: case eShapeFileType.PointZ: case eShapeFileType.PointM:
						oNew.LayerFlags += SE_POINT_TYPE_MASK;
						break;
					case eShapeFileType.Line: case eShapeFileType.LineZ: case eShapeFileType.LineM:
						oNew.LayerFlags += SE_LINE_TYPE_MASK;
						break;
					case eShapeFileType.Polygon: case eShapeFileType.PolygonZ: case eShapeFileType.PolygonM:
						oNew.LayerFlags += SE_AREA_TYPE_MASK;
						break;
					default:
						oNew.LayerFlags += SE_MULTIPART_TYPE_MASK;
						break;
				}
				if (IGisRecordset.Is3D(eShapeType))
					oNew.LayerFlags += SE_SHAPE_HAS_Z_MASK;
				if (IGisRecordset.IsMD(eShapeType))
					oNew.LayerFlags += SE_SHAPE_HAS_M_MASK;

				// Each new id is the current maximum plus one, read and then inserted on the same
				// transaction; layers, registrations and object classes follow the same pattern.
				oCommand.CommandText = "SELECT MAX(srid) AS max_id FROM [SDE_spatial_references];";
				oFReader = oCommand.ExecuteReader(CommandBehavior.SingleRow);
				if (oFReader.Read())
					oNew.id_sr = ClassHelper.ToInt32(oFReader.GetValue(0)) + 1;
				oFReader.Dispose();
				// The new spatial reference has zero offsets, unit scales and srtext UNKNOWN,
				// which cSdeSpatialReference reads back as SystemSRS 0.
				string sCommandText = string.Format("INSERT INTO [SDE_spatial_references] (srid, falsex, falsey, xyunits, falsez, zunits, falsem, munits, object_flags, srtext) VALUES ({0}, 0, 0, 1, 0, 1, 0, 1, 1, 'UNKNOWN');", oNew.id_sr);
				oCommand.CommandText = sCommandText;
				oCommand.ExecuteNonQuery();

				// Same lookup as in the reader constructor: when the collection has no entry for
				// the new srid, a default reference is attached.
				cSdeSpatialReference sr = oSpatialReferences[oNew.id_sr];
				oNew.sr = (sr==null)? new cSdeSpatialReference(oNew.id_sr) : sr;

				oCommand.CommandText = "SELECT MAX(layer_id) AS max_id FROM [SDE_layers];";
				oFReader = oCommand.ExecuteReader(CommandBehavior.SingleRow);
				if (oFReader.Read())
					oNew.id_layer = ClassHelper.ToInt32(oFReader.GetValue(0)) + 1;
				oFReader.Dispose();
				// The extent is written with minimums above maximums, 9.999E+35 against
				// -9.999E+35, and the owner fills placeholder {5}.
				sCommandText = string.Format("INSERT INTO [SDE_layers] (layer_id, database_name, table_name, owner, spatial_column, eflags, layer_mask, gsize1, gsize2, gsize3, minx, miny, maxx, maxy, cdate, layer_config, minimum_id, srid, base_layer_id) VALUES ({0}, '{1}', '{2}', '{5}', 'SHAPE', {3}, 0, 0, 0, 0, 9.999E+35, 9.999E+35, -9.999E+35, -9.999E+35, 0, 'DEFAULTS', 1, {4}, 0);",
					oNew.id_layer, SqlText(oNew.DatabaseName.ToUpper()), SqlText(oNew.TableName), oNew.LayerFlags, oNew.id_sr, SqlText(sDbmsOwner));
				// The whole statement is upper-cased after formatting, so the table name and owner
				// are stored upper-case as well as the database name.
				oCommand.CommandText = sCommandText.ToUpper();
				oCommand.ExecuteNonQuery();

				// Stores the new layer id as base_id of the id_type 5 row.
				oCommand.CommandText = string.Format("UPDATE [SDE_object_ids] SET base_id={0} WHERE id_type = 5;", oNew.id_layer);
				oCommand.ExecuteNonQuery();

				// Links the table to its geometry table f{id_layer}; here only the catalog and
				// table names are upper-cased, and the owner keeps its case.
				sCommandText = string.Format("INSERT INTO [SDE_geometry_columns] (f_table_catalog, f_table_schema, f_table_name, f_geometry_column, g_table_catalog, g_table_schema, g_table_name, srid) VALUES ('{0}', '{4}', '{1}', 'SHAPE', '{0}', '{4}', 'f{2}', {3});",
					SqlText(oNew.DatabaseName.ToUpper()), SqlText(oNew.TableName.ToUpper()), oNew.id_layer, oNew.id_sr, SqlText(sDbmsOwner));
				oCommand.CommandText = sCommandText;
				oCommand.ExecuteNonQuery();

				// Stays 0 if the maximum query yields no row.
				int id_registration = 0;
				oCommand.CommandText = "SELECT MAX(registration_id) AS max_id FROM [SDE_table_registry];";
				oFReader = oCommand.ExecuteReader(CommandBehavior.SingleRow);
				if (oFReader.Read())
					id_registration = ClassHelper.ToInt32(oFReader.GetValue(0)) + 1;
				oFReader.Dispose();
				// The rowid column written here is the ObjectColumn set by the default
				// constructor.
				sCommandText = string.Format("INSERT INTO [SDE_table_registry] (registration_id, database_name, table_name, owner, rowid_column, object_flags, registration_date, config_keyword, minimum_id) VALUES ({0}, '{1}', '{2}', '{4}', '{3}', 7, 0, 'DEFAULTS', 1);",
					id_registration, SqlText(oNew.DatabaseName.ToUpper()), SqlText(oNew.TableName.ToUpper()), SqlText(oNew.ObjectColumn.ToUpper()), SqlText(sDbmsOwner));
				oCommand.CommandText = sCommandText.ToUpper();
				oCommand.ExecuteNonQuery();

				// Geometry table keyed by fid, holding each feature's envelope, optional z and
				// measure ranges, area, length and the point data; AssignShapeTypeZ reads eminz
				// and emaxz from it.
				oCommand.CommandText = string.Format("CREATE TABLE [f{0}] (fid INTEGER NOT NULL, numofpts INTEGER NOT NULL, entity SMALLINT NOT NULL, eminx DOUBLE PRECISION NOT NULL, eminy DOUBLE PRECISION NOT NULL, emaxx DOUBLE PRECISION NOT NULL, emaxy DOUBLE PRECISION NOT NULL, eminz DOUBLE PRECISION, emaxz DOUBLE PRECISION, min_measure DOUBLE PRECISION, max_measure DOUBLE PRECISION, area DOUBLE PRECISION, len DOUBLE PRECISION, points IMAGE NOT NULL, PRIMARY KEY (fid))", oNew.id_layer);
				oCommand.ExecuteNonQuery();

				// One index on each of the four envelope bounds.
				oCommand.CommandText = string.Format("CREATE INDEX eminx ON [f{0}] (eminx);", oNew.id_layer);
				oCommand.ExecuteNonQuery();
				oCommand.CommandText = string.Format("CREATE INDEX eminy ON [f{0}] (eminy);", oNew.id_layer);
				oCommand.ExecuteNonQuery();
				oCommand.CommandText = string.Format("CREATE INDEX emaxx ON [f{0}] (emaxx);", oNew.id_layer);
				oCommand.ExecuteNonQuery();
				oCommand.CommandText = string.Format("CREATE INDEX emaxy ON [f{0}] (emaxy);", oNew.id_layer);
				oCommand.ExecuteNonQuery();

				string sClassName = oNew.TableName;
				
				// Creates the attribute table on the same transaction, passing the spatial and
				// object column names.
				IGisRecordset.CreateTable(oTableDef, 
										  oDbConnection,
										  oTransaction, 
										  oNew.TableName, 
										  null, 
										  true, 
										  true, 
										  new string[] {  oNew.SpatialColumn, 
														  oNew.ObjectColumn } );

				// Falls back to the layer id if the maximum query yields no row.
				int id_gdb_objectclass = oNew.id_layer;
				oCommand.CommandText = "SELECT MAX(id) AS max_id FROM [GDB_ObjectClasses];";
				oFReader = oCommand.ExecuteReader(CommandBehavior.SingleRow);
				if (oFReader.Read())
					id_gdb_objectclass = ClassHelper.ToInt32(oFReader.GetValue(0)) + 1;
				oFReader.Dispose();
				oCommand.CommandText = string.Format("INSERT INTO [GDB_ObjectClasses] (ID, DatabaseName, Owner, Name, CLSID) VALUES ({0}, '{1}', '{4}', '{2}', '{3}');", 
					id_gdb_objectclass, SqlText(oNew.DatabaseName.ToUpper()), SqlText(sClassName), "{52353152-891A-11D0-BEC6-00805F7C4268}", SqlText(sDbmsOwner));

				// A failure of this insert is caught and the creation goes on, so the transaction
				// can still commit without the object class row.
				try
				{
					oCommand.ExecuteNonQuery();
				}
				catch (Exception ex)
				{
					string sMsg = ex.Message;
				}

				// Geometry type code for GDB_FeatureClasses: 4 for polygon types, 3 for line
				// types, 1 for point types and 18 otherwise, tested in that order.
				int geomType = 18;
				if (IGisRecordset.IsPolygonType(eShapeType))
					geomType = 4;
				else if (IGisRecordset.IsLineType(eShapeType))
					geomType = 3;
				else if (IGisRecordset.IsPointType(eShapeType))
					geomType = 1;

				// One template serves two field rows: the object column with IsEditable 0, and the
				// spatial column with IsEditable 1.
				sCommandText = "INSERT INTO [GDB_FieldInfo] (ClassID, FieldName, AliasName, ModelName, IsRequired, IsSubtypeFixed, IsEditable) VALUES ({0}, '{1}', '{1}', '{1}', 1, 0, {2});";
				oCommand.CommandText = string.Format(sCommandText, id_gdb_objectclass, SqlText(oNew.ObjectColumn), 0);
				oCommand.ExecuteNonQuery();
				oCommand.CommandText = string.Format(sCommandText, id_gdb_objectclass, SqlText(oNew.SpatialColumn), 1);
				oCommand.ExecuteNonQuery();

				oCommand.CommandText = string.Format("INSERT INTO [GDB_FeatureClasses] (ObjectClassID, FeatureType, GeometryType, ShapeField) VALUES ({0}, 1, {1}, '{2}');", 
					id_gdb_objectclass, geomType, SqlText(oNew.SpatialColumn));

				// As with the object class row, a failure here does not stop the commit.
				try
				{
					oCommand.ExecuteNonQuery();
				}
				catch (Exception ex)
				{
					string sMsg = ex.Message;
				}

				// Set just before returning so the finally block commits; any earlier exception
				// skips it, and the finally block rolls back instead.
				bCommit = true;
				return oNew;
			}
			finally 
			{
				// Disposes a reader that an exception left open.
				if (oFReader!=null)
				{
					oFReader.Dispose(); 
					oFReader = null;
				}
				oCommand.Dispose();
				if (oTransaction!=null)
				{
					if (bCommit) oTransaction.Commit();
					else oTransaction.Rollback();
					oTransaction.Dispose();		
				}
			}
		}

		/// <summary>
		/// Removes the layer's catalog rows and tables without a transaction. Each statement sits
		/// in its own try block, so a failure skips only that step and earlier deletes stay done.
		/// Only a failure to drop the attribute table is reported, through a message box, and the
		/// method returns true whenever it reaches the end.
		/// </summary>
		public bool DeleteFeatureDef(IDbConnection oDbConnection)
		{
			IDataReader oFReader = null;
			IDbCommand oCommand = oDbConnection.CreateCommand();
			oCommand.CommandType = CommandType.Text;
			try
			{
				string sFullname = this.DatabaseName + "." + this.TableName;

				// The object class id is read before anything is deleted because the three GDB
				// deletes key on it; with no match it is -1. This lookup uses the names as held in
				// the layer, not upper-cased.
				oCommand.CommandText = string.Format("SELECT id FROM [GDB_ObjectClasses] WHERE DatabaseName='{0}' AND Name='{1}';", SqlText(DatabaseName), SqlText(TableName));
				oFReader = oCommand.ExecuteReader();
				int id_gdb_objectclass = oFReader.Read() ? oFReader.GetInt32(0) : -1;
				oFReader.Close();
				oFReader.Dispose();

				oCommand.CommandText = string.Format("DELETE FROM [SDE_spatial_references] WHERE srid={0};", id_sr);
				try { oCommand.ExecuteNonQuery(); }
				catch (Exception ex) { string sMsg = ex.Message; }

				oCommand.CommandText = string.Format("DELETE FROM [SDE_layers] WHERE layer_id={0};", id_layer);
				try { oCommand.ExecuteNonQuery(); }
				catch (Exception ex) { string sMsg = ex.Message; }

				oCommand.CommandText = string.Format("DELETE FROM [SDE_geometry_columns] WHERE g_table_name='f{0}';", id_layer);
				try { oCommand.ExecuteNonQuery(); }
				catch (Exception ex) { string sMsg = ex.Message; }

				oCommand.CommandText = string.Format("DELETE FROM [SDE_table_registry] WHERE database_name='{0}' AND table_name='{1}';", SqlText(DatabaseName.ToUpper()), SqlText(TableName.ToUpper()));
				try { oCommand.ExecuteNonQuery(); }
				catch (Exception ex) { string sMsg = ex.Message; }

				oCommand.CommandText = string.Format("DROP TABLE [f{0}];", id_layer);
				try { oCommand.ExecuteNonQuery(); }
				catch (Exception ex) { string sMsg = ex.Message; }

				// Drops the s-prefixed table for the same layer id alongside the f table.
				oCommand.CommandText = string.Format("DROP TABLE [s{0}];", id_layer);
				try { oCommand.ExecuteNonQuery(); }
				catch (Exception ex) { string sMsg = ex.Message; }
				
				oCommand.CommandText = string.Format("DROP TABLE [{0}];", SqlName(TableName));
				try { oCommand.ExecuteNonQuery(); }
				catch (Exception ex)
				{
					string sMsg = string.Format(ResourceHelper.GetString("Versioning.PromptDropTableError"), TableName, ex.Message);
					MessageBox.Show(sMsg, ResourceHelper.GetString("Application.Title"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				}

				oCommand.CommandText = string.Format("DELETE FROM [GDB_ObjectClasses] WHERE id={0};", id_gdb_objectclass);
				try { oCommand.ExecuteNonQuery(); }
				catch (Exception ex) { string sMsg = ex.Message; }
				oCommand.CommandText = string.Format("DELETE FROM [GDB_FieldInfo] WHERE ClassID={0};", id_gdb_objectclass);
				try { oCommand.ExecuteNonQuery(); }
				catch (Exception ex) { string sMsg = ex.Message; }
				oCommand.CommandText = string.Format("DELETE FROM [GDB_FeatureClasses] WHERE ObjectClassID={0};", id_gdb_objectclass);
				try { oCommand.ExecuteNonQuery(); }
				catch (Exception ex) { string sMsg = ex.Message; }
				// Feature versions are matched by the Database.Table name built at the start.
				oCommand.CommandText = string.Format("DELETE FROM [GDB_FeatureVersions] WHERE Name='{0}';", SqlText(sFullname));
				try { oCommand.ExecuteNonQuery(); }
				catch (Exception ex) { string sMsg = ex.Message; }
				return true;
			}
			finally 
			{
				if (oFReader!=null)
				{
					oFReader.Dispose(); 
					oFReader = null;
				}
				oCommand.Dispose();
			}
		}
	}
	# endregion // cSdeLayer
}
