/*
 * Holds the offsets, scales and system code of one SDE spatial reference. These are read from a
 * catalog row or default to zero offsets and unit scales. A srid-keyed Hashtable collects them,
 * and its indexer returns null for a missing srid, so callers such as cSdeLayer can substitute a
 * default.
 */
using System;
using System.Data;
using System.Collections;

namespace LORVETEC.Graphics.GeomEngine
{
	# region cSdeSpatialReference
	internal class cSdeSpatialReference
	{
		public int id_sr;
		public tPoint4D OrgOffset;
		public tPoint4D OrgScale;
		public int SystemSRS;

		public cSdeSpatialReference(int id)
		{
			id_sr = id;
			OrgOffset = new tPoint4D();
			OrgScale = new tPoint4D();
			OrgScale.x = OrgScale.y = OrgScale.z = OrgScale.w = 1.0;
			SystemSRS = 0;
		}

		public cSdeSpatialReference(IDataReader oFreader)		
		{
			id_sr = Convert.ToInt32(oFreader.GetValue(oFreader.GetOrdinal("srid")));
			OrgOffset.x = Convert.ToDouble(oFreader.GetValue(oFreader.GetOrdinal("falsex")));
			OrgOffset.y = Convert.ToDouble(oFreader.GetValue(oFreader.GetOrdinal("falsey")));
			OrgOffset.z = Convert.ToDouble(oFreader.GetValue(oFreader.GetOrdinal("falsez")));
			OrgOffset.w = Convert.ToDouble(oFreader.GetValue(oFreader.GetOrdinal("falsem")));
			OrgScale.x = OrgScale.y = Convert.ToDouble(oFreader.GetValue(oFreader.GetOrdinal("xyunits")));
			OrgScale.z = Convert.ToDouble(oFreader.GetValue(oFreader.GetOrdinal("zunits")));
			OrgScale.w = Convert.ToDouble(oFreader.GetValue(oFreader.GetOrdinal("munits")));

			SystemSRS = 0;
			object oValue = oFreader.GetValue(oFreader.GetOrdinal("srtext"));
			// srtext UNKNOWN, compared case-insensitively, or text with no comma leaves SystemSRS
			// at 0. Otherwise the text from index 8 up to one character before the first comma is
			// looked up; for example, a first comma at index 20 passes 11 characters.
			if ((oValue!=null) && (oValue is string) && (((string)oValue).Length > 0))
			{
				string sWkt = oValue.ToString();
				int iComma = (sWkt.ToUpper()=="UNKNOWN")? -1 : sWkt.IndexOf(',');
				if (iComma!=-1)
					SystemSRS = SystemConverter.GetSystemCodeByNameID(sWkt.Substring(8, iComma-9));
			}
			// Zero x, y and z scales are replaced by 1.0, while the measure scale w is kept as
			// read.
			if (OrgScale.x == 0.0) OrgScale.x = 1.0;
			if (OrgScale.y == 0.0) OrgScale.y = 1.0;
			if (OrgScale.z == 0.0) OrgScale.z = 1.0;
		}	
	}
	# endregion // cSdeSpatialReference

	# region cSdeSpatialReferences
	internal class cSdeSpatialReferences : Hashtable
	{
		public int SdeVersion = 92000;

		public cSdeSpatialReferences()
		{
		}

		public cSdeSpatialReferences(int capacity) : base(capacity)
		{
		}

		public cSdeSpatialReference this[int srid]
		{
			get
			{
				return (cSdeSpatialReference)(base[srid]);
			}
			set 
			{
				base[srid] = value;
			}
		}

		public bool HighPrecision
		{
			// True while SdeVersion is at least 92000, its default value.
			get { return (SdeVersion >= 92000); }
		}
	}
	# endregion // cSdeSpatialReferences
}
