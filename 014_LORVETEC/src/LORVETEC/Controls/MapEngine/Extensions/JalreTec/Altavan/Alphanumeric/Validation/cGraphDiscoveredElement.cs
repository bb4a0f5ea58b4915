namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan.Alphanumeric.Validation
{
    /// <summary>
    /// Elemento descubierto
    /// </summary>
    internal class cGraphDiscoveredElement : cGraphListInfoPolygon
    {
        /// <summary>
        /// Stays 0 by default, because the constructor only assigns the inherited Id.
        /// </summary>
        private int m_CodTypeED;
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="Id">Identificador</param>
        public cGraphDiscoveredElement(int Id)
        {
            //Asigno el valor
            this.Id = Id;
        }
    }
}
