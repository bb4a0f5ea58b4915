using System;
using System.Text;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    /// <summary>
    /// Añade nuevos campos.
    /// </summary>
    public class cGPCFieldAdder : IGpcProgram
    {
        #region GpcProgram

        /// <summary>
        /// Constructor.
        /// </summary>
        public cGPCFieldAdder():base()
        {
        }

        /// <summary>
        /// Obtiene el titulo del algoritmo.
        /// </summary>
        /// <returns>El titulo.</returns>
        public override string  GetTitle()
        {
            // The title shown to the user and on the progress dialog comes from the string
            // resources, so it follows the UI culture that ResourceHelper picks at start-up.
            return ResourceHelper.GetString("Application.Description");
        }

        /// <summary>
        /// Obtiene el nombre de la categoria a la que pertenece el programa GPC
        /// </summary>
        /// <returns>El titulo.</returns>
        public override string GetCategoryName()
        {
            return ResourceHelper.GetString("Application.Category");
        }

        /// <summary>
        /// Obtiene la descripción de los parametros a utilizar en la ejecución.
        /// </summary>
        /// <returns>La descripción.</returns>
        public override cFieldsDef GetParametersDef()
        {
            // The program exposes a single parameter, "NewFields". It holds a cNewField array that
            // the property page reads and writes directly.
            cFieldsDef oFieldDefs = new cFieldsDef();

            oFieldDefs.Add(new cFieldDef("NewFields", default(ePropertyTypes)));

            return oFieldDefs;
        }

        /// <summary>
        /// Inicializa los parámetros.
        /// </summary>
        public override void InitializeParameters()
        {
            // Null means no fields are configured. DoProcess rejects that state with the
            // InvalidConfig error.
            GetParameter("NewFields").Value = null;
        }

        /// <summary>
        /// Ejecuta el programa.
        /// </summary>
        /// <param name="pGisFiles">Conjunto de fichero gis de entrada a procesar.</param>
        /// <param name="oEcfContext">Configuración ECF.</param>
        /// <param name="progressDlg">Dialogo para mostrar el progreso del algoritmo.</param>
        /// <returns>El conjunto de ficheros de salida.</returns>
        public override cGpcResult[] DoProcess(cGpcResult[] pGisFiles,
                                               LORVETEC.Catalog.GeoModel.cEcfConfiguration oEcfContext,
                                               cGpcProgressDlg progressDlg)
        {
            // This runs before any input check, so it runs even for calls that are then rejected.
            OnFinalize();

            // An empty or null input set throws before any output buffer is created, so nothing is
            // dispatched.
            if (pGisFiles == null || pGisFiles.GetLength(0) <= 0)
                throw new Exception(ResourceHelper.GetString("Application.InvalidInput"));

            // Obtiene los campos a añadir
            cNewField[] pNewFields = (cNewField[])GetParameter("NewFields").Value;

            // At least one new field is required. An empty array is treated the same as null.
            if (pNewFields == null || pNewFields.Length == 0)
                throw new Exception(ResourceHelper.GetString("Application.InvalidConfig"));

            // Failures inside the loop are reported on the progress dialog and then rethrown.
            try
            {
                int nFile = 0;
                int nFiles = pGisFiles.GetLength(0);
                int nElement = 0;
                int nElements = 0;
                cGpcResult pGisResult = null;
                cGisFile pGisFile = null;
                cElement pElement = null;
                cFeatureCursor pFeatureCursor = null;

                cGpcOutputBuffer pOuputBuffer = null;

                if (progressDlg != null)
                {
                    progressDlg.Message = GetTitle() + " ...";
                    progressDlg.PercentDone = 0;
                }

                // Each input file yields its own output layer, and the same new fields are added
                // to every file.
                for (nFile = 0; nFile < nFiles; nFile++)
                {
                    // Obtiene el fichero GIS de entrada
                    pGisResult = pGisFiles[nFile];
                    // The cursor's element count is taken once per file and bounds the element
                    // loop below.
                    pGisFile = pGisResult.GisFile;
                    pFeatureCursor = pGisFile.FeatureCursor;
                    nElements = pFeatureCursor.NumElements;

                    // Definelos campos a generar.
                    cFieldsDef pOutFields = new cFieldsDef(pGisFile.Recordset.GetTableDef());

                    foreach (cNewField pNewField in pNewFields)
                    {
                        pOutFields.Add(pNewField.ToFieldDef());
                    }

                    // The output layer starts with no elements and is filled only through the
                    // output buffer.
                    cGisFile pOutput = new cGisFile(new cElements(), false, pOutFields, false);

                    // The output is linked to its source result, so each output can be traced back
                    // to the input it came from.
                    pOuputBuffer = OutputBuffer.CreateInstance(new cGpcResult(pOutput,pGisResult));

                    if (progressDlg != null)
                        progressDlg.MainMessage = GetTitle() + Environment.NewLine + pGisResult.OriginalSourceName;

                    // Itera todos los elementos.
                    for (nElement = 0; nElement < nElements; nElement++)
                    {
                        // En caso de que se hayan modificado los elementos que componen
                        // el proyecto GIS, hay que asegurarse de actualizar los elementos.
                        // Ademas esto garantiza que tendremos disponibles en los elementos
                        // todas las propiedades referentes al GIS origen---
                        pElement = GetValidatedElement(pFeatureCursor, nElement);

                        // Añade el elemento.
                        if (pElement != null)
                        {
                            // Crea un elemento vacio.
                            cElement pOutElement = new cElement(pElement);

                            // Añade los campos.
                            pOutElement.pProperties = pOutFields.ToProperties();

                            // Copia los valores del elemento.
                            for (int nPropIndex = 0; nPropIndex < pElement.pProperties.Length; nPropIndex++)
                            {
                                // Values are copied by column name, not by position, so the order
                                // of the source columns does not matter.
                                pOutElement.GetProperty(pElement.pProperties[nPropIndex].Name).Value =
                                    pElement.pProperties[nPropIndex].Value;
                            }

                            // Copia los valores por defecto de las propiedades modificadas.
                            foreach (cNewField pNewField in pNewFields)
                            {
                                // Defaults are written after the source values are copied. If a
                                // new field has the same name as a source column, the default
                                // overwrites the copied value. A null default stores null; any
                                // other default goes through SafeValue.
                                if (pNewField.DefaultValue != null)
                                    pOutElement.GetProperty(pNewField.Name).SafeValue = pNewField.DefaultValue;
                                else
                                    pOutElement.GetProperty(pNewField.Name).Value = null;
                            }

                            // Añade los campos del nuevo elemento.
                            pOuputBuffer.Add(pOutElement);
                        }
                        // Actualiza los datos.

                        if (progressDlg != null)
                        {
                            // En caso de que estemos en ficheros muy pequeños ignoramos
                            // el efecto local-global y limitamos el refresco a 400 elementos.
                            if (nElements < 400 || nElement % 100 == 0)
                            {
                                // Worked example: element 250 of 1000 gives 25 %. The loop's last
                                // index is nElements - 1, so the value never reaches 100 here; the
                                // finally block sets it to 100. An empty file never enters the
                                // loop, so there is no division by zero.
                                progressDlg.PercentDone = (int)(nElement * 100d / nElements);
                                progressDlg.Message = ResourceHelper.GetString("Application.PromptWorking") + " " + progressDlg.PercentDone.ToString() +
                                    " %  (" + nElement + " ... " + nElements + ")";
                            }
                        }
                    }

                    if (progressDlg != null)
                    {
                        // The finished message uses the element count from the cursor, which
                        // includes any elements GetValidatedElement returned as null and that were
                        // therefore skipped.
                        progressDlg.Message = string.Format(ResourceHelper.GetString("Application.PromptFinished"),
                                                            pGisFile.Recordset.GetTableName(),
                                                            nElements);
                    }
                }
            }
            catch (Exception ex)
            {
                if (progressDlg != null)
                    progressDlg.Message = ResourceHelper.GetString("Application.Error") + Environment.NewLine + ex.Message;
                throw;
            }
            finally
            {
                // The dialog always ends at 100 %, on success and after a reported error alike.
                if (progressDlg != null)
                    progressDlg.PercentDone = 100;
            }

            // Returns every output buffered during this run, one for each file that reached
            // CreateInstance.
            return OutputBuffer.Dispatch();
        }

        /// <summary>
        /// Obtiene las páginas de propiedades.
        /// </summary>
        /// <returns>Las páginas de propiedades.</returns>
        public override IPropertyPage[] GetPropertyPages()
        {
            IPropertyPage[] theResPage = new IPropertyPage[1];

            // One page is bound to this program instance. The page edits the "NewFields" parameter
            // of this instance.
            theResPage[0] = new cGPCFieldAdderPP(this);

            return theResPage;
        }

        #endregion

        /// <summary>
        /// This class describes one column to add: its name, type, width, precision and default
        /// value. The page edits these objects in place, and the same instances are stored in the
        /// "NewFields" parameter.
        /// </summary>
        internal class cNewField
        {
            #region Atributos

            string m_name;

            LORVETEC.Graphics.GeomEngine.ePropertyTypes m_type;

            int m_width;

            int m_precission;

            object m_defaultValue;

            #endregion

            #region Propiedades

            /// <summary>
            /// Nombre.
            /// </summary>
            public string Name
            {
                get { return m_name; }
                set { m_name = value; }
            }

            /// <summary>
            /// Tipo.
            /// </summary>
            public LORVETEC.Graphics.GeomEngine.ePropertyTypes Type
            {
                get { return m_type; }
                set { m_type = value; }
            }

            /// <summary>
            /// Ancho.
            /// </summary>
            public int Width
            {
                get { return m_width; }
                set { m_width = value; }
            }

            /// <summary>
            /// Precisión.
            /// </summary>
            public int Precission
            {
                get { return m_precission; }
                set { m_precission = value; }
            }

            /// <summary>
            /// Valor.
            /// </summary>
            public object DefaultValue
            {
                get { return m_defaultValue; }
                set { m_defaultValue = value; }
            }

            #endregion

            /// <summary>
            /// Constructor.
            /// </summary>
            public cNewField() :
                this("", default(LORVETEC.Graphics.GeomEngine.ePropertyTypes), 0, 0, null)
            {
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="newField">Campo</param>
            public cNewField(cNewField newField) : this(newField.m_name,
                                                        newField.m_type,
                                                        newField.m_width,
                                                        newField.m_precission,
                                                        newField.m_defaultValue)
            {
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="name">Nombre</param>
            /// <param name="type">Tipo</param>
            /// <param name="width">Ancho</param>
            /// <param name="defaultValue">Valor</param>
            public cNewField(string name, LORVETEC.Graphics.GeomEngine.ePropertyTypes type, int width, object defaultValue) : 
                this(name, type, width, 0, defaultValue)
            {
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="name">Nombre</param>
            /// <param name="type">Tipo</param>
            /// <param name="width">Ancho</param>
            /// <param name="precission">Precisión</param>
            /// <param name="defaultValue">Valor</param>
            public cNewField(string name, LORVETEC.Graphics.GeomEngine.ePropertyTypes type, int width, int precission, object defaultValue)
            {
                // Values are stored exactly as given. The default value is not checked against the
                // type here; the page keeps it consistent for STRING, INTEGER, DOUBLE and BOOLEAN.
                m_name = name;
                m_type = type;
                m_width = width;
                m_precission = precission;
                m_defaultValue = defaultValue;
            }

            /// <summary>
            /// Transforma.
            /// </summary>
            /// <returns>La definición.</returns>
            public LORVETEC.Graphics.GeomEngine.cFieldDef ToFieldDef()
            {
                // The default value is not part of the field definition. DoProcess applies it to
                // each element separately.
                return new LORVETEC.Graphics.GeomEngine.cFieldDef(m_name,
                                                              m_type,
                                                              m_width,
                                                              m_precission);
            }
        }
    }
}
