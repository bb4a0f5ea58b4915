/*
 * Parses GeoSQL text with an ANTLR lexer and parser into a list of GeoSQLDefinition objects. The
 * constructor is private, so callers go through the three static factories. Parsing runs with the
 * thread culture switched to en-US, and that culture is restored before every exit.
 */
namespace LORVETEC.Catalog.GeoSQL
{	
	using System.Collections;

	public class GeoSQLHandler
	{
		public virtual System.Collections.ArrayList SQLDefs
		{
			get {return m_oGeoSQLDefs;}
		}
		
		virtual public GeoSQLDefinition this[int index]
		{
			get {return (GeoSQLDefinition) m_oGeoSQLDefs[index];}
		}

		virtual public GeoSQLDefinition SQLDef(int index)
		{
			return (GeoSQLDefinition) m_oGeoSQLDefs[index];
		}
		
		public static GeoSQLHandler ResolveSQLWhere(string sSQLWhere)
		{
			// A null or empty clause becomes "1=1". For example, "" yields "select * from __THIS__
			// where 1=1".
			return new GeoSQLHandler("select * from __THIS__ where " + ((sSQLWhere != null && sSQLWhere.Length > 0) ? sSQLWhere : "1=1"), false);
		}
		
		public static GeoSQLHandler ResolveSQLDef(string sSQLDef)
		{
			return new GeoSQLHandler(sSQLDef, false);
		}
		
		public static GeoSQLHandler ResolveExpression(string sExpression)
		{
			return new GeoSQLHandler(sExpression, true);
		}
		
		#region internal
		
		private ArrayList m_oGeoSQLDefs;
		
		private GeoSQLHandler(string sSQLdef, bool bIsExpression)
		{
			// Fijar idioma a Ingles para el parseo de tipos real (No "," dec.)
			System.Globalization.CultureInfo savCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-us");
			try
			{
				System.IO.TextReader reader = new System.IO.StringReader(sSQLdef);
				GeoSQLLexer lexer = new GeoSQLLexer(reader);
				lexer.setFilename("Lexer");
				GeoSQLParser parser = new GeoSQLParser(lexer);
				parser.setFilename("Parser");
				if (bIsExpression)
				{
					if (sSQLdef != null && sSQLdef.Length > 0)
					{
						// An empty expression skips the parser and leaves an empty list. Anything
						// else must produce a definition with a Where node.
						GeoSQLDefinition oExpression = parser.clause_expression();
						if (oExpression.Where == null)
							throw new System.Exception("Nodo 'Expression' incompleto ó mal formado");
						m_oGeoSQLDefs = new ArrayList();
						m_oGeoSQLDefs.Add(oExpression);
					}
					else
					{
						// OK,Expression null ó vacía...
						m_oGeoSQLDefs = new ArrayList();
					}
				}
				else
				{
					// Each union member is checked after PrepareGeoSqlWhere. It must have either
					// an alphanumeric or a graphical where part, or it is rejected.
					m_oGeoSQLDefs = parser.clause_union();
					foreach(GeoSQLDefinition oGeoSQLDef in m_oGeoSQLDefs)
					{
						oGeoSQLDef.PrepareGeoSqlWhere();
						if (oGeoSQLDef.AlphaWhere(false).Length <= 0 && oGeoSQLDef.HasGraphWhere == false)
							throw new System.Exception("Nodo 'Where' incompleto ó mal formado");
					}
				}
			}
			catch (antlr.RecognitionException e)
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = savCulture; // Restaurar idioma....
				throw new System.Exception("Sentencia GeoSQL mal formada.\nCausa:\n" + e.Message);
			}
				catch (System.Exception e)
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = savCulture; // Restaurar idioma....
				// The exceptions thrown above for incomplete nodes land here. Their message gets
				// this processing prefix, not the malformed-statement one.
				throw new System.Exception("Error procesamiento Sentencia GeoSQL.\nCausa:\n" + e.Message);
			}
			System.Threading.Thread.CurrentThread.CurrentCulture = savCulture; // Restaurar idioma....
		}
		#endregion
	}
}
