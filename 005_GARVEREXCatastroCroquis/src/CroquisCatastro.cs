/*
 * Models a cadastral sketch as a tree that XmlSerializer can write and read: a Parcela root holds
 * floors, each floor holds enclosures and external texts, and each enclosure holds its own texts.
 * Text entries carry an integer code and a string value as XML attributes. Each class has a public
 * parameterless constructor, which XmlSerializer needs to rebuild objects, and creates its lists
 * at declaration so the Anade methods can add items without first assigning a list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GARVEREX.Catastro.Croquis
{
    [XmlRoot( "Parcela" )]
    public class ParcelaCC
    {
        protected String _referencia;

        /// <summary>
        /// Created empty here so AnadePlanta works on a new instance; assigning null through
        /// Plantas would make AnadePlanta throw.
        /// </summary>
        protected List<PlantaCC> _plantas = new List<PlantaCC>();


        public ParcelaCC()
        {
        }

        public ParcelaCC( String referencia )
        {
            this._referencia = referencia;
        }
 

        /// <summary>
        /// Serialized as a Plantas wrapper with one Planta child per entry, in list order.
        /// </summary>
        [XmlArray( "Plantas" )]
        [XmlArrayItem( "Planta", typeof( PlantaCC ) )]
        public List<PlantaCC> Plantas
        {
            get { return this._plantas; }
            set { this._plantas = value; }
        }


        public void AnadePlanta( PlantaCC planta )
        {
            this._plantas.Add( planta );
        }
    }


    public class PlantaCC
    {
        /// <summary>
        /// Defaults to empty rather than null, so a floor built without a name still writes
        /// nombre="" instead of omitting the attribute.
        /// </summary>
        protected String _nombre = "";

        protected List<RecintoCC> _recintos = new List<RecintoCC>();

        protected List<TextoCC> _textosExternos = new List<TextoCC>();


        public PlantaCC()
        {
        }

        public PlantaCC( String nombre )
        {
            this._nombre = nombre;
        }


        [XmlAttribute( "nombre" )]
        public String Nombre
        {
            get { return this._nombre; }
            set { this._nombre = value; }
        }


        [XmlArray( "Recintos" )]
        [XmlArrayItem( "Recinto", typeof( RecintoCC ) )]
        public List<RecintoCC> Recintos
        {
            get { return this._recintos; }
            set { this._recintos = value; }
        }


        [XmlArray( "TextosExternos" )]
        [XmlArrayItem( "TextoExterno", typeof( TextoCC ) )]
        public List<TextoCC> TextosExternos
        {
            get { return this._textosExternos; }
            set { this._textosExternos = value; }
        }


        public void AnadeRecinto( RecintoCC recinto )
        {
            this._recintos.Add( recinto );
        }


        /// <summary>
        /// Adds to the floor-level list serialized under TextosExternos, separate from the
        /// per-enclosure lists filled by RecintoCC.AnadeTexto.
        /// </summary>
        public void AnadeTextoExterno( TextoCC texto )
        {
            this._textosExternos.Add( texto );
        }
    }


    public class RecintoCC
    {
        protected double _superficie;

        protected List<TextoCC> _textos = new List<TextoCC>();


        public RecintoCC()
        {
        }

        public RecintoCC( double superficie )
        {
            this._superficie = superficie;
        }


        /// <summary>
        /// Written as an xsd double, so the text uses invariant formatting, for example 12.5 rather
        /// than 12,5.
        /// </summary>
        [XmlAttribute( "superficie" )]
        public double Superficie
        {
            get { return this._superficie; }
            set { this._superficie = value; }
        }


        [XmlArray( "Textos" )]
        [XmlArrayItem( "Texto", typeof( TextoCC ) )]
        public List<TextoCC> Textos
        {
            get { return this._textos; }
            set { this._textos = value; }
        }


        public void AnadeTexto( TextoCC texto )
        {
            this._textos.Add( texto );
        }
    }


    public class TextoCC
    {
        /// <summary>
        /// Starts at -1, so a text built with the parameterless constructor, or read from XML
        /// without a codigo attribute, keeps -1.
        /// </summary>
        protected int _codigo = -1;

        protected String _valor = "";


        public TextoCC()
        {
        }

        public TextoCC( int codigo,
                        String valor )
        {
            this._codigo = codigo;
            this._valor = valor;
        }


        [XmlAttribute( "codigo" )]
        public int Codigo
        {
            get { return this._codigo; }
            set { this._codigo = value; }
        }


        [XmlAttribute( "valor" )]
        public String Valor
        {
            get { return this._valor; }
            set { this._valor = value; }
        }
    }
}
