/*
 * Maps the values of elements to map symbols for thematic rendering. A cThSymbols list pairs each
 * symbol with a key value and an optional label. GetSymbol picks a symbol in one of three ways: by
 * exact match, by the range between two consecutive values, or by values read from a user database
 * where each label serves as the SQL WHERE clause. The exact and user-data lookups are cached in
 * m_mThKeyValues; setting an entry through the indexer, Reset and ResetHash all discard that
 * cache. KeyField may hold an expression that ValueFromExpression evaluates for an element, and
 * all settings round-trip through XML attributes and a nested ThSymbols element.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Drawing;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using LORVETEC.Data;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
// ----------------------- CLASE cMapSymbolTHM ------------------------------

[Serializable] public class cMapSymbolTHM : cMapSymbol
{
    public bool                 UseDefault = true;

    public eThematicTypes       ThematicType;
    private string              m_sKeyField = String.Empty;
    public cThSymbols           ThSymbols;
    public string               ThUserDatabase = String.Empty, ThUserTableName = String.Empty, ThUserFieldName = String.Empty;
    /// <summary>
    /// Element [1] chooses the value type for range lookups and for converting user data: 0 means
    /// int and 1 means double. With any other value, including the initial -2, user-data values
    /// stay as strings and range lookups return null.
    /// </summary>
    public int[]                pFdIndexes = new int[2]{-2,-2};

    /// <summary>
    /// The constructors that take a base type pass ThematicSymbol as Type and keep the kind of
    /// symbol that the entries represent here; BaseType returns this field.
    /// </summary>
    private eSymbolTypes        m_eBaseType;

    /// <summary>
    /// Maps key values to symbols. GetSymbol builds it lazily for ExactValue and UserData, and null
    /// means it must be built again.
    /// </summary>
    private Hashtable           m_mThKeyValues;
    /// <summary>
    /// The compiled KeyField expression, or null when KeyField is not an expression.
    /// </summary>
    private object              m_oExprValidator;

    public cMapSymbolTHM(eSymbolTypes eBaseType) : base(eSymbolTypes.ThematicSymbol) 
    {
        this.m_eBaseType = eBaseType;
    }

    public cMapSymbolTHM(cMapSymbolTHM oSymbol): base(oSymbol) {}

    public cMapSymbolTHM(cMapSymbol oSymbol): base(eSymbolTypes.ThematicSymbol) 
    {
        this.m_eBaseType = oSymbol.BaseType;
    }

    public string KeyField
    {
        get
        {
            return this.m_sKeyField;
        }

        // A value of the form §(expr) is compiled from the text between "§(" and the last
        // character. For "§(A+B)", which has length 6, Substring(2, 3) gives "A+B". If compiling
        // fails, a message is shown and the previous validator is kept, but the new text is still
        // stored. Any other value clears the validator.
        set
        {
            // Object Exp
            if (value != null && value.Length > 2 && value[0] == '§' && value[1] == '(')
                try
                {
                    this.m_oExprValidator = cGisFile.GetExprValidator(value.Substring(2, value.Length-3));
                }
                catch (Exception ex)
                {
                    MessageBox.Show("TextField:" + Environment.NewLine + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            else
                this.m_oExprValidator = null;

            // Object Reg
            this.m_sKeyField = value;
        }
    }

    /// <summary>
    /// Empty when there is no compiled expression; otherwise the expression is evaluated against
    /// the given element.
    /// </summary>
    public string ValueFromExpression(cElement oElement)
    {
        if (this.m_oExprValidator == null)
            return String.Empty;

        return cGisFile.ResolveExpr(this.m_oExprValidator, oElement);
    }
    public override eSymbolTypes BaseType
    {
        get
        {
            return this.m_eBaseType;
        }

        set
        {
            this.m_eBaseType = value;
        }
    }

    /// <summary>
    /// Description and style lists come from the thematic Type, not from BaseType.
    /// </summary>
    public override string GetDescriptionType()
    {
        return GetDescriptionType(this.Type);
    }


    public override byte[] GetStyleValues()
    {
        return GetStyleValues(this.Type);
    }

    public override string[] GetStyleNames()
    {
        return GetStyleNames(this.Type);
    }

    /// <summary>
    /// Copies the thematic settings only when the source is itself thematic. KeyField is set
    /// through its property, so this instance compiles its own expression validator. The entry list
    /// is cloned, or replaced by an empty list when the source has none.
    /// </summary>
    public override void Copy(cMapSymbol oSymbol)
    {
        base.Copy(oSymbol);

        // Se ha comprobado Type == eSymbolTypes.ThematicSymbol, luego el cast es válido...
        if (oSymbol.Type == eSymbolTypes.ThematicSymbol)
        {
            cMapSymbolTHM oTHM = (cMapSymbolTHM) oSymbol;

            this.m_eBaseType = oTHM.m_eBaseType;

            this.UseDefault = oTHM.UseDefault;
            this.ThematicType = oTHM.ThematicType;
            this.KeyField = oTHM.KeyField;

            this.ThSymbols = oTHM.ThSymbols != null ? oTHM.ThSymbols.Clone() : new cThSymbols();
            this.ThUserDatabase = oTHM.ThUserDatabase;
            this.ThUserTableName = oTHM.ThUserTableName;
            this.ThUserFieldName = oTHM.ThUserFieldName;
        }
    }

    /// <summary>
    /// All string settings compare case-insensitively. Two null entry lists count as equal and one
    /// null list against a non-null one as different; otherwise the lists compare entry by entry.
    /// </summary>
    public override bool Equals(Object Object)
    {
        if (!base.Equals(Object))
            return false;

        if (!ClassHelper.IsDerivedOfType(Object, typeof(cMapSymbolTHM)))
            return false;

        cMapSymbolTHM oSymbol = (cMapSymbolTHM) Object;

        if (this.UseDefault != oSymbol.UseDefault
            || this.m_eBaseType != oSymbol.m_eBaseType
            || this.ThematicType != oSymbol.ThematicType
            || String.Compare(this.KeyField, oSymbol.KeyField, true) != 0
            || String.Compare(this.ThUserDatabase, oSymbol.ThUserDatabase, true) != 0
            || String.Compare(this.ThUserTableName, oSymbol.ThUserTableName, true) != 0
            || String.Compare(this.ThUserFieldName, oSymbol.ThUserFieldName, true) != 0 )
                return false;

        if (this.ThSymbols != null && oSymbol.ThSymbols == null || this.ThSymbols == null && oSymbol.ThSymbols != null)
            return false;

        return (this.ThSymbols == null || oSymbol.ThSymbols == null) || this.ThSymbols.Equals(oSymbol.ThSymbols);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// Reading without a list returns null. Writing needs a list and drops the key cache, so the
    /// next GetSymbol rebuilds it from the changed entry.
    /// </summary>
    public virtual cThSymbol this[int index]
    {
        get
        {
            return (this.ThSymbols != null) ? this.ThSymbols[index] : null;
        }

        set
        {
            this.ThSymbols[index] = value;
            this.m_mThKeyValues = null;
        }
    }

    /// <summary>
    /// Returns to an empty exact-value setup and clears the cache. The base type and pFdIndexes are
    /// kept.
    /// </summary>
    public void Reset()
    {
        this.UseDefault     = true;
        this.ThematicType   = eThematicTypes.ExactValue;
        this.KeyField = String.Empty;
        this.ThUserDatabase = String.Empty;
        this.ThUserTableName = String.Empty;
        this.ThUserFieldName = String.Empty;
        
        this.ThSymbols      = null;
        this.m_mThKeyValues  = null;
    }

    /// <summary>
    /// Call this after changing entries or their values directly, so that GetSymbol rebuilds its
    /// cache.
    /// </summary>
    public void ResetHash()
    {
        this.m_mThKeyValues = null;
    }

    public cMapSymbol GetFirstSymbol()
    {
        return (this.ThSymbols != null && this.ThSymbols.Count > 0) ? this.ThSymbols[0].Symbol : null;
    }

    /// <summary>
    /// Returns null when there are no entries, when nothing matches, and for any thematic type
    /// other than the three handled here.
    /// </summary>
    public cMapSymbol GetSymbol(object oValue)
    {
        if (this.ThSymbols == null || this.ThSymbols.Count <= 0)
            return null;

        int             i, C = this.ThSymbols.Count;
        cThSymbol       oThSym, oThSym2;
        
        switch(this.ThematicType)
        {
            //----------------------

            case eThematicTypes.UserData:

                // On first use it opens one connection and runs one query per entry, with the
                // entry's Label as the WHERE clause. Every distinct value returned is mapped to
                // that entry's symbol. If two entries return the same value, the earlier entry
                // keeps it.
                if (this.m_mThKeyValues == null)
                {
                    this.m_mThKeyValues = new Hashtable();

                    try
                    {
                        IDbConnection oUserConnection = ResolveUserConnection();
                        int x, C2;

                        for (i=0 ; i<C ; i++)
                        {
                            oThSym = this.ThSymbols[i];

                            object[] v = ResolveUserThematic(oUserConnection, oThSym.Label);
                            for (x=0, C2=v != null ? v.GetLength(0) : 0 ; x<C2 ; x++)
                                if (!this.m_mThKeyValues.ContainsKey(v[x]))
                                    this.m_mThKeyValues.Add(v[x], oThSym.Symbol);
                        }

                        if (oUserConnection != null)
                        {
                            oUserConnection.Close();
                            oUserConnection.Dispose();
                            oUserConnection = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        // After an error the message is shown and the table built so far stays
                        // cached. Later calls look values up in it without querying again until
                        // the cache is reset.
                        MessageBox.Show(ex.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }

                // Hashtable keys compare by type as well as value, so oValue must have the type
                // that ResolveUserThematic produces: int, double or string, depending on
                // pFdIndexes[1].
                return (cMapSymbol) this.m_mThKeyValues[oValue];

            //----------------------

            case eThematicTypes.ExactValue:

                if (this.m_mThKeyValues == null)
                {
                    // Duplicate values keep the first entry's symbol. Lookup compares boxed
                    // values, so an int 5 does not match a double 5.0; FixValueTypes can bring
                    // entry values in line with the field type.
                    this.m_mThKeyValues = new Hashtable(C);
                    
                    for (i=0 ; i<C ; i++)
                    {
                        oThSym = this.ThSymbols[i];

                        if (!this.m_mThKeyValues.ContainsKey(oThSym.Value))
                            this.m_mThKeyValues.Add(oThSym.Value, oThSym.Symbol);
                    }
                }

                return (cMapSymbol) this.m_mThKeyValues[oValue];

            //----------------------

            case eThematicTypes.RangeValues:

                // Entries act as ascending boundaries: entry i is chosen when its value < input <=
                // the value of entry i+1. Example: with values 0, 10 and 20, an input of 15 fails
                // the first pair because 10 >= 15 is false, then matches the second pair, so entry
                // 1's symbol is returned. Inputs of 0 or less, or above 20, return null, and the
                // last entry's symbol is never returned. Entry values must already be boxed as int
                // or double for the casts to succeed.
                switch (this.pFdIndexes[1])
                {
                    case 0: // int
                        int iValue = ClassHelper.ToInt32(oValue);
                        for (i=0 ; i<C-1 ; i++)
                        {
                            oThSym  = this.ThSymbols[i];
                            oThSym2 = this.ThSymbols[i+1];
                            if ((int) oThSym.Value < iValue && (int) oThSym2.Value >= iValue)
                                return oThSym.Symbol;
                        }
                        break;

                    case 1: // double
                        double dValue = ClassHelper.ToDouble(oValue);
                        for (i=0 ; i<C-1 ; i++)
                        {
                            oThSym  = this.ThSymbols[i];
                            oThSym2 = this.ThSymbols[i+1];
                            if ((double) oThSym.Value < dValue && ((double) oThSym2.Value >= dValue))
                                return oThSym.Symbol;
                        }
                        break;
                }

                return null;
        }

        return null;
    }

    /// <summary>
    /// Only non-empty user-data settings are expanded; null or empty ones are left alone. Then the
    /// base class resolves its own settings.
    /// </summary>
    public override void ResolveAliases(cMapAliases oAliases)
    {
        if (this.ThUserDatabase != null && this.ThUserDatabase.Length > 0)
            this.ThUserDatabase = oAliases.Expand(this.ThUserDatabase);

        if (this.ThUserTableName != null && this.ThUserTableName.Length > 0)
            this.ThUserTableName = oAliases.Expand(this.ThUserTableName);

        if (this.ThUserFieldName != null && this.ThUserFieldName.Length > 0)
            this.ThUserFieldName = oAliases.Expand(this.ThUserFieldName);

        base.ResolveAliases(oAliases);
    }

    public override void CollapseAliases(cMapAliases oAliases)
    {
        if (this.ThUserDatabase != null && this.ThUserDatabase.Length > 0)
            this.ThUserDatabase = oAliases.Collapse(this.ThUserDatabase);

        if (this.ThUserTableName != null && this.ThUserTableName.Length > 0)
            this.ThUserTableName = oAliases.Collapse(this.ThUserTableName);

        if (this.ThUserFieldName != null && this.ThUserFieldName.Length > 0)
            this.ThUserFieldName = oAliases.Collapse(this.ThUserFieldName);

        base.CollapseAliases(oAliases);
    }

    /// <summary>
    /// Builds a Jet OLE DB 4.0 connection string for ThUserDatabase. A ".xls" extension, compared
    /// case-insensitively, adds the Excel 8.0 extended property so that a workbook can be queried
    /// like a database. Any other file goes to the provider as it is.
    /// </summary>
    private IDbConnection ResolveUserConnection()
    {
        string  sConnection;

        if (String.Compare(Path.GetExtension(this.ThUserDatabase), ".xls", true) == 0) 
            sConnection = String.Format(
                                "PROVIDER=Microsoft.Jet.OLEDB.4.0;" 
                                + "DATA SOURCE={0};" 
                                + "Extended Properties=Excel 8.0;",
                                this.ThUserDatabase);
        else
            sConnection = String.Format(
                                "PROVIDER=Microsoft.Jet.OLEDB.4.0;" 
                                + "DATA SOURCE={0};", 
                                this.ThUserDatabase);

        return LORVETEC.Data.AdoHelper.OpenConnection(sConnection);
    }

    // Sin control de excepciones, ni cierre de conexión.
    private object[] ResolveUserThematic(string sSQLWhere)
    {
        // Opens its own connection for a single query.
        return ResolveUserThematic(ResolveUserConnection(), sSQLWhere);
    }

    // Con conexión ya establecida y control de excepciones.
    private object[] ResolveUserThematic(IDbConnection oUserConnection, string sSQLWhere)
    {
        // Returns null when there is no connection, when the table or field name is empty, when
        // the query gives no non-null value, or when anything throws.
        if (oUserConnection == null || this.ThUserTableName.Length <= 0 || this.ThUserFieldName.Length <= 0)
            return null;

        try
        {
            // The table name is bracketed so that names with spaces can be used.
            string          sSQL = String.Format("SELECT DISTINCT {0} FROM [{1}] WHERE {2};", this.ThUserFieldName, this.ThUserTableName, sSQLWhere);
            IDataReader     oDataReader = LORVETEC.Data.AdoHelper.OpenRecordset(oUserConnection, sSQL);
            Hashtable       mValues = new Hashtable();
            object          oValue;

            while (oDataReader.Read())
            {
                oValue = oDataReader.GetValue(0);

                // DBNull values are skipped, so they never become keys.
                if (oValue == null || oValue.GetType() == typeof(DBNull))
                    continue;

                // Values are converted before de-duplication, so values that become equal after
                // conversion are kept only once. The returned order follows Hashtable enumeration,
                // not the order of the query.
                switch(this.pFdIndexes[1])
                {
                    case 0: // int
                        oValue = ClassHelper.ToInt32(oValue);
                        break;
                    case 1: // double
                        oValue = ClassHelper.ToDouble(oValue);
                        break;
                    default:
                        oValue = oValue.ToString();
                        break;
                }

                if (!mValues.ContainsKey(oValue))
                    mValues.Add(oValue, oValue);
            }
            oDataReader.Close();
            oDataReader.Dispose();

            if (mValues.Count > 0)
            {
                int         i = 0;
                object[]    vValues = new object[mValues.Count];
                IEnumerator oEnum = mValues.Values.GetEnumerator();

                while (oEnum.MoveNext())
                    vValues[i++] = oEnum.Current;
    
                mValues.Clear();
                return vValues;
            }
        }
        catch (Exception)
        {
        }

        return null;
    }


    /// <summary>
    /// Forzar a un valor definido para aplicar efectos thematicos.
    /// </summary>
    public void FixValueTypes(ePropertyTypes ePropertyType)
    {
        switch(ePropertyType)
        {
            case ePropertyTypes.Integer: 
                foreach (cThSymbol oThSym in ThSymbols)
                    oThSym.Value = ClassHelper.ToInt32(oThSym.Value);
                break;
            case ePropertyTypes.Double: 
                foreach (cThSymbol oThSym in ThSymbols)
                    oThSym.Value = ClassHelper.ToDouble(oThSym.Value);
                break;
            case ePropertyTypes.String: 
                foreach (cThSymbol oThSym in ThSymbols)
                    oThSym.Value = oThSym.Value != null ? oThSym.Value.ToString() : String.Empty;
                break;
        }
    }

    //--- Render ---

    public override eRenderSymbolResults RenderSymbol(System.Drawing.Graphics g, int x, int y, int cx, int cy)
    {
        // Nothing is drawn; only the enabled state is reported.
        if (!this.m_bEnabled)
            return eRenderSymbolResults.Disabled;

        return eRenderSymbolResults.Ok;
    }

    //--- Serialization ---

    public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
    {
        // Base attributes are written without closing the element. The thematic settings go onto
        // the same element, followed by the entry list as a child, and the element is closed here
        // in every case.
        base.Serialize(oXwriter, false);

        oXwriter.WriteAttributeString("BaseType", ((int) this.BaseType).ToString());
        oXwriter.WriteAttributeString("ThematicType", ((int)this.ThematicType).ToString());
        oXwriter.WriteAttributeString("KeyField", this.KeyField);
        oXwriter.WriteAttributeString("UseDefault", this.UseDefault.ToString());
        oXwriter.WriteAttributeString("UserDatabase", this.ThUserDatabase);
        oXwriter.WriteAttributeString("UserTableName", this.ThUserTableName);
        oXwriter.WriteAttributeString("UserFieldName", this.ThUserFieldName);

        if (this.ThSymbols != null && this.ThSymbols.Count > 0)
        {
            // KeyType records the first entry's value type so that reading can convert the stored
            // text back. A value type other than int, double or string writes the enum's zero
            // value.
            ePropertyTypes ePropertyType = 0;

            if (this.ThSymbols[0].Value.GetType() == typeof(int))
                ePropertyType = ePropertyTypes.Integer;
            else if (this.ThSymbols[0].Value.GetType() == typeof(double))
                ePropertyType = ePropertyTypes.Double;
            else if (this.ThSymbols[0].Value.GetType() == typeof(string))
                ePropertyType = ePropertyTypes.String;

            oXwriter.WriteAttributeString("KeyType", ((int)ePropertyType).ToString());

            this.ThSymbols.Serialize(oXwriter);
        }

        oXwriter.WriteEndElement();
    }

    public override void Serialize(XPathNavigator oXreader)
    {
        base.Serialize(oXreader);

        this.BaseType = (eSymbolTypes)Convert.ToInt32(oXreader.GetAttribute("BaseType", String.Empty));
        this.ThematicType = (eThematicTypes)Convert.ToInt32(oXreader.GetAttribute("ThematicType", String.Empty));
        this.UseDefault = Convert.ToBoolean(oXreader.GetAttribute("UseDefault", String.Empty));
        // Set through the property, so an expression in the key field is compiled again on load.
        this.KeyField = oXreader.GetAttribute("KeyField", String.Empty);
        string sKeyType = oXreader.GetAttribute("KeyType", String.Empty);
        ePropertyTypes ePropertyType = (ePropertyTypes)((sKeyType != null && sKeyType.Length > 0) ? Convert.ToInt32(sKeyType) : 0);
        this.ThUserDatabase = oXreader.GetAttribute("UserDatabase", String.Empty);
        this.ThUserTableName = oXreader.GetAttribute("UserTableName", String.Empty);
        this.ThUserFieldName = oXreader.GetAttribute("UserFieldName", String.Empty);

        this.ThSymbols = null;
        cMapSymbol          oAuxSymbol = null;
        object              oLabelValue = null;
        string              sLabel = null;

        // An empty element has no ThSymbols child, so the entry list stays null.
        if (oXreader.IsEmptyElement)
            return;

        oXreader = oXreader.SelectSingleNode("ThSymbols");
        XPathNodeIterator   oXIterator = oXreader.Select("./MapSymbol");
        if (oXIterator != null)
            while (oXIterator.MoveNext())
            {
                XPathNavigator  oSymReader = oXIterator.Current;

                oAuxSymbol = cMapSymbol.CreateObject((eSymbolTypes)Convert.ToInt32(oSymReader.GetAttribute("Type", String.Empty)));
                oAuxSymbol.Serialize(oSymReader);
                sLabel = oSymReader.GetAttribute("Label", String.Empty);

                // For user data the label is the SQL condition and also serves as the entry value.
                // For the other types the Value text is converted when KeyType is Integer or
                // Double and is kept as a string otherwise.
                oLabelValue = this.ThematicType == eThematicTypes.UserData ? sLabel : oSymReader.GetAttribute("Value", String.Empty);
                if (this.ThematicType != eThematicTypes.UserData)
                    switch(ePropertyType)
                    {
                        case ePropertyTypes.Integer: 
                            oLabelValue = ClassHelper.ToInt32(oLabelValue);
                            break;
                        case ePropertyTypes.Double: 
                            oLabelValue = ClassHelper.ToDouble(oLabelValue);
                            break;
                    }

                if (this.ThSymbols == null)
                    this.ThSymbols = new cThSymbols();

                // An empty label is stored as null, so Label falls back to the value's text.
                this.ThSymbols.Add(new cThSymbol(oAuxSymbol, oLabelValue, (sLabel != null && sLabel.Length > 0) ? sLabel : null));
            }
    }

    // ------------------ CLASE cThSymbol -------------------------------
    public class cThSymbol
    {
        public cMapSymbol   Symbol;
        public object       Value;
        private string      m_sLabel;

        public cThSymbol(cMapSymbol oSymbol, object oValue, string sLabel)
        {
            this.Symbol = oSymbol;
            this.Value = oValue;
            this.m_sLabel = sLabel;
        }

        public cThSymbol(cMapSymbol oSymbol, object oValue)
        {
            this.Symbol = oSymbol;
            this.Value = oValue;
        }

        /// <summary>
        /// When no label is set, this falls back to the value's text, or to an empty string without
        /// a value. For user-data entries this text is the WHERE clause.
        /// </summary>
        public string Label
        {
            get
            {
                if (this.m_sLabel != null)
                    return this.m_sLabel;

                return this.Value != null ? this.Value.ToString() : String.Empty;
            }

            set
            {
                this.m_sLabel = value;
            }
        }

        /// <summary>
        /// Two entries match when their values and symbols are both null or both equal and their
        /// labels, as Label returns them, are the same. So an entry labelled "5" equals an
        /// unlabelled entry whose value is 5.
        /// </summary>
        public override bool Equals(Object Object)
        {
            if (!ClassHelper.IsDerivedOfType(Object, typeof(cThSymbol)))
                return false;

            cThSymbol   oSymbol = (cThSymbol) Object;

            if (this.Value == null && oSymbol.Value != null
                || (this.Value != null && oSymbol.Value == null || this.Symbol == null && oSymbol.Symbol != null
                || (this.Symbol != null && oSymbol.Symbol == null)))
                return false;

            if (this.Value != null && oSymbol.Value != null && !this.Value.Equals(oSymbol.Value))
                return false;

            if (this.Symbol != null && oSymbol.Symbol != null && !this.Symbol.Equals(oSymbol.Symbol))
                return false;

            string   sLabel    = this.m_sLabel != null ? this.m_sLabel : (this.Value != null ? this.Value.ToString() : String.Empty),
                     sLabel2    = oSymbol.m_sLabel != null ? oSymbol.m_sLabel : (oSymbol.Value != null ? oSymbol.Value.ToString() : String.Empty);
            if (sLabel != sLabel2)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Entries without a symbol or value are skipped entirely. The symbol writes its own
        /// element and leaves it open, so Value and Label land on it. A label that was never set is
        /// written as empty, and reading turns it back into null.
        /// </summary>
        public virtual void Serialize(XmlTextWriter oXwriter)
        {
            if (this.Symbol == null || this.Value == null)
                return;

            this.Symbol.Serialize(oXwriter, false);

            oXwriter.WriteAttributeString("Value", this.Value.ToString());
            oXwriter.WriteAttributeString("Label", this.m_sLabel != null ? this.m_sLabel : String.Empty);

            oXwriter.WriteEndElement();
        }
    }

    // ------------------ CLASE cThSymbols -------------------------------
    public class cThSymbols : ArrayList
    {
        public cThSymbols() {}
        public cThSymbols(int capacity): base(capacity) {}
        public cThSymbols(cThSymbols oSymbols): base(oSymbols) {}

        /// <summary>
        /// Builds a new list with a symbol made by cMapSymbol.CreateObject from each entry's
        /// symbol. Values are assigned by reference. Labels are read through Label, so an
        /// unlabelled entry gets its value's text as an explicit label in the clone.
        /// </summary>
        public cThSymbols Clone()
        {
            cThSymbols   oSymbols = new cThSymbols(this.Count);
                
            foreach (cThSymbol oThSym in this)
                oSymbols.Add(cMapSymbol.CreateObject(oThSym.Symbol), oThSym.Value, oThSym.Label);

            return oSymbols;
        }

        public int Add(cMapSymbol oSymbol, object oValue, string sLabel)
        {
            return base.Add(new cThSymbol(oSymbol, oValue, sLabel));
        }

        public int Add(cMapSymbol oSymbol, object oValue)
        {
            return base.Add(new cThSymbol(oSymbol,  oValue, null));
        }

        public cThSymbol this[int index]
        {
            get
            {
                return (cThSymbol) base[index];
            }

            set
            {
                base[index] = value;
            }
        }

        /// <summary>
        /// Equal only when both lists have the same count and the entries are equal pair by pair in
        /// the same order.
        /// </summary>
        public override bool Equals(Object Object)
        {
            if (!ClassHelper.IsDerivedOfType(Object, typeof(cThSymbols)))
                return false;

            cThSymbols   oSymbols = (cThSymbols) Object;

            if (this.Count != oSymbols.Count)
                return false;
            
            for (int i=0, C=this.Count ; i<C ; i++)
                if (!this[i].Equals(oSymbols[i]))
                    return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Writes a ThSymbols element with one child for each entry that has both a symbol and a
        /// value. Reading only picks up children named MapSymbol.
        /// </summary>
        public virtual void Serialize(XmlTextWriter oXwriter)
        {
            oXwriter.WriteStartElement("ThSymbols");

            for (int i=0, C=this.Count ; i<C ; i++)
                this[i].Serialize(oXwriter);

            oXwriter.WriteEndElement();
        }
    }
}

} // GeoModelHandler namespace
