namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Supplies the property pages that edit an object.
	/// </summary>
	public interface IPropertyPageFactory
	{
		IPropertyPage[] GetPropertyPages();
	}
}
