using System;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    /// <summary>
    /// Clase que envuelve a la clase cFieldDef, esto es necesario debido a un error
    /// en clase cDMLPropertyDef de RenvoDor. Esa clase se llama igual pero su inte
    /// faz es diferente, contiene todos los setters como internal.
    /// Con esto no se puede establecer el tipo de campo ni el nombre del campo ya
    /// que los setters son de acceso interno (private).
    /// Solucion temporal: Uso el de LORVETEC.Graphics.GeomEngine ya que sus setters son 
    /// publicos. Para evitar confusión de nombres que uso dentro de cGpcFieldComposer.cs 
    /// y que pueden confundirse con el del mismo nombre de RenvoDor lo que hago es 
    /// envolver la clase con esta clase
    /// </summary>
    class cFieldDefWrapper : LORVETEC.Graphics.GeomEngine.cFieldDef
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public cFieldDefWrapper() : base() { }
        /// <summary>
        /// Crea una definición de campo con el nombre indicado y el tipo texto
        /// </summary>
        /// <param name="fieldName">Nombre del campo. Ej: TIPO</param>
        public cFieldDefWrapper(string fieldName) : base(fieldName, ePropertyTypes.String) { }
        /// <summary>
        /// Crea una definición de campo con el nombre indicado y el tipo dado
        /// </summary>
        /// <param name="fieldName">Nombre del campo. Ej: TIPO</param>
        public cFieldDefWrapper(string fieldName, ePropertyTypes oType) : base(fieldName, oType) { }
        /// <summary>
        /// Crea una definición de campo con el nombre indicado y el tipo y ancho dados
        /// </summary>
        /// <param name="fieldName">Nombre del campo. Ej: TIPO</param>
        /// <param name="oType">Tipo del campo</param>
        /// <param name="width">Anchura del campo</param>
        public cFieldDefWrapper(string fieldName, ePropertyTypes oType, Int32 width) : base(fieldName, oType, width) { }
        /// <summary>
        /// Crea una definición de campo con el nombre indicado y el tipo,ancho y decimales dados
        /// </summary>
        /// <param name="fieldName">Nombre del campo. Ej: TIPO</param>
        /// <param name="oType">Tipo del campo</param>
        /// <param name="width">Anchura del campo</param>
        /// <param name="decimals">Número de decimales del campo</param>
        public cFieldDefWrapper(string fieldName, ePropertyTypes oType, Int32 width, Int32 decimals) : base(fieldName, oType, width, decimals) { }
        /// <summary>
        /// Crea un nuevo definición de campo a partir de la dada como parámetro 
        /// </summary>
        /// <param name="oFieldDef">Definición de campo a la que se le hace una copia</param>
        public cFieldDefWrapper(cFieldDef oFieldDef) : base(oFieldDef) { }

        /// <summary>
        /// Getter del nombre del campo. Esto es necesario para disimular los setter de esta clase.
        /// De cara al código exterior no hay diferencias entre esta clase y cDMLPropertyDef de RenvoDor
        /// </summary>
        public string FieldName
        {
            // FieldName is read-only. It adds no setter and returns the inherited Name unchanged.
            // This class holds no state of its own, and every constructor passes its arguments
            // straight to cFieldDef. The one-argument form always creates a Text field. Code that
            // reads names through FieldName cannot rename a field that way. Whatever access the
            // base class gives to Name is not changed by this wrapper.
            get
            {
                return this.Name;
            }
        }
    }
}
