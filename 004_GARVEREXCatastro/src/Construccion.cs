/*
 * Writes one construction record as an indented UTF-8 XML document to a stream the caller
 * supplies. Linked parcel, construction unit and Cargo objects add nested elements only when their
 * references are set. EsBaja picks between two layouts: a full one with location, interior address
 * and surface data, and a short one with just the identifier and a movement marked B.
 */
using System;
using System.Text;

using System.Xml;

namespace GARVEREX.Catastro {
    public class Construccion {
        public Expediente RefExpediente;
        public Parcela RefParcela;
        public UInt16 NumeroOrden;
        public UdConstructiva RefUdConstructiva;
        public Cargo RefCargo;

        /// <summary>
        /// When EsBaja is false these four must be non-null, because VolcarXML calls Trim on each
        /// of them.
        /// </summary>
        public String Bloque;
        public String Escalera;
        public String Planta;
        public String Puerta;

        public String UsoDestino;
        public Int32 Superficie;

        public Boolean EsBaja;

        public void VolcarXML(System.IO.Stream strm) {
            XmlTextWriter XMLTextWriter;

            XMLTextWriter = new XmlTextWriter(strm, System.Text.Encoding.UTF8);
            XMLTextWriter.Formatting = System.Xml.Formatting.Indented;

            XMLTextWriter.WriteStartDocument();
            XMLTextWriter.WriteStartElement("consce");
            XMLTextWriter.WriteStartElement(this.EsBaja?"conseb":"conseam");
            XMLTextWriter.WriteStartElement("idconscat");
            XMLTextWriter.WriteStartElement("rcons");

            if (this.RefParcela != null) {
                // RefCatastral needs at least seven characters or Substring throws; for a
                // 14-character value, pc1 gets the first 7 and pc2 the remaining 7.
                XMLTextWriter.WriteElementString("pc1", this.RefParcela.RefCatastral.Substring(0, 7));
                XMLTextWriter.WriteElementString("pc2", this.RefParcela.RefCatastral.Substring(7));
            }
            XMLTextWriter.WriteElementString("noec", this.NumeroOrden.ToString());
            XMLTextWriter.WriteEndElement();

            if (!this.EsBaja) {
                XMLTextWriter.WriteStartElement("locat");
                if (this.RefParcela != null) {
                    XMLTextWriter.WriteElementString("cd", this.RefParcela.CodDelegacion.ToString());
                    XMLTextWriter.WriteElementString("cmc", this.RefParcela.CodMunicipio.ToString());
                }
                XMLTextWriter.WriteEndElement();
                XMLTextWriter.WriteEndElement();

                XMLTextWriter.WriteStartElement("dt");
                XMLTextWriter.WriteStartElement("lourb");
                XMLTextWriter.WriteStartElement("loint");
                XMLTextWriter.WriteElementString("bq", this.Bloque.Trim());
                XMLTextWriter.WriteElementString("es", this.Escalera.Trim());
                XMLTextWriter.WriteElementString("pt", this.Planta.Trim());
                XMLTextWriter.WriteElementString("pu", this.Puerta.Trim());
                XMLTextWriter.WriteEndElement();
                XMLTextWriter.WriteEndElement();
                XMLTextWriter.WriteEndElement();

                XMLTextWriter.WriteStartElement("dfcons");
                if (this.RefUdConstructiva != null) {
                    XMLTextWriter.WriteElementString("cuc", this.RefUdConstructiva.CodUdConstructiva.Trim());
                }
                if (this.RefCargo != null) {
                    XMLTextWriter.WriteElementString("car", this.RefCargo.NumeroOrden.ToString());
                }
                XMLTextWriter.WriteElementString("cdes", this.UsoDestino.Trim());
                XMLTextWriter.WriteElementString("stl", this.Superficie.ToString());
                XMLTextWriter.WriteEndElement();
            }
            // In the full layout this closes conseam. In the short layout it closes idconscat,
            // because only the full layout closes idconscat earlier.
            XMLTextWriter.WriteEndElement();

            if (EsBaja) {
                XMLTextWriter.WriteStartElement("movb");
                XMLTextWriter.WriteElementString("tmov", "B");
                XMLTextWriter.WriteEndElement();
            }

            // Closes consce in the full layout. In the short layout it closes conseb, and
            // WriteEndDocument then closes consce.
            XMLTextWriter.WriteEndElement();
            XMLTextWriter.WriteEndDocument();

            // Flushes buffered output into the stream without closing the writer, so the caller
            // still owns the stream.
            XMLTextWriter.Flush();
        }
    }
}
