/*
 * Declares the XML-serializable types exchanged with the raster web service: an image with its
 * legend, and an integer bounding box, both bound to the service's XML namespace.
 */
using System.Xml.Serialization;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace LORVETEC.Services.TerrainServer.es.selrevel.seldavo.raster
{
	#pragma warning disable 1591
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.selrevel.es/ws")]
	public class ImagePlus {
		
		/// <summary>
		/// The image bytes travel as base64 text in the XML message, and the serializer turns them
		/// back into a byte array.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
		public byte[] Image;
		
		public System.Xml.XmlNode Legend;
	}
	#pragma warning restore

		[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.selrevel.es/ws")]
	public class BoundingBox
	{
		public int srs;

		public int xmin;

		public int ymin;

		public int xmax;

		public int ymax;
	}
}
