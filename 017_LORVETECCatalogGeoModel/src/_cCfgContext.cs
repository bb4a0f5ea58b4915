/*
 * Holds map configuration references and three hashtables of thematic settings, each keyed by an
 * integer id. LoadThematics fills the label and depth tables from two database tables, read in ID
 * order; ThValuers is not filled here. Dispose, which the finalizer also calls, clears the three
 * tables and nothing else.
 */
using System;
using System.Data;

using data = LORVETEC.Data;

namespace LORVETEC.Catalog.GeoModel
{
	class _cCfgContext : System.IDisposable
	{
		public cMapLayer RtLayer;

        public cMapObjects Objects;
        public cMapFeatures Features;
        public cMapConfiguration.IObjectFactory ObjectFactory;
        public cMapAliases Aliases;

        public System.Collections.Hashtable ThLabels = new System.Collections.Hashtable();
        public System.Collections.Hashtable ThDepths = new System.Collections.Hashtable();
        public System.Collections.Hashtable ThValuers = new System.Collections.Hashtable();

		/// <summary>
		/// Calls the same Dispose that callers use, so the tables are cleared either way.
		/// </summary>
		~_cCfgContext()
		{
          Dispose();
        }

        public void Dispose()
        {          
          // Only the tables are cleared; the map reference fields keep their values.
          ThLabels.Clear();
          ThDepths.Clear();
          ThValuers.Clear();
        }

			public void LoadThematics(System.Data.IDbConnection oAdoConnection)
			{
				IDataReader rs = null;
				_cCfgThLabel cLabel;
				object vaFieldValue;
				
				
				// If the label load throws, it stops with the rows read so far, and the depth load
				// below still runs.
				try
				{
					rs = data.AdoHelper.OpenRecordset(oAdoConnection, "SELECT * FROM tblGralLabels ORDER BY ID");
					while(rs.Read())
					{
						cLabel = new _cCfgThLabel();
						cLabel.id = ClassHelper.ToInt32(rs.GetValue(rs.GetOrdinal("ID")));
						vaFieldValue = rs.GetValue(rs.GetOrdinal("Name"));
						// Each text column that is DBNull becomes an empty string, so the label
						// fields are never null.
						cLabel.Name = (vaFieldValue is System.DBNull) ? string.Empty: vaFieldValue.ToString();
						vaFieldValue = rs.GetValue(rs.GetOrdinal("FontName"));
						cLabel.FontName = (vaFieldValue is System.DBNull) ? string.Empty: vaFieldValue.ToString();
						vaFieldValue = rs.GetValue(rs.GetOrdinal("TextField"));
						cLabel.TextField = (vaFieldValue is System.DBNull) ? string.Empty: vaFieldValue.ToString();
						vaFieldValue = rs.GetValue(rs.GetOrdinal("FontField"));
						cLabel.FontField = (vaFieldValue is System.DBNull) ? string.Empty: vaFieldValue.ToString();
						vaFieldValue = rs.GetValue(rs.GetOrdinal("HeightField"));
						cLabel.HeightField = (vaFieldValue is System.DBNull) ? string.Empty: vaFieldValue.ToString();
						vaFieldValue = rs.GetValue(rs.GetOrdinal("RotationField"));
						cLabel.RotationField = (vaFieldValue is System.DBNull) ? string.Empty: vaFieldValue.ToString();
						
						// Hashtable.Add throws on a repeated id, and the empty catch then ends the
						// label load at that row.
						ThLabels.Add(cLabel.id, cLabel);
					}
					
					rs.Close();
					rs.Dispose();
				}
				catch
				{
                }


				_cCfgThDepth cDepth;
				try
				{
					rs = data.AdoHelper.OpenRecordset(oAdoConnection, "SELECT * FROM tblGralThematicZDepths ORDER BY ID");
					
					while(rs.Read())
					{
						cDepth = new _cCfgThDepth();
						cDepth.id = ClassHelper.ToInt32(rs.GetValue(rs.GetOrdinal("ID")));
						vaFieldValue = rs.GetValue(rs.GetOrdinal("Name"));
						cDepth.Name = (vaFieldValue is System.DBNull) ? string.Empty: vaFieldValue.ToString();
						vaFieldValue = rs.GetValue(rs.GetOrdinal("DepthField"));
						cDepth.DepthField = (vaFieldValue is System.DBNull) ? string.Empty: vaFieldValue.ToString();
						vaFieldValue = rs.GetValue(rs.GetOrdinal("DefHeight"));
						// A DBNull default height or offset becomes -1.
						cDepth.DefHeight = (vaFieldValue is System.DBNull) ? - 1 : ClassHelper.ToDouble(vaFieldValue);
						vaFieldValue = rs.GetValue(rs.GetOrdinal("DefOffset"));
						cDepth.DefOffset = (vaFieldValue is System.DBNull) ? - 1 : ClassHelper.ToDouble(vaFieldValue);
						
						// This compare is case-sensitive. Any DepthField other than the exact text
						// "NULL" resets both defaults to -1. For example, "Z" gives DefHeight -1,
						// and so does an empty field. A DepthField of "NULL" is cleared and keeps
						// the stored defaults.
						if (0 != string.Compare((cDepth.DepthField), ("NULL")))
						{
							cDepth.DefHeight = cDepth.DefOffset = - 1;
						}
						else
						{
							cDepth.DepthField = string.Empty;
						}
						
						ThDepths.Add(cDepth.id, cDepth);
					}
					rs.Close();
					rs.Dispose();
				}
				catch
				{
                }
			}
		
	}
}
