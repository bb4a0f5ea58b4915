/*
 * Loads a feature catalog from a semicolon-delimited text source, with an optional companion XML
 * file, and answers lookups that map drawing elements, IDCR values, table names and attribute
 * words to catalog features. Each data line becomes a cFeature holding byte masks of accepted
 * symbology values and one code per program column, and the outer object owns the feature, program
 * and id-to-name tables that those constructors fill. Most lookups check IsOpen first, which needs
 * a source name plus at least one program and one feature. The nested cErrorsHandler keeps error
 * items per element, uses each error code as a feature id, raises events around adding and
 * removing, and writes or rereads error files whose names come from the source file and the chosen
 * format.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.Data;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Data;

namespace LORVETEC.Catalog.GeoModel
{

    #region Public Configuration handler class

    /*********************************************/
    /* VISIBLE CLASS:  cEcfConfiguration   */
    /*********************************************/
    public class cEcfConfiguration : IPropertyPageFactory, IDisposable
    {

        #region Public Routines

        /// <summary>
        /// Leaves the object closed: IsOpen stays false until Open or Append loads a source, and
        /// Append on a closed object simply opens that source.
        /// </summary>
        public cEcfConfiguration()
        {
        }

        /// <summary>
        /// The result of Open is dropped here, so a caller must test IsOpen to know whether the
        /// source loaded.
        /// </summary>
        public cEcfConfiguration(string sEcfSourceName)
        {
            this.Open(sEcfSourceName);
        }

        /// <summary>
        /// The palette is loaded only after the chained constructor has run Open, and it loads even
        /// when Open failed.
        /// </summary>
        public cEcfConfiguration(string sEcfSourceName, string sColorPaletteFile)
            : this(sEcfSourceName)
        {
            this.ColorPaletteFile = sColorPaletteFile;
        }

        /// <summary>
        /// The names are joined with ';' by the array overload of Open; the first becomes the main
        /// source and the rest are appended.
        /// </summary>
        public cEcfConfiguration(string[] pEcfSourceNames)
        {
            this.Open(pEcfSourceNames);
        }

        public cEcfConfiguration(string[] pEcfSourceNames, string sColorPaletteFile)
            : this(pEcfSourceNames)
        {
            this.ColorPaletteFile = sColorPaletteFile;
        }

        /// <summary>
        /// Dispose only runs Close, which empties the tables and asks the errors handler to clear
        /// itself, saving each owner file's errors on the way.
        /// </summary>
        public void Dispose()
        {
            this.Close();
        }

        /// <summary>
        /// Set only by an "escala=" line in a text source, which is parsed as an integer; it stays
        /// 0 when no such line appears.
        /// </summary>
        public double Scale
        {
            get
            {
                return this.m_dScale;
            }
        }

        /// <summary>
        /// Never returns null. After Append it holds every merged source joined by ';', and after
        /// an in-memory open it holds the marker "__memory__".
        /// </summary>
        public string SourceName
        {
            get
            {
                if (this.m_sEcfSourceName == null)
                    return string.Empty;

                return this.m_sEcfSourceName;
            }
        }

        /// <summary>
        /// Loads one source chosen by extension, or several when the name holds ';'. For
        /// "a.ecf;b.ecf;c.ecf" it opens a.ecf and then appends b.ecf and c.ecf in the finally
        /// block. Close runs first, so a failed open leaves the object closed, not holding the
        /// previous catalog.
        /// </summary>
        public bool Open(string sEcfSourceName)
        {
            this.Close();

            string[] pAppends = null;

            // Splitting always yields at least one part. An empty part, as in "a.ecf;;b.ecf",
            // becomes an empty append name that fails File.Exists and so adds nothing.
            if (sEcfSourceName.IndexOf(';') != -1)
            {
                string[] parts = sEcfSourceName.Split(';');
                int iMaxij = parts.GetLength(0);

                if (parts != null && iMaxij > 0)
                {
                    sEcfSourceName = parts[0];
                    pAppends = new string[iMaxij - 1];

                    for (int ij = 1; ij < iMaxij; ij++)
                        pAppends[ij - 1] = parts[ij];
                }
            }

            // This return comes before the try block, so when the first file is missing the
            // finally block never runs and none of the appended sources load either.
            if (File.Exists(sEcfSourceName) == false)
                return false;

            // The extension is lowercased, so "ROADS.ECF" and "roads.ecf" take the same branch.
            string sFileExtension = Path.GetExtension(sEcfSourceName).ToLower();

            // The current cursor is saved so the finally block can restore it whether parsing
            // returns, fails or throws.
            Cursor oOldCursor = Cursor.Current;

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                if (sFileExtension.Equals(".ecf") == true)
                {
                    // The text source is read with UTF-7 decoding, and Serialize builds the
                    // feature and program tables from it line by line.
                    TextReader oFreader = new StreamReader(sEcfSourceName, Encoding.UTF7);
                    this.Serialize(oFreader);

                    // The companion file name is the main name plus "x", so "roads.ecf" looks for
                    // "roads.ecfx". It is read after the main file because SerializeEx only adds
                    // feature classes to features that already exist.
                    string ecfxsourcename = sEcfSourceName + "x";
                    if (File.Exists(ecfxsourcename) == true)
                    {
                        XmlTextReader oXreader = new XmlTextReader(ecfxsourcename);
                        // With no resolver, the reader does not fetch external DTDs or entities
                        // named in the companion file.
                        oXreader.XmlResolver = null;
                        this.SerializeEx(oXreader);
                        oXreader.Close();
                        oXreader = null;
                    }

                    oFreader.Close();
                    oFreader = null;

                    // The name is stored only after parsing, and IsOpen still needs non-empty
                    // program and feature tables, so a source with no feature lines returns false.
                    this.m_sEcfSourceName = sEcfSourceName;

                    // Returning inside the try still runs the finally block, so any ';' appends
                    // are merged after the source name is set, and Append then finds this object
                    // open.
                    return this.IsOpen();
                }

                if (sFileExtension.Equals(".xml") == true)
                {
                    XmlTextReader oXreader = new XmlTextReader(sEcfSourceName);
                    oXreader.XmlResolver = null;
                    this.SerializeData(oXreader);
                    oXreader.Close();
                    oXreader = null;

                    this.m_sEcfSourceName = sEcfSourceName;

                    return this.IsOpen();
                }

                if (sFileExtension.Equals(".mdb") == true)
                {
                    // An OLE DB connection string is built around the file path, and the open
                    // connection is handed to the database form of Serialize.
                    string connectionString = string.Format("PROVIDER=Microsoft.Jet.OLEDB.4.0;DATA SOURCE={0};", sEcfSourceName);
                    IDbConnection oConnection = AdoHelper.OpenConnection(connectionString);

                    this.Serialize(oConnection);

                    oConnection.Close();
                    oConnection.Dispose();
                    oConnection = null;

                    this.m_sEcfSourceName = sEcfSourceName;

                    return this.IsOpen();
                }
            }
            finally
            {
                // Runs after every branch, including one that threw, so the appended sources load
                // in their listed order, each through Append.
                if (pAppends != null && pAppends.GetLength(0) > 0)
                    foreach (string append in pAppends)
                        this.Append(append);

                // Restores the cursor that was current before the wait cursor was shown.
                Cursor.Current = oOldCursor;
            }

            return false;
        }

        /// <summary>
        /// Joins the names with ';' and defers to the string overload. For ["a.ecf", "b.ecf"] it
        /// passes "a.ecf;b.ecf"; an empty array passes "", which fails the existence check and
        /// returns false.
        /// </summary>
        public bool Open(string[] pEcfSourceNames)
        {
            string sEcfSourceName = string.Empty;

            foreach (string sSource in pEcfSourceNames)
                sEcfSourceName += (sEcfSourceName.Length <= 0) ? sSource : ";" + sSource;

            return this.Open(sEcfSourceName);
        }

        /// <summary>
        /// Parses lines held in memory with a version given by the caller, so no header line is
        /// expected. A negative version or a null array returns false after Close, leaving the
        /// object closed.
        /// </summary>
        public bool Open(int eEcfVersion, string[] pEcfFilelines)
        {
            this.Close();

            if (eEcfVersion < 0 || pEcfFilelines == null)
                return false;

            this.Serialize(eEcfVersion, pEcfFilelines);
            // The marker name satisfies the name test in IsOpen, since there is no file path to
            // record.
            this.m_sEcfSourceName = "__memory__";

            return this.IsOpen();
        }

        /// <summary>
        /// Features and programs are set to null, which makes IsOpen false. The theme, group,
        /// object and table-name tables are emptied but kept, because the feature constructor adds
        /// to them on the next open.
        /// </summary>
        public void Close()
        {

            if (this.m_oFeatures != null)
            {
                this.m_oFeatures.Clear();
                this.m_oFeatures = null;
            }

            if (this.m_oPrograms != null)
            {
                this.m_oPrograms.Clear();
                this.m_oPrograms = null;
            }

            if (this.m_oThemes != null)
                this.m_oThemes.Clear();

            if (this.m_oGroups != null)
                this.m_oGroups.Clear();

            if (this.m_oObjects != null)
                this.m_oObjects.Clear();

            if (this.m_oTableNames != null)
                this.m_oTableNames.Clear();

            // Clear(false) routes each registered owner file through its closing handler, which
            // saves that file's pending errors before dropping them.
            if (this.m_oErrorsHandler != null)
                this.m_oErrorsHandler.Clear(false);

            this.m_iVersion = 0;
            // Restores the starting value of the running total that feature parsing adds to,
            // matching the field initializer, and clears the expected value so no check happens
            // until a new '|' line is read.
            this.m_dMagicNumber = 123;
            this.m_dMagicNumberECF = 0;
            this.m_sEcfSourceName = string.Empty;
        }

        /// <summary>
        /// All four conditions must hold; a source that parsed a header but no feature lines, or
        /// produced no programs, counts as closed.
        /// </summary>
        public bool IsOpen()
        {
            return this.m_sEcfSourceName != null &&
                   this.m_sEcfSourceName.Length > 0 &&
                   this.m_oPrograms != null &&
                   this.m_oPrograms.Count > 0 &&
                   this.m_oFeatures != null &&
                   this.m_oFeatures.Count > 0;
        }

        /// <summary>
        /// When open, loads the other source into a separate configuration and merges its six
        /// tables into this one by key. Keys already present here win, so when both define feature
        /// 10 this object keeps its own. When closed, it opens the source instead.
        /// </summary>
        public bool Append(string sEcfSourceName)
        {
            if (this.IsOpen() == true)
            {
                // Going through the constructor means the appended name is itself opened with
                // Open, so a ';' inside it would append further sources to the temporary object.
                cEcfConfiguration oEcfConfiguration = new cEcfConfiguration(sEcfSourceName);

                if (oEcfConfiguration.IsOpen() == false)
                    return false;

                // One pass per table; the switch picks the matching pair, and the order of passes
                // does not matter because merging only checks keys.
                for (int iTask = 0; iTask < 6; iTask++)
                {
                    Hashtable ht_in = null;
                    Hashtable ht_this = null;

                    switch (iTask)
                    {
                        case 0:
                            ht_in = oEcfConfiguration.m_oGroups;
                            ht_this = m_oGroups;
                            break;
                        case 1:
                            ht_in = oEcfConfiguration.m_oThemes;
                            ht_this = m_oThemes;
                            break;
                        case 2:
                            ht_in = oEcfConfiguration.m_oObjects;
                            ht_this = m_oObjects;
                            break;
                        case 3:
                            ht_in = oEcfConfiguration.m_oFeatures;
                            ht_this = m_oFeatures;
                            break;
                        case 4:
                            ht_in = oEcfConfiguration.m_oPrograms;
                            ht_this = m_oPrograms;
                            break;
                        case 5:
                            ht_in = oEcfConfiguration.m_oTableNames;
                            ht_this = m_oTableNames;
                            break;
                    }

                    IDictionaryEnumerator oEnumerator = ht_in.GetEnumerator();

                    // Entries are added by reference, so merged cFeature objects still point at
                    // the temporary configuration as their owner context.
                    while (oEnumerator.MoveNext())
                        if (ht_this.ContainsKey(oEnumerator.Key) == false)
                            ht_this.Add(oEnumerator.Key, oEnumerator.Value);
                }

                // The merged name keeps the history of sources, for example "a.ecf;b.ecf".
                this.m_sEcfSourceName = this.m_sEcfSourceName + ";" + sEcfSourceName;

                // Disposing the temporary object clears its own tables, but the entries already
                // copied into this object's tables stay.
                oEcfConfiguration.Dispose();

                return true;
            }

            // Open closes first, so this path replaces nothing that was loaded; the object was
            // closed already.
            return this.Open(sEcfSourceName);
        }

        /// <summary>
        /// Finds the program by key and then the code stored for the feature id. It returns null
        /// when closed, when the program is unknown or when that feature has no code for the
        /// program.
        /// </summary>
        public cProperty GetProgramCode(string sProgramName, int IdFeature)
        {
            if (this.IsOpen() == true)
            {
                // The program indexer uppercases the key before looking it up, so "p1" finds a
                // program stored as "P1" but not one stored as "p1".
                cProgram oProgram = this.m_oPrograms[sProgramName];

                if (oProgram == null)
                    return null;

                return oProgram.GetProgramCode(IdFeature);
            }

            return null;
        }

        /// <summary>
        /// Uses the feature's id; a null feature throws when its id is read.
        /// </summary>
        public cProperty GetProgramCode(string sProgramName, cFeature oFeature)
        {
            return this.GetProgramCode(sProgramName, oFeature.id);
        }

        /// <summary>
        /// The feature table's indexer returns null for an id that is not present.
        /// </summary>
        public cFeature GetFeature(int IdFeature)
        {
            if (this.IsOpen() == false)
                return null;

            return this.m_oFeatures[IdFeature];
        }

        /// <summary>
        /// Scans every feature for the given IDCR and reports up to one id per type string "R", "C"
        /// and "B". When several features of one type share the IDCR, the last one met in hash
        /// order wins, which is not a defined order.
        /// </summary>
        public bool GetFeatureByIDCR(int IDCR, out int pIdFeatureR, out int pIdFeatureC, out int pIdFeatureB)
        {
            // -9999 marks "not found" for each output and is the value callers test against.
            pIdFeatureR = pIdFeatureC = pIdFeatureB = -9999;

            if (this.IsOpen() == false)
                return false;

            foreach (cFeature oFeature in this.m_oFeatures.Values)
            {
                if (oFeature.IDCR == IDCR)
                {
                    // Type strings are compared exactly, so "b" or any other value is ignored.
                    if (oFeature.m_sTypeGIS == "B")
                    {
                        pIdFeatureB = oFeature.id;
                    }
                    else
                        if (oFeature.m_sTypeGIS == "R")
                        {
                            pIdFeatureR = oFeature.id;
                        }
                        else
                            if (oFeature.m_sTypeGIS == "C")
                            {
                                pIdFeatureC = oFeature.id;
                            }
                }

            }

            // True when at least one of the three types was found; the other outputs may still be
            // -9999.
            return (pIdFeatureR != -9999 || pIdFeatureC != -9999 || pIdFeatureB != -9999);

        }

        /// <summary>
        /// Adds the composer lists: features whose composing-IDCR list contains this IDCR, split
        /// into "B" and "C" types. Composers are only gathered when the main lookup found
        /// something.
        /// </summary>
        public bool GetFeatureByIDCR(int IDCR, out int pIdFeatureR, out int pIdFeatureC, out int pIdFeatureB, out int[] pIdFeatureBComposers, out int[] pIdFeatureCComposers)
        {
            if (this.GetFeatureByIDCR(IDCR, out pIdFeatureR, out pIdFeatureC, out pIdFeatureB))
            {
                ArrayList oResultsB = new ArrayList();
                ArrayList oResultsC = new ArrayList();

                foreach (cFeature oFeature in this.m_oFeatures.Values)
                {
                    // The composing list holds boxed ints, and IndexOf compares them with the
                    // boxed IDCR through Equals, so equal values match.
                    if (oFeature.m_oCompComplexID.IndexOf(IDCR) != -1)
                    {
                        if (oFeature.m_sTypeGIS == "B")
                        {
                            oResultsB.Add(oFeature.id);
                        }
                        else
                            if (oFeature.m_sTypeGIS == "C")
                            {
                                oResultsC.Add(oFeature.id);
                            }
                    }
                }

                // With no "B" composers, the result falls back to the single "B" id, or to an
                // empty array when there is no "B" feature (-9999). The "C" composers fall back to
                // an empty array.
                pIdFeatureBComposers = (oResultsB.Count > 0) ? (int[])oResultsB.ToArray(typeof(int)) : (pIdFeatureB != -9999) ? new int[] { pIdFeatureB } : new int[0];
                pIdFeatureCComposers = (oResultsC.Count > 0) ? (int[])oResultsC.ToArray(typeof(int)) : new int[0];
                return true;
            }

            // On failure both composer outputs are null rather than empty arrays.
            pIdFeatureBComposers = null;
            pIdFeatureCComposers = null;
            return false;
        }

        /// <summary>
        /// Runs the composer lookup and discards the "C" composers.
        /// </summary>
        public bool GetFeatureByIDCR(int IDCR, out int pIdFeatureR, out int pIdFeatureC, out int pIdFeatureB, out int[] pIdFeatureBComposers)
        {
            int[] pIdFeatureCComposers = null;
            return this.GetFeatureByIDCR(IDCR, out pIdFeatureR, out pIdFeatureC, out pIdFeatureB, out pIdFeatureBComposers, out pIdFeatureCComposers);
        }

        /// <summary>
        /// Returns the elements tied to the IDCR's "B" or "C" feature, either through their own
        /// feature id or through feature ids decoded from their "attributes" property. The result
        /// is always a new collection, empty when the IDCR is unknown.
        /// </summary>
        public cElements GetElementsByIDCR(int IDCR, cElements oElements)
        {
            cElements oResults = new cElements();

            int pIdFeatureR;
            int pIdFeatureC;
            int pIdFeatureB;

            if (this.GetFeatureByIDCR(IDCR, out pIdFeatureR, out pIdFeatureC, out pIdFeatureB) == true)
            {
                cProperty oProperty = null;

                foreach (cElement oElement in oElements)
                {
                    // If the IDCR has no "B" or no "C" feature, that id is -9999 and matches no
                    // element, so elements without a feature are not taken.
                    if ((pIdFeatureB != -9999 && oElement.idFeature == pIdFeatureB) ||
                        (pIdFeatureC != -9999 && oElement.idFeature == pIdFeatureC))
                    {
                        // A direct feature match adds the element and skips the attribute scan.
                        oResults.Add(oElement);
                    }
                    else
                    {
                        // Reads the attribute words only when the element has an "attributes"
                        // property, whose value is cast to an int array.
                        if ((oProperty = oElement.GetProperty("attributes")) != null)
                            foreach (int idFeature in cEcfConfiguration
                                .GetFeaturesFromAttributes((int[])oProperty.Value))
                                if (idFeature == pIdFeatureB ||
                                    idFeature == pIdFeatureC)
                                {
                                    oResults.Add(oElement);
                                    // The break stops after the first matching id, so an element
                                    // is added once even if several decoded ids match.
                                    break;
                                }
                    }
                }
            }

            return oResults;
        }

        /// <summary>
        /// Sorts matching elements into line, main-text and auxiliary-text collections. The tests
        /// run in a fixed order, and an element goes only into the first collection whose test it
        /// passes: exact "B", exact "C", "B" composers, "C" composers, then attributes.
        /// </summary>
        public bool GetElementsByIDCR(int IDCR, cElements oElements, bool bUseIdcomp, bool bUseAttributes, out cElements oLnsElements, out cElements oMainTxtElements, out cElements oAuxiliaryTxtElements, out int iFeatureR)
        {
            // The collections are created before the lookup, so they are empty but not null when
            // the method returns false.
            oLnsElements = new cElements();
            oMainTxtElements = new cElements();
            oAuxiliaryTxtElements = new cElements();

            int pIdFeatureC;
            int pIdFeatureB;

            // This value is overwritten by the out call, which sets it to the "R" feature id, or
            // to -9999 when the IDCR has no "R" feature or is not found at all.
            iFeatureR = 0;
            int[] pIdFeatureBComposers, pIdFeatureCComposers;

            if (this.GetFeatureByIDCR(IDCR, out iFeatureR, out pIdFeatureC, out pIdFeatureB, out pIdFeatureBComposers, out pIdFeatureCComposers) == true)
            {
                cProperty oProperty = null;

                foreach (cElement oElement in oElements)
                {
                    if (pIdFeatureB != -9999 && oElement.idFeature == pIdFeatureB)
                    {
                        oLnsElements.Add(oElement);
                    }
                    else if (pIdFeatureC != -9999 && oElement.idFeature == pIdFeatureC)
                    {
                        oMainTxtElements.Add(oElement);
                    }
                    else if (bUseIdcomp == true && cFeature.MatchsFeature(oElement.idFeature, pIdFeatureBComposers) == true)
                    {
                        // Composer matching runs only when bUseIdcomp is true. The "B" composer
                        // list falls back to the single "B" id, but that id is already caught by
                        // the exact test above.
                        oLnsElements.Add(oElement);
                    }
                    else if (bUseIdcomp == true && cFeature.MatchsFeature(oElement.idFeature, pIdFeatureCComposers) == true)
                    {
                        // Only "C" composers land in the auxiliary collection; exact "C" matches
                        // went to the main-text collection.
                        oAuxiliaryTxtElements.Add(oElement);
                    }
                    else if (bUseAttributes == true)
                    {
                        // Attribute matching never fills the auxiliary collection: decoded ids
                        // equal to the "B" feature go to lines and those equal to the "C" feature
                        // go to main text.
                        if ((oProperty = oElement.GetProperty("attributes")) != null)
                            foreach (int idFeature in cEcfConfiguration
                                .GetFeaturesFromAttributes((int[])oProperty.Value))
                                if (idFeature == pIdFeatureB)
                                {
                                    oLnsElements.Add(oElement);
                                    break;
                                }
                                else if (idFeature == pIdFeatureC)
                                {
                                    oMainTxtElements.Add(oElement);
                                    break;
                                }
                    }
                }

                // True as soon as the IDCR resolves, even when no element matched.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Drops the "R" feature id.
        /// </summary>
        public bool GetElementsByIDCR(int IDCR, cElements oElements, bool bUseIdcomp, bool bUseAttributes, out cElements oLnsElements, out cElements oMainTxtElements, out cElements oAuxiliaryTxtElements)
        {
            int iFeatureR = 0;
            return this.GetElementsByIDCR(IDCR, oElements, bUseIdcomp, bUseAttributes, out oLnsElements, out oMainTxtElements, out oAuxiliaryTxtElements, out iFeatureR);
        }

        /// <summary>
        /// Drops the auxiliary-text collection.
        /// </summary>
        public bool GetElementsByIDCR(int IDCR, cElements oElements, bool bUseIdcomp, bool bUseAttributes, out cElements oLnsElements, out cElements oMainTxtElements, out int iFeatureR)
        {
            cElements oAuxiliaryTxtElements;
            return this.GetElementsByIDCR(IDCR, oElements, bUseIdcomp, bUseAttributes, out oLnsElements, out oMainTxtElements, out oAuxiliaryTxtElements, out iFeatureR);
        }

        /// <summary>
        /// Drops both the auxiliary-text collection and the "R" feature id.
        /// </summary>
        public bool GetElementsByIDCR(int IDCR, cElements oElements, bool bUseIdcomp, bool bUseAttributes, out cElements oLnsElements, out cElements oMainTxtElements)
        {
            int iFeatureR = 0;
            cElements oAuxiliaryTxtElements;
            return this.GetElementsByIDCR(IDCR, oElements, bUseIdcomp, bUseAttributes, out oLnsElements, out oMainTxtElements, out oAuxiliaryTxtElements, out iFeatureR);
        }

        /// <summary>
        /// Returns the first feature whose symbology masks accept the element, testing features in
        /// hash order, so when two features accept the same values the winner is not fixed. The
        /// element must carry integer level, color, style and weight properties, since they are
        /// cast without null checks.
        /// </summary>
        private cFeature GetFeatureMS(cElement oElement, string sOptionalLayer)
        {
            cProperty oLevel = oElement.GetProperty("level");
            cProperty oColor = oElement.GetProperty("color");
            cProperty oStyle = oElement.GetProperty("style");
            cProperty oWeight = oElement.GetProperty("weight");

            switch (oElement.Type)
            {
                // Lines and polygons share the generic test of type gate plus level, color, style
                // and weight masks.
                case eGeometryTypes.Line:
                case eGeometryTypes.Polygon:
                    foreach (cFeature oFeature in this.m_oFeatures.Values)
                        if (oFeature.IsValidSymbologyMS(oElement, sOptionalLayer, (int)oLevel.Value, (int)oColor.Value, (int)oStyle.Value, (int)oWeight.Value) == true)
                            return oFeature;
                    break;

                case eGeometryTypes.Point:
                    // Cell points are matched only by cell name and optional layer; level, color,
                    // style and weight are not consulted.
                    if ((oElement.State & eGeometryStates.Cell) != 0)
                    {
                        cProperty oSymbol = oElement.GetProperty("symbol");

                        foreach (cFeature oFeature in this.m_oFeatures.Values)
                            if (oFeature.IsValidCellSymbologyMS(sOptionalLayer, oSymbol.Value.ToString()) == true)
                                return oFeature;
                    }
                    else
                        if ((oElement.State & eGeometryStates.Text) != 0)
                        {
                            // Text adds height, font id and justification to the test; the height
                            // property must hold a double and the others ints.
                            cProperty oHeight = oElement.GetProperty("height");
                            cProperty oFontId = oElement.GetProperty("idfont");
                            cProperty ojustification = oElement.GetProperty("justification");

                            foreach (cFeature oFeature in this.m_oFeatures.Values)
                                if (oFeature.IsValidTextSymbologyMS(sOptionalLayer, (int)oLevel.Value, (int)oColor.Value, (int)oStyle.Value, (int)oWeight.Value, (double)oHeight.Value, (int)oFontId.Value, (int)ojustification.Value) == true)
                                    return oFeature;
                        }
                        else
                        {
                            // Points that are neither cells nor text use the same generic test as
                            // lines.
                            foreach (cFeature oFeature in this.m_oFeatures.Values)
                                if (oFeature.IsValidSymbologyMS(oElement, sOptionalLayer, (int)oLevel.Value, (int)oColor.Value, (int)oStyle.Value, (int)oWeight.Value) == true)
                                    return oFeature;
                        }
                    break;

                // Other geometry types are never matched by symbology.
                default:
                    return null;
            }

            return null;
        }

        /// <summary>
        /// Resolves an element to a feature by trying, in order: symbology when the element has a
        /// level, symbology plus the element's layer name, the owner file's table name, and finally
        /// the element's stored feature id. A match is written back into the element's id and name.
        /// </summary>
        public cFeature GetFeature(cElement oElement, cGisFile oOwnerFile)
        {
            if (this.IsOpen() == false)
                return null;

            cFeature oFeature = null;

            // Elements without properties skip every symbology and table-name test.
            if (oElement.pProperties != null)
            {
                cProperty oLevel = oElement.GetProperty("level");

                if (oLevel != null)
                {
                    // The layer argument is null here, so the layer cannot stand in for the level
                    // during this first pass.
                    oFeature = this.GetFeatureMS(oElement, null);
                }

                if (oFeature == null)
                {
                    // The second pass runs only when the first found nothing; the layer can then
                    // replace a level that the feature's mask does not accept.
                    cProperty oLayer = oElement.GetProperty("layer");

                    if (oLayer != null)
                        oFeature = this.GetFeatureMS(oElement, oLayer.Value.ToString());
                }

                // The table-name lookup needs an open owner file.
                if (oFeature == null && oOwnerFile != null && oOwnerFile.IsOpen() == true)
                    oFeature = this.GetFeature(oOwnerFile.Recordset.GetTableName());
            }

            // A stored feature id is trusted only in version 0 or above 2, the versions where ids
            // come from a column rather than from the line position, and never when the element
            // carries -9999.
            if (oFeature == null && oElement.idFeature != -9999)
                if (this.m_iVersion == 0 || this.m_iVersion > 2)
                    oFeature = this.GetFeature(oElement.idFeature);

            if (oFeature != null)
            {
                // The same version rule guards the write-back, so in versions 1 and 2 the element
                // keeps whatever id it had.
                if (oFeature.id != oElement.idFeature)
                    if (this.m_iVersion == 0 || this.m_iVersion > 2)
                    {
                        // Both the element's field and its "feature" property, when present, are
                        // set so they agree.
                        oElement.idFeature = oFeature.id;

                        cProperty oProperty = oElement.GetProperty("feature");

                        if (oProperty != null)
                            oProperty.Value = oFeature.id;
                    }

                // Unnamed elements take the feature's first class name.
                if (oElement.Name == null && oFeature.FeatureClasses != null)
                    oElement.Name = oFeature.FeatureClasses[0];
            }

            return oFeature;
        }

        public cFeature GetFeature(cElement oElement)
        {
            return this.GetFeature(oElement, null);
        }

        /// <summary>
        /// Matches a table or class name against every feature class after normalizing both sides.
        /// "Río Principal" becomes "rio_principal", which matches a class written "RIO_PRINCIPAL"
        /// or "rio principal". It expects an open configuration, since it enumerates the feature
        /// table directly.
        /// </summary>
        public cFeature GetFeature(string sFeatureClass)
        {
            // A null name throws here, because normalizing starts with ToLower.
            sFeatureClass = GetNormalizedString(sFeatureClass);

            foreach (cFeature oFeature in this.m_oFeatures.Values)
                if (oFeature.m_pFeatureClasses != null)
                    foreach (string sLayer in oFeature.m_pFeatureClasses)
                        if (string.Compare(sFeatureClass, GetNormalizedString(sLayer), true) == 0)
                            return oFeature;

            return null;
        }

        /// <summary>
        /// Decodes feature ids from a flat array of attribute words. A record starts at a word with
        /// bit 0x1000 set, followed by one of five listed values and then 0xF81. A null array
        /// yields an empty result.
        /// </summary>
        public static int[] GetFeaturesFromAttributes(int[] pAttributes)
        {
            ArrayList oAttrsFeatures = new ArrayList();

            // The bound is 0 for a null array, so the loop body never runs and the later length
            // reads are never reached.
            for (int i = 0, iMax = (pAttributes != null) ? pAttributes.GetLength(0) : 0; i < iMax; i++)
            {
                if (i + 4 >= pAttributes.GetLength(0))
                    break;

                // The three tests on words i, i+1 and i+2 must all pass before a record is taken.
                if ((pAttributes[i] & 0x00001000) != 0)
                    if (pAttributes[i + 1] == 0x00006091 ||
                        pAttributes[i + 1] == 0x00001971 ||
                        pAttributes[i + 1] == 0x00003948 ||
                        pAttributes[i + 1] == 0x000071F3 ||
                        pAttributes[i + 1] == 0x00005E62
                        )
                        if (pAttributes[i + 2] == 0x00000F81)
                        {
                            // The low 16 bits of word i+5 give the high half of the id and word
                            // i+4 the low half. Words 4 = 5 and 5 = 1 give 1 * 0x10000 + 5 =
                            // 65541.
                            int idFeature = pAttributes[i + 5] & 0xFFFF;
                            idFeature = (idFeature * 0x10000) + pAttributes[i + 4];

                            // The id is kept only when word i+3 equals 2; other records are
                            // skipped without a result.
                            if (pAttributes[i + 3] == 2)
                            {
                                oAttrsFeatures.Add(idFeature);
                            }

                            // Seven plus the loop's own increment moves past the whole eight-word
                            // record, whether or not the id was kept.
                            i += 7;
                        }
            }

            return (int[])oAttrsFeatures.ToArray(typeof(int));
        }

        /// <summary>
        /// Lists the distinct feature ids found on the records of an in-memory recordset. A null
        /// recordset gives null and an empty one an empty array; elements without a feature
        /// contribute -9999.
        /// </summary>
        public static int[] AvailableFeatures(IMemRecordset oRecordset)
        {
            if (oRecordset == null)
                return null;

            int[] pIdFeatures;
            int i;

            int iMax = oRecordset.GetRecordCount();

            if (iMax > 0)
            {
                int idFeature;

                // The hashtable removes duplicates, so the result follows hash enumeration order
                // rather than record order.
                Hashtable oList = new Hashtable(iMax);

                for (i = 0; i < iMax; i++)
                {
                    cElement oElement = oRecordset.GetElement(i);
                    idFeature = oElement.idFeature;

                    if (!oList.ContainsKey(idFeature))
                        oList.Add(idFeature, idFeature);
                }

                i = 0;
                pIdFeatures = new int[oList.Count];

                foreach (int id in oList.Values)
                    pIdFeatures[i++] = id;
            }
            else
                pIdFeatures = new int[0];

            return pIdFeatures;
        }

        /// <summary>
        /// Uses the distinct values of a "Feature" field when the recordset, or the linked table,
        /// has one; otherwise maps the recordset's table name to a single feature. Returns an empty
        /// array when neither gives an id, and null for a null recordset.
        /// </summary>
        public int[] AvailableFeatures(IGisRecordset oRecordset, cRelGeoDBInfo oGeoLkInfo)
        {
            if (oRecordset == null)
                return null;

            if (oRecordset.GetTableDef()["Feature"] != null ||
               (oGeoLkInfo != null && oGeoLkInfo.GetTableDef()["Feature"] != null))
            {
                // The distinct values come back as objects and each is converted with
                // Convert.ToInt32.
                ArrayList pList = oRecordset.GetDistinctFieldValues("Feature", oGeoLkInfo);

                if (pList != null && pList.Count > 0)
                {
                    int[] pIdFeatures = new int[pList.Count];

                    for (int i = 0, iMax = pList.Count; i < iMax; i++)
                        pIdFeatures[i] = Convert.ToInt32(pList[i]);

                    return pIdFeatures;
                }
                else
                    return new int[0];
            }
            else
            {
                // Without a feature field the whole table is one feature, found through the
                // normalized class-name match.
                cFeature oFeature = this.GetFeature(oRecordset.GetTableName());

                if (oFeature == null)
                    return new int[0];

                return new int[] { oFeature.id };
            }
        }

        /// <summary>
        /// Same as the two-argument form with no linked table.
        /// </summary>
        public int[] AvailableFeatures(IGisRecordset oRecordset)
        {
            if (oRecordset == null)
                return null;

            return this.AvailableFeatures(oRecordset, null);
        }

        /// <summary>
        /// Wraps the elements in an in-memory recordset and uses the static overload, so element
        /// ids are read rather than a feature field.
        /// </summary>
        public int[] AvailableFeatures(cElements oElements)
        {
            if (oElements == null)
                return null;

            return AvailableFeatures(new IMemRecordset(oElements, true, null));
        }

        /// <summary>
        /// A null or closed file gives null rather than an empty array.
        /// </summary>
        public int[] AvailableFeatures(cGisFile oGisFile, cRelGeoDBInfo oGeoLkInfo)
        {
            if (oGisFile == null || oGisFile.IsOpen() == false)
                return null;

            return this.AvailableFeatures(oGisFile.Recordset, oGeoLkInfo);
        }

        /// <summary>
        /// Uses the file's own linked-table info.
        /// </summary>
        public int[] AvailableFeatures(cGisFile oGisFile)
        {
            if (oGisFile == null || oGisFile.IsOpen() == false)
                return null;

            return this.AvailableFeatures(oGisFile.Recordset, oGisFile.RelGeoDBInfo);
        }

        /// <summary>
        /// Collects each distinct positive IDCR among the features. Zero and negative IDCRs are
        /// skipped, the order follows hash enumeration, and the result is null when the feature
        /// table is null, as after Close.
        /// </summary>
        public int[] AvailableIDCRs()
        {
            if (this.m_oFeatures != null)
            {
                Hashtable oFeatures = new Hashtable();

                foreach (cFeature oFeature in this.m_oFeatures.Values)
                    if ((oFeature.IDCR > 0) && oFeatures.ContainsKey(oFeature.IDCR) == false)
                        oFeatures.Add(oFeature.IDCR, oFeature);

                int[] pResults = new int[oFeatures.Count];
                int i = 0;

                foreach (int idFeature in oFeatures.Keys)
                    pResults[i++] = idFeature;

                oFeatures.Clear();
                return pResults;

            }

            return null;
        }

        /// <summary>
        /// Copies every feature into an array; null when the feature table has been released.
        /// </summary>
        public cFeature[] AvailableEcfFeatures()
        {
            if (this.m_oFeatures != null)
            {
                ArrayList pResults = new ArrayList();

                foreach (cFeature oFeature in this.m_oFeatures.Values)
                    pResults.Add(oFeature);

                return (cFeature[])pResults.ToArray(typeof(cFeature));
            }

            return null;
        }

        #endregion Routines

        #region Private Routines

        /// <summary>
        /// The first name stored for an id wins; later lines with the same theme id do not rename
        /// it.
        /// </summary>
        private void AddTheme(int IdTheme, string sThemeName)
        {
            if (this.m_oThemes.ContainsKey(IdTheme) == false)
                this.m_oThemes.Add(IdTheme, sThemeName);
        }

        /// <summary>
        /// Called for both the group field and the IO field of each feature, so both kinds of id
        /// share this table and the first name seen for an id is kept.
        /// </summary>
        private void AddGroup(int IdGroup, string sGroupName)
        {
            if (this.m_oGroups.ContainsKey(IdGroup) == false)
                this.m_oGroups.Add(IdGroup, sGroupName);
        }

        /// <summary>
        /// Same first-name-wins rule as the other name tables.
        /// </summary>
        private void AddObject(int IdObject, string sObjectName)
        {
            if (this.m_oObjects.ContainsKey(IdObject) == false)
                this.m_oObjects.Add(IdObject, sObjectName);
        }

        /// <summary>
        /// Table ids map to table names with the first name kept.
        /// </summary>
        private void AddTableName(int IdTable, string sTableName)
        {
            if (this.m_oTableNames.ContainsKey(IdTable) == false)
                this.m_oTableNames.Add(IdTable, sTableName);
        }

        /// <summary>
        /// Lowercases first so uppercase accented letters become lowercase ones, which the
        /// following replacements then strip. "Él Río" becomes "el_rio".
        /// </summary>
        private static string GetNormalizedString(string sString)
        {
            sString = sString.ToLower();

            sString = sString.Replace(' ', '_');
            sString = sString.Replace('á', 'a');
            sString = sString.Replace('é', 'e');
            sString = sString.Replace('í', 'i');
            sString = sString.Replace('ó', 'o');
            sString = sString.Replace('ú', 'u');
            sString = sString.Replace('ü', 'u');

            return sString;
        }

        /// <summary>
        /// Reads the companion XML file and adds extra feature classes to features already loaded.
        /// The root element must be "ExtensionECF", and each Feature element names its feature
        /// through an IdFeature or Id attribute.
        /// </summary>
        protected void SerializeEx(XmlTextReader oXreader)
        {
            oXreader.WhitespaceHandling = WhitespaceHandling.None;
            // Skips the XML declaration and whitespace so the name test sees the root element.
            oXreader.MoveToContent();

            // Any other root throws with a message from the resource table.
            if (oXreader.Name != "ExtensionECF")
                throw new Exception(ResourceHelper.GetString("EcfHandler.PromptInvalidFormat"));

            while (oXreader.Read())
            {
                // The match ignores case and "FeatureClass" does not equal "Feature", so class
                // elements are only handled inside the inner loop.
                if (string.Compare(oXreader.LocalName, "Feature", true) == 0)
                {
                    int iFeatureId;

                    // IdFeature is preferred; Id is the fallback when IdFeature is missing or
                    // empty.
                    string sFeatureId = oXreader.GetAttribute("IdFeature");

                    if (string.IsNullOrEmpty(sFeatureId))
                        sFeatureId = oXreader.GetAttribute("Id");

                    // Convert.ToInt32 turns a null string into 0, so a Feature element with
                    // neither attribute addresses feature 0.
                    iFeatureId = Convert.ToInt32(sFeatureId);

                    // Reads the children until the first end element; the break after a
                    // FeatureClass leaves any later siblings to the outer loop, which ignores
                    // them.
                    while (oXreader.Read() && oXreader.NodeType != XmlNodeType.EndElement)
                    {
                        if (string.Compare(oXreader.LocalName, "FeatureClass", true) == 0)
                        {
                            // Classes for an id with no loaded feature are dropped.
                            if (m_oFeatures.ContainsKey(iFeatureId) == false)
                                break;

                            string sFeatureClass = oXreader.GetAttribute("Name");
                            cFeature oFeature = m_oFeatures[iFeatureId];

                            if (oFeature.m_pFeatureClasses != null)
                            {
                                bool bFound = false;

                                // An existing class with the same name, ignoring case, stops the
                                // add so no duplicate is stored.
                                foreach (string sFC in oFeature.m_pFeatureClasses)
                                    if (string.Compare(sFC, sFeatureClass, true) == 0)
                                    {
                                        bFound = true;
                                        break;
                                    }

                                if (bFound == true)
                                    break;

                                // Arrays cannot grow, so the classes are copied into a list,
                                // extended and turned back into a new array.
                                ArrayList oList = new ArrayList(oFeature.m_pFeatureClasses);
                                oList.Add(sFeatureClass);
                                oFeature.m_pFeatureClasses = (string[])oList.ToArray(typeof(string));
                            }
                            else
                                oFeature.m_pFeatureClasses = new string[] { sFeatureClass };

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses the text source. The first kept line is the header, which sets the version and
        /// the program columns; later lines are a check value ('|'), a skipped "nivelmarca=" line,
        /// a scale ("escala=") or a feature. After the last line the running total from the
        /// features is compared with the check value.
        /// </summary>
        protected void Serialize(TextReader oFreader)
        {
            string sLine;
            int ii_line = 0;

            cProgram[] pPrograms = null;

            while ((sLine = oFreader.ReadLine()) != null)
            {
                // Blank lines are skipped and not counted, so they never shift feature indexes.
                if (sLine.Length <= 0)
                    continue;

                if (sLine.Length >= 2 && sLine[0] == '/' && sLine[1] == '/')  // Comment line
                    continue;

                // Tables are created on the header line, so a source with only blank or comment
                // lines leaves them null and IsOpen false.
                if (ii_line == 0)
                {
                    this.m_oFeatures = new _cFeatures();
                    this.m_oPrograms = new _cPrograms();

                    ArrayList oList = new ArrayList();

                    // The header needs at least seven characters, since its first seven are
                    // compared with "ECF_RS_", ignoring case.
                    if (string.Compare(sLine.Substring(0, 7), "ECF_RS_", true) == 0)
                    {
                        // "ECF_RS_3" gives version 3; the features then use the layout for that
                        // version.
                        this.m_iVersion = Convert.ToInt32(sLine.Substring(7));

                        // Versioned sources get a single template program, so each feature line
                        // carries no program columns.
                        cProgram oProgram = new cProgram("_TEMPLATE_", "Programa plantilla soporte");
                        oList.Add(oProgram);
                        this.m_oPrograms.Add(oProgram);
                    }
                    else
                    {
                        this.m_iVersion = 0;

                        // Example header: "a;b;|P1*Prog one;P2*Prog two". The fields before '|'
                        // are skipped, and P1 and P2 become programs. A field that starts with '_'
                        // occupies its slot with a nameless placeholder but creates no program.
                        string[] pParts = sLine.Split(';');

                        // Fields are skipped until the first one starting with '|'; that field and
                        // every later one define program slots.
                        bool bPrograms = false;

                        // Slot order matters: the feature constructor reads one code column per
                        // slot in this same order. A field of zero length adds no slot at all,
                        // which shifts later columns.
                        for (int i = 0, iMax = pParts.GetLength(0); i < iMax; i++)
                        {
                            sLine = pParts[i];

                            if (sLine.Length > 0)
                            {
                                // For the first program field the later '_' test reads the
                                // unstripped field, whose first character is '|', so that field
                                // always creates a program.
                                if ((sLine[0] == '|') && (bPrograms == false))
                                {
                                    bPrograms = true;
                                    sLine = sLine.Substring(1);
                                }

                                // The program's key comes from the text before '*', so each
                                // program field must contain one.
                                if ((bPrograms == true) && (pParts[i][0] != '_'))
                                {
                                    cProgram oProgram = new cProgram(sLine);
                                    oList.Add(oProgram);
                                    this.m_oPrograms.Add(oProgram);
                                }
                                else
                                    if (bPrograms == true)
                                        oList.Add(new cProgram(string.Empty, string.Empty));
                            }
                        }
                    }

                    // The slots are copied into an array that every feature constructor indexes by
                    // position.
                    pPrograms = new cProgram[oList.Count];
                    oList.CopyTo(0, pPrograms, 0, oList.Count);
                    oList.Clear();
                }
                else
                    if (sLine[0] == '|')
                    {
                        // The value after '|' becomes the expected total checked after the last
                        // line.
                        this.m_dMagicNumberECF = Convert.ToInt32(sLine.Substring(1));
                    }
                    else
                        if (sLine.Length > 11 && sLine.Substring(0, 11).ToLower() == "nivelmarca=")
                        {
                            // The value of this line is cut from the string and then discarded;
                            // the line only takes a counter step.
                            sLine = sLine.Substring(11);
                        }
                        else
                            if (sLine.Length > 7 && sLine.Substring(0, 7).ToLower() == "escala=")
                            {
                                // The scale is parsed as an integer, so "escala=500" gives 500.0
                                // and a decimal value throws.
                                this.m_dScale = Convert.ToInt32(sLine.Substring(7));
                            }
                            else
                                this.m_oFeatures.Add(new cFeature(this, pPrograms, sLine, ii_line - 1));

                // Every kept line advances the counter, including the header and directive lines,
                // and features get the counter minus one, so the first feature right after the
                // header gets index 0.
                ii_line++;
            }

            // The check is skipped when no '|' line was read or its value was 0; otherwise any
            // mismatch throws.
            if (this.m_dMagicNumberECF != 0.0D)
                if (this.m_dMagicNumberECF != this.m_dMagicNumber)
                    throw new Exception(ResourceHelper.GetString("EcfHandler.PromptInvalidMagicNumber"));
        }

        /// <summary>
        /// Parses lines given in memory with the caller's version. Each kept line becomes a feature
        /// with an index counted from 0, and '|', scale and keyword lines are not recognized here,
        /// so they would be parsed as features.
        /// </summary>
        protected void Serialize(int eEcfVersion, string[] pEcfFilelines)
        {
            int iFileLine = 0;

            this.m_oFeatures = new _cFeatures();
            this.m_oPrograms = new _cPrograms();

            // One template program stands in for the header, as with a versioned text source.
            cProgram[] pPrograms = new cProgram[] { new cProgram("_TEMPLATE_", "Programa plantilla soporte") };

            this.m_iVersion = eEcfVersion;
            this.m_oPrograms.Add(pPrograms[0]);

            foreach (string sLine in pEcfFilelines)
            {
                if (sLine.Length <= 0)
                    continue;

                if (sLine.Length >= 2 && sLine[0] == '/' && sLine[1] == '/')  // Comment line
                    continue;

                // Only kept lines advance the index, so blank and comment lines do not create
                // gaps.
                this.m_oFeatures.Add(new cFeature(this, pPrograms, sLine, iFileLine));
                iFileLine++;
            }
        }

        protected void SerializeData(XmlTextReader oXreader)
        {
            this.Serialize(oXreader);

            throw new Exception("Falta implementar: cEcfConfiguration::Serialize(XmlTextReader)");
        }

        protected void Serialize(IDbConnection oConnection)
        {
            throw new Exception("Falta implementar: cEcfConfiguration::Serialize(IDbConnection)");
        }

        /// <summary>
        /// Writes palette and error settings as attributes of one EcfContextData element, with the
        /// same attribute names that the reading overload below expects.
        /// </summary>
        public void Serialize(XmlTextWriter oXwriter)
        {
            cErrorsHandler oErrors = this.ErrorsHandler;

            oXwriter.WriteStartElement("EcfContextData");
            oXwriter.WriteAttributeString("ColorPaletteFile", this.ColorPaletteFile);
            // The point figure size uses English culture formatting, so the decimal separator is
            // '.' whatever the machine locale.
            oXwriter.WriteAttributeString("PointFigureSize", oErrors.PointFigureSize.ToString(ClassHelper.EngCultureInfo));
            oXwriter.WriteAttributeString("MaxErrorsCount", oErrors.MaxErrorsCount.ToString());
            oXwriter.WriteAttributeString("SavingDirectory", oErrors.SerializingDirectory);
            oXwriter.WriteAttributeString("SavingFormat", ((int)oErrors.SerializingType).ToString());
            oXwriter.WriteAttributeString("SavingMode", ((int)oErrors.SerializingMode).ToString());
            oXwriter.WriteEndElement();
        }

        /// <summary>
        /// Reads the attributes of the element the reader is on. A missing palette attribute comes
        /// back as null, which the palette setter turns into an empty name.
        /// </summary>
        public void Serialize(XmlTextReader oXreader)
        {
            cErrorsHandler oErrors = this.ErrorsHandler;

            // Setting the palette name loads the palette file when it exists.
            this.ColorPaletteFile = oXreader.GetAttribute("ColorPaletteFile");
            oErrors.PointFigureSize = ClassHelper.ToSingle(oXreader.GetAttribute("PointFigureSize"));
            oErrors.MaxErrorsCount = ClassHelper.ToInt32(oXreader.GetAttribute("MaxErrorsCount"));
            oErrors.SerializingMode = (cEcfConfiguration.cErrorsHandler.eSerializingModes)ClassHelper.ToInt32(oXreader.GetAttribute("SavingMode"));
            oErrors.SerializingDirectory = oXreader.GetAttribute("SavingDirectory");

            // The format is applied last because its setter adds the XML extra-file flag to the
            // mode for every non-shape format; setting the mode afterwards would erase that flag.
            string savingFmt = oXreader.GetAttribute("SavingFormat");
            if (savingFmt != null && savingFmt.Length > 0)
                oErrors.SerializingType = (cEcfConfiguration.cErrorsHandler.eSerializingFormats)ClassHelper.ToInt32(savingFmt);
        }

        /// <summary>
        /// The property page holds a reference to this configuration, so changes made on the page
        /// act on it directly.
        /// </summary>
        public virtual IPropertyPage[] GetPropertyPages()
        {
            return new IPropertyPage[] { new cEcfConfigurationPage(this) };
        }

        #endregion Operations


        #region ColorPalette Properties

        /// <summary>
        /// Loads a palette of 256 colors from the first 768 bytes of the file, three bytes per
        /// color. The file must hold at least 768 bytes, or indexing the byte array throws. A
        /// missing file clears the palette but still stores the name.
        /// </summary>
        public string ColorPaletteFile
        {
            set
            {
                if (value == null)
                    value = string.Empty;

                // Setting the same name again does not reload the file, so edits made to it on
                // disk are not picked up.
                if (m_sColorPaletteFile == value)
                    return;

                if (File.Exists(value) == true)
                {
                    using (FileStream oStream = new FileStream(value, FileMode.Open, FileAccess.Read))
                    {
                        using (BinaryReader oBinary = new BinaryReader(oStream))
                        {
                            byte[] pBytes = oBinary.ReadBytes(768);

                            m_pColorPalette = new int[256];

                            int i = 0;
                            int j = 0;

                            while (i < 256)
                            {
                                // Color i comes from bytes 3i, 3i+1 and 3i+2; color 1 uses bytes
                                // 3, 4 and 5.
                                m_pColorPalette[i] = ClassHelper.ToRGB(pBytes[j], pBytes[j + 1], pBytes[j + 2]);

                                i++;
                                j += 3;
                            }

                            oBinary.Close();
                            oStream.Close();
                        }
                    }
                }
                else
                    m_pColorPalette = null;

                m_sColorPaletteFile = value;
            }
            get
            {
                return this.m_sColorPaletteFile;
            }
        }

        /// <summary>
        /// Null when no palette file loaded; feature normalization then leaves the "rgbcolor"
        /// property untouched.
        /// </summary>
        public int[] ColorPalette
        {
            get
            {
                return this.m_pColorPalette;
            }
        }

        #endregion ColorPalette Properties

        #region ErrorsHandler Properties

        /// <summary>
        /// Each read sets the handler's back reference to this configuration. AppendError and
        /// LoadFromFile use that reference, so the handler should be reached through this property
        /// before errors are added.
        /// </summary>
        public cErrorsHandler ErrorsHandler
        {
            get
            {
                this.m_oErrorsHandler.m_oEcfContext = this;
                return this.m_oErrorsHandler;
            }
        }

        #endregion ErrorsHandler Properties

        /// <summary>
        /// A program: key, description, optional parameter definitions, and the codes that feature
        /// lines assign to it, stored per feature id.
        /// </summary>
        public class cProgram
        {

            public string KeyName;
            public string Description;
            /// <summary>
            /// Stays null when the program line defines no parameters.
            /// </summary>
            public cProperty[] pParameters;

            public cProgram(string sKeyName, string sDescription)
            {
                this.KeyName = sKeyName;
                this.Description = sDescription;
            }

            /// <summary>
            /// Parses "KEY*Description#2Count@5#1Name". The text before '*' is the key, the text
            /// before the first '#' the description, and each non-empty '#' segment a parameter. A
            /// line without '*' throws when the second part is read.
            /// </summary>
            public cProgram(string sFileLine)
            {
                string[] pParts = sFileLine.Split('*');

                this.KeyName = pParts[0];
                this.Description = pParts[1];

                // Parameters are looked for only in the text after '*', so a '#' inside the key is
                // kept in the key.
                pParts = this.Description.Split('#');

                if (pParts != null && pParts.GetLength(0) > 1)
                {
                    this.Description = pParts[0];

                    ArrayList oParameters = null;

                    // Empty segments from "##" are skipped, so they create no parameter.
                    for (int i = 1, iMax = pParts.GetLength(0); i < iMax; i++)
                        if (pParts[i].Length > 0)
                        {
                            if (oParameters == null)
                                oParameters = new ArrayList();
                            oParameters.Add(ToPropertyDef(pParts[i]));
                        }

                    if (oParameters != null && oParameters.Count > 0)
                    {
                        this.pParameters = new cProperty[oParameters.Count];
                        oParameters.CopyTo(0, this.pParameters, 0, oParameters.Count);
                    }
                }
            }

            /// <summary>
            /// The first character picks the type: '1' string, '2' integer, '4' boolean; any other
            /// character leaves the property's default type. The rest is the name with an optional
            /// default after '@'. "2Count@5" becomes an integer named Count with value 5.
            /// </summary>
            private static cProperty ToPropertyDef(string sFileLine)
            {
                cProperty oProperty = new cProperty();
                oProperty.Name = sFileLine.Substring(1);

                switch (sFileLine[0])
                {
                    case '1':
                        oProperty.Type = ePropertyTypes.String;
                        break;
                    case '2':
                        oProperty.Type = ePropertyTypes.Integer;
                        break;
                    case '4':
                        oProperty.Type = ePropertyTypes.Boolean;
                        break;
                }

                // Only the first '@' separates name and value; more '@' pieces are ignored.
                string[] pParts = oProperty.Name.Split('@');

                if (pParts != null && pParts.GetLength(0) > 1)
                {
                    oProperty.Name = pParts[0];
                    oProperty.Value = cFieldDef.ToPropertyValue(oProperty.Type, pParts[1]);
                }

                return oProperty;
            }

            /// <summary>
            /// Called once per feature line and program slot; the first code stored for a feature
            /// id is kept.
            /// </summary>
            internal void AddProgramCode(int IdFeature, cProperty oProgramCode)
            {
                if (m_oCodes.ContainsKey(IdFeature) == false)
                    m_oCodes.Add(IdFeature, oProgramCode);
            }

            /// <summary>
            /// Codes are keyed by feature id.
            /// </summary>
            private Hashtable m_oCodes = new Hashtable(128);

            /// <summary>
            /// The hashtable returns null for an id with no code.
            /// </summary>
            public cProperty GetProgramCode(int IdFeature)
            {
                return (cProperty)this.m_oCodes[IdFeature];
            }
        }

        /// <summary>
        /// Programs keyed by their key string. Add stores the key as written and ignores
        /// duplicates, while the indexer uppercases the requested key, so only keys stored in
        /// uppercase can be found through it.
        /// </summary>
        class _cPrograms : Hashtable
        {

            public _cPrograms()
            {
            }

            public _cPrograms(int capacity)
                : base(capacity)
            {
            }

            public _cPrograms(cProgram oProgram)
                : base(1)
            {
                Add(oProgram);
            }

            /// <summary>
            /// A second program with the same key is ignored, so the first header field with that
            /// key keeps the slot's program.
            /// </summary>
            public void Add(cProgram oProgram)
            {
                if (this.ContainsKey(oProgram.KeyName) == false)
                    base.Add(oProgram.KeyName, oProgram);
            }

            /// <summary>
            /// A null key returns null instead of reaching the hashtable.
            /// </summary>
            public cProgram this[string sProgramKey]
            {
                get
                {
                    if (sProgramKey == null)
                        return null;

                    return (cProgram)base[sProgramKey.ToUpper()];
                }
            }

        }

        /// <summary>
        /// One catalog entry parsed from one source line. The byte arrays are masks indexed by
        /// symbology value, where 1 means the value is accepted; the matching and normalizing
        /// methods read them.
        /// </summary>
        public class cFeature
        {

            public enum eContinuityTypes
            {
                None,
                Analytical3D,
                Analytical2D,
                Single2D,
                Union2D
            }

            public enum eZCoordTypes
            {
                Calculated,
                _3D,
                _3DT,
                MDT,
                None
            }

            /// <summary>
            /// Owner context used for the palette and the group names.
            /// </summary>
            private cEcfConfiguration m_oEcfOwnerContext;
            internal cEcfConfiguration EcfOwnerContext { get { return m_oEcfOwnerContext; } }

            public readonly int id;
            public readonly string Description;

            /// <summary>
            /// Class names used by table-name matching, filled from the description or from the
            /// companion XML file.
            /// </summary>
            internal string[] m_pFeatureClasses;

            private eZCoordTypes m_eZCoordType;
            private int m_iThemeID;
            private int m_iGroupID;
            public readonly int IC;
            public readonly int IO;
            public readonly int IAO;
            private string m_sCGCCT;
            private bool m_bIsAvailable;

            /// <summary>
            /// Type string compared exactly with "R", "C" or "B" by the IDCR lookups.
            /// </summary>
            internal string m_sTypeGIS;

            /// <summary>
            /// Features sharing an IDCR are grouped by the IDCR lookups.
            /// </summary>
            private int m_iIDCR;

            /// <summary>
            /// Continuity rules from the continuity field; null when the field declares none.
            /// </summary>
            private ArrayList m_oCNContinuities;
            private double m_dCNOpenLine;
            private double m_dCNExtension;
            private double m_dCNDangle;

            private string m_sDWLayer;

            private double m_dMSWidth;
            private double m_dMSHeight;
            private byte m_eMSComplexType;
            private byte m_iMSComplexHead;
            private string m_sMSLineStyle;
            private string m_sMSFillPattern;
            private int m_iMSFillColor;

            private int m_iGGTableID;
            private int m_iGGPriority;
            private int m_iGGVieworder;

            private readonly string m_sGraphicAttribute = string.Empty;
            /// <summary>
            /// Mask sizes bound the accepted values: level 0-63, color 0-255, style 0-7, weight
            /// 0-15, font 0-255 and justification 0-15. Larger values throw when used as indexes.
            /// </summary>
            private byte[] m_pMainEnumID = new byte[256];
            public readonly string MainEnumTEXT = string.Empty;
            private byte[] m_pSecondaryEnumID = new byte[256];
            public readonly string SecondaryEnumTEXT = string.Empty;

            /// <summary>
            /// Boxed int indexes of the composing IDCRs, in ascending order.
            /// </summary>
            internal ArrayList m_oCompComplexID = new ArrayList();

            /// <summary>
            /// Element-type mask of 48 entries; the type tests read fixed indexes in it.
            /// </summary>
            private byte[] m_pMSType = new byte[48];
            private byte[] m_pMSLevel = new byte[64];
            private byte[] m_pMSColor = new byte[256];
            private byte[] m_pMSStyle = new byte[8];
            private byte[] m_pMSWeight = new byte[16];
            private string m_sMSCell = string.Empty;
            private byte[] m_pMSFont = new byte[256];
            private byte[] m_pMSJust = new byte[16];
            private byte[] m_pMSComplexID = new byte[255];

            /// <summary>
            /// Splits the line on ';' and reads fields in a fixed order through a running index,
            /// with the layout chosen by the owner's version. As it goes it adds to the owner's
            /// running total, registers theme, group and table names, and stores each program code.
            /// </summary>
            internal cFeature(cEcfConfiguration oEcfContext, cProgram[] pProgramDefs, string sFileLine, int iLine)
            {
                m_oEcfOwnerContext = oEcfContext;

                int i, iNf;

                int ii_file = 0;

                // Every field read advances the index, so one missing field misaligns all later
                // ones.
                string[] pParts = sFileLine.Split(';');
                cProperty oProperty;

                // Version 0 is the header-defined layout, versions 1 to 4 are the versioned
                // layouts, and any higher version reads no fields.
                switch (oEcfContext.m_iVersion)
                {
                    case 0:
                        // Version 0 takes the id from a fixed column position rather than from the
                        // running index, so each line needs at least that many fields.
                        id = Convert.ToInt32(pParts[123]);
                        Description = pParts[ii_file++];
                        // The character code of the next field's first character is added to the
                        // owner's running total before that field is parsed. An empty field throws
                        // on the index, and the catch skips the addition.
                        try { oEcfContext.m_dMagicNumber += Convert.ToInt32(pParts[ii_file][0]); }
                        catch { }
                        ParseStringToArray(pParts[ii_file++], false, ',', m_pMSLevel);
                        // From here the added character code is multiplied by the line index, so
                        // the first feature line (index 0) adds nothing; at index 2 a color field
                        // starting with '5' adds 2 * 53 = 106.
                        try { oEcfContext.m_dMagicNumber += iLine * Convert.ToInt32(pParts[ii_file][0]); }
                        catch { }
                        ParseStringToArray(pParts[ii_file++], false, ',', m_pMSColor);
                        try { oEcfContext.m_dMagicNumber += iLine * Convert.ToInt32(pParts[ii_file][0]); }
                        catch { }
                        ParseStringToArray(pParts[ii_file++], false, ',', m_pMSStyle);
                        try { oEcfContext.m_dMagicNumber += iLine * Convert.ToInt32(pParts[ii_file][0]); }
                        catch { }
                        ParseStringToArray(pParts[ii_file++], false, ',', m_pMSWeight);
                        // The cell name is uppercased, and "0" or "-" mean no cell, leaving the
                        // name empty so IsCellType is false.
                        m_sMSCell = pParts[ii_file++].ToUpper();
                        if (m_sMSCell == "0" || m_sMSCell == "-")
                            m_sMSCell = string.Empty;
                        ParseStringToArray(pParts[ii_file++], false, ',', m_pMSFont);
                        // Width and height are parsed with English number formatting, so "2.5"
                        // reads the same on any machine.
                        m_dMSWidth = Convert.ToDouble(pParts[ii_file++], ClassHelper.EngCultureInfo.NumberFormat);
                        m_dMSHeight = Convert.ToDouble(pParts[ii_file++], ClassHelper.EngCultureInfo.NumberFormat);
                        ParseStringToArray(pParts[ii_file++], false, ',', m_pMSJust);
                        // The field index is advanced before Convert runs, so a bad value leaves
                        // the default type but does not shift the later fields.
                        try { this.m_eZCoordType = (eZCoordTypes)Convert.ToByte(pParts[ii_file++]); }
                        catch { }
                        try { oEcfContext.m_dMagicNumber += iLine * Convert.ToInt32(pParts[ii_file][0]); }
                        catch { }
                        ParseStringToArray(pParts[ii_file++], false, ',', m_pMSType);
                        m_eMSComplexType = Convert.ToByte(pParts[ii_file++]);
                        ParseStringToArray(pParts[ii_file++], false, ',', m_pMSComplexID);
                        m_iMSComplexHead = Convert.ToByte(pParts[ii_file++]);

                        // Exactly 100 code columns are consumed. Slots beyond the program list and
                        // placeholder slots with an empty key are skipped but still advance the
                        // index, so a header with two programs reads columns 0 and 1 and steps
                        // over 98.
                        for (i = 0; i < 100; i++)
                        {
                            if (i >= pProgramDefs.GetLength(0) || pProgramDefs[i].KeyName.Length == 0)
                            {
                                ii_file++;
                                continue;
                            }

                            // An empty or non-numeric code throws and aborts the whole source.
                            iNf = Convert.ToInt32(pParts[ii_file++]);
                            
                            oProperty = new cProperty("Code", ePropertyTypes.Integer, iNf);
                            // The code is stored as an integer property named "Code" under that
                            // program, keyed by this feature's id.
                            pProgramDefs[i].AddProgramCode(id, oProperty);

                            // Codes below 15000 add code * (slot + 1) to the running total and the
                            // others subtract it; code 20 in the second slot adds 40.
                            if (iNf < 15000)
                                oEcfContext.m_dMagicNumber += (iNf * (i + 1));
                            else
                                oEcfContext.m_dMagicNumber -= (iNf * (i + 1));
                        }

                        // Each id field is followed by its name field, which goes into the owner's
                        // name table only when the id is new.
                        this.m_iThemeID = Convert.ToInt32(pParts[ii_file++]);
                        oEcfContext.AddTheme(this.m_iThemeID, pParts[ii_file++]);
                        this.m_iGroupID = Convert.ToInt32(pParts[ii_file++]);
                        oEcfContext.AddGroup(this.m_iGroupID, pParts[ii_file++]);
                        this.m_sCGCCT = pParts[ii_file++];
                        this.m_iMSFillColor = Convert.ToInt32(pParts[ii_file++]);

                        // IAO and IC are read in that order; the field after IC is skipped without
                        // being read.
                        this.IAO = Convert.ToInt32(pParts[ii_file++]);
                        this.IC = Convert.ToInt32(pParts[ii_file++]);
                        ii_file++;
                        this.IO = Convert.ToInt32(pParts[ii_file++]);
                        // The IO id and its name also go into the group table.
                        oEcfContext.AddGroup(this.IO, pParts[ii_file++]);

                        this.m_sGraphicAttribute = pParts[ii_file++].ToUpper();

                        ParseStringToArray(pParts[ii_file++], false, ',', m_pMainEnumID);
                        this.MainEnumTEXT = pParts[ii_file++];
                        ParseStringToArray(pParts[ii_file++], false, ',', m_pSecondaryEnumID);
                        this.SecondaryEnumTEXT = pParts[ii_file++];

                        // Any value except "0" marks the feature available.
                        this.m_bIsAvailable = (pParts[ii_file++].Equals("0") == false);

                        this.m_iGGTableID = Convert.ToInt32(pParts[ii_file++]);

                        // Stored as written; lookups compare it exactly with "R", "C" or "B".
                        this.m_sTypeGIS = pParts[ii_file++];
                        this.m_iIDCR = Convert.ToInt32(pParts[ii_file++]);

                        // The buffer is static and shared by every construction, so it is zeroed
                        // first; otherwise flags left by the previous line would carry over.
                        for (i = 0; i < cFeature.ms_pTmpBuffer.GetLength(0); i++)
                            cFeature.ms_pTmpBuffer[i] = 0;

                        // The composing-IDCR field uses the mask syntax, so "3,7-9" sets entries
                        // 3, 7, 8 and 9.
                        ParseStringToArray(pParts[ii_file++], false, ',', cFeature.ms_pTmpBuffer);

                        // Each set entry becomes a list item, so "3,7-9" gives [3, 7, 8, 9].
                        for (i = 0; i < cFeature.ms_pTmpBuffer.GetLength(0); i++)
                            if (cFeature.ms_pTmpBuffer[i] != 0)
                                m_oCompComplexID.Add(i);

                        // Parsed by AddContinuity; an empty field or a leading count of 0 leaves
                        // no rules.
                        this.AddContinuity(pParts[ii_file++]);

                        // Parsed with English number formatting, like the other decimal fields.
                        this.m_dCNOpenLine = Convert.ToDouble(pParts[ii_file++], ClassHelper.EngCultureInfo.NumberFormat);
                        this.m_dCNExtension = Convert.ToDouble(pParts[ii_file++], ClassHelper.EngCultureInfo.NumberFormat);
                        this.m_dCNDangle = Convert.ToDouble(pParts[ii_file++], ClassHelper.EngCultureInfo.NumberFormat);

                        this.m_iGGPriority = Convert.ToInt32(pParts[ii_file++]);
                        this.m_iGGVieworder = Convert.ToInt32(pParts[ii_file++]);
                        // The table name is registered under the table id read earlier in the
                        // line.
                        oEcfContext.AddTableName(this.m_iGGTableID, pParts[ii_file++]);
                        this.m_sMSLineStyle = pParts[ii_file++];
                        this.m_sMSFillPattern = pParts[ii_file++];

                        break;

                    // Versioned layouts: the id is the line index, then five masks, then optional
                    // blocks added by higher versions, and the description always comes last.
                    // Version 1 has six fields and version 4 the most.
                    case 1:
                    case 2:
                    case 3:
                    case 4:

                        // In versions 1 and 2 the id stays the line index, which is why stored
                        // feature ids are not trusted for those versions.
                        id = iLine;
                        ParseStringToArray(pParts[ii_file++], false, ',', m_pMSType);
                        ParseStringToArray(pParts[ii_file++], false, ',', m_pMSLevel);
                        ParseStringToArray(pParts[ii_file++], false, ',', m_pMSColor);
                        ParseStringToArray(pParts[ii_file++], false, ',', m_pMSStyle);
                        ParseStringToArray(pParts[ii_file++], false, ',', m_pMSWeight);

                        // Unlike version 0, the cell name here is neither uppercased nor cleared
                        // for "0" or "-".
                        if (oEcfContext.m_iVersion > 1)
                        {
                            m_sMSCell = pParts[ii_file++];
                            ParseStringToArray(pParts[ii_file++], false, ',', m_pMSFont);
                            m_dMSWidth = Convert.ToDouble(pParts[ii_file++], ClassHelper.EngCultureInfo.NumberFormat);
                            m_dMSHeight = Convert.ToDouble(pParts[ii_file++], ClassHelper.EngCultureInfo.NumberFormat);
                            ParseStringToArray(pParts[ii_file++], false, ',', m_pMSJust);
                        }

                        // From version 3 the id is taken from the IAO column, replacing the line
                        // index.
                        if (oEcfContext.m_iVersion > 2)
                        {
                            id = IAO = Convert.ToInt32(pParts[ii_file++]);
                            IO = Convert.ToInt32(pParts[ii_file++]);
                            ParseStringToArray(pParts[ii_file++], false, ',', m_pMainEnumID);
                        }

                        // Only version 4 carries a table id.
                        if (oEcfContext.m_iVersion > 3)
                        {
                            m_iGGTableID = Convert.ToInt32(pParts[ii_file++]);
                        }

                        // The description is the field after the last block the version uses.
                        Description = pParts[ii_file++];

                        break;

                    // Versions above 4 read no fields; the id is the current feature count, so
                    // features get 0, 1, 2 in order of arrival.
                    default:
                        id = oEcfContext.m_oFeatures.Count;
                        Description = "Feature_" + id.ToString();
                        break;
                }

                // Derives the feature classes from the description in one of three forms, tried in
                // order: '#' segments, an "@@@" options suffix, or a path. Otherwise the whole
                // description is the single class.
                if (Description != null)
                {
                    // The line-index parameter is reused to hold the position of the marker.
                    iLine = Description.IndexOf('#');

                    if (iLine != -1)
                    {
                        string[] Props = Description.Split('#');
                        Description = Props[0];
                        // The class is the fourth '#' segment: "Roads#a#b#ROADS_TBL" gives
                        // description "Roads" and class "ROADS_TBL". It needs at least three '#'.
                        m_pFeatureClasses = new string[] { Props[3] };

                        return;
                    }
                    else
                    {
                        // The "@@@" form carries key=value options after the marker.
                        iLine = Description.IndexOf("@@@");

                        if (iLine != -1)
                        {
                            // "Rivers@@@LAYER=HYDRO;X=1" gives the pairs "LAYER=HYDRO" and "X=1".
                            string[] descParsed = Description.Substring(iLine + 3).Split(';');
                            foreach (string descItr in descParsed)
                            {
                                if (descItr != null && descItr.Length > 0)
                                {
                                    string[] descItrParsed = descItr.Split('=');

                                    // Pairs missing either side, or holding more than one '=', are
                                    // ignored.
                                    if (descItrParsed != null && descItrParsed.GetLength(0) == 2 &&
                                        descItrParsed[0].Length > 0 && descItrParsed[1].Length > 0)
                                    {
                                        // Keys are uppercased before the switch, so "layer=" also
                                        // matches; only LAYER is used, and its value is kept as
                                        // written.
                                        descItrParsed[0] = descItrParsed[0].ToUpper();
                                        switch(descItrParsed[0])
                                        {
                                            case "LAYER":
                                                this.m_sDWLayer = descItrParsed[1];
                                                break;                                            
                                        }
                                    }
                                }
                            }

                            // The text before the marker is both the only class and the new
                            // description, so "Rivers@@@LAYER=HYDRO" gives "Rivers".
                            m_pFeatureClasses = new string[] { Description.Substring(0, iLine) };
                            Description = m_pFeatureClasses[0];

                            return;
                        }
                        else
                        {
                            // The path form takes the text after the last '/', or after the last
                            // '\' when there is no '/': "data\roads" gives class "roads" and keeps
                            // the full description.
                            iLine = Description.LastIndexOf('/');

                            if (iLine == -1)
                                iLine = Description.LastIndexOf('\\');

                            if (iLine != -1)
                            {
                                m_pFeatureClasses = new string[] { Description.Substring(iLine + 1) };
                                return;
                            }
                        }
                    }

                    // Reached when no marker or separator was found.
                    m_pFeatureClasses = new string[] { Description };
                }
            }

            /// <summary>
            /// First gates on element kind: text needs type entry 16, cells entry 17, and other
            /// elements entries chosen by geometry. Then the level, or a matching layer in its
            /// place, plus color, style and weight must all be accepted. The values must lie within
            /// the mask sizes.
            /// </summary>
            internal bool IsValidSymbologyMS(cElement oElement, string sOptionalLayer, int iLevel, int iColor, int iStyle, int iWeight)
            {
                // The text flag is tested before the cell flag, so an element carrying both is
                // treated as text.
                if ((oElement.State & eGeometryStates.Text) != 0)
                {
                    if (this.m_pMSType[16] == 0)
                        return false;
                }
                else
                    if ((oElement.State & eGeometryStates.Cell) != 0)
                    {
                        if (this.m_pMSType[17] == 0)
                            return false;
                    }
                    else
                    {
                        // Points need entry 3, lines any of entries 3, 4, 11, 12 or 21, and
                        // polygons entry 6 or 14; other types pass this gate.
                        switch (oElement.Type)
                        {
                            case eGeometryTypes.Point:
                                if (this.m_pMSType[3] == 0)
                                    return false;
                                break;

                            case eGeometryTypes.Line:
                                if (this.m_pMSType[3] == 0 && this.m_pMSType[4] == 0 && this.m_pMSType[11] == 0 && this.m_pMSType[12] == 0 && this.m_pMSType[21] == 0)
                                    return false;
                                break;

                            case eGeometryTypes.Polygon:
                                if (this.m_pMSType[6] == 0 && this.m_pMSType[14] == 0)
                                    return false;
                                break;
                        }
                    }

                // A matching layer replaces only the level test. Level 5 with mask entry 5 at 0
                // still passes when the layer matches, but color, style and weight must pass
                // regardless.
                if (this.m_pMSLevel[iLevel] == 1 || IsValidLayer(sOptionalLayer) == true)
                    if (this.m_pMSColor[iColor] == 1)
                        if (this.m_pMSStyle[iStyle] == 1)
                            if (this.m_pMSWeight[iWeight] == 1)
                                return true;

                return false;
            }

            /// <summary>
            /// Matches a cell element by name, ignoring case, after a type gate of entries 2, 34 or
            /// 35.
            /// </summary>
            internal bool IsValidCellSymbologyMS(string sOptionalLayer, string sCellName)
            {
                // The layer is enforced only when both the element's layer and the feature's layer
                // are known; a feature without a layer accepts any layer.
                if (sOptionalLayer != null && this.m_sDWLayer != null && IsValidLayer(sOptionalLayer) == false)
                    return false;

                if (this.m_pMSType[2] == 0 && this.m_pMSType[34] == 0 && this.m_pMSType[35] == 0)
                    return false;

                // An empty cell name on the feature matches only an empty symbol name.
                return (string.Compare(this.m_sMSCell, sCellName, true) == 0);
            }

            /// <summary>
            /// Like the generic test, with a text type gate of entries 7 or 17 and added checks on
            /// height, font and justification. A feature height of -1 accepts any height; otherwise
            /// 2.5 matches 2.5004 but not 2.51.
            /// </summary>
            internal bool IsValidTextSymbologyMS(string sOptionalLayer, int iLevel, int iColor, int iStyle, int iWeight, double dHeight, int iFontID, int eJustification)
            {
                if (this.m_pMSType[7] == 0 && this.m_pMSType[17] == 0)
                    return false;

                // Tests run in sequence, and the first one that fails ends the match.
                if (this.m_pMSLevel[iLevel] == 1 || IsValidLayer(sOptionalLayer) == true)
                    if (this.m_pMSColor[iColor] == 1)
                        if (this.m_pMSStyle[iStyle] == 1)
                            if (this.m_pMSWeight[iWeight] == 1)
                                if (this.m_dMSHeight == -1 || Math.Abs(this.m_dMSHeight - dHeight) < 0.001)
                                    if (this.m_pMSFont[iFontID] == 1)
                                        if (this.m_pMSJust[eJustification] == 1)
                                            return true;

                return false;
            }

            /// <summary>
            /// Returns the first accepted value of a mask, or -1 when none is set; normalization
            /// uses it to pick one concrete symbology value.
            /// </summary>
            private static int GetFirstNonullByte(byte[] pBuffer)
            {
                for (int j = 0, iMax = pBuffer.GetLength(0); j < iMax; j++)
                    if (pBuffer[j] != 0)
                        return j;

                return -1;
            }

            /// <summary>
            /// Both names must be present; the comparison ignores case.
            /// </summary>
            private bool IsValidLayer(string sOptionalLayer)
            {
                return (sOptionalLayer != null && this.m_sDWLayer != null && String.Compare(sOptionalLayer, this.m_sDWLayer, true) == 0);
            }

            public string[] FeatureClasses
            {
                get
                {
                    return this.m_pFeatureClasses;
                }
            }

            public eZCoordTypes Type3D
            {
                get
                {
                    return this.m_eZCoordType;
                }
            }

            public int IDCR
            {
                get
                {
                    return this.m_iIDCR;
                }
            }

            public double CNOpenLine
            {
                get
                {
                    return this.m_dCNOpenLine;
                }
            }

            public double CNExtension
            {
                get
                {
                    return this.m_dCNExtension;
                }
            }

            /// <summary>
            /// Picks the continuity type between this feature and another. Rules are tried in
            /// order, and the first one whose IO equals the other feature's IO and whose enum test
            /// passes decides the result; None is returned when no rule applies.
            /// </summary>
            public eContinuityTypes GetContinuityType(cFeature oFeature)
            {
                int i, j;

                // Features whose continuity field declared no rules always return None.
                if (this.m_oCNContinuities == null)
                    return eContinuityTypes.None;

                // A rule with enum id 0 applies to any other feature with that IO.
                foreach (_cContinuity oContinuity in this.m_oCNContinuities)
                    if (oContinuity.m_iIO == oFeature.IO)
                        if (oContinuity.m_iMainEnumID != 0)
                        {
                            // Only the first 64 entries of the other feature's main enum mask are
                            // searched, so a rule enum of 20 applies only when that feature's
                            // entry 20 is set, and rule enums above 63 never match.
                            for (i = 0; i < 4; i++)
                                for (j = 0; j < 16; j++)
                                    if (oFeature.m_pMainEnumID[i * 16 + j] != 0)
                                        if (oContinuity.m_iMainEnumID == i * 16 + j)
                                            return oContinuity.m_eContinuityType;
                        }
                        else
                            return oContinuity.m_eContinuityType;

                return eContinuityTypes.None;
            }

            public int TableID
            {
                get
                {
                    return this.m_iGGTableID;
                }
            }

            /// <summary>
            /// Sets mask entries from a list like "1,3-5", which sets 1, 3, 4 and 5 and returns 4.
            /// "-1" as any item sets the whole array, "T" sets entry 0, and an empty string or "Sin
            /// Enumerado" sets nothing. Malformed items throw with a message from the resource
            /// table.
            /// </summary>
            private static int ParseStringToArray(string sInput, bool bInitializeArray, char cSeparator, byte[] pArray)
            {
                int i, j, iMax, iMaxj;
                int iNumSet = 0;

                // Every call in this class passes false, so arrays are not cleared here; the
                // static buffer is zeroed by its caller.
                if (bInitializeArray == true)
                {
                    i = 0;
                    iMax = pArray.GetLength(0);
                    while (i < iMax)
                        pArray[i++] = 0;
                }

                if (sInput.Length <= 0)
                    return 0;

                // This literal is compared ignoring case and sets no entries.
                if (string.Compare(sInput, "Sin Enumerado", true) == 0)
                    return 0;

                if (string.Compare(sInput, "T", true) == 0 ||
                    string.Compare(sInput, "t", true) == 0)
                {
                    pArray[0] = 1;
                    return 1;
                }

                string[] pParts = sInput.Split(cSeparator);

                for (i = 0, iMax = pParts.GetLength(0); i < iMax; i++)
                {
                    // "-1" anywhere in the list sets everything and returns at once, so "2,-1"
                    // sets the whole array.
                    if (string.Compare(pParts[i], "-1", true) == 0)
                    {
                        j = 0;
                        iMaxj = pArray.GetLength(0);

                        while (j < iMaxj)
                            pArray[j++] = 1;

                        return iMaxj;
                    }

                    // A plain number is tried first. A range such as "3-5" fails the conversion,
                    // and so does a number beyond the array, whose index exception is caught as
                    // well.
                    try
                    {
                        pArray[Convert.ToInt32(pParts[i])] = 1;
                        iNumSet++;
                        continue;
                    }
                    catch (Exception)
                    {
                    }

                    // Splitting on '-' gives the range ends. A single out-of-range number has no
                    // '-', so it is reported as an invalid parameter rather than an invalid
                    // conversion.
                    string[] pMeasures = pParts[i].Split('-');

                    if (pMeasures.Length != 2)
                        throw new Exception(string.Format(ResourceHelper.GetString("EcfHandler.PromptInvalidParameter"), sInput, pMeasures));

                    // A range end past the array throws partway, after the earlier entries were
                    // already set; "250-300" on a 256-entry mask sets 250 to 255 first.
                    try
                    {
                        j = Convert.ToInt32(pMeasures[0]);
                        iMaxj = Convert.ToInt32(pMeasures[1]);

                        while (j <= iMaxj)
                        {
                            pArray[j++] = 1;
                            iNumSet++;
                        }
                    }
                    catch (Exception)
                    {
                        // Negative values end up here too: "-3" splits into "" and "3", and the
                        // empty part fails conversion.
                        throw new Exception(string.Format(ResourceHelper.GetString("EcfHandler.PromptInvalidConversion"), sInput, pMeasures));
                    }
                }

                return iNumSet;
            }

            /// <summary>
            /// Parses "count-rule-rule..." where each rule is "type*IO*enum". "2-1*5*0-3*7*20"
            /// gives two rules: type 1 for IO 5 with any enum, and type 3 for IO 7 with enum 20.
            /// </summary>
            private void AddContinuity(string sContinuity)
            {
                if (sContinuity.Length <= 0)
                    return;

                // Rules are separated by '-', so rule fields cannot contain '-' and negative
                // values cannot be written.
                string[] pParts = sContinuity.Split('-');

                // A leading count of 0 leaves the rule list null, as does an empty field.
                if (Convert.ToInt32(pParts[0]) == 0)
                    return;

                int i = 0;
                int iMax = Convert.ToInt32(pParts[0]);

                this.m_oCNContinuities = new ArrayList(iMax);

                i = 0;
                // Exactly the declared count of rules is read, so the field must hold at least
                // that many parts after the count.
                while (i < iMax)
                    m_oCNContinuities.Add(new _cContinuity(pParts[++i]));
            }

            /// <summary>
            /// A feature counts as a point only when it is none of polygon, line, text or cell.
            /// </summary>
            public bool IsPointType()
            {
                return (this.IsPolygonType() == false && this.IsLineType() == false && this.IsTextType() == false && this.IsCellType() == false);
            }

            /// <summary>
            /// A cell feature needs one of entries 2, 34 or 35 and a non-empty cell name.
            /// </summary>
            public bool IsCellType()
            {
                if (this.m_pMSType[2] != 0 || this.m_pMSType[34] != 0 || this.m_pMSType[35] != 0)
                    if (this.m_sMSCell != null)
                        return this.m_sMSCell.Length > 0;

                return false;
            }

            /// <summary>
            /// Text means entry 7, 17 or 37.
            /// </summary>
            public bool IsTextType()
            {
                return (this.m_pMSType[7] != 0 || this.m_pMSType[17] != 0 || this.m_pMSType[37] != 0);
            }

            /// <summary>
            /// Line means any of entries 3, 4, 11, 12, 16, 21 or 36.
            /// </summary>
            public bool IsLineType()
            {
                return (this.m_pMSType[3] != 0 || this.m_pMSType[4] != 0 || this.m_pMSType[11] != 0 || this.m_pMSType[12] != 0 || this.m_pMSType[16] != 0 || this.m_pMSType[21] != 0 || this.m_pMSType[36] != 0);
            }

            /// <summary>
            /// Also reports one representative type: 3 if entry 3 is set, else 4, else 12 when
            /// entry 11, 12 or 16 is set. A feature with only entry 21 or 36 returns true with 0.
            /// </summary>
            public bool IsLineType(out int singlestElementType)
            {
                singlestElementType = 0;
                if (this.m_pMSType[3] != 0)
                    singlestElementType = 3;
                else
                    if (this.m_pMSType[4] != 0)
                        singlestElementType = 4;
                    else
                        if (this.m_pMSType[11] != 0 || this.m_pMSType[12] != 0 || this.m_pMSType[16] != 0)
                            singlestElementType = 12;

                return this.IsLineType();
            }

            public bool IsPolygonType()
            {
                return (this.m_pMSType[6] != 0 || this.m_pMSType[14] != 0 || this.m_pMSType[15] != 0);
            }

            /// <summary>
            /// Reports 6 when entry 6 is set, else 14 when entry 14 or 15 is set.
            /// </summary>
            public bool IsPolygonType(out int singlestElementType)
            {
                singlestElementType = 0;
                if (this.m_pMSType[6] != 0)
                    singlestElementType = 6;
                else
                    if (this.m_pMSType[14] != 0 || this.m_pMSType[15] != 0)
                        singlestElementType = 14;

                return this.IsPolygonType();
            }

            /// <summary>
            /// An ellipse feature is also a polygon feature, since entry 15 counts in both tests.
            /// </summary>
            public bool IsEllipseType()
            {
                return (this.m_pMSType[15] != 0);
            }

            /// <summary>
            /// Empty when the owner is unknown or the group id has no name.
            /// </summary>
            private string GetGroupName()
            {
                if (m_oEcfOwnerContext == null || m_oEcfOwnerContext.m_oGroups.ContainsKey(m_iGroupID) == false)
                    return string.Empty;

                return m_oEcfOwnerContext.m_oGroups[m_iGroupID].ToString();
            }

            /// <summary>
            /// Makes an element's properties agree with a table definition and with this feature.
            /// The set is rebuilt when any field is missing, then shape, feature id and symbology
            /// values are overwritten from the masks, along with cell or text details, layer and
            /// palette color. Returns whether the element ends with properties.
            /// </summary>
            public bool NormalizeProperties(cElement oElement, cFieldsDef oTableDef)
            {
                // With no properties, a fresh set is built from the definition.
                if (oElement.pProperties == null && oTableDef != null)
                    oElement.pProperties = oTableDef.ToProperties();

                int i, iNf, iMax;
                cProperty[] pProperties = oElement.pProperties;

                // A set lacking any field of the definition is rebuilt through ToProperties,
                // passing the existing properties along.
                if (oTableDef != null)
                {
                    bool bMismatch = false;

                    foreach (cFieldDef oField in oTableDef)
                        if (cProperty.IndexOfProperty(oField.Name, pProperties) == -1)
                        {
                            bMismatch = true;
                            break;
                        }

                    if (bMismatch == true)
                        pProperties = oElement.pProperties = oTableDef.ToProperties(pProperties);
                }

                // Only point elements are switched to cells; the text flag is cleared so the text
                // branch below is skipped.
                if (oElement.Type == eGeometryTypes.Point)
                    if (this.IsCellType() == true)
                    {
                        oElement.State |= eGeometryStates.Cell;
                        oElement.State &= ~eGeometryStates.Text;
                    }

                if ((i = cProperty.IndexOfProperty("shape", pProperties)) != -1)
                    pProperties[i].Value = oElement.Type;

                if ((i = cProperty.IndexOfProperty("Feature", pProperties)) != -1)
                    pProperties[i].Value = this.id;

                // Masks that accept several values give their first one, so a level mask "3,7"
                // writes level 3. An empty mask leaves the element's value as it was.
                if ((i = cProperty.IndexOfProperty("Level", pProperties)) != -1)
                    if ((iNf = GetFirstNonullByte(this.m_pMSLevel)) != -1)
                        pProperties[i].Value = iNf;

                if ((i = cProperty.IndexOfProperty("Color", pProperties)) != -1)
                    if ((iNf = GetFirstNonullByte(this.m_pMSColor)) != -1)
                        pProperties[i].Value = iNf;

                if ((i = cProperty.IndexOfProperty("Style", pProperties)) != -1)
                    if ((iNf = GetFirstNonullByte(this.m_pMSStyle)) != -1)
                        pProperties[i].Value = iNf;

                if ((i = cProperty.IndexOfProperty("Weight", pProperties)) != -1)
                    if ((iNf = GetFirstNonullByte(this.m_pMSWeight)) != -1)
                        pProperties[i].Value = iNf;

                double dTmp;

                if ((oElement.State & eGeometryStates.Cell) != 0)
                {
                    if ((i = cProperty.IndexOfProperty("Symbol", pProperties)) != -1)
                        pProperties[i].Value = this.m_sMSCell;

                    // Cell scales come from the feature width and height; values of 0 or less,
                    // including -1, give 1.0.
                    if ((i = cProperty.IndexOfProperty("xScale", pProperties)) != -1)
                    {
                        dTmp = this.m_dMSWidth;
                        pProperties[i].Value = (dTmp <= 0.0D) ? 1.0D : dTmp;
                    }

                    if ((i = cProperty.IndexOfProperty("yScale", pProperties)) != -1)
                    {
                        dTmp = this.m_dMSHeight;
                        pProperties[i].Value = (dTmp <= 0.0D) ? 1.0D : dTmp;
                    }
                }
                else
                    if ((oElement.State & eGeometryStates.Text) != 0)
                    {
                        // The font name is set only when that property is a string.
                        if ((i = cProperty.IndexOfProperty("font", pProperties)) != -1)
                            if (pProperties[i].Type == ePropertyTypes.String)
                                pProperties[i].Value = "Arial";
                        if ((i = cProperty.IndexOfProperty("idfont", pProperties)) != -1)
                            if ((iNf = GetFirstNonullByte(this.m_pMSFont)) != -1)
                                pProperties[i].Value = iNf;
                        if ((i = cProperty.IndexOfProperty("justification", pProperties)) != -1)
                            if ((iNf = GetFirstNonullByte(this.m_pMSJust)) != -1)
                                pProperties[i].Value = iNf;
                        // The height is written only when the feature height is positive, so a
                        // feature that accepts any height (-1) leaves the element's height
                        // unchanged.
                        if ((i = cProperty.IndexOfProperty("height", pProperties)) != -1)
                            if (this.m_dMSHeight > 0)
                                pProperties[i].Value = (this.m_dMSHeight <= 0.0D) ? 1.0D : this.m_dMSHeight;
                    }

                // The layer is written only when the feature's description set one through LAYER=.
                if ((i = cProperty.IndexOfProperty("Layer", pProperties)) != -1)
                    if (this.m_sDWLayer != null)
                        pProperties[i].Value = this.m_sDWLayer;

                // Runs after Color was normalized above, so the RGB value follows the feature's
                // first color: Color 12 writes palette entry 12.
                if (m_oEcfOwnerContext.m_pColorPalette != null)
                {
                    if ((i = cProperty.IndexOfProperty("rgbcolor", pProperties)) != -1)
                    {
                        if ((iMax = cProperty.IndexOfProperty("Color", pProperties)) != -1)
                        {
                            iMax = Convert.ToInt32(pProperties[iMax].Value);

                            // Color values outside 0-255 leave "rgbcolor" unchanged.
                            if (iMax >= 0 && iMax < m_oEcfOwnerContext.m_pColorPalette.GetLength(0))
                                pProperties[i].Value = m_oEcfOwnerContext.m_pColorPalette[iMax];
                        }
                    }
                }

                return (pProperties != null);
            }

            /// <summary>
            /// The element's feature id is set before normalizing, so the "Feature" property and
            /// the id agree.
            /// </summary>
            public bool NormalizeProperties(cElement oElement, IGisRecordset oRecordset)
            {
                oElement.idFeature = this.id;

                return this.NormalizeProperties(oElement, oRecordset.GetTableDef());
            }

            /// <summary>
            /// Same as the recordset overload, using the file's table definition.
            /// </summary>
            public bool NormalizeProperties(cElement oElement, cGisFile oGisFile)
            {
                oElement.idFeature = this.id;

                return this.NormalizeProperties(oElement, oGisFile.GetTableDef());
            }

            /// <summary>
            /// Gives the first accepted level, color, style and weight. An empty mask yields level
            /// 1 or 0 for the others and makes the result false, though every output is still set.
            /// Styles of line and polygon features can be mapped to another numbering.
            /// </summary>
            public bool GetBasicSymbology(bool bConvertDGNstyleToMAPstyle, out int pLevel, out int pColor, out int pStyle, out int pWeight)
            {
                int i;
                bool bResult = true;

                if ((i = GetFirstNonullByte(this.m_pMSLevel)) != -1) pLevel = i;
                else
                {
                    pLevel = 1;
                    bResult = false;
                }

                if ((i = GetFirstNonullByte(this.m_pMSColor)) != -1) pColor = i;
                else
                {
                    pColor = 0;
                    bResult = false;
                }

                if ((i = GetFirstNonullByte(this.m_pMSStyle)) != -1) pStyle = i;
                else
                {
                    pStyle = 0;
                    bResult = false;
                }

                if ((i = GetFirstNonullByte(this.m_pMSWeight)) != -1) pWeight = i;
                else
                {
                    pWeight = 0;
                    bResult = false;
                }

                // Style 0 and features that are neither lines nor polygons are never mapped.
                if (bConvertDGNstyleToMAPstyle == true)
                    if (pStyle > 0)
                        if (this.IsLineType() == true || this.IsPolygonType() == true)
                        {
                            // Mapping: 1 becomes 2; 2, 3 and 5 become 1; 4 and 7 become 3; 6
                            // becomes 4. Style 7 therefore gives 3.
                            switch (pStyle)
                            {
                                case 1: // line - solid line
                                    pStyle = 2;
                                    break;
                                case 2:
                                case 3: // line - dotted 1 / 2
                                case 5: // line - partially dotted
                                    pStyle = 1;
                                    break;
                                case 4:
                                case 7:     // line - dashed 1 / 2
                                    pStyle = 3;
                                    break;
                                case 6:
                                    pStyle = 4;
                                    break;
                            }

                            // Values the switch left alone that fall outside 0-4 become 0; the
                            // style mask holds only 0-7, so nothing larger reaches here.
                            if (pStyle < 0 || pStyle > 4)
                                pStyle = 0;
                        }

                return bResult;
            }

            public bool GetBasicSymbology(out int pLevel, out int pColor, out int pStyle, out int pWeight)
            {
                return this.GetBasicSymbology(false, out pLevel, out pColor, out pStyle, out pWeight);
            }

            /// <summary>
            /// True when the id appears in the list; a null list gives false. The params form
            /// accepts loose ids, as in MatchsFeature(id, 4, 9).
            /// </summary>
            public static bool MatchsFeature(int idFeature, params int[] pIdFeatures)
            {
                for (int i = 0, iMax = (pIdFeatures != null) ? pIdFeatures.GetLength(0) : 0; i < iMax; i++)
                    if (idFeature == pIdFeatures[i])
                        return true;

                return false;
            }

            /// <summary>
            /// Tests this feature's id against the list.
            /// </summary>
            public bool MatchsFeature(int[] pIdFeatures)
            {
                return cFeature.MatchsFeature(this.id, pIdFeatures);
            }

            /// <summary>
            /// Shared scratch buffer for the composing-IDCR field, large enough for indexes 0-4095.
            /// </summary>
            private static byte[] ms_pTmpBuffer = new byte[4096];

            /// <summary>
            /// One continuity rule parsed from "type*IO*enum".
            /// </summary>
            private class _cContinuity
            {
                internal eContinuityTypes m_eContinuityType;
                internal int m_iIO;
                internal int m_iMainEnumID;

                /// <summary>
                /// "3*7*20" gives type 3, IO 7 and enum 20; fewer than three parts throws.
                /// </summary>
                public _cContinuity(string sContinuity)
                {
                    string[] pParts = sContinuity.Split('*');
                    this.m_eContinuityType = (eContinuityTypes)Convert.ToInt32(pParts[0]);
                    this.m_iIO = Convert.ToInt32(pParts[1]);
                    this.m_iMainEnumID = Convert.ToInt32(pParts[2]);
                }
            }
        }

        /// <summary>
        /// Features keyed by id. Add ignores a second feature with an existing id, so the first
        /// line with that id wins.
        /// </summary>
        class _cFeatures : Hashtable
        {

            public _cFeatures()
            {
            }

            public _cFeatures(int capacity)
                : base(capacity)
            {
            }

            public void Add(cFeature oFeature)
            {
                if (this.ContainsKey(oFeature.id) == false)
                    base.Add(oFeature.id, oFeature);
            }

            /// <summary>
            /// Returns null for an id that is not present.
            /// </summary>
            public cFeature this[int idFeature]
            {
                get
                {
                    return (cFeature)base[idFeature];
                }
            }
        }

        #region cErrorHandler Classes
        /*************************************************/
        /* CLASS                     :  cErrorList       */
        /*************************************************/
        public class cErrorList : ArrayList
        {

            /// <summary>
            /// Casts the stored item to cErrorItem, so only error items should be added to this
            /// list.
            /// </summary>
            public new cErrorItem this[int index]
            {
                get
                {
                    return (cErrorItem)base[index];
                }
                set
                {
                    base[index] = value;
                }
            }

            public cErrorList()
            {
            }

        }

        /*************************************************/
        /* CLASS                     :  cErrorItem       */
        /*************************************************/
        public class cErrorItem
        {

            /// <summary>
            /// The list owning this item, which links it back to its element and file.
            /// </summary>
            public readonly cErrorElementList OwnerList;
            public readonly int Code;
            /// <summary>
            /// A dummy point means the error has no specific location.
            /// </summary>
            public readonly tPoint3D Location;
            public readonly cElement Figure;
            public string Message;
            /// <summary>
            /// Flags combine, so an item can be Resolved and Warning at once.
            /// </summary>
            public cErrorsHandler.eErrorStates State;

            private cErrorItem() { }

            /// <summary>
            /// A null message is stored as an empty string, so Message is never null.
            /// </summary>
            internal cErrorItem(cErrorElementList oOwnerList, int iErrorCode, cErrorsHandler.eErrorStates eErrorState, tPoint3D oLocation, cElement oErrorFigure, string sErrorMessage)
            {
                this.OwnerList = oOwnerList;
                this.Code = iErrorCode;
                this.State = eErrorState;
                this.Figure = oErrorFigure;
                this.Location = oLocation;

                if (sErrorMessage != null)
                    this.Message = sErrorMessage;
                else
                    this.Message = string.Empty;
            }

            /// <summary>
            /// The item must carry every bit of the requested state and then match one of the
            /// codes. Item state Resolved|Warning (6) passes a Warning (4) request, and Normal (0)
            /// always passes.
            /// </summary>
            internal bool IsAsErrorCode(int[] pErrorCodes, cErrorsHandler.eErrorStates eErrorState)
            {
                if ((this.State & eErrorState) != eErrorState)
                    return false;

                foreach (int i in pErrorCodes)
                    if (i == this.Code)
                        return true;

                return false;
            }

            /// <summary>
            /// State-only test with the same all-bits rule.
            /// </summary>
            internal bool IsAsErrorCode(cErrorsHandler.eErrorStates eErrorState)
            {
                return ((this.State & eErrorState) == eErrorState);
            }

            /// <summary>
            /// Code-only test; a null list throws on enumeration, which is why callers check for
            /// null first.
            /// </summary>
            internal bool IsAsErrorCode(int[] pErrorCodes)
            {
                foreach (int i in pErrorCodes)
                    if (i == this.Code)
                        return true;

                return false;
            }

            /// <summary>
            /// Builds an output row from the error: a clone of the error figure with properties
            /// mapped to the output table, plus source name, record id, state, location text and
            /// message. The location is taken back through the output file's transform first.
            /// </summary>
            internal cElement ToElement(cGisFile oErrorFile, cFieldsDef oUseTableDef, string sInputName, int idrecord)
            {
                tPoint3D oRealMapLocation = this.Location;

                // Dummy locations skip the transform and become an empty location text.
                if (oRealMapLocation.IsDummy() == false)
                    oRealMapLocation = (tPoint3D)oErrorFile.ResetTransform(oRealMapLocation);

                // Coordinates are written with English culture, as "10.5, 3, 0".
                string sLocation = (oRealMapLocation.IsDummy()) ? string.Empty : string.Format(ClassHelper.EngCultureInfo, "{0}, {1}, {2}", oRealMapLocation.x, oRealMapLocation.y, oRealMapLocation.z);

                // Without a given definition, the output file's own table definition is used.
                if (oUseTableDef == null)
                    oUseTableDef = oErrorFile.GetTableDef();

                // The figure is cloned, so writing properties here does not alter the stored error
                // figure.
                cElement oElement = this.Figure.Clone(eAssignDataModes.Clone, eAssignDataModes.Clone);
                oElement.pProperties = oUseTableDef.ToProperties(this.Figure.pProperties);

                oElement.SetProperty("source", sInputName);
                oElement.SetProperty("elerecord", idrecord);
                oElement.SetProperty("state", (int)this.State);
                oElement.SetProperty("location", sLocation);
                oElement.SetProperty("message", this.Message);

                return oElement;
            }
        }

        /*************************************************/
        /* CLASS                     :  cErrorElementList       */
        /*************************************************/
        public class cErrorElementList
        {
            /// <summary>
            /// The file and element this error list belongs to; the element can be swapped when
            /// errors move between keys.
            /// </summary>
            internal cGisFile m_oOwnerFile;
            internal cElement m_oElement;

            /// <summary>
            /// Items stay in the order they were added.
            /// </summary>
            public readonly cErrorList ErrorList = new cErrorList();

            private cErrorElementList() { }

            internal cErrorElementList(cGisFile oOwnerFile, cElement oElement)
            {
                this.m_oOwnerFile = oOwnerFile;
                this.m_oElement = oElement;
            }

            /// <summary>
            /// Creates the list and its first error at once; the duplicate flag is always false
            /// here because the list is new.
            /// </summary>
            internal cErrorElementList(cGisFile oOwnerFile, cElement oElement, int iErrorCode, cErrorsHandler.eErrorStates eErrorState, tPoint3D oLocation, cElement oErrorFigure, string sErrorMessage, out cErrorItem pErrorItem)
                : this(oOwnerFile, oElement)
            {
                bool bAlreadyExist;
                pErrorItem = this.AppendError(iErrorCode, eErrorState, oLocation, oErrorFigure, sErrorMessage, out bAlreadyExist);
            }

            public cGisFile OwnerFile
            {
                get
                {
                    return this.m_oOwnerFile;
                }
            }

            public cElement Element
            {
                get
                {
                    return this.m_oElement;
                }
            }

            /// <summary>
            /// Returns the existing item, with the flag set, when one has the same nonzero code, a
            /// location equal within tolerance and an equal figure geometry; otherwise adds a new
            /// item. Code 0 items are never treated as duplicates.
            /// </summary>
            internal cErrorItem AppendError(int iErrorCode, cErrorsHandler.eErrorStates eErrorState, tPoint3D oLocation, cElement oErrorFigure, string sErrorMessage, out bool bAlreadyExist)
            {
                bAlreadyExist = false;

                // Tests run cheapest first; geometry comparison happens only after code and
                // location agree.
                foreach (cErrorItem oErrorItem in this.ErrorList)
                    if (oErrorItem.Code != 0)
                        if (oErrorItem.Code == iErrorCode)
                            if (tPoint3D.CmpDp3dTol(oErrorItem.Location, oLocation) == true)
                                if (oErrorItem.Figure.Geometry.AreEquals(oErrorFigure.Geometry) == true)
                                {
                                    bAlreadyExist = true;
                                    return oErrorItem;
                                }

                // A new item records this list as its owner.
                cErrorItem oErrorNewItem = new cErrorItem(this, iErrorCode, eErrorState, oLocation, oErrorFigure, sErrorMessage);
                this.ErrorList.Add(oErrorNewItem);

                return oErrorNewItem;
            }

            /// <summary>
            /// A null code list returns every item.
            /// </summary>
            public cErrorItem[] GetErrors(int[] pErrorCodes)
            {
                ArrayList pResults = new ArrayList();

                foreach (cErrorItem oErrorItem in this.ErrorList)
                    if (pErrorCodes == null || oErrorItem.IsAsErrorCode(pErrorCodes) == true)
                        pResults.Add(oErrorItem);

                return (cErrorItem[])pResults.ToArray(typeof(cErrorItem));
            }

            public cErrorItem[] GetErrors(int iErrorCode)
            {
                return this.GetErrors(new int[] { iErrorCode });
            }

            public cErrorItem[] GetErrors()
            {
                return this.GetErrors(null);
            }

            /// <summary>
            /// With a null code list every item is returned; otherwise both the codes and the state
            /// must match.
            /// </summary>
            public cErrorItem[] GetErrors(int[] pErrorCodes, cErrorsHandler.eErrorStates eErrorState)
            {
                ArrayList pResults = new ArrayList();

                foreach (cErrorItem oErrorItem in this.ErrorList)
                    if (pErrorCodes == null || oErrorItem.IsAsErrorCode(pErrorCodes, eErrorState) == true)
                        pResults.Add(oErrorItem);

                return (cErrorItem[])pResults.ToArray(typeof(cErrorItem));
            }

            public cErrorItem[] GetErrors(int iErrorCode, cErrorsHandler.eErrorStates eErrorState)
            {
                return this.GetErrors(new int[] { iErrorCode }, eErrorState);
            }

            public cErrorItem[] GetErrors(cErrorsHandler.eErrorStates eErrorState)
            {
                return this.GetErrors(null, eErrorState);
            }
        }

        /*************************************************/
        /* CLASS                     :  cErrorsHandler                 */
        /*************************************************/
        public class cErrorsHandler
        {

            /// <summary>
            /// Back reference set by the owner's ErrorsHandler property; events pass it as their
            /// first argument.
            /// </summary>
            internal cEcfConfiguration m_oEcfContext;

            /// <summary>
            /// State flags stored on each error item and saved as an integer in the error files.
            /// </summary>
            [Flags]
            public enum eErrorStates
            {
                Normal = 0,
                Fictitious = 1,
                Resolved = 2,
                Warning = 4,
                mxeSolucionado_Pendiente_320K = 8
            }

            public enum eFigureTypes
            {
                Point,
                Ellipse,
                Envelope
            }

            /// <summary>
            /// Output formats; the numeric values are written to and read from settings, so they
            /// must not change.
            /// </summary>
            [Serializable]
            public enum eSerializingFormats
            {
                ShapeFile,
                DgnsFileV7 = 5,
                DgnsFileV8 = 50,
                DxfsFile = 7,
                DwgsFile = 11
            }

            /// <summary>
            /// Mode flags. SkipSaving stops saving, AllToOne writes one combined file, and the
            /// extra-file flags add a text or XML report.
            /// </summary>
            [Flags]
            public enum eSerializingModes
            {
                SkipSaving = 1,
                OneToOne = 2,
                AllToOne = 4,
                TxtExtraFile = 8,
                XmlExtraFile = 16
            }

            /// <summary>
            /// Raised after a new error is stored; the element is null for errors created from a
            /// bare location.
            /// </summary>
            public delegate void AddedErrorEventHandler(cEcfConfiguration oEcfContext, cGisFile oOwnerFile, cElement oElement, cErrorItem oErrorItem, Object userData);
            public event AddedErrorEventHandler OnAddedError;

            /// <summary>
            /// Raised before an error is stored; setting Cancel makes AppendError return null
            /// without storing anything.
            /// </summary>
            public delegate void AddingErrorEventHandler(cEcfConfiguration oEcfContext, cGisFile oOwnerFile, cElement oElement, int iErrorCode, eErrorStates eErrorState, tPoint3D oLocation, cElement oErrorFigure, string sErrorMessage, CancelEventArgs e);
            public event AddingErrorEventHandler OnAddingError;

            /// <summary>
            /// Raised once per removed item, after it left its list.
            /// </summary>
            public delegate void RemovedErrorEventHandler(cEcfConfiguration oEcfContext, cGisFile oOwnerFile, cElement oElement, cErrorItem oErrorItem);
            public event RemovedErrorEventHandler OnRemovedError;

            /// <summary>
            /// Raised at the end of Clear, after all tables are emptied.
            /// </summary>
            public delegate void ClearErrorsEventHandler(cEcfConfiguration oEcfContext, bool bDeleteErrorsFile);
            public event ClearErrorsEventHandler OnClearErrors;

            /// <summary>
            /// The removal count lets SaveAs rewrite the output even after every error was removed,
            /// so an old file is replaced.
            /// </summary>
            private int m_iTotalErrorsCount;
            private int m_iTotalRemoveCount;

            public int TotalErrorsCount
            {
                get
                {
                    return m_iTotalErrorsCount;
                }
            }

            /// <summary>
            /// Moves the error list of one element to another element key. The target must not
            /// already have a list, because Hashtable.Add throws on a duplicate key.
            /// </summary>
            internal void ReassignsErrors(cElement oElement, cElement oSrcElement)
            {
                cErrorElementList oEitem = (cErrorElementList)this.m_hErrorsList[oSrcElement];

                if (oEitem != null)
                {
                    this.m_hErrorsList.Remove(oSrcElement);
                    oEitem.m_oElement = oElement;

                    // The list's element is updated first, so events raised later report the new
                    // element.
                    this.m_hErrorsList.Add(oElement, oEitem);
                }
            }

            /// <summary>
            /// Parks an element's errors under a string key of lowercased source name and element
            /// id, such as "roads.shp-&gt;42", removing the element key. The same key must not be
            /// parked twice.
            /// </summary>
            internal void ReassignsErrorsAsTemporal(cElement oElement, string sSourceName, int idElement)
            {
                cErrorElementList oEitem = (cErrorElementList)this.m_hErrorsList[oElement];

                if (oEitem != null)
                {
                    // Lowercasing lets the reverse lookup ignore the case of the source name.
                    string key = sSourceName.ToLower() + "->" + idElement.ToString();
                    this.m_hErrorsTemporalList.Add(key, oEitem);
                    this.m_hErrorsList.Remove(oElement);
                }
            }

            /// <summary>
            /// Moves parked errors back onto an element by rebuilding the same string key.
            /// </summary>
            internal void ReassignsErrorsAsNormal(cElement oElement, string sSourceName, int idElement)
            {
                string key = sSourceName.ToLower() + "->" + idElement.ToString();
                cErrorElementList oEitem = (cErrorElementList)this.m_hErrorsTemporalList[key];

                if (oEitem != null)
                {
                    this.m_hErrorsTemporalList.Remove(key);
                    oEitem.m_oElement = oElement;

                    this.m_hErrorsList.Add(oElement, oEitem);
                }
            }

            /// <summary>
            /// Moves back every parked list whose source part equals the file's name, ignoring
            /// case, by fetching the element with that id from the file's cursor.
            /// </summary>
            internal void ReassignsErrorsAsNormal(cGisFile oOwnerFile)
            {
                string sTmpKey, sSourceName;
                cElement oElement = null;
                cErrorElementList oEitem = null;

                string sOSN = oOwnerFile.SourceName;
                int idFeature = -1;

                ArrayList oRemovingList = new ArrayList();

                // Keys are collected during the scan and removed afterwards, since removing
                // entries while enumerating a Hashtable throws.
                foreach (DictionaryEntry oEntry in this.m_hErrorsTemporalList)
                {
                    sTmpKey = (string)oEntry.Key;

                    // The key is split at the first "->": the text before it is the source name
                    // and the text after it the element id.
                    idFeature = sTmpKey.IndexOf("->");
                    sSourceName = sTmpKey.Substring(0, idFeature);
                    idFeature = Convert.ToInt32(sTmpKey.Substring(idFeature + 2));

                    if (string.Compare(sSourceName, sOSN, true) == 0)
                    {
                        // The element comes from the file's cursor by id, so the id must still
                        // address the same element in the reopened file.
                        oElement = oOwnerFile.FeatureCursor.GetElement(idFeature, true);
                        oEitem = (cErrorElementList)oEntry.Value;
                        oEitem.m_oElement = oElement;

                        this.m_hErrorsList.Add(oElement, oEitem);

                        oRemovingList.Add(sTmpKey);
                    }
                }

                if (oRemovingList.Count > 0)
                {
                    foreach (string rKey in oRemovingList)
                        this.m_hErrorsTemporalList.Remove(rKey);

                    oRemovingList.Clear();
                }
            }

            /// <summary>
            /// Builds a closed square outline of side dPointFigureSize centered on the point, then
            /// a sixth point at the center. Size 2 at (10,10) gives (9,9), (9,11), (11,11), (11,9),
            /// (9,9) and (10,10).
            /// </summary>
            private static cElement MakeErrorFigure(tPoint3D pt, double dPointFigureSize)
            {
                double d = 0.5 * dPointFigureSize;

                // All points keep the z of the given point.
                cElement oErrorFigure = new cElement()
                {
                    Type = eGeometryTypes.Line,
                    Geometry =
                    {
                        NumPoints = 6,
                        pPoints = new tPoint3D[] {
							new tPoint3D( pt.x - d, pt.y - d, pt.z ),
							new tPoint3D( pt.x - d, pt.y + d, pt.z ),
							new tPoint3D( pt.x + d, pt.y + d, pt.z ),
							new tPoint3D( pt.x + d, pt.y - d, pt.z ),
							new tPoint3D( pt.x - d, pt.y - d, pt.z ),
							new tPoint3D( pt.x    , pt.y    , pt.z )
						}
                    }
                };

                return oErrorFigure;
            }

            /// <summary>
            /// Keeps any existing properties, adds defaults for missing shape, Feature, Level,
            /// Color, Style, Weight and Layer, and then lets the feature overwrite them from its
            /// symbology.
            /// </summary>
            private static void MakeErrorFigureProperties(cElement oErrorFigure, cFeature oEcfFeature)
            {
                ArrayList oProperties;

                if (oErrorFigure.pProperties != null)
                    oProperties = new ArrayList(oErrorFigure.pProperties);
                else
                    oProperties = new ArrayList();

                cErrorsHandler.EnsurePropertyExist(oProperties, "shape", ePropertyTypes.Geometry, oErrorFigure.Type);
                cErrorsHandler.EnsurePropertyExist(oProperties, "Feature", ePropertyTypes.Integer, oEcfFeature.id);
                cErrorsHandler.EnsurePropertyExist(oProperties, "Level", ePropertyTypes.Integer, 1);
                cErrorsHandler.EnsurePropertyExist(oProperties, "Color", ePropertyTypes.Integer, 0);
                cErrorsHandler.EnsurePropertyExist(oProperties, "Style", ePropertyTypes.Integer, 0);
                cErrorsHandler.EnsurePropertyExist(oProperties, "Weight", ePropertyTypes.Integer, 0);
                cErrorsHandler.EnsurePropertyExist(oProperties, "Layer", ePropertyTypes.String, string.Empty);

                oErrorFigure.pProperties = (cProperty[])oProperties.ToArray(typeof(cProperty));
                // The definition is built from the figure's own properties, so no field is missing
                // and no rebuild happens during normalizing.
                oEcfFeature.NormalizeProperties(oErrorFigure, new cFieldsDef(oErrorFigure.pProperties));
            }

            /// <summary>
            /// Adds the property with the given default only when no property of that name exists.
            /// </summary>
            private static void EnsurePropertyExist(ArrayList oProperties, string sPropertyName, ePropertyTypes ePropertyType, object value)
            {
                if (cProperty.IndexOfProperty(sPropertyName, oProperties) == -1)
                    oProperties.Add(new cProperty(sPropertyName, ePropertyType, value));
            }

            //
            // AppendError:
            //
            public cErrorItem AppendError(cGisFile oOwnerFile, cElement oElement, int iErrorCode, cErrorsHandler.eErrorStates eErrorState, tPoint3D oLocation, cElement oErrorFigure, string sErrorMessage, Object userData)
            {
                // The central add path. It runs the cancelable event, resolves the error code as a
                // feature id, turns point and polygon figures into drawable outlines, attaches
                // symbology, stores the item under its element, and then raises the added event,
                // registers the owner file and counts the error. A duplicate item is returned
                // early, with no event and no count.
                if (this.OnAddingError != null)
                {
                    CancelEventArgs oCancelEventArgs = new CancelEventArgs(false);
                    this.OnAddingError(this.m_oEcfContext, oOwnerFile, oElement, iErrorCode, eErrorState, oLocation, oErrorFigure, sErrorMessage, oCancelEventArgs);

                    if (oCancelEventArgs.Cancel == true)
                        return null;
                }

                // Error codes are feature ids in this catalog; an unknown code throws with the
                // source name in the message.
                cFeature oEcfFeature = this.m_oEcfContext.GetFeature(iErrorCode);

                if (oEcfFeature == null)
                    throw new Exception(string.Format(
                        ResourceHelper.GetString("EcfConfiguration.PromptInvalidErrorID"),
                        iErrorCode, this.m_oEcfContext.SourceName
                    ));

                // Null or empty figures are dropped with a null result and no event.
                if (oErrorFigure == null || oErrorFigure.Geometry.NumPoints <= 0)
                    return null;

                bool bVirtualError = false;

                // With no element but a real location, a point element is made with id -9999 and
                // tracked as virtual; its errors are saved with record -9999.
                if (oElement == null)
                    if (oLocation.IsDummy() == false)
                    {
                        oElement = oOwnerFile.MakePoint(oLocation);
                        oElement.id = -9999;
                        bVirtualError = true;
                    }

                // The figure carries the error code as its feature id, so saved rows record it in
                // the Feature column.
                oErrorFigure.idFeature = iErrorCode;

                // The repeated-control flag is copied from the element to the figure.
                if ((oElement.State & eGeometryStates.ControlRepeated) != 0)
                    oErrorFigure.State |= eGeometryStates.ControlRepeated;

                // A shape figure is turned into a line, so it is drawn as its outline. The user's
                // element keeps its type.
                if (oErrorFigure.Type == eGeometryTypes.Polygon)
                    oErrorFigure.Type = eGeometryTypes.Line;
                else
                    if (oErrorFigure.Type == eGeometryTypes.Point || oErrorFigure.Geometry.NumPoints == 1)
                    {
                        // A point figure, or one with a single vertex, is replaced by the square
                        // marker around the location, or around the element's centroid when the
                        // location is a dummy.
                        cElement oOldErrorFigure = oErrorFigure;

                        oErrorFigure = cErrorsHandler.MakeErrorFigure(
                            (oLocation.IsDummy() == false) ? oLocation : oElement.GetCentroid(eCentroidSearchingModes.Normal),
                            this.PointFigureSize);

                        // The replacement keeps the old figure's properties.
                        oErrorFigure.pProperties = oOldErrorFigure.pProperties;
                    }

                // Properties are set after the figure type is final, so the shape property matches
                // the drawn geometry.
                cErrorsHandler.MakeErrorFigureProperties(oErrorFigure, oEcfFeature);

                // Lists are keyed by element object, so errors join an existing list only when the
                // same element key is passed.
                cErrorElementList oErrorElementList = (cErrorElementList)this.m_hErrorsList[oElement];
                cErrorItem oNewErrorItem = null;

                // The first error for an element creates its list, and virtual elements are also
                // recorded in the virtual table.
                if (oErrorElementList == null)
                {
                    oErrorElementList = new cErrorElementList(oOwnerFile, oElement, iErrorCode, eErrorState, oLocation, oErrorFigure, sErrorMessage, out oNewErrorItem);
                    this.m_hErrorsList.Add(oElement, oErrorElementList);
                    if (bVirtualError == true)
                        this.m_hVirtualList.Add(oElement, oErrorElementList);
                }
                else
                {
                    bool bAlreadyExist;
                    oNewErrorItem = oErrorElementList.AppendError(iErrorCode, eErrorState, oLocation, oErrorFigure, sErrorMessage, out bAlreadyExist);

                    // A duplicate stops here, so the added event, file registration and count only
                    // happen for new items.
                    if (bAlreadyExist == true)
                        return oNewErrorItem;
                }

                // Virtual errors report a null element to listeners.
                if (this.OnAddedError != null)
                    this.OnAddedError(this.m_oEcfContext, oOwnerFile, (bVirtualError == true) ? null : oElement, oNewErrorItem, userData);

                // Each file is registered once, with a closing handler that saves and drops its
                // errors when the file closes.
                if (this.m_hOwnerFileList[oOwnerFile] == null)
                {
                    this.m_hOwnerFileList.Add(oOwnerFile, oOwnerFile);
                    oOwnerFile.OnClosing += new EventHandler(this.OwnerFile_OnClosing);
                }

                // Only new, stored items are counted.
                this.m_iTotalErrorsCount++;

                return oNewErrorItem;
            }

            /// <summary>
            /// Same as the full form with an empty message.
            /// </summary>
            public cErrorItem AppendError(cGisFile oOwnerFile, cElement oElement, int iErrorCode, cErrorsHandler.eErrorStates eErrorState, tPoint3D oLocation, cElement oErrorFigure, Object userData)
            {
                return this.AppendError(oOwnerFile, oElement, iErrorCode, eErrorState, oLocation, oErrorFigure, string.Empty, userData);
            }

            /// <summary>
            /// Builds the figure from a figure kind: a square marker, a circle of radius half the
            /// point size, or an outline of the element's extent. A point or circle needs a
            /// location or an element for its centroid; an envelope needs an element or a location
            /// and otherwise throws.
            /// </summary>
            public cErrorItem AppendError(cGisFile oOwnerFile, cElement oElement, int iErrorCode, cErrorsHandler.eErrorStates eErrorState, tPoint3D oLocation, cErrorsHandler.eFigureTypes eErrorFigure, string sErrorMessage, Object userData)
            {
                switch (eErrorFigure)
                {
                    // A dummy location is replaced by the element's centroid when an element is
                    // given.
                    case cErrorsHandler.eFigureTypes.Point:
                        if (oLocation.IsDummy() == true)
                            if (oElement != null)
                                oLocation = oElement.GetCentroid(eCentroidSearchingModes.Normal);

                        return this.AppendError(oOwnerFile, oElement, iErrorCode, eErrorState, oLocation, cErrorsHandler.MakeErrorFigure(oLocation, this.PointFigureSize), sErrorMessage, userData);

                    // PointFigureSize 2 gives a circle of radius 1.
                    case cErrorsHandler.eFigureTypes.Ellipse:
                        if (oLocation.IsDummy() == true)
                            if (oElement != null)
                                oLocation = oElement.GetCentroid(eCentroidSearchingModes.Normal);

                        return this.AppendError(oOwnerFile, oElement, iErrorCode, eErrorState, oLocation, cEllipse.CreateCircle(oLocation, 0.5 * this.PointFigureSize, true), sErrorMessage, userData);

                    // The element's extent becomes a line outline, so it is drawn rather than
                    // filled.
                    case cErrorsHandler.eFigureTypes.Envelope:
                        if (oElement != null)
                        {
                            cElement oErrorFigure = oElement.GetExtent().ToElement();
                            oErrorFigure.Type = eGeometryTypes.Line;

                            return this.AppendError(oOwnerFile, oElement, iErrorCode, eErrorState, oLocation, oErrorFigure, sErrorMessage, userData);
                        }
                        else
                            if (oLocation.IsDummy() == false)
                            {
                                // Without an element, a rectangle around the location is grown by
                                // half the point size on each side, giving a square of side
                                // PointFigureSize.
                                cExtent gExt = new cExtent(new tPoint3D[] { oLocation });
                                gExt.OffsetRectangle(0.5 * this.PointFigureSize, 0.5 * this.PointFigureSize);

                                cElement gElement = gExt.ToElement();
                                gElement.Type = eGeometryTypes.Line;

                                return this.AppendError(oOwnerFile, oElement, iErrorCode, eErrorState, oLocation, gElement, sErrorMessage, userData);
                            }
                            else
                                throw new ArgumentNullException("Element / Location");
                }

                return null;
            }

            public cErrorItem AppendError(cGisFile oOwnerFile, cElement oElement, int iErrorCode, cErrorsHandler.eErrorStates eErrorState, tPoint3D oLocation, cErrorsHandler.eFigureTypes eErrorFigure, Object userData)
            {
                return this.AppendError(oOwnerFile, oElement, iErrorCode, eErrorState, oLocation, eErrorFigure, string.Empty, userData);
            }

            /// <summary>
            /// A dummy location means the figure alone positions the error.
            /// </summary>
            public cErrorItem AppendError(cGisFile oOwnerFile, cElement oElement, int iErrorCode, cErrorsHandler.eErrorStates eErrorState, cElement oErrorFigure, string sErrorMessage, Object userData)
            {
                return this.AppendError(oOwnerFile, oElement, iErrorCode, eErrorState, new tPoint3D(true), oErrorFigure, sErrorMessage, userData);
            }

            public cErrorItem AppendError(cGisFile oOwnerFile, cElement oElement, int iErrorCode, cErrorsHandler.eErrorStates eErrorState, cElement oErrorFigure, Object userData)
            {
                return this.AppendError(oOwnerFile, oElement, iErrorCode, eErrorState, new tPoint3D(true), oErrorFigure, string.Empty, userData);
            }

            public cErrorItem AppendError(cGisFile oOwnerFile, cElement oElement, int iErrorCode, cErrorsHandler.eErrorStates eErrorState, cErrorsHandler.eFigureTypes eErrorFigure, string sErrorMessage, Object userData)
            {
                return this.AppendError(oOwnerFile, oElement, iErrorCode, eErrorState, new tPoint3D(true), eErrorFigure, sErrorMessage, userData);
            }

            public cErrorItem AppendError(cGisFile oOwnerFile, cElement oElement, int iErrorCode, cErrorsHandler.eErrorStates eErrorState, cErrorsHandler.eFigureTypes eErrorFigure, Object userData)
            {
                return this.AppendError(oOwnerFile, oElement, iErrorCode, eErrorState, new tPoint3D(true), eErrorFigure, string.Empty, userData);
            }

            /// <summary>
            /// Picks the figure kind from the feature's type: point and line features get the
            /// square marker, ellipse features a circle, and the rest, such as polygons, text and
            /// cells, an envelope. An unknown code throws before any figure is built.
            /// </summary>
            public cErrorItem AppendError(cGisFile oOwnerFile, cElement oElement, int iErrorCode, cErrorsHandler.eErrorStates eErrorState, tPoint3D oLocation, string sErrorMessage, Object userData)
            {
                cFeature oFeature = this.m_oEcfContext.GetFeature(iErrorCode);

                if (oFeature == null)
                    throw new Exception(string.Format(
                        ResourceHelper.GetString("EcfConfiguration.PromptInvalidErrorID"),
                        iErrorCode.ToString(), this.m_oEcfContext.SourceName));

                // Tested first; ellipse features are polygons, so they never pass this test and
                // reach the next one.
                if (oFeature.IsPointType() == true || oFeature.IsLineType() == true)
                    return this.AppendError(oOwnerFile, oElement, iErrorCode, eErrorState, oLocation, cErrorsHandler.eFigureTypes.Point, sErrorMessage, userData);

                if (oFeature.IsEllipseType() == true)
                    return this.AppendError(oOwnerFile, oElement, iErrorCode, eErrorState, oLocation, cErrorsHandler.eFigureTypes.Ellipse, sErrorMessage, userData);

                // Everything else is framed by its envelope, which needs an element or a location.
                return this.AppendError(oOwnerFile, oElement, iErrorCode, eErrorState, oLocation, cErrorsHandler.eFigureTypes.Envelope, sErrorMessage, userData);
            }

            public cErrorItem AppendError(cGisFile oOwnerFile, cElement oElement, int iErrorCode, cErrorsHandler.eErrorStates eErrorState, tPoint3D oLocation, Object userData)
            {
                return this.AppendError(oOwnerFile, oElement, iErrorCode, eErrorState, oLocation, string.Empty, userData);
            }

            public cErrorItem AppendError(cGisFile oOwnerFile, cElement oElement, int iErrorCode, cErrorsHandler.eErrorStates eErrorState, string sErrorMessage, Object userData)
            {
                return this.AppendError(oOwnerFile, oElement, iErrorCode, eErrorState, new tPoint3D(true), sErrorMessage, userData);
            }

            public cErrorItem AppendError(cGisFile oOwnerFile, cElement oElement, int iErrorCode, cErrorsHandler.eErrorStates eErrorState, Object userData)
            {
                return this.AppendError(oOwnerFile, oElement, iErrorCode, eErrorState, new tPoint3D(true), string.Empty, userData);
            }

            /// <summary>
            /// Adds the same error to each element. Canceled or rejected items are left out, and
            /// when none were stored it returns null rather than an empty array.
            /// </summary>
            public cErrorItem[] AppendError(cGisFile oOwnerFile, cElements oElements, int iErrorCode, cErrorsHandler.eErrorStates eErrorState, string sErrorMessage, Object userData)
            {
                ArrayList pResults = new ArrayList();

                foreach (cElement oElement in oElements)
                {
                    cErrorItem oItem = this.AppendError(oOwnerFile, oElement, iErrorCode, eErrorState, sErrorMessage, userData);

                    if (oItem != null)
                        pResults.Add(oItem);
                }

                // Null means nothing was stored.
                return (pResults.Count > 0) ? (cErrorItem[])pResults.ToArray(typeof(cErrorItem)) : null;
            }

            public cErrorItem[] AppendError(cGisFile oOwnerFile, cElements oElements, int iErrorCode, cErrorsHandler.eErrorStates eErrorState, Object userData)
            {
                return this.AppendError(oOwnerFile, oElements, iErrorCode, eErrorState, string.Empty, userData);
            }

            /// <summary>
            /// Includes the virtual point elements made for errors with no element.
            /// </summary>
            public cElement[] AvaliableElementsWithErrors()
            {
                int i = 0;
                cElement[] pResults = new cElement[this.m_hErrorsList.Count];

                foreach (cElement oElement in this.m_hErrorsList.Keys)
                    pResults[i++] = oElement;

                return pResults;
            }
            #region Get & Remove

            /// <summary>
            /// An element with no errors gives an empty array, never null.
            /// </summary>
            public cErrorItem[] GetErrors(cElement oElement, int[] pErrorCodes)
            {
                cErrorElementList oErrorElementList = (cErrorElementList)this.m_hErrorsList[oElement];

                if (oErrorElementList != null)
                {
                    ArrayList pResults = new ArrayList();

                    foreach (cErrorItem oErrorItem in oErrorElementList.ErrorList)
                        if (pErrorCodes == null || oErrorItem.IsAsErrorCode(pErrorCodes) == true)
                            pResults.Add(oErrorItem);

                    return (cErrorItem[])pResults.ToArray(typeof(cErrorItem));
                }

                // Unknown elements give an empty array.
                return new cErrorItem[0];
            }

            public cErrorItem[] GetErrors(cElement oElement, int iErrorCode)
            {
                return this.GetErrors(oElement, new int[] { iErrorCode });
            }

            public cErrorItem[] GetErrors(cElement oElement)
            {
                return this.GetErrors(oElement, null);
            }

            public cErrorItem[] GetErrors(cElement oElement, int[] pErrorCodes, cErrorsHandler.eErrorStates eErrorState)
            {
                cErrorElementList oErrorElementList = (cErrorElementList)this.m_hErrorsList[oElement];

                if (oErrorElementList != null)
                {
                    ArrayList pResults = new ArrayList();

                    foreach (cErrorItem oErrorItem in oErrorElementList.ErrorList)
                        if (pErrorCodes == null || oErrorItem.IsAsErrorCode(pErrorCodes, eErrorState) == true)
                            pResults.Add(oErrorItem);

                    return (cErrorItem[])pResults.ToArray(typeof(cErrorItem));
                }

                return new cErrorItem[0];
            }

            public cErrorItem[] GetErrors(cElement oElement, int iErrorCode, cErrorsHandler.eErrorStates eErrorState)
            {
                return this.GetErrors(oElement, new int[] { iErrorCode }, eErrorState);
            }

            public cErrorItem[] GetErrors(cElement oElement, cErrorsHandler.eErrorStates eErrorState)
            {
                return this.GetErrors(oElement, null, eErrorState);
            }

            /// <summary>
            /// Concatenates the per-element results in element order.
            /// </summary>
            public cErrorItem[] GetErrors(cElements oElements, int[] pErrorCodes)
            {
                ArrayList pResults = new ArrayList();
                cErrorItem[] pItems;

                foreach (cElement oElement in oElements)
                {
                    pItems = this.GetErrors(oElement, pErrorCodes);

                    if (pItems != null && pItems.Length > 0)
                        pResults.AddRange(pItems);
                }

                return (cErrorItem[])pResults.ToArray(typeof(cErrorItem));
            }

            public cErrorItem[] GetErrors(cElements oElements, int iErrorCode)
            {
                return this.GetErrors(oElements, new int[] { iErrorCode });
            }

            public cErrorItem[] GetErrors(cElements oElements)
            {
                return this.GetErrors(oElements, null);
            }

            public cErrorItem[] GetErrors(cElements oElements, int[] pErrorCodes, cErrorsHandler.eErrorStates eErrorState)
            {
                ArrayList pResults = new ArrayList();
                cErrorItem[] pItems;

                foreach (cElement oElement in oElements)
                {
                    pItems = this.GetErrors(oElement, pErrorCodes, eErrorState);

                    if (pItems != null && pItems.Length > 0)
                        pResults.AddRange(pItems);
                }

                return (cErrorItem[])pResults.ToArray(typeof(cErrorItem));
            }

            public cErrorItem[] GetErrors(cElements oElements, int iErrorCode, cErrorsHandler.eErrorStates eErrorState)
            {
                return this.GetErrors(oElements, new int[] { iErrorCode }, eErrorState);
            }

            public cErrorItem[] GetErrors(cElements oElements, cErrorsHandler.eErrorStates eErrorState)
            {
                return this.GetErrors(oElements, null, eErrorState);
            }

            /// <summary>
            /// Scans the file's elements; virtual errors are keyed by points made outside the file,
            /// so they are not found here.
            /// </summary>
            public cErrorItem[] GetErrors(cGisFile oGisFile, int[] pErrorCodes)
            {
                ArrayList pResults = new ArrayList();
                cErrorItem[] pItems;

                foreach (cElement oElement in oGisFile.ToElements())
                {
                    pItems = this.GetErrors(oElement, pErrorCodes);

                    if (pItems != null && pItems.Length > 0)
                        pResults.AddRange(pItems);
                }

                return (cErrorItem[])pResults.ToArray(typeof(cErrorItem));
            }

            public cErrorItem[] GetErrors(cGisFile oGisFile, int iErrorCode)
            {
                return this.GetErrors(oGisFile, new int[] { iErrorCode });
            }

            public cErrorItem[] GetErrors(cGisFile oGisFile)
            {
                return this.GetErrors(oGisFile, null);
            }

            public cErrorItem[] GetErrors(cGisFile oGisFile, int[] pErrorCodes, cErrorsHandler.eErrorStates eErrorState)
            {
                ArrayList pResults = new ArrayList();
                cErrorItem[] pItems;

                foreach (cElement oElement in oGisFile.ToElements())
                {
                    pItems = this.GetErrors(oElement, pErrorCodes, eErrorState);

                    if (pItems != null && pItems.Length > 0)
                        pResults.AddRange(pItems);
                }

                return (cErrorItem[])pResults.ToArray(typeof(cErrorItem));
            }

            public cErrorItem[] GetErrors(cGisFile oGisFile, int iErrorCode, cErrorsHandler.eErrorStates eErrorState)
            {
                return this.GetErrors(oGisFile, new int[] { iErrorCode }, eErrorState);
            }

            public cErrorItem[] GetErrors(cGisFile oGisFile, cErrorsHandler.eErrorStates eErrorState)
            {
                return this.GetErrors(oGisFile, null, eErrorState);
            }


            /// <summary>
            /// Removes matching items from one element's list and raises one removed event per
            /// item. When the list becomes empty the element key is removed as well.
            /// </summary>
            public bool RemoveErrors(cElement oElement, int[] pErrorCodes)
            {
                bool bResult = false;
                cErrorElementList oErrorElementList = (cErrorElementList)this.m_hErrorsList[oElement];

                if (oErrorElementList != null)
                {
                    cErrorList oList = oErrorElementList.ErrorList;

                    // Walking backwards keeps RemoveAt from shifting items that have not been
                    // visited yet.
                    for (int i = oList.Count - 1; i >= 0; i--)
                    {
                        cErrorItem oErrorItem = oList[i];

                        if (pErrorCodes == null || oErrorItem.IsAsErrorCode(pErrorCodes) == true)
                        {
                            this.m_iTotalErrorsCount--;
                            this.m_iTotalRemoveCount++;
                            oList.RemoveAt(i);

                            if (this.OnRemovedError != null)
                                this.OnRemovedError(this.m_oEcfContext, oErrorElementList.OwnerFile, oErrorElementList.Element, oErrorItem);

                            bResult = true;
                        }
                    }

                    // An element whose list is empty is dropped so it no longer counts as having
                    // errors.
                    if (oList.Count == 0)
                        this.m_hErrorsList.Remove(oElement);
                }

                return bResult;
            }

            public bool RemoveErrors(cElement oElement, int iErrorCode)
            {
                return this.RemoveErrors(oElement, new int[] { iErrorCode });
            }

            /// <summary>
            /// Same as the code overload, with the all-bits state test added.
            /// </summary>
            public bool RemoveErrors(cElement oElement, int[] pErrorCodes, cErrorsHandler.eErrorStates eErrorState)
            {
                bool bResult = false;
                cErrorElementList oErrorElementList = (cErrorElementList)this.m_hErrorsList[oElement];

                if (oErrorElementList != null)
                {
                    cErrorList oList = oErrorElementList.ErrorList;

                    for (int i = oList.Count - 1; i >= 0; i--)
                    {
                        cErrorItem oErrorItem = oList[i];

                        if (pErrorCodes == null || oErrorItem.IsAsErrorCode(pErrorCodes, eErrorState) == true)
                        {
                            this.m_iTotalErrorsCount--;
                            this.m_iTotalRemoveCount++;
                            oList.RemoveAt(i);

                            if (this.OnRemovedError != null)
                                this.OnRemovedError(this.m_oEcfContext, oErrorElementList.OwnerFile, oErrorElementList.Element, oErrorItem);

                            bResult = true;
                        }
                    }

                    if (oList.Count == 0)
                        this.m_hErrorsList.Remove(oElement);
                }

                return bResult;
            }

            public bool RemoveErrors(cElement oElement, int iErrorCode, cErrorsHandler.eErrorStates eErrorState)
            {
                return this.RemoveErrors(oElement, new int[] { iErrorCode }, eErrorState);
            }

            public bool RemoveErrors(cElement oElement, cErrorsHandler.eErrorStates eErrorState)
            {
                return this.RemoveErrors(oElement, null, eErrorState);
            }

            /// <summary>
            /// Removes one item from whichever list holds it. The item is compared by reference, so
            /// an equal but distinct item is not removed.
            /// </summary>
            public bool RemoveErrors(cErrorItem oErrorItem)
            {
                bool bResult = false;
                ArrayList pElements = new ArrayList();

                // Emptied elements are gathered and removed after the scan, because a Hashtable
                // cannot change while its values are being enumerated.
                foreach (cErrorElementList oErrorElementList in this.m_hErrorsList.Values)
                    if (oErrorElementList != null)
                    {
                        cErrorList oList = oErrorElementList.ErrorList;

                        for (int i = oList.Count - 1; i >= 0; i--)
                        {
                            cErrorItem oItem = oList[i];

                            if (oItem == oErrorItem)
                            {
                                this.m_iTotalErrorsCount--;
                                this.m_iTotalRemoveCount++;
                                oList.RemoveAt(i);

                                if (this.OnRemovedError != null)
                                    this.OnRemovedError(this.m_oEcfContext, oErrorElementList.OwnerFile, oErrorElementList.Element, oItem);

                                bResult = true;
                            }
                        }

                        // Lists that were already empty are dropped as well.
                        if (oList.Count == 0)
                            pElements.Add(oErrorElementList.Element);
                    }

                foreach (cElement oElement in pElements)
                    this.m_hErrorsList.Remove(oElement);

                return bResult;
            }

            /// <summary>
            /// True when any of the items was removed; a null array gives false.
            /// </summary>
            public bool RemoveErrors(cErrorItem[] pErrorItems)
            {
                bool bResult = false;

                if (pErrorItems != null)
                    foreach (cErrorItem oErrorItem in pErrorItems)
                        bResult |= this.RemoveErrors(oErrorItem);

                return bResult;
            }

            /// <summary>
            /// Drops every error of an element at once; the counts change by the list size.
            /// </summary>
            public bool RemoveErrors(cElement oElement)
            {
                cErrorElementList oErrorElementList = (cErrorElementList)this.m_hErrorsList[oElement];

                if (oErrorElementList != null)
                {
                    this.m_iTotalErrorsCount -= oErrorElementList.ErrorList.Count;
                    this.m_iTotalRemoveCount += oErrorElementList.ErrorList.Count;

                    // The key is removed before the events fire, so a listener that queries this
                    // element finds no errors.
                    this.m_hErrorsList.Remove(oElement);

                    // Events fire only when someone listens, one per item, with the list still
                    // intact.
                    if (this.OnRemovedError != null)
                        foreach (cErrorItem oErrorItem in oErrorElementList.ErrorList)
                            this.OnRemovedError(this.m_oEcfContext, oErrorElementList.OwnerFile, oErrorElementList.Element, oErrorItem);

                    return true;
                }

                return false;
            }
            #endregion

            /// <summary>
            /// Releases every registered owner file. With false each file goes through its closing
            /// handler, which saves its errors; with true the handler is unhooked and the file's
            /// error outputs are deleted. All tables and counters are then reset and OnClearErrors
            /// is raised.
            /// </summary>
            public void Clear(bool bDeleteErrorsFile)
            {
                if (this.m_hOwnerFileList.Count > 0)
                {
                    // Keys are copied first because the closing handler removes the file from the
                    // registry during the loop.
                    ArrayList oDummyList = new ArrayList(this.m_hOwnerFileList.Keys);

                    foreach (cGisFile oOwnerFile in oDummyList)
                    {
                        // EventArgs.Empty is not null, so the handler saves the errors before
                        // dropping them.
                        if (bDeleteErrorsFile == false)
                        {
                            this.OwnerFile_OnClosing(oOwnerFile, EventArgs.Empty);
                        }
                        else
                        {
                            oOwnerFile.OnClosing -= new EventHandler(this.OwnerFile_OnClosing);
                            this.DeleteErrorsFile(oOwnerFile);
                        }
                    }

                }

                // Also covers files that the delete branch did not remove from the registry.
                this.m_hOwnerFileList.Clear();

                this.m_iTotalErrorsCount = this.m_iTotalRemoveCount = 0;
                this.m_hErrorsList.Clear();
                this.m_hVirtualList.Clear();
                this.m_hErrorsTemporalList.Clear();

                // Raised after the reset, so a listener sees an empty handler.
                if (this.OnClearErrors != null)
                    this.OnClearErrors(this.m_oEcfContext, bDeleteErrorsFile);
            }

            /// <summary>
            /// Drops one file's errors without saving, since the closing handler saves only when
            /// its event arguments are not null, and optionally deletes the file's error outputs.
            /// </summary>
            public void Clear(cGisFile oOwnerFile, bool bDeleteErrorsFile)
            {
                // A file that was never registered has no errors to drop, but its outputs can
                // still be deleted.
                if (this.m_hOwnerFileList.ContainsKey(oOwnerFile))
                    this.OwnerFile_OnClosing(oOwnerFile, null);

                if (bDeleteErrorsFile)
                    this.DeleteErrorsFile(oOwnerFile);
            }

            /// <summary>
            /// Non-shape formats also switch on the XML extra file, because reloading from a
            /// drawing format reads the error details from that XML report.
            /// </summary>
            public cErrorsHandler.eSerializingFormats SerializingType
            {
                set
                {
                    if (value != eSerializingFormats.ShapeFile)
                        this.SerializingMode |= eSerializingModes.XmlExtraFile;

                    this.m_eSerializingType = value;
                }
                get
                {
                    return this.m_eSerializingType;
                }
            }
            /// <summary>
            /// Passed unchanged to file creation when the errors file is written.
            /// </summary>
            public Hashtable SerializingUserParameters;

            /// <summary>
            /// Builds the error file name from a directory, a base name and a format suffix. The
            /// directory is the configured one, or the output name's or source file's folder, or
            /// the temp folder; the base name is "global" in AllToOne mode and otherwise the table
            /// name. A shape file with base "roads" gives "roads.error.shp" in that directory.
            /// </summary>
            private string CompoundsErrorOutputName(cGisFile oSourceFile, string sOutputName, eSerializingModes eSerializingMode)
            {
                if (sOutputName == null)
                    sOutputName = string.Empty;

                string sErrorOutputDir = this.SerializingDirectory;
                string sErrorOutputName = "global";

                // Without a configured directory, an output name's folder beats the source file's
                // folder because it is tested second.
                if (sErrorOutputDir.Length <= 0)
                {
                    if (oSourceFile != null)
                        if (IGisRecordset.IsKindOfSourceFile(oSourceFile.SourceType) == true)
                            sErrorOutputDir = Path.GetDirectoryName(oSourceFile.SourceName);

                    if (sOutputName.Length > 0)
                        sErrorOutputDir = Path.GetDirectoryName(sOutputName);
                }

                // The temp folder is the last fallback, so a name is always produced.
                sErrorOutputDir = FileHelper.NormalizeDirectory((sErrorOutputDir.Length > 0) ? sErrorOutputDir : Path.GetTempPath());

                // AllToOne keeps "global" even when an output name is given; only its folder is
                // used.
                if ((eSerializingMode & eSerializingModes.AllToOne) == 0)
                {
                    if (oSourceFile != null)
                        sErrorOutputName = IGisRecordset.ExtractTableName(oSourceFile.SourceName);

                    if (sOutputName.Length > 0)
                        sErrorOutputName = IGisRecordset.ExtractTableName(sOutputName);
                }

                // Shape is the default suffix, so formats not listed fall back to it.
                string sFileExtension = "shp";

                switch (this.SerializingType)
                {
                    case eSerializingFormats.DgnsFileV7:
                        sFileExtension = "dgnv95";
                        break;

                    case eSerializingFormats.DgnsFileV8:
                        sFileExtension = "dgnv8";
                        break;

                    case eSerializingFormats.DxfsFile:
                        sFileExtension = "dxf";
                        break;

                    case eSerializingFormats.DwgsFile:
                        sFileExtension = "dwg";
                        break;
                }

                // The suffix always starts with ".error.", as in ".error.dgnv8".
                sFileExtension = ".error." + sFileExtension;

                // With SkipSaving the name points at an existing file when one is found, trying
                // the source file's own folder when the chosen folder has none; if neither exists
                // the regular name is returned.
                if ((eSerializingMode & eSerializingModes.SkipSaving) != 0)
                {
                    string pErrorOutputName = sErrorOutputDir + sErrorOutputName + sFileExtension;

                    if (!ExistsErrorsFile(pErrorOutputName))
                    {
                        if (oSourceFile != null)
                        {
                            if (IGisRecordset.IsKindOfSourceFile(oSourceFile.SourceType) == true)
                                pErrorOutputName = FileHelper.NormalizeDirectory(Path.GetDirectoryName(oSourceFile.SourceName)) + sErrorOutputName + sFileExtension;
                        }
                    }

                    if (ExistsErrorsFile(pErrorOutputName))
                        return pErrorOutputName;
                }

                return sErrorOutputDir + sErrorOutputName + sFileExtension;
            }

            /// <summary>
            /// Checks whether an error file exists. Drawing types are checked under the extension
            /// cut to its first four characters, so "roads.error.dgnv8" is looked for as
            /// "roads.error.dgn"; other file types are checked as named.
            /// </summary>
            public static bool ExistsErrorsFile(string sErrorSourceName)
            {
                if (sErrorSourceName != null && sErrorSourceName.Length > 0)
                {
                    eSourceTypes sourceType = IGisRecordset.TypeOfSource(sErrorSourceName);

                    if (IGisRecordset.IsKindOfSourceFile(sourceType) == true)
                    {
                        switch (sourceType)
                        {
                            case eSourceTypes.DgnsFile:
                            case eSourceTypes.DxfsFile:
                            case eSourceTypes.DwgsFile:
                                // The extension includes its dot, so four characters keep the dot
                                // and three letters.
                                string sExt = Path.GetExtension(sErrorSourceName);
                                return File.Exists(Path.ChangeExtension(sErrorSourceName, sExt.Substring(0, 4)));
                        }

                        // Other file-based types are checked under the name as given.
                        return File.Exists(sErrorSourceName);
                    }
                }

                return false;
            }

            /// <summary>
            /// Deletes the error output for a file together with its ".xml" and ".txt" reports. It
            /// needs a source file and a name whose type is recognized, otherwise it returns false
            /// and deletes nothing.
            /// </summary>
            public bool DeleteErrorsFile(cGisFile oSourceFile)
            {
                // The name is built with the current mode, as saving and loading do, so the same
                // file is found.
                string pErrOutputname = this.CompoundsErrorOutputName(oSourceFile, null, this.SerializingMode);

                if (oSourceFile != null && IGisRecordset.TypeOfSource(pErrOutputname) != eSourceTypes.Unknown)
                {
                    //XmlLog
                    string pXmlOutputError = Path.ChangeExtension(pErrOutputname, ".xml");

                    // Reports are removed first; the result reflects only the main error output.
                    if (File.Exists(pXmlOutputError) == true)
                        File.Delete(pXmlOutputError);

                    //TxtLog
                    string pTxtOutputError = Path.ChangeExtension(pErrOutputname, ".txt");

                    if (File.Exists(pTxtOutputError) == true)
                        File.Delete(pTxtOutputError);

                    //Source
                    return IGisRecordset.DeleteSource(pErrOutputname);
                }

                return false;
            }

            /// <summary>
            /// Writes one error output for a file, or for all errors when no file is given. The
            /// output is deleted, recreated with the errors table, and filled with unresolved
            /// errors, then virtual errors, then rows kept from a combined file, followed by
            /// optional text and XML reports. Returns whether any row was written, deleting the
            /// output when none was.
            /// </summary>
            internal bool SaveAs(cGisFile oSourceFile, string sOutputName, eSerializingModes eSerializingMode, bool bCreateSpatialIndexes, AddedErrorEventHandler OnSavedErrorEvent)
            {
                // SkipSaving turns saving off entirely.
                if ((eSerializingMode & eSerializingModes.SkipSaving) != 0)
                    return false;

                // Nothing stored, parked or removed means there is nothing to write or replace.
                if (this.m_hErrorsList.Count <= 0 && this.m_hErrorsTemporalList.Count <= 0 && this.m_iTotalRemoveCount == 0)
                    return false;

                cElement oSourceElement = null;

                // A virtual input file stores its errors under parked string keys, so lookups
                // below use "source->index" instead of the element.
                bool bVirtualInputFile = (oSourceFile != null && ((oSourceFile.State & eGeometryStates.VirtualPolygon) != 0));

                // The "source" column holds the real file name when there is one; memory sessions
                // and virtual inputs record the output name instead. LoadFromFile matches rows
                // against this column.
                string srcFileName = sOutputName;
                if (oSourceFile != null && bVirtualInputFile == false &&
                    oSourceFile.FeatureCursor.IsMemSession() == false)
                {
                    srcFileName = oSourceFile.SourceName;
                }


                if (srcFileName == null)
                    srcFileName = string.Empty;


                // The final output name is composed after the recorded source name was chosen, so
                // the column never holds the composed error name.
                sOutputName = this.CompoundsErrorOutputName(oSourceFile, sOutputName, eSerializingMode);
                cElements emptyElements = new cElements();

                // In AllToOne mode the combined file is read first and the rows of other sources
                // are kept; this source's rows are dropped because they are rewritten below.
                if ((eSerializingMode & eSerializingModes.AllToOne) != 0)
                    if (ExistsErrorsFile(sOutputName) == true)
                    {
                        cGisFile oForErasingFile = new cGisFile();

                        oForErasingFile.Open(sOutputName, true, false);
                        emptyElements = oForErasingFile.ToElements();

                        if (oSourceFile != null)
                        {
                            string sSourceName = oSourceFile.SourceName;

                            // Walking backwards keeps RemoveAt from shifting unvisited rows.
                            for (int i = emptyElements.Count - 1; i >= 0; i--)
                            {
                                oSourceElement = emptyElements[i];

                                string tmp = oSourceElement.GetProperty("source").Value.ToString();
                                if (string.Compare(sSourceName, tmp, true) == 0)
                                    emptyElements.RemoveAt(i);
                            }
                        }

                        oForErasingFile.Close();
                        oForErasingFile.Dispose();
                    }

                // The old output is deleted before creating a new one, so each save replaces the
                // file.
                IGisRecordset.DeleteSource(sOutputName);

                // Every row follows this definition, which the readers expect.
                cFieldsDef oErrorsTableDef = cErrorsHandler.CreateErrorsTableDef();
                Hashtable oExtraOutputs = null;

                // Report rows are gathered only when a text or XML report is asked for.
                if ((eSerializingMode & eSerializingModes.TxtExtraFile) != 0 ||
                     (eSerializingMode & eSerializingModes.XmlExtraFile) != 0)
                {
                    oExtraOutputs = new Hashtable();
                }

                cErrorElementList oErrorElementItem = null;
                bool bDataCreated = false;
                int idFeature = -1;

                cGisFile oOutputFile = new cGisFile();

                // The output shares the source file's transformers, which ToElement uses to map
                // each location back.
                if (null != oSourceFile)
                    oOutputFile.AssignTransformers(oSourceFile);

                // A creation failure is shown in a message box and ends the save with false.
                try
                {
                    oOutputFile.Create(sOutputName, eShapeFileType.LineZ, oErrorsTableDef, this.SerializingUserParameters);
                }
                catch (Exception oException)
                {
                    MessageBox.Show(string.Format(
                        ResourceHelper.GetString("EcfConfiguration.PromptCreateError"),
                        sOutputName, oException.Message),
                         ResourceHelper.GetString("Application.Title"),
                         MessageBoxButtons.OK, MessageBoxIcon.Hand);

                    return false;
                }

                // With a source file, its elements are walked in cursor order; otherwise parked
                // keys are used when any exist, else element keys.
                IEnumerator oEnumerator = (oSourceFile != null) ?
                    oSourceFile.FeatureCursor.GetEnumerator(false) :
                    (
                        this.m_hErrorsTemporalList.Count > 0 ?
                            this.m_hErrorsTemporalList.Keys.GetEnumerator() :
                            this.m_hErrorsList.Keys.GetEnumerator()
                    );

                while (oEnumerator.MoveNext())
                {
                    // String keys come from the parked table, whose lists hold their own element.
                    if (oEnumerator.Current is string)
                    {
                        oErrorElementItem = (cErrorElementList)this.m_hErrorsTemporalList[oEnumerator.Current];
                        oSourceElement = oErrorElementItem.m_oElement;
                    }
                    else
                    {
                        oErrorElementItem = null;
                        oSourceElement = oEnumerator.Current as cElement;
                    }

                    // Deleted elements and virtual points are skipped here; virtual errors are
                    // written after the loop.
                    if (((oSourceElement.State & eGeometryStates.Deleted) == 0) &&
                        (!this.m_hVirtualList.ContainsKey(oSourceElement)))
                    {

                        // With a file, the id is the position among the elements kept so far,
                        // counted from 0; without one, it is the element's own id.
                        idFeature = (oSourceFile == null) ? oSourceElement.id : (idFeature + 1);

                        // For virtual input files the parked table is looked up with the same key
                        // form used when errors were parked.
                        if (oErrorElementItem == null && bVirtualInputFile == true)
                        {
                            string key = oSourceFile.SourceName.ToLower() + "->" + idFeature.ToString();

                            oErrorElementItem = (cErrorElementList)this.m_hErrorsTemporalList[key];
                        }
                        else
                            if (oErrorElementItem == null)
                                oErrorElementItem = (cErrorElementList)this.m_hErrorsList[oSourceElement];

                        if (oErrorElementItem != null)
                        {
                            // Resolved items are not saved, so resolving an error drops it from
                            // the next file.
                            foreach (cErrorItem oError in oErrorElementItem.ErrorList)
                                if ((oError.State & eErrorStates.Resolved) == 0)
                                {
                                    // The row records the recorded source name and the element's
                                    // position or id.
                                    cElement oOutputElement = oError.ToElement(oOutputFile, oErrorsTableDef,
                                        srcFileName, idFeature);

                                    // Rows are grouped by error code for the reports before being
                                    // appended.
                                    cErrorsHandler.AcumulateErrorToExtraFile(oExtraOutputs, oOutputElement);

                                    oOutputFile.AppendElement(oOutputElement, true);
                                    oOutputFile.FeatureCursor.ReleaseElement(oOutputElement.id);

                                    if (OnSavedErrorEvent != null)
                                        OnSavedErrorEvent(this.m_oEcfContext, oSourceFile, oSourceElement, oError, null);

                                    bDataCreated = true;
                                }
                        }
                    }
                }

                // Virtual errors of this file are written with record -9999, which LoadFromFile
                // reads as "no element".
                if (this.m_hVirtualList.Count > 0 && oSourceFile != null)
                    foreach (cErrorElementList oDummyEitem in this.m_hVirtualList.Values)
                        if (oDummyEitem.OwnerFile == oSourceFile)
                            foreach (cErrorItem oError in oDummyEitem.ErrorList)
                                if ((oError.State & eErrorStates.Resolved) == 0)
                                {
                                    cElement oOutputElement = oError.ToElement(oOutputFile, oErrorsTableDef, srcFileName, -9999);

                                    cErrorsHandler.AcumulateErrorToExtraFile(oExtraOutputs, oOutputElement);

                                    oOutputFile.AppendElement(oOutputElement, true);
                                    oOutputFile.FeatureCursor.ReleaseElement(oOutputElement.id);

                                    if (OnSavedErrorEvent != null)
                                        OnSavedErrorEvent(this.m_oEcfContext, oSourceFile, null, oError, null);

                                    bDataCreated = true;
                                }

                // Rows kept from the combined file are transformed and appended after the new
                // rows.
                if (emptyElements.Count > 0)
                {
                    foreach (cElement oElement in emptyElements)
                    {
                        oOutputFile.ApplyTransformToElement(oElement);

                        cErrorsHandler.AcumulateErrorToExtraFile(oExtraOutputs, oElement);
                        oOutputFile.AppendElement(oElement, true);
                        oOutputFile.FeatureCursor.ReleaseElement(oElement.id);
                    }

                    emptyElements.Clear();
                    bDataCreated = true;
                }

                // The output is closed before the reports are written.
                oOutputFile.Close();
                oOutputFile.Dispose();
                oOutputFile = null;


                // Both report files are deleted whether or not new ones are written, so an old
                // report never outlives its data.
                if (oExtraOutputs != null)
                {
                    string pTxtOutputName = null;
                    pTxtOutputName = Path.ChangeExtension(sOutputName, ".txt");

                    if (File.Exists(pTxtOutputName) == true)
                        File.Delete(pTxtOutputName);

                    // A text report is written only when rows were written, grouped rows exist and
                    // the text mode flag is set.
                    if (bDataCreated == true)
                        if (oExtraOutputs.Count > 0)
                            if ((eSerializingMode & eSerializingModes.TxtExtraFile) != 0)
                            {
                                // ASCII encoding writes '?' for characters outside ASCII, such as
                                // accented letters in messages.
                                TextWriter oFwriter = new StreamWriter(pTxtOutputName, true, Encoding.ASCII);
                                string sOutputData;

                                // The header names the columns in the same order as the fields
                                // written below.
                                oFwriter.WriteLine("//ErrorID;Level;Color;Style;Weight;ErrorState;Message;SourceFile;ElementID;LocationPNT");

                                // Rows come out grouped by error code, in hash order of the codes.
                                foreach (ArrayList oItems in oExtraOutputs.Values)
                                {
                                    foreach (cProperty[] pProperty in oItems)
                                    {
                                        // Each field is followed by ';', so lines end with a
                                        // trailing separator, as in
                                        // "105;3;2;0;1;0;Overlap;roads.shp;42;10.5, 3, 0;".
                                        sOutputData = cProperty.GetProperty("Feature", pProperty).SafeValue.ToString() + ";";
                                        sOutputData += cProperty.GetProperty("Level", pProperty).SafeValue.ToString() + ";";
                                        sOutputData += cProperty.GetProperty("Color", pProperty).SafeValue.ToString() + ";";
                                        sOutputData += cProperty.GetProperty("Style", pProperty).SafeValue.ToString() + ";";
                                        sOutputData += cProperty.GetProperty("Weight", pProperty).SafeValue.ToString() + ";";
                                        sOutputData += cProperty.GetProperty("state", pProperty).SafeValue.ToString() + ";";
                                        sOutputData += cProperty.GetProperty("Message", pProperty).SafeValue.ToString() + ";";
                                        sOutputData += cProperty.GetProperty("source", pProperty).SafeValue.ToString() + ";";
                                        sOutputData += cProperty.GetProperty("elerecord", pProperty).SafeValue.ToString() + ";";
                                        sOutputData += cProperty.GetProperty("location", pProperty).SafeValue.ToString() + ";";

                                        oFwriter.WriteLine(sOutputData);
                                    }
                                }

                                oFwriter.Flush();
                                oFwriter.Close();
                            }

                    //
                    // Erase a previous XML error file
                    //
                    pTxtOutputName = Path.ChangeExtension(sOutputName, ".xml");

                    // The XML report path replaces the extension of the output name with ".xml".
                    if (File.Exists(pTxtOutputName) == true)
                        File.Delete(pTxtOutputName);

                    // Same conditions as the text report, with the XML mode flag.
                    if (bDataCreated == true)
                        if (oExtraOutputs.Count > 0)
                            if ((eSerializingMode & eSerializingModes.XmlExtraFile) != 0)
                            {
                                // Indented UTF-8 XML with an ErrorsList root, one ErrorCode
                                // element per code and one ErrorItem per row; LoadFromFile reads
                                // it back with the same names.
                                XmlTextWriter oXmlwriter = new XmlTextWriter(pTxtOutputName, Encoding.UTF8);
                                oXmlwriter.Formatting = Formatting.Indented;

                                oXmlwriter.WriteStartDocument();
                                oXmlwriter.WriteComment("Documento de errores de geoprocesamiento de entidades.");
                                oXmlwriter.WriteComment("Example Cartography Ltd. - support@mapping.example ");

                                oXmlwriter.WriteStartElement("ErrorsList");

                                IDictionaryEnumerator oDictEnumerator = oExtraOutputs.GetEnumerator();

                                while (oDictEnumerator.MoveNext())
                                {
                                    // The key is the Feature value that grouped the rows, so it is
                                    // the error code.
                                    int iErrorCode = Convert.ToInt32(oDictEnumerator.Key);
                                    ArrayList pItems = (ArrayList)oDictEnumerator.Value;

                                    oXmlwriter.WriteStartElement("ErrorCode");
                                    oXmlwriter.WriteAttributeString("ID", iErrorCode.ToString());

                                    foreach (cProperty[] pProperty in pItems)
                                    {
                                        // Attribute names differ in case from the field names, and
                                        // LoadFromFile reads them with these exact names.
                                        oXmlwriter.WriteStartElement("ErrorItem");

                                        oXmlwriter.WriteAttributeString("Feature", cProperty.GetProperty("Feature", pProperty).SafeValue.ToString());
                                        oXmlwriter.WriteAttributeString("Level", cProperty.GetProperty("Level", pProperty).SafeValue.ToString());
                                        oXmlwriter.WriteAttributeString("Color", cProperty.GetProperty("Color", pProperty).SafeValue.ToString());
                                        oXmlwriter.WriteAttributeString("Style", cProperty.GetProperty("Style", pProperty).SafeValue.ToString());
                                        oXmlwriter.WriteAttributeString("Weight", cProperty.GetProperty("Weight", pProperty).SafeValue.ToString());

                                        oXmlwriter.WriteAttributeString("State", cProperty.GetProperty("state", pProperty).SafeValue.ToString());
                                        oXmlwriter.WriteAttributeString("Message", cProperty.GetProperty("Message", pProperty).SafeValue.ToString());
                                        oXmlwriter.WriteAttributeString("Source", cProperty.GetProperty("source", pProperty).SafeValue.ToString());
                                        oXmlwriter.WriteAttributeString("Elerecord", cProperty.GetProperty("elerecord", pProperty).SafeValue.ToString());
                                        oXmlwriter.WriteAttributeString("Location", cProperty.GetProperty("location", pProperty).SafeValue.ToString());

                                        oXmlwriter.WriteEndElement();
                                    }

                                    oXmlwriter.WriteEndElement();
                                }

                                oXmlwriter.WriteEndElement();
                                oXmlwriter.WriteEndDocument();

                                oXmlwriter.Flush();
                                oXmlwriter.Close();
                                oXmlwriter = null;

                            }
                }

                // An output without rows is deleted, so no empty error file is left.
                if (bDataCreated == false)
                {
                    IGisRecordset.DeleteSource(sOutputName);
                }

                return bDataCreated;
            }

            /// <summary>
            /// Saves everything into one combined file. AllToOne keeps the base name "global", so
            /// the given name only supplies the folder when no directory is configured.
            /// </summary>
            public bool SaveAs(string sOutputName, bool bCreateSpatialIndexes, AddedErrorEventHandler OnSavedErrorEvent)
            {
                return this.SaveAs(null, sOutputName, eSerializingModes.AllToOne, bCreateSpatialIndexes, OnSavedErrorEvent);
            }

            /// <summary>
            /// Per-file save with the configured mode.
            /// </summary>
            public bool SaveAs(cGisFile oSourceFile, bool bCreateSpatialIndexes, AddedErrorEventHandler OnSavedErrorEvent)
            {
                return this.SaveAs(oSourceFile, null, this.SerializingMode, bCreateSpatialIndexes, OnSavedErrorEvent);
            }

            /// <summary>
            /// Saves every file that still has stored errors and returns true when any save wrote
            /// rows. Files whose errors are all parked are not included.
            /// </summary>
            public bool SaveAs(bool bCreateSpatialIndexes, AddedErrorEventHandler OnSavedErrorEvent)
            {
                bool bResult = false;

                Hashtable oHashOwnerFiles = new Hashtable();
                // Files are collected into a set first, so each is saved once however many
                // elements it has.
                foreach (cErrorElementList oErrorElementList in this.m_hErrorsList.Values)
                    if (!oHashOwnerFiles.ContainsKey(oErrorElementList.OwnerFile))
                        oHashOwnerFiles.Add(oErrorElementList.OwnerFile, oErrorElementList.OwnerFile);

                foreach (cGisFile oOwnerFile in oHashOwnerFiles.Keys)
                    bResult |= this.SaveAs(oOwnerFile, bCreateSpatialIndexes, OnSavedErrorEvent);

                return bResult;
            }

            /// <summary>
            /// Groups a copy of each row's property array under its Feature value.
            /// </summary>
            private static void AcumulateErrorToExtraFile(Hashtable hExtraOutputs, cElement oElement)
            {
                if (hExtraOutputs != null)
                {
                    int iErrorCode = ClassHelper.ToInt32(oElement.GetProperty("Feature").Value);

                    if (hExtraOutputs.ContainsKey(iErrorCode))
                    {
                        ArrayList xList = (ArrayList)hExtraOutputs[iErrorCode];
                        // Array.Clone copies the array only, so the copied rows share their
                        // property objects with the output element.
                        xList.Add(oElement.pProperties.Clone());
                    }
                    else
                    {
                        ArrayList xList = new ArrayList();
                        xList.Add(oElement.pProperties.Clone());

                        hExtraOutputs.Add(iErrorCode, xList);
                    }
                }
            }

            /// <summary>
            /// Layout of the errors table; widths cap stored values, for example 128 characters for
            /// messages.
            /// </summary>
            internal static cFieldsDef CreateErrorsTableDef()
            {
                cFieldsDef oErrorsTableDef = new cFieldsDef(new cFieldDef[] {
					new cFieldDef( "shape"    , ePropertyTypes.Geometry ),
					new cFieldDef( "Feature"  , ePropertyTypes.Integer  ,  11 ,  0  ),
					new cFieldDef( "Level"    , ePropertyTypes.Integer  ,  11 ,  0  ),
					new cFieldDef( "Color"    , ePropertyTypes.Integer  ,  11 ,  0  ),
					new cFieldDef( "Style"    , ePropertyTypes.Integer  ,  11 ,  0  ),
					new cFieldDef( "Weight"   , ePropertyTypes.Integer  ,  11 ,  0  ),
					new cFieldDef( "source"   , ePropertyTypes.String     , 255 ,  0  ),
					new cFieldDef( "elerecord", ePropertyTypes.Integer  ,  11 ,  0  ),
					new cFieldDef( "state"    , ePropertyTypes.Integer  ,  11 ,  0  ),
					new cFieldDef( "location" , ePropertyTypes.String     ,  64 ,  0  ),
					new cFieldDef( "message"  , ePropertyTypes.String     , 128 ,  0  ),
				});

                return oErrorsTableDef;
            }

            /// <summary>
            /// Rebuilds errors for a file from its saved output. Shape outputs carry every detail
            /// in their rows; drawing outputs carry only figures, so the XML report supplies the
            /// details and each report item is matched to a figure by location. Items of other
            /// sources, unknown codes or missing elements are skipped.
            /// </summary>
            public bool LoadFromFile(cGisFile oSourceFile, cGisFile.AddedElementEventHandler OnAddedElementEvent = null)
            {
                // The name is built before the null check; composing accepts a null file and falls
                // back to the configured names.
                string sLoadSourcename = this.CompoundsErrorOutputName(oSourceFile, null, this.SerializingMode);
                bool bLoadedErrors = false;

                if (oSourceFile == null)
                    return false;

                cFeature oFeature;
                tPoint3D tmpLocation;
                cElement oLocElement;
                cElement oErrorElement;
                int idFeature, idRecord;

                string sSourceName;
                string sMessage;
                string sLocation;

                // The branch depends on the configured format, so it must match the format used
                // when saving.
                if (this.SerializingType == eSerializingFormats.ShapeFile)
                {

                    if (File.Exists(sLoadSourcename) == false)
                        return false;

                    // The errors file takes the source file's transformers, so ApplyTransform
                    // below and its geometry use the same space as the source.
                    cGisFile pErrorsFile = new cGisFile();
                    pErrorsFile.AssignTransformers(oSourceFile);

                    if (pErrorsFile.Open(sLoadSourcename, true, true) == true)
                    {
                        foreach (cElement oErrorInputItem in pErrorsFile.FeatureCursor)
                        {
                            oLocElement = null;
                            // Only rows whose "source" equals this file's name, ignoring case, are
                            // loaded.
                            sSourceName = oErrorInputItem.GetProperty("source").Value.ToString();

                            if (string.Compare(sSourceName, oSourceFile.SourceName, true) == 0)
                            {
                                idFeature = (int)oErrorInputItem.GetProperty("Feature").Value;
                                idRecord = (int)oErrorInputItem.GetProperty("elerecord").Value;

                                sMessage = oErrorInputItem.GetProperty("message").Value.ToString();
                                oFeature = this.m_oEcfContext.GetFeature(idFeature);

                                if (oFeature != null)
                                {
                                    // A record other than -9999 must still exist in the file,
                                    // otherwise the row is skipped.
                                    if (idRecord != -9999)
                                    {
                                        oLocElement = oSourceFile.FeatureCursor.GetElement(idRecord, true);
                                        if (oLocElement == null)
                                            continue;
                                    }

                                    // An empty location text gives a dummy location.
                                    sLocation = oErrorInputItem.GetProperty("location").Value.ToString();
                                    tmpLocation = (sLocation.Length > 0) ?
                                        (tPoint3D)oSourceFile.ApplyTransform(new tPoint3D(sLocation)) :
                                        new tPoint3D(true);

                                    // The row is cloned and given error properties, so its
                                    // feature's symbology overwrites the defaults.
                                    oErrorElement = oErrorInputItem.Clone(eAssignDataModes.Clone, eAssignDataModes.Clone);
                                    cErrorsHandler.MakeErrorFigureProperties(oErrorElement, oFeature);

                                    oErrorElement.idFeature = idFeature;

                                    if (oLocElement != null)
                                        if ((oLocElement.State & eGeometryStates.ControlRepeated) != 0)
                                            oErrorElement.State |= eGeometryStates.ControlRepeated;

                                    // When the row carries symbology it replaces what normalizing
                                    // gave; otherwise the feature's first accepted values are
                                    // used.
                                    if (oErrorInputItem.GetProperty("Level") != null)
                                    {
                                        oErrorElement.SetProperty("Level", oErrorInputItem.GetProperty("Level").Value);
                                        oErrorElement.SetProperty("Color", oErrorInputItem.GetProperty("Color").Value);
                                        oErrorElement.SetProperty("Style", oErrorInputItem.GetProperty("Style").Value);
                                        oErrorElement.SetProperty("Weight", oErrorInputItem.GetProperty("Weight").Value);
                                    }
                                    else
                                    {
                                        int iLevel, iColor, iStyle, iWeight;
                                        oFeature.GetBasicSymbology(out iLevel, out iColor, out iStyle, out iWeight);

                                        oErrorElement.SetProperty("Level", iLevel);
                                        oErrorElement.SetProperty("Color", iColor);
                                        oErrorElement.SetProperty("Style", iStyle);
                                        oErrorElement.SetProperty("Weight", iWeight);
                                    }

                                    // Goes through the normal add path, so loading the same file
                                    // twice adds no duplicate items.
                                    this.AppendError(oSourceFile, oLocElement, idFeature,
                                                    (cErrorsHandler.eErrorStates)ClassHelper.ToInt32(oErrorInputItem.GetProperty("state").Value),
                                                     tmpLocation,
                                                     oErrorElement, sMessage, null);

                                    bLoadedErrors = true;
                                }
                            }
                        }

                        pErrorsFile.Close();
                        pErrorsFile.Dispose();
                    }
                }
                else
                {
                    // The XML report sits beside the drawing output under the same name with
                    // ".xml".
                    string sXmlInputName = Path.ChangeExtension(sLoadSourcename, ".xml");

                    if (File.Exists(sXmlInputName) == false)
                        return false;

                    cGisFile pErrorsFile = new cGisFile();
                    pErrorsFile.AssignTransformers(oSourceFile);

                    // All figures are read into memory and the drawing is closed before the report
                    // is parsed.
                    if (pErrorsFile.Open(sLoadSourcename, true, true) == true)
                    {
                        cElements oInputElements = pErrorsFile.ToElements();
                        pErrorsFile.Close();
                        pErrorsFile.Dispose();

                        // With no resolver, the report's external references are not fetched.
                        XmlDocument oXmlInputFile = new XmlDocument();
                        oXmlInputFile.XmlResolver = null;
                        oXmlInputFile.Load(sXmlInputName);

                        XPathNavigator oInputNavigator = oXmlInputFile.CreateNavigator();
                        cFieldsDef oErrorsTableDef = cErrorsHandler.CreateErrorsTableDef();

                        XPathNodeIterator oXmlErrorCodes = oInputNavigator.Select("./ErrorsList/ErrorCode");
                        if (oXmlErrorCodes != null)
                            while (oXmlErrorCodes.MoveNext() == true)
                            {
                                // The code attribute is read, but each item's own Feature value is
                                // what gets used.
                                int iErrorCode = ClassHelper.ToInt32(oXmlErrorCodes.Current.GetAttribute("ID", string.Empty));
                                XPathNodeIterator oXmlErrorItems = oXmlErrorCodes.Current.Select("./ErrorItem");

                                if (oXmlErrorItems == null)
                                    continue;

                                while (oXmlErrorItems.MoveNext() == true)
                                {
                                    oLocElement = null;
                                    sSourceName = oXmlErrorItems.Current.GetAttribute("Source", string.Empty);

                                    // Items are filtered by source name, ignoring case, as in the
                                    // shape branch.
                                    if (string.Compare(sSourceName, oSourceFile.SourceName, true) == 0)
                                    {
                                        idFeature = ClassHelper.ToInt32(oXmlErrorItems.Current.GetAttribute("Feature", string.Empty));
                                        idRecord = ClassHelper.ToInt32(oXmlErrorItems.Current.GetAttribute("Elerecord", string.Empty));

                                        sMessage = oXmlErrorItems.Current.GetAttribute("Message", string.Empty);

                                        oFeature = this.m_oEcfContext.GetFeature(idFeature);
                                        if (oFeature != null)
                                        {
                                            // Records other than -9999 must still exist in the
                                            // file, or the item is skipped.
                                            if (idRecord != -9999)
                                            {
                                                oLocElement = oSourceFile.FeatureCursor.GetElement(idRecord, true);
                                                if (oLocElement == null)
                                                    continue;
                                            }

                                            sLocation = oXmlErrorItems.Current.GetAttribute("Location", string.Empty);
                                            tmpLocation = (sLocation.Length > 0) ?
                                                (tPoint3D)oSourceFile.ApplyTransform(new tPoint3D(sLocation)) :
                                                new tPoint3D(true);

                                            cElement oFigureItem = null;
                                            int iElement;

                                            // The first figure whose points match the location
                                            // under the 2D tolerance test is used.
                                            for (iElement = 0; iElement < oInputElements.Count; iElement++)
                                            {
                                                cElement oInputElement = oInputElements[iElement];

                                                if (tPoint3D.CmpDp2dTol(tmpLocation, oInputElement.Geometry.pPoints))
                                                {
                                                    oFigureItem = oInputElement;
                                                    // The drawing carries no table data, so empty error
                                                    // properties are assigned. The state is read below
                                                    // from the saved report item.
                                                    oFigureItem.pProperties = oErrorsTableDef.ToProperties();

                                                    // A used figure is removed, so two items at the same
                                                    // place take two different figures.
                                                    oInputElements.RemoveAt(iElement);
                                                    break;
                                                }
                                            }

                                            // Items without a matching figure are skipped and load
                                            // nothing.
                                            if (oFigureItem != null)
                                            {
                                                oErrorElement = oFigureItem.Clone(eAssignDataModes.Clone, eAssignDataModes.Clone);
                                                cErrorsHandler.MakeErrorFigureProperties(oErrorElement, oFeature);

                                                oErrorElement.idFeature = idFeature;

                                                if (oLocElement != null)
                                                    if ((oLocElement.State & eGeometryStates.ControlRepeated) != 0)
                                                        oErrorElement.State |= eGeometryStates.ControlRepeated;

                                                if (oFigureItem.GetProperty("Level") != null)
                                                {
                                                    oErrorElement.SetProperty("Level", oFigureItem.GetProperty("Level").Value);
                                                    oErrorElement.SetProperty("Color", oFigureItem.GetProperty("Color").Value);
                                                    oErrorElement.SetProperty("Style", oFigureItem.GetProperty("Style").Value);
                                                    oErrorElement.SetProperty("Weight", oFigureItem.GetProperty("Weight").Value);
                                                }
                                                else
                                                {
                                                    int iLevel, iColor, iStyle, iWeight;
                                                    oFeature.GetBasicSymbology(out iLevel, out iColor, out iStyle, out iWeight);

                                                    oErrorElement.SetProperty("Level", iLevel);
                                                    oErrorElement.SetProperty("Color", iColor);
                                                    oErrorElement.SetProperty("Style", iStyle);
                                                    oErrorElement.SetProperty("Weight", iWeight);
                                                }

                                                // The state comes from the report item, not from the
                                                // figure.
                                                this.AppendError(oSourceFile, oLocElement, idFeature,
                                                                (cErrorsHandler.eErrorStates)(ClassHelper.ToInt32(oXmlErrorItems.Current.GetAttribute("State", string.Empty))),
                                                                 tmpLocation,
                                                                 oErrorElement, sMessage, null);

                                                bLoadedErrors = true;
                                            }
                                        }
                                    }
                                }
                            }

                        oInputNavigator = null;
                        oXmlInputFile = null;

                    }
                }

                return bLoadedErrors;
            }

            /// <summary>
            /// Called when an owner file closes, and by Clear. It unregisters the file, saves its
            /// errors unless the arguments are null, moves its parked errors back onto elements,
            /// and then drops every error list owned by the file.
            /// </summary>
            private void OwnerFile_OnClosing(object sender, EventArgs e)
            {
                cGisFile oOwnerFile = (cGisFile)sender;
                // Null arguments mean drop without saving; Clear(file, ...) passes null, while
                // Clear(bool) passes EventArgs.Empty.
                bool bWithSaving = (e != null);

                // A file that is not registered is left alone, so a second call does nothing.
                if (this.m_hOwnerFileList.ContainsKey(oOwnerFile))
                {
                    this.m_hOwnerFileList.Remove(oOwnerFile);
                    oOwnerFile.OnClosing -= new EventHandler(this.OwnerFile_OnClosing);

                    // Saving runs before the lists are dropped, so the file receives its errors.
                    if (bWithSaving)
                        this.SaveAs(oOwnerFile, true, null);

                    ArrayList removedElements = new ArrayList();

                    // Parked errors come back first, so the removal below also catches them.
                    this.ReassignsErrorsAsNormal(oOwnerFile);

                    // Elements are gathered first and removed afterwards, since the table cannot
                    // change during enumeration.
                    foreach (cErrorElementList oErrorElement in this.m_hErrorsList.Values)
                        if (oErrorElement.OwnerFile == oOwnerFile)
                            removedElements.Add(oErrorElement.Element);


                    foreach (cElement oElement in removedElements)
                        this.m_hErrorsList.Remove(oElement);
                }
            }

            /// <summary>
            /// Size of point markers in map units: 2 gives squares of side 2 and circles of radius
            /// 1.
            /// </summary>
            public float PointFigureSize = 2;
            public int MaxErrorsCount = 20000;

            /// <summary>
            /// Element to error list.
            /// </summary>
            private Hashtable m_hErrorsList = new Hashtable();
            /// <summary>
            /// Virtual point elements made for errors with a location but no element; their lists
            /// are also in the element table.
            /// </summary>
            private Hashtable m_hVirtualList = new Hashtable();
            /// <summary>
            /// Parked error lists keyed by "source-&gt;id" while their elements are unavailable.
            /// </summary>
            private Hashtable m_hErrorsTemporalList = new Hashtable();

            /// <summary>
            /// One output per source file by default.
            /// </summary>
            public cErrorsHandler.eSerializingModes SerializingMode = cErrorsHandler.eSerializingModes.OneToOne;
            /// <summary>
            /// Empty means the folder is chosen from the output name, the source file or the temp
            /// folder.
            /// </summary>
            public string SerializingDirectory = string.Empty;

            /// <summary>
            /// Starts at ShapeFile, the enum's zero value.
            /// </summary>
            private cErrorsHandler.eSerializingFormats m_eSerializingType;

            /// <summary>
            /// Files that hold errors and have a closing handler attached.
            /// </summary>
            private Hashtable m_hOwnerFileList = new Hashtable();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null when closed; IsOpen and most lookups test it.
        /// </summary>
        private _cFeatures m_oFeatures;
        private _cPrograms m_oPrograms;

        /// <summary>
        /// 0 for header-defined sources, n for "ECF_RS_n" headers or for in-memory opens.
        /// </summary>
        private int m_iVersion;

        /// <summary>
        /// Id-to-name tables filled while features parse; Close empties them but keeps the objects.
        /// </summary>
        protected Hashtable m_oThemes = new Hashtable(128);
        protected Hashtable m_oGroups = new Hashtable(128);
        protected Hashtable m_oObjects = new Hashtable(128);
        protected Hashtable m_oTableNames = new Hashtable(128);

        /// <summary>
        /// Running total that feature parsing adds to; its starting value is restored by Close.
        /// </summary>
        private double m_dMagicNumber = 123;
        /// <summary>
        /// Expected total from the '|' line; 0 turns the comparison off.
        /// </summary>
        private double m_dMagicNumberECF;
        /// <summary>
        /// Scale read from an "escala=" line.
        /// </summary>
        private double m_dScale;

        /// <summary>
        /// Empty or null when closed; IsOpen needs it non-empty.
        /// </summary>
        protected string m_sEcfSourceName;
        private string m_sColorPaletteFile = string.Empty;
        /// <summary>
        /// 256 colors, or null when no palette file was loaded.
        /// </summary>
        private int[] m_pColorPalette;

        /// <summary>
        /// Created with the configuration; its back reference is set by the ErrorsHandler property.
        /// </summary>
        private cErrorsHandler m_oErrorsHandler = new cErrorsHandler();

        /// <summary>
        /// Runs once before the type is first used, so resource strings are available to every
        /// message this code builds.
        /// </summary>
        static cEcfConfiguration()
        {
            ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine");
        }

        #endregion
    }

    #endregion

}
