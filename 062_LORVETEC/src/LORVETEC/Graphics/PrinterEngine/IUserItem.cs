using System.Drawing;

namespace LORVETEC.Graphics.PrinterEngine
{
	/// <summary>
	/// Objeto del cliente que dibuja un elemento de usuario de la plantilla (ventana de mapa,
	/// leyenda...). Lo entrega el evento cPrintDocument.OnResolveUserItem; la imagen devuelta
	/// pasa a ser del elemento que la pide.
	/// </summary>
	public interface IUserItem
	{
		Image ToImage(cPrintDocument oDocument, ITemplateItem oTemplateItem, System.Drawing.Graphics g, int width, int height);
	}
}
