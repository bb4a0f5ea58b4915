using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace GARVEREX.Cadastre.Diagrams
{
    #region Clase diagramExporter.

    [XmlRoot("DiagramTextCodes")]
    public class DiagramExporter
    {
        #region Constructores.

        public DiagramExporter()
        {
        }

        /// <summary>
        /// Sets all ten codes, which is what lets Check run. The parameterless constructor leaves
        /// them null for the XML serializer to fill.
        /// </summary>
        public DiagramExporter(int facade, int street, int genericCtr, int balcony,
                               int use, int unit, int charge, int stairs,
                               int puerta, int delUnit)
        {
            FacadeLengthCode = new Nullable<int>(facade);
            StreetNameCode = new Nullable<int>(street);
            GenericCentroidCode = new Nullable<int>(genericCtr);
            BalconyCentroidCode = new Nullable<int>(balcony);
            UseCode = new Nullable<int>(use);
            BuildingUnitCode = new Nullable<int>(unit);
            ChargeCode = new Nullable<int>(charge);
            StairsCode = new Nullable<int>(stairs);
            PuertaCode = new Nullable<int>(puerta);
            DeletedBldUnitCode = new Nullable<int>(delUnit);
        }

        #endregion

        #region Configuración.

        [XmlElement("FacadeLength")]
        public Nullable<int> FacadeLengthCode;

        [XmlElement("StreetName")]
        public Nullable<int> StreetNameCode;

        [XmlElement("GenericCentroid")]
        public Nullable<int> GenericCentroidCode;

        [XmlElement("BalconyCentroid")]
        public Nullable<int> BalconyCentroidCode;

        [XmlElement("Use")]
        public Nullable<int> UseCode;

        [XmlElement("BuildingUnit")]
        public Nullable<int> BuildingUnitCode;

        [XmlElement("Charge")]
        public Nullable<int> ChargeCode;

        [XmlElement("Stairs")]
        public Nullable<int> StairsCode;

        [XmlElement("Puerta")]
        public Nullable<int> PuertaCode;

        [XmlElement("DeletedBldUnit")]
        public Nullable<int> DeletedBldUnitCode;

        #endregion

        #region Persistencia (XML).

        /// <summary>
        /// Serializa la clase (y por ende, los objetos que contiene) en el fichero
        /// especificado.
        /// </summary>
        /// <param name="fileName">Ruta y nombre del fichero a serializar.</param>
        /// <returns>Resultado de la operación (true/false).</returns>
        public bool SerializeToXML(string fileName)
        {
            // Establece el valor de salida por defecto.
            bool bOut = false;
            // Declara un serializador de la clase DiagramExporter.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(DiagramExporter));
            // Any failure, including an invalid path or a serialization error, returns false
            // instead of throwing.
            try
            {
                System.IO.TextWriter twPreferences = new System.IO.StreamWriter(fileName);
                xmlSerializer.Serialize(twPreferences, this);
                // Ha ido bien el proceso, de modo que cambiamos el resultado de salida.
                bOut = true;
                twPreferences.Close();
            }
            catch
            {
            }
            return bOut;
        }

        /// <summary>
        /// Deserializa los datos de la clase _DiagramExporter_ desde un fichero.
        /// </summary>
        /// <param name="fileName">Ruta y nombre del fichero a deserializar.</param>
        public static DiagramExporter DeserializeFromXML(string fileName)
        {
            // Crea una referencia nula a la clase DiagramExporter.
            DiagramExporter expOut = null;
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(DiagramExporter));
            // Returns null when the file cannot be opened or parsed. Callers must test the result
            // before using it.
            try
            {
                System.IO.TextReader trPreferences = new System.IO.StreamReader(fileName);
                // Crea una instancia nueva de la clase DiagramExporter ...
                expOut = (DiagramExporter)xmlSerializer.Deserialize(trPreferences);
                trPreferences.Close();
            }
            catch
            {
            }
            return expOut;
        }

        #endregion

        #region Chequeo.

        /// <summary>
        /// Chequea la parcela de diagramación aplicando los criterios de consistencia
        /// para las aplicaciones de intercambio con la SM y/o el MINHAP a la misma.
        /// </summary>
        /// <param name="parcel">Parcela de diagramación a comprobar.</param>
        /// <returns>Array de cadenas con la lista de problemas detectados.</returns>
        /// <remarks>
        /// Se comprueba que:
        /// <ul>
        /// <li>La configuración del comprobador sea correcta.
        /// <li>Exista la planta general con un único texto válido de longitud de fachada y de nombre de vía.
        /// <li>Los recintos de la planta general tengan como mucho un texto de centroide genérico o de balconada.
        /// <li>Los textos de cada planta tengan códigos y valores válidos y no se repitan en el mismo recinto.
        /// <li>Los números de unidad urbana no estén duplicados.
        /// <li>Los recintos de patio y de COMUN no lleven textos que no les corresponden.
        /// <li>La superficie de cada planta no supere la de la planta general.
        /// </ul>
        /// </remarks>
        public string[] Check(DiagramParcel parcel)
        {
            // Any unset code makes every comparison below meaningless, so the check stops here.
            // This happens after the parameterless constructor, or when a deserialized file lacks
            // an element.
            if (FacadeLengthCode == null
                || StreetNameCode == null
                || GenericCentroidCode == null
                || BalconyCentroidCode == null
                || UseCode == null
                || BuildingUnitCode == null
                || ChargeCode == null
                || StairsCode == null
                || PuertaCode == null
                || DeletedBldUnitCode == null)
            {
                return new string[] { "Configuración de chequeo incorrecta." };
            }

            if (parcel == null)
            {
                return new string[] { "Topología de parcela incorrecta o inexistente." };
            }

            List<string> checkOut = new List<string>();
            // Holds the general-floor area every real floor is compared against. It includes
            // precincts with texts and reported textless ones, but never the arrow candidate.
            double dTotalArea = 0.0;

            // Comprobamos la planta general.
            DiagramFloor gen = parcel.GetGeneralFloor();
            if (gen == null)
            {
                checkOut.Add("No existe planta general.");
            }
            else
            {
                // Buscamos los textos exteriores de longitud de 
                // fachada y de nombre de calle.
                DiagramText facadeLenText = null;
                DiagramText streetNameText = null;
                foreach (DiagramText extText in gen.OuterTexts)
                {
                    if (extText.Code == FacadeLengthCode)
                    {
                        if (facadeLenText == null)
                        {
                            facadeLenText = extText;
                            if (!IsValidFacadeLenValue(extText.Value))
                            {
                                checkOut.Add("Texto de longitud de fachada no válido (\""
                                             + extText.Value + "\") en planta general.");
                            }
                        }
                        else
                        {
                            checkOut.Add("Más de un texto de longitud de fachada en planta general.");
                        }
                        continue;
                    }
                    if (extText.Code == StreetNameCode)
                    {
                        if (streetNameText == null)
                        {
                            streetNameText = extText;
                            if (!IsValidStreetValue(extText.Value))
                            {
                                checkOut.Add("Texto de nombre de vía no válido (\""
                                             + extText.Value + "\") en planta general.");
                            }
                        }
                        else
                        {
                            checkOut.Add("Más de un texto de nombre de vía en planta general.");
                        }
                        continue;
                    }
                    // Si no se cumple ninguno de los anteriores supuestos,
                    // ponemos un mensaje.
                    checkOut.Add("Texto exterior con código no válido ("
                                 + extText.Code + ") en planta general.");
                }
                if (facadeLenText == null)
                {
                    checkOut.Add("No existe texto de longitud de fachada en planta general.");
                }
                if (streetNameText == null)
                {
                    checkOut.Add("No existe texto de nombre de vía en planta general.");
                }

                // En esta variable se recibe el posible recinto de
                // flecha de fachada/nombre de vía.
                DiagramPrecinct midArrowFootPrecinct = null;
                // Ahora recorremos los recintos definidos en la planta
                // general comprobando los textos de los mismos.
                foreach (DiagramPrecinct precinct in gen.Precincts)
                {
                    // Several texts in one general-floor precinct are reported, but the precinct
                    // still counts toward the general total.
                    if (precinct.Texts.Count > 1)
                    {
                        // Este recinto de planta general tiene mas de un texto
                        // anotado (lo más probable es que esté el de fachada y
                        // el de nombre de vía juntos).
                        string sPrecinctTexts = "";
                        foreach (DiagramText textVal in precinct.Texts)
                        {
                            sPrecinctTexts += textVal.Value.Trim() + " ";
                        }
                        checkOut.Add("Recinto con más de un texto ("
                                     + sPrecinctTexts.Trim()
                                     + ") en planta general.");
                        dTotalArea += precinct.Area;
                        continue;
                    }
                    // A single text must be the generic or balcony centroid. The precinct counts
                    // toward the total even when the code is wrong.
                    if (precinct.Texts.Count == 1)
                    {
                        // El recinto contiene sólo un texto.
                        // Sólo podría ser un texto genérico de centroide
                        // o el de vuelo de balconada.
                        if (precinct.Texts[0].Code != GenericCentroidCode
                            && precinct.Texts[0].Code != BalconyCentroidCode)
                        {
                            checkOut.Add("Texto con código no válido ("
                                         + precinct.Texts[0].Code
                                         + ") en recinto de planta general.");
                        }
                        dTotalArea += precinct.Area;
                        continue;
                    }
                    // El recinto no contiene textos.
                    // Comprobamos su posición respecto de los textos de
                    // longitud de fachada y nombre de vía para ver si
                    // podría ser uno de ambos o uno cualquiera.
                    if (facadeLenText == null || streetNameText == null
                        || (((precinct.CentroidX - facadeLenText.LocationX)
                             * (precinct.CentroidX - streetNameText.LocationX) >= 0.0)
                            && ((precinct.CentroidY - facadeLenText.LocationY)
                                * (precinct.CentroidY - streetNameText.LocationY) >= 0.0)))
                    {
                        // Hay indeterminaciones bastante grandes, de forma que 
                        // la comprobación de la validez del recinto es muy probablemente
                        // inútil.
                        checkOut.Add("Recinto sin textos en planta general (superficie="
                                     + String.Format("{0,10:F2}", precinct.Area).Trim() + "m).");
                        dTotalArea += precinct.Area;
                        continue;
                    }
                    // Comprobamos si ya se ha definido un recinto para flecha
                    // de fachada/nombre de vía en planta general.
                    if (midArrowFootPrecinct == null)
                    {
                        // Todavía no lo hemos definido.
                        midArrowFootPrecinct = precinct;
                    }
                    else
                    {
                        checkOut.Add("Más de un posible recinto idenficable como flecha"
                                     + " de fachada en planta general.");
                    }
                }
            }

            // Comprobamos las plantas de construcción.
            Dictionary<int, string> unitNumbers = new Dictionary<int, string>();
            // Extraeemos todas las plantas, excluye PLG
            
            foreach (DiagramFloor realFloor in parcel.GetRealFloors())
            {
                double dFloorArea = 0.0;
                // Recorremos los textos exteriores de la planta 
                // en busca de textos de baja.
                foreach (DiagramText outText in realFloor.OuterTexts)
                {
                    if (outText.Code == DeletedBldUnitCode)
                    {
                        // Es el texto de baja de unidad urbana.
                        // Comprobamos que tenga un valor válido y único en la serie
                        // de números de unidad urbana.
                        if (IsValidUnitValue(outText.Value))
                        {
                            // The pattern allows at most four digits, so the conversion cannot
                            // overflow. Its range is 0 to 9999.
                            int unitNumber = Convert.ToInt32(outText.Value);
                            if (!unitNumbers.ContainsKey(unitNumber))
                            {
                                // Directamente añadimos el valor del número de porta y
                                // el uso de la unidad urbana se deja en blanco, ya que
                                // en este caso no nos interesa.
                                unitNumbers.Add(Convert.ToInt32(outText.Value), "");
                            }
                            else
                            {
                                checkOut.Add("Número de unidad urbana duplicado ("
                                             + unitNumber + ") en planta " + realFloor.Name + ".");
                            }
                        }
                        else
                        {
                            checkOut.Add("Texto de baja de unidad urbana no válido (\""
                                         + outText.Value + "\") en planta " + realFloor.Name
                                         + ".");
                        }
                    }
                    else
                    {
                        checkOut.Add("Texto exterior con código no válido ("
                                     + (realFloor.CodeBase + outText.Code) + ") en planta "
                                     + realFloor.Name + ".");
                    }
                }

                // Recorremos los recintos de local.
                foreach (DiagramPrecinct precinct in realFloor.Precincts)
                {
                    DiagramText useText = null, buUnitText = null, chargeText = null,
                                stairsText = null, doorText = null;

                    double dPrecinctArea = precinct.Area;
                    dFloorArea += dPrecinctArea;

                    // Recorremos los textos del recinto e identificamos los de 
                    // uso, unidad urbana, cargo y escalera.
                    foreach (DiagramText text in precinct.Texts)
                    {
                        if (text.Code == UseCode)
                        {
                            // Es el texto de uso.
                            if (useText == null)
                            {
                                useText = text;
                                // Comprobamos su validez destino.valor.
                                if (!IsValidUseValue(text.Value))
                                {
                                    checkOut.Add("Texto de uso no válido (\"" + text.Value
                                                 + "\") en recinto de planta " + realFloor.Name
                                                 + ".");
                                }
                            }
                            else
                            {
                                checkOut.Add("Más de un texto de uso en el mismo recinto"
                                             + " en planta " + realFloor.Name + ".");
                            }
                            continue;
                        }
                        if (text.Code == BuildingUnitCode)
                        {
                            // Es el texto de unidad constructiva.
                            if (buUnitText == null)
                            {
                                buUnitText = text;
                            }
                            else
                            {
                                checkOut.Add("Más de un texto de unidad urbana en el mismo"
                                             + " recinto en planta " + realFloor.Name + ".");
                            }
                            continue;
                        }
                        if (text.Code == DeletedBldUnitCode)
                        {
                            // Es el valor del texto de baja, siempre que sea válido y 
                            // único en la serie.
                            if (IsValidUnitValue(text.Value))
                            {
                                int unitNumber = Convert.ToInt32(text.Value);
                                if (!unitNumbers.ContainsKey(unitNumber))
                                {
                                    // Directamente añadimos el valor del número de porta y
                                    // el uso de la unidad urbana se deja en blanco, ya que
                                    // en este caso no nos interesa.
                                    unitNumbers.Add(unitNumber, "");
                                }
                                else
                                {
                                    checkOut.Add("Número de unidad urbana duplicado (" + unitNumber
                                                 + ") en planta " + realFloor.Name + ".");
                                }
                            }
                            else
                            {
                                checkOut.Add("Texto de baja de unidad urbana no válido (\"" + text.Value
                                                + "\") en recinto de planta " + realFloor.Name + ".");
                            }
                            continue;
                        }
                        if (text.Code == ChargeCode)
                        {
                            // Es el valor del texto de número de cargo/usuario.
                            if (chargeText == null)
                            {
                                chargeText = text;
                                // Comprobamos su validez.
                                if (!IsValidChargeValue(text.Value))
                                {
                                    checkOut.Add("Texto de cargo no válido (\"" + text.Value + "\")"
                                                 + " en recinto de planta " + realFloor.Name + ".");
                                }
                            }
                            else
                            {
                                checkOut.Add("Más de un texto de cargo en el mismo recinto"
                                             + " en planta " + realFloor.Name + ".");
                            }
                            continue;
                        }
                        if (text.Code == StairsCode)
                        {
                            // Es el valor del texto de escalera.
                            if (stairsText == null)
                            {
                                stairsText = text;
                                // Comprobamos su validez.
                                if (!IsValidStairsValue(text.Value))
                                {
                                    checkOut.Add("Texto de escalera no válido (\"" + text.Value
                                                 + "\") en recinto de planta " + realFloor.Name
                                                 + ".");
                                }
                            }
                            else
                            {
                                checkOut.Add("Más de un texto de escalera en el mismo recinto"
                                             + " en planta " + realFloor.Name + ".");
                            }
                            continue;
                        }
                        if (text.Code == PuertaCode)
                        {
                            // Es el valor del texto de puerta.
                            if (doorText == null)
                            {
                                doorText = text;
                                // Comprobamos su validez.
                                if (!IsValidDoorValue(text.Value))
                                {
                                    checkOut.Add("Texto de puerta no válido (\"" + text.Value
                                                 + "\") en recinto de planta " + realFloor.Name
                                                 + ".");
                                }
                            }
                            else
                            {
                                checkOut.Add("Más de un texto de puerta en el mismo recinto"
                                             + " en planta " + realFloor.Name + ".");
                            }
                            continue;
                        }
                        // Informamos que el texto no válido en el recinto.
                        checkOut.Add("Texto con código no válido ("
                                     + (realFloor.CodeBase + text.Code)
                                     + ") en recinto de planta " + realFloor.Name + ".");
                    }

                    // Comprobamos los textos en los recintos de planta.
                    // El texto de uso es obligatorio, aunque siempre puede
                    // ser QSH (y tiene que ser como mínimo único, por eso se
                    // ha validado con lo anterior).
                    if (useText == null)
                    {
                        checkOut.Add("Recinto sin texto de uso en planta " + realFloor.Name + ".");
                    }
                    // Comprobamos lo concerniente a textos de patios.
                    if (useText != null && useText.GetUseTextDestination() == "PTO")
                    {
                        if (buUnitText != null)
                        {
                            checkOut.Add("Recinto de patio con texto de unidad urbana en planta "
                                         + realFloor.Name + ".");
                        }
                        if (chargeText != null)
                        {
                            checkOut.Add("Recinto de patio con texto de cargo en planta "
                                         + realFloor.Name + ".");
                        }
                        if (stairsText != null)
                        {
                            checkOut.Add("Recinto de patio con texto de escalera en planta "
                                         + realFloor.Name + ".");
                        }
                    }
                    else
                    {
                        // Comproman textos, verifica la validez de la unidad urbana.
                        if (buUnitText == null)
                        {
                            checkOut.Add("Recinto sin texto de unidad urbana en planta "
                                         + realFloor.Name + ".");
                        }
                        else
                        {
                            // Si existe, comprobamos su validez.
                            if (IsValidUnitValue(buUnitText.Value))
                            {
                                // Sólo si la unidad urbana tiene un valor válido y no
                                // ha sido añadido antes, se realiza la comprobación
                                // de existencia de otro texto de unidad urbana con el mismo valor.
                                int unitNumber = Convert.ToInt32(buUnitText.Value);
                                if (!unitNumbers.ContainsKey(unitNumber))
                                {
                                    unitNumbers.Add(unitNumber,
                                                    useText == null ? "" : useText.Value);
                                }
                                else if (useText != null && useText.Value == "COMUN" && unitNumbers[unitNumber] == "COMUN")
                                {
                                    // Si tenemos dos habitáculos "COMUN" con el mismo UD, esto es valido
                                }
                                else
                                {
                                    checkOut.Add("Número de unidad urbana duplicado (" + unitNumber
                                                 + ") en planta " + realFloor.Name + ".");
                                }
                            }
                            else
                            {
                                checkOut.Add("Texto de unidad urbana no válido (\"" + buUnitText.Value
                                             + "\") en recinto de planta " + realFloor.Name + ".");
                            }
                        }

                        if (useText != null && useText.Value == "COMUN")
                        {
                            if (chargeText != null)
                            {
                                checkOut.Add("Recinto de COMUN con texto de cargo en planta "
                                             + realFloor.Name + ".");
                            }
                        }
                        else
                        {
                            // The first five characters of the use value (an empty string when it
                            // is shorter) are compared with "COMUN", ignoring case. A missing
                            // charge text is reported only when there is no use text or that
                            // comparison finds them different.
                            string sTemp = useText != null ? useText.Value : "";
                            string sSubTemp = "";

                            if (sTemp.Length >= 5)
                            {
                                sSubTemp = sTemp.Substring(0, 5);
                            }

                            int nCompare = String.Compare(sSubTemp, "COMUN", true);

                            if ((useText == null || nCompare != 0) && chargeText == null)
                            {
                                checkOut.Add("Recinto sin texto de cargo en planta "
                                             + realFloor.Name + ".");
                            }
                        }

                        // Si el local es COMUN, no hace falta añadir el texto de escalera
                        if (useText != null && useText.Value == "COMUN")
                        {
                            if (stairsText != null)
                            {
                                checkOut.Add("Recinto de COMUN con texto de escalera en planta "
                                             + realFloor.Name + ".");
                            }
                        }
                    }
                }

                // Acabamos de recorrer todos los recintos de la planta,
                // comprobamos si el agregado de las superficies de los mismos
                // supera o iguala la planta general.
                if (Math.Round(dFloorArea) - Math.Round(dTotalArea) >= 0.01)
                {
                    checkOut.Add("La planta " + realFloor.Name
                                 + " tiene una superficie gráfica total ("
                                 + String.Format("{0,10:F2}", dFloorArea).Trim()
                                 + "m) mayor que la de la planta general ("
                                 + String.Format("{0,10:F2}", dTotalArea).Trim() + "m).");
                }
            }

            return checkOut.ToArray();
        }

        #endregion

        #region Chequeo y volcado a hojas.

        /// <summary>
        /// Chequea y vuelca el resultado de la comprobación a un fichero del
        /// disco (sólo si existen errores). Si no hay errores y el fichero
        /// existe, lo elimina.
        /// </summary>
        /// <param name="parcel">Parcela a comprobar.</param>
        /// <param name="outFile">Nombre del fichero resultado sobre el que escribir
        /// o borrar.</param>
        /// <returns>Resultado de la comprobación (array de cadenas con los errores
        /// encontrados).</returns>
        public string[] Check(DiagramParcel parcel, string outFile)
        {
            // The file is rewritten only when problems exist and is deleted when none do. I/O
            // errors are ignored, and the problem list is still returned.
            string[] sOut = Check(parcel);
            if (sOut != null && sOut.Length > 0)
            {
                try
                {
                    // Overwrites any previous file, using the system's default ANSI code page.
                    System.IO.TextWriter chkWriter = new System.IO.StreamWriter(outFile, false, Encoding.Default);
                    foreach (string s in sOut)
                    {
                        chkWriter.WriteLine(s);
                    }
                    chkWriter.Close();
                }
                catch
                {
                }
            }
            else
            {
                if (System.IO.File.Exists(outFile))
                {
                    try
                    {
                        System.IO.File.Delete(outFile);
                    }
                    catch
                    {
                    }

                }
            }
            return sOut;
        }

        #endregion

        #region Exportación.

        /// <param name="dgParcel">Parcela gráfica con los textos de la base de datos
        /// validados previamente.</param>
        /// <param name="fileName">Ruta y nombre del archivo de salida.</param>
        /// <returns>Resultado de la operación (true/false).</returns>
        public bool WriteUnitsToUDC(DiagramParcel dgParcel, string fileName)
        {
            System.IO.TextWriter writer;
            // Escribe el fichero.
            try
            {
                writer = new System.IO.StreamWriter(fileName);
            }
            catch
            {
                return false;
            }

            // Busca plantas y sus textos.
            // Extraemos la planta general.
            DiagramFloor gen = dgParcel.GetGeneralFloor();
            if (gen != null)
            {
                // El criterio es la suma de las superficies de todos los recintos a
                // excepción de los de patio; tienen que tener un único punto interior
                // de código genérico de centroide.
                // Recorre los recintos de la planta general.
                double dArea = 0.0;
                foreach (DiagramPrecinct gprec in gen.Precincts)
                {
                    // Only precincts whose single text is the generic centroid count toward the
                    // PLG line. Balcony, textless and multi-text precincts are left out.
                    if (gprec.Texts.Count != 1
                        || gprec.Texts[0].Code != GenericCentroidCode)
                    {
                        continue;
                    }
                    else
                    {
                        dArea += gprec.Area;
                    }
                }
                // Fields are separated by "; ". The area is right-aligned in 10 characters with
                // three decimals, for example "   123.450".
                writer.WriteLine(dgParcel.Reference + "; 99; PLG; "
                                 + String.Format("{0,10:F3}", dArea) + "; 0; 0; 0; 00");
            }

            // Ordena plantas por valor.
            SortedDictionary<int, DiagramFloor> dicFlrs = new SortedDictionary<int, DiagramFloor>();
            foreach (DiagramFloor floor in dgParcel.Floors)
            {
                if (!floor.Name.Equals("gen", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Every floor name other than "gen" (in any letter case) must be an integer
                    // and unique. Otherwise Convert or Add throws outside the try, and the writer
                    // stays open. Sorting by number puts -1 before 0 before 1.
                    dicFlrs.Add(Convert.ToInt32(floor.Name), floor);
                }
            }

            // Recorre plantas.
            int nPortNumber = 501;

            foreach (DiagramFloor floor in dicFlrs.Values)
            {
                // Comprobamos los recintos de la planta.
                foreach (DiagramPrecinct precinct in floor.Precincts)
                {
                    // Variables para los textos.
                    string sUse = "", sUnit = "", sDoor = "", sStaircase = "",
                           sCharge = "";
                    foreach (DiagramText text in precinct.Texts)
                    {
                        if (text.Code == UseCode)
                        {
                            sUse = text.GetUseTextDestination();
                            if (sUse == "COMUN")
                            {
                                sUse = "COM";
                            }
                            sDoor = text.GetUseTextDoor();
                        }
                        else if (text.Code == BuildingUnitCode)
                        {
                            sUnit = text.Value;
                        }
                        else if (text.Code == StairsCode)
                        {
                            sStaircase = text.Value;
                        }
                        else if (text.Code == ChargeCode)
                        {
                            sCharge = text.Value;
                        }
                    }

                    // Escribe la línea en el fichero.
                    writer.WriteLine(dgParcel.Reference + "; " + floor.Name + "; " +
                                     sUse + "; " + String.Format("{0,10:F3}",
                                     precinct.Area * GetUseAreaPercent(sUse) / 100.0)
                                     + "; " + ((sUse != "PTO") ? sUnit
                                     : (nPortNumber++).ToString()) + "; " + sDoor
                                     + "; " + sStaircase + "; " + sCharge);
                }
            }

            writer.Close();
            return true;
        }

        /// <param name="dgParcel">Parcela gráfica con los textos de la base de datos
        /// validados previamente.</param>
        /// <param name="dataSet">Conjunto de tablas de datos donde se escribirán
        /// los valores de la diagramación (se espera que ya contenga la estructura
        /// de tablas esperada).</param>
        public void WriteUnitsToDataTables(DiagramParcel dgParcel, System.Data.DataSet dataSet)
        {
            // Recupera la planta general.
            DiagramFloor gen = dgParcel.GetGeneralFloor();
            if (gen != null)
            {
                // Calcula la longitud de fachada.
                double dFacLen = 0.0;
                foreach (DiagramText outerText in gen.OuterTexts)
                {
                    if (outerText.Code == FacadeLengthCode)
                    {
                        // The value is parsed with comma decimals, so "12,5" becomes 12.5. A text
                        // that cannot be parsed gives 0. Only the first facade-length text found
                        // is used.
                        CultureInfo cultureInfo = new CultureInfo("es-ES");
                        if (!Double.TryParse(outerText.Value, NumberStyles.Any, cultureInfo, out dFacLen))
                        {
                            dFacLen = 0.0;
                        }
                        break;
                    }
                }
                // Inserta un registro total de longitud de fachada
                // en la tabla de Fachadas.
                System.Data.DataRow row = dataSet.Tables["Fachadas"].NewRow();
                row["Ref_catastral1"] = dgParcel.Reference;
                row["Long_Fachada"] = dFacLen;
                dataSet.Tables["Fachadas"].Rows.Add(row);

                // Calcula la cantidad de superficie total en planta general con destino
                // que cargue a la unidad urbana.
                double dArea = 0.0;
                foreach (DiagramPrecinct gprec in gen.Precincts)
                {
                    if (gprec.Texts.Count != 1
                        || gprec.Texts[0].Code != GenericCentroidCode)
                    {
                        continue;
                    }
                    else
                    {
                        dArea += gprec.Area;
                    }
                }
                // Inserta un nuevo registro en la tabla de unidades constructivas.
                row = dataSet.Tables["UdsConstruccion"].NewRow();
                row["Ref_catastral1"] = dgParcel.Reference;
                row["Planta"] = "99";
                row["Cod_Destino"] = "PLG";
                row["Cod_Unidad_construccion"] = 0;
                row["Sup_Total_Local"] = dArea;
                row["Borrado"] = "";
                row["Error"] = "";
                row["Puerta"] = "";
                row["Escalera"] = "";
                row["N_cargo"] = 0;
                dataSet.Tables["UdsConstruccion"].Rows.Add(row);
            }

            // Ordena plantas por su nombre.
            SortedDictionary<int, DiagramFloor> dicFlrs = new SortedDictionary<int, DiagramFloor>();
            foreach (DiagramFloor floor in dgParcel.Floors)
            {
                if (!floor.Name.Equals("gen", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Every floor name other than "gen" must parse as a unique integer, or this
                    // throws.
                    dicFlrs.Add(Convert.ToInt32(floor.Name), floor);
                }
            }

            // Inserta las filas de las unidades constructivas y bajas.
            List<DiagramText> deletedTexts = new List<DiagramText>();
            foreach (DiagramFloor floor in dicFlrs.Values)
            {
                // Por cada planta, inserta sus textos.
                foreach (DiagramPrecinct precinct in floor.Precincts)
                {
                    // Por cada recinto, inserta en los campos que correspondan.
                    string sUse = "", sUnit = "", sDoor = "", sStaircase = "",
                           sCharge = "";
                    foreach (DiagramText text in precinct.Texts)
                    {
                        if (text.Code == UseCode)
                        {
                            // Si es un texto de uso extrae también
                            // el texto de puerta.
                            sUse = text.GetUseTextDestination();
                            if (sUse == "COMUN")
                            {
                                sUse = "COM";
                            }
                            sDoor = text.GetUseTextDoor();
                        }
                        else if (text.Code == BuildingUnitCode)
                        {
                            sUnit = text.Value;
                        }
                        else if (text.Code == StairsCode)
                        {
                            sStaircase = text.Value;
                        }
                        else if (text.Code == ChargeCode)
                        {
                            sCharge = text.Value;
                        }
                        else if (text.Code == DeletedBldUnitCode)
                        {
                            // Por como está implementada la inserción de los 
                            // valores es preferible salvar este dato y meterlo 
                            // en la lista de textos exteriores después.
                            deletedTexts.Add(text);
                        }
                    }

                    // Inserta la fila en la tabla.
                    System.Data.DataRow row = dataSet.Tables["UdsConstruccion"].NewRow();
                    row["Ref_catastral1"] = dgParcel.Reference;
                    row["Planta"] = floor.Name;
                    row["Cod_Destino"] = sUse;
                    // The parcel is expected to have passed Check. A non-patio precinct with an
                    // empty or non-numeric unit text throws here. The same applies to a charge
                    // text that is not numeric.
                    row["Cod_Unidad_construccion"] = (sUse == "PTO") ? 0 : Convert.ToInt32(sUnit);
                    row["Sup_Total_Local"] = precinct.Area * GetUseAreaPercent(sUse) / 100.0;
                    row["Borrado"] = "";
                    row["Error"] = "";
                    row["Puerta"] = sDoor;
                    row["Escalera"] = sStaircase;
                    row["N_cargo"] = (sCharge != "" ? Convert.ToInt32(sCharge) : 0);
                    dataSet.Tables["UdsConstruccion"].Rows.Add(row);
                }

                // Guarda los textos exteriores de la planta en la lista
                // de textos a insertar.
                foreach (DiagramText text in floor.OuterTexts)
                {
                    if (text.Code == DeletedBldUnitCode)
                    {
                        deletedTexts.Add(text);
                    }
                }
                // Inserta los textos de unidades de baja de la planta.
                foreach (DiagramText text in deletedTexts)
                {
                    System.Data.DataRow delRow = dataSet.Tables["Bajas"].NewRow();
                    delRow["Ref_catastral1"] = dgParcel.Reference;
                    delRow["Planta"] = floor.Name;
                    delRow["Borrado"] = text.Value;
                    dataSet.Tables["Bajas"].Rows.Add(delRow);
                }
                // Cleared per floor, so each Bajas row carries only the floor whose texts it came
                // from.
                deletedTexts.Clear();
            }
        }
        #endregion

        #region Validación de los textos.

        /// <summary>
        /// Comprueba el valor del texto pasado coincide con la expresión regular
        /// que define su formato.
        /// </summary>
        /// <param name="val">Texto a comprobar si es válido.</param>
        /// <returns>Resultado de la comprobación (true/false).</returns>
        /// <remarks>El formato es un número positivo con decimales opcionales
        /// separados por coma.</remarks>
        private bool IsValidFacadeLenValue(string val)
        {
            // Match returns the first match anywhere in the string. Requiring its length to equal
            // the input's forces it to cover the whole value, so "12,5" passes and "12.5" or
            // "12,5m" fail.
            return (val != null && val.Length > 0
                    && rxFacadeLenPattern.Match(val).Length == val.Length);
        }

        /// <summary>
        /// Chequea la nomenclatura del <i>texto</i> cadena de entrada.
        /// </summary>
        /// <param name="val">Texto a comprobar si es válido.</param>
        /// <returns>Resultado de la comprobación (true/false).</returns>
        /// <remarks>El formato para esta comprobación es que no sea una cadena vacía.</remarks>
        private bool IsValidStreetValue(string val)
        {
            return (val != null && val.Length > 0);
        }

        /// <summary>
        /// Comprueba el valor del texto pasado coincide con la expresión regular
        /// que define su formato.
        /// </summary>
        /// <param name="val">Texto a comprobar si es válido.</param>
        /// <returns>Resultado de la comprobación (true/false).</returns>
        /// <remarks>El formato es un código de actividad insertado en el manual
        /// de técnico de la aplicación DIAGRAM_WIN: COMUN|[A-Z][0-9A-Z]{0,2}.</remarks>
        private bool IsValidUseDestination(string val)
        {
            return (val != null && val.Length > 0
                    && rxUseDestinationPattern.Match(val).Length == val.Length);
        }

        /// <summary>
        /// Comprueba el valor del texto pasado coincide con la expresión regular
        /// que define su formato.
        /// </summary>
        /// <param name="val">Texto a comprobar si es válido.</param>
        /// <returns>Resultado de la comprobación (true/false).</returns>
        /// <remarks>El formato es n natural positivo, pero por traducción hay que
        /// pasarlo a cadena para comparar, de tal modo que realmente sería un regex
        /// al estilo UNIX: [0-9]\{1,4\}.</remarks>
        private bool IsValidUnitValue(string val)
        {
            return (val != null && val.Length > 0
                    && rxUnitPattern.Match(val).Length == val.Length);
        }

        /// <summary>
        /// Chequea la nomenclatura del <i>texto</i> cadena de entrada.
        /// </summary>
        /// <param name="val">Texto a comprobar si es válido.</param>
        /// <returns>Resultado de la comprobación (true/false).</returns>
        /// <remarks>El formato es n entero positivo.</remarks>
        private bool IsValidChargeValue(string val)
        {
            return (val != null && val.Length > 0
                    && rxChargePattern.Match(val).Length == val.Length);
        }

        /// <summary>
        /// Comprueba el valor del texto pasado coincide con la expresión regular
        /// que define su formato.
        /// </summary>
        /// <param name="val">Texto a comprobar si es válido.</param>
        /// <returns>Resultado de la comprobación (true/false).</returns>
        /// <remarks>El formato es de uno a dos caracteres, letras mayúsculas
        /// o dígitos.</remarks>
        private bool IsValidStairsValue(string val)
        {
            return (val != null && val.Length > 0
                    && rxStairsPattern.Match(val).Length == val.Length);
        }

        /// <summary>
        /// Comprueba el valor del texto pasado coincide con la expresión regular
        /// que define su formato.
        /// </summary>
        /// <param name="val">Texto a comprobar si es válido.</param>
        /// <returns>Resultado de la comprobación (true/false).</returns>
        /// <remarks>El formato es de uno a tres caracteres, letras mayúsculas
        /// o dígitos.</remarks>
        private bool IsValidDoorValue(string val)
        {
            return (val != null && val.Length > 0
                    && rxDoorPattern.Match(val).Length == val.Length);
        }

        /// <summary>
        /// Chequea la nomenclatura del <i>texto</i> cadena de entrada.
        /// </summary>
        /// <param name="val">Texto a comprobar si es válido.</param>
        /// <returns>Resultado de la comprobación (true/false).</returns>
        /// <remarks>El formato se compondría de hasta tres secciones delimitadas por
        /// puntos, cada sección correspondiente a un formato específico.</remarks>
        private bool IsValidUseValue(string val)
        {
            if (val == null || val.Length == 0)
            {
                return false;
            }
            // Verifica ahora el formato general de la cadena.
            string[] vals = val.Split(new Char[] { '.' });
            if (vals == null || vals.Length > 3)
            {
                return false;
            }
            if (vals.Length == 3)
            {
                return (IsValidUseDestination(vals[0])
                        && IsValidDoorValue(vals[1])
                        && IsValidStairsValue(vals[2]));
            }
            if (vals.Length == 2)
            {
                return (IsValidUseDestination(vals[0]) && IsValidDoorValue(vals[1]));
            }
            return (IsValidUseDestination(vals[0]));
        }
        #endregion

        #region Métodos auxiliares.

        /// <summary>
        /// Share of a precinct's area that counts toward the unit. PTO counts 0%; TZA, SOP and YSP
        /// count 50%; every other destination, including "" and "COM", counts 100%. For example, an
        /// 80 m² TZA precinct is exported as 40 m².
        /// </summary>
        private int GetUseAreaPercent(string useValue)
        {
            switch (useValue)
            {
                case "PTO":
                    return 0;
                case "TZA":
                case "SOP":
                case "YSP":
                    return 50;
            }
            return 100;
        }

        #endregion

        #region Expresiones regulares y banderas constantes.

        /// <summary>
        /// The decimal separator is a comma, which matches the es-ES parse of the facade length in
        /// WriteUnitsToDataTables.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex rxFacadeLenPattern = new
            System.Text.RegularExpressions.Regex(@"\d+(,\d+)?");

        /// <summary>
        /// The alternation tries "COMUN" first. For "COMUNX" the match is only "COMUN", which is
        /// shorter than the input, so the value is rejected. "COM" matches the second branch.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex rxUseDestinationPattern = new
            System.Text.RegularExpressions.Regex(@"COMUN|([A-Z][0-9A-Z]{0,2})");

        private static readonly System.Text.RegularExpressions.Regex rxUnitPattern = new
            System.Text.RegularExpressions.Regex(@"\d{1,4}");

        private static readonly System.Text.RegularExpressions.Regex rxChargePattern = new
            System.Text.RegularExpressions.Regex(@"\d{1,4}");

        private static readonly System.Text.RegularExpressions.Regex rxStairsPattern = new
            System.Text.RegularExpressions.Regex(@"[0-9A-Z]{1,2}");

        private static readonly System.Text.RegularExpressions.Regex rxDoorPattern = new
            System.Text.RegularExpressions.Regex(@"[0-9A-Z]{1,3}");

        #endregion
    }
    #endregion
}
