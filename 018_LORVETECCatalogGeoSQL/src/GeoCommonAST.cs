namespace antlr
{
	using antlr.collections;

	/// <summary>
	/// Tree node of a spatial predicate (within, touches, ...): besides its type and text it keeps
	/// the indexes of its two operands in GeoSQLDefinition.Geometries.
	/// </summary>
	public class GeoCommonAST : CommonAST
	{
		public int GeomIndex1;
		public int GeomIndex2;

		public GeoCommonAST(int type, string text, int iGeomIndex1, int iGeomIndex2) : base(type, text)
		{
			GeomIndex1 = iGeomIndex1;
			GeomIndex2 = iGeomIndex2;
		}

		public static AST create(int type, string text, int iGeomIndex1, int iGeomIndex2)
		{
			return new GeoCommonAST(type, text, iGeomIndex1, iGeomIndex2);
		}
	}
}
