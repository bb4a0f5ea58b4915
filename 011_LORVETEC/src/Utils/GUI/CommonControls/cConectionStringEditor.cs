using System;
using System.Windows.Forms;

namespace LORVETEC.Utils.GUI.CommonControls
{
    /// <summary>
    /// Editor de cadena de conexión
    /// </summary>
    internal class cConectionStringEditor : UserControl
    {
        #region Attributes

        /// <summary>
        /// A etiqueta
        /// </summary>
        private DataBaseUtils.cConnectionStringProviderTag m_oTag;

        #endregion

        #region Events

        /// <summary>
        /// Evento disparado cuando la cadena de conexion cambia
        /// </summary>
        public event EventHandler ConectionStringChanged;

        #endregion

        #region Builder

        /// <summary>
        /// Constructor por defecto
        /// </summary>
        public cConectionStringEditor()
            : base()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oTag"></param>
        public cConectionStringEditor(DataBaseUtils.cConnectionStringProviderTag oTag)
        {
            // The parameterless constructor leaves the tag null.
            m_oTag = oTag;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Etiqueta
        /// </summary>
        public DataBaseUtils.cConnectionStringProviderTag ProviderTag
        {
            get { return m_oTag; }
        }

        /// <summary>
        /// Cadena de conexión
        /// </summary>
        public virtual string ConectionString
        {
            // The base returns an empty string and ignores assignments. Concrete editors override
            // this together with Clear.
            get { return ""; }
            set { }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Limpia las reglas de la cadena de conexión
        /// </summary>
        public virtual void Clear()
        {
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Llamada en caso de cambio de la cadena de conexión
        /// </summary>
        protected virtual void OnConectionStringChanged()
        {
            // Raised with null event arguments.
            if (ConectionStringChanged != null)
                ConectionStringChanged(this, null);
        }

        #endregion
    }
}
