namespace LORVETEC.Graphics.GeomEngine
{
	using System;
	using System.Collections;

	/// <summary>
	/// Stand-in for the formats whose engine is outside this product and not installed here
	/// (DXF without the CAD component, MicroStation V8 design files, DVS files, the feature
	/// server of web sources): opening or creating one answers that it can't be opened.
	/// </summary>
	internal abstract class cOuterFormatFileIO : IGisRecordset
	{
		protected abstract string FormatName { get; }
		private Exception CantOpen(string sSourceName)
		{
			return new Exception(string.Format("No es posible abrir {0}: el formato {1} necesita un componente que no está instalado.", sSourceName, FormatName));
		}
		public override bool Open(string sSourceName, bool bReadOnly, Hashtable oUserParameters) { throw CantOpen(sSourceName); }
		public override bool Create(string sSourceName, IGisRecordset oSeedRecordset, Hashtable oUserParameters) { throw CantOpen(sSourceName); }
		public override void Close() { }
		public override bool IsOpen() { return false; }
		public override string GetSourceName() { return string.Empty; }
		public override string GetTableName() { return string.Empty; }
		public override cFieldsDef GetTableDef() { return new cFieldsDef(); }
		public override int GetRecordCount() { return 0; }
		public override object GetFieldValue(int index) { return null; }
		public override void MoveTo(int index) { }
		public override eShapeFileType GetShapeType() { return eShapeFileType.NullShape; }
		public override bool LoadFposArray(ref int[] ppFposArray, bool bAssignMemory) { return false; }
		public override bool GetElementDef(int index, cElement oElement) { return false; }
		public override bool GetElement(int index, cElement oElement, bool bReadingProperties) { return false; }
		public override cExtent GetExtent() { return new cExtent(true); }
		public override int AppendElement(cElement oElement, cProperty[] oUseProperties) { return -1; }
		public override int UpdateElement(int index, cElement oElement, cProperty[] oUseProperties) { return -1; }
		public override bool DeleteElement(int index) { return false; }
	}

	internal class cDxfFileIO : cOuterFormatFileIO { protected override string FormatName { get { return "DXF"; } } }
	internal class cDvsFileIO : cOuterFormatFileIO { protected override string FormatName { get { return "DVS"; } } }
	internal class cWebFileIO : cOuterFormatFileIO { protected override string FormatName { get { return "FeatureServer"; } } }
	internal class cDgnV8FileIO : cOuterFormatFileIO
	{
		protected override string FormatName { get { return "MicroStation V8"; } }
		/// <summary>
		/// A V8 design file is an OLE compound document; a V7 one starts with its type 9 header element.
		/// </summary>
		public static bool DesignFileIsV8(string sSourceName)
		{
			byte[] pOleMark = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
			if (!System.IO.File.Exists(sSourceName)) return false;
			using (System.IO.FileStream oStream = System.IO.File.OpenRead(sSourceName))
			{
				for (int i = 0; i < pOleMark.Length; i++) if (oStream.ReadByte() != pOleMark[i]) return false;
			}
			return true;
		}
	}
}
