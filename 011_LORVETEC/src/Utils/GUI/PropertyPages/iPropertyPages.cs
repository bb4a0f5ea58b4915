using System.Collections.Generic;

namespace LORVETEC.Utils.GUI.PropertyPages
{
	/// <summary>
	/// Notifica un suceso de una página (objeto actualizado, cancelado o evento propio).
	/// </summary>
	public delegate void PropertyPageEvent(cPropertyPage sender, object oData);

	/// <summary>
	/// Notifica el cambio de un estado booleano de una página (Dirty, ReadOnly).
	/// </summary>
	public delegate void BoolPropertyPageEvent(cPropertyPage sender, bool bValue);

	/// <summary>
	/// Contexto en el que se piden las páginas de un objeto.
	/// </summary>
	public enum ePropertyPageContext
	{
		All
	}

	/// <summary>
	/// Objeto que ofrece sus páginas de propiedades.
	/// </summary>
	public interface iPropertyPages
	{
		List<cPropertyPage> PropertyPages { get; }
	}

	/// <summary>
	/// Objeto que ofrece sus páginas de propiedades según el contexto.
	/// </summary>
	public interface iPropertyPagesEx
	{
		List<cPropertyPage> GetPropertyPages(ePropertyPageContext oContext);
	}

	/// <summary>
	/// Contenedor que aloja las páginas de propiedades de un objeto.
	/// </summary>
	public interface iPropertyPageContainer
	{
		void SetPropertyPages(object oObj);
		void SetPropertyPages(cPropertyPage oPropPage);
		void SetPropertyPages(List<cPropertyPage> lPropPages);
		void Clear();
		void RefreshStatus();
		List<cPropertyPage> PropertyPages { get; set; }
	}

	/// <summary>
	/// Operaciones comunes de páginas y contenedores.
	/// </summary>
	public interface iPropertyPageOperations
	{
		bool Dirty { get; set; }
		bool ReadOnly { get; set; }
		void UpdateObject();
		void CancelUpdate();
	}

	/// <summary>
	/// Eventos comunes de páginas y contenedores.
	/// </summary>
	public interface iPropertyPageEvents
	{
		event PropertyPageEvent ObjectUpdated;
		event PropertyPageEvent UpdateCancelled;
		event BoolPropertyPageEvent DirtyChanged;
		event BoolPropertyPageEvent ReadOnlyChanged;
		event PropertyPageEvent PropertyPageEvent;
	}
}
