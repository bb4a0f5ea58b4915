/*
 * Holds configuration records for thematic labels, depth and valued symbols. CreateObject builds a
 * _cCfgThValuer from the rows of one thematic definition joined to their styles, read in IDOrder.
 * The first row creates the object and sets its id and thematic type. Name and key field come from
 * the first row that gives a non-empty value. Every row then adds one symbol, with that row's
 * value and description.
 */
using System;
using System.Data;
using System.Runtime.ConstrainedExecution;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
    internal class _cCfgThLabel
    {
        #region Members
        public int		id;
        public string	Name;

        public string FontName;

        public string	TextField;
        public string	FontField;
        public string	HeightField;
        public string	RotationField;
        #endregion

        public				_cCfgThLabel(){}
    }

    internal class _cCfgThDepth
    {
        #region Members
        public int		id;
        public string	Name;

        public string	DepthField;
        public double	DefHeight;
        public double	DefOffset;
        #endregion

        public			_cCfgThDepth(){}
    }

    internal class _cCfgThValuer
    {
        #region Members
        public int				id;
        public string			Name;
        public cMapSymbolTHM	Symbol;
        #endregion

        #region Constructors

        public _cCfgThValuer(eSymbolTypes eBaseType)
        {
            this.Symbol				= new cMapSymbolTHM(eBaseType);
            // The list is created here so that CreateObject can add one entry per row without
            // checking for null.
            this.Symbol.ThSymbols	= new cMapSymbolTHM.cThSymbols();
        }

        public static _cCfgThValuer CreateObject(IDbConnection oAdoConnection, eSymbolTypes eBaseType, int idThematic)
        {
            _cCfgThValuer   oCfgValuer	= null;
            object			oValue;
            int				iValue;
            try
            {
                IDataReader oReader = AdoHelper.OpenRecordset(oAdoConnection, string.Format("SELECT tblGralThematicValues.*, tblGralStyles.IDstyle FROM tblGralThematicValues, tblGralStyles WHERE tblGralThematicValues.style = tblGralStyles.ID AND tblGralThematicValues.ID = {0} ORDER BY IDOrder;", idThematic));
                // Rows are read in IDOrder, so the entries in ThSymbols keep that order.
                while(oReader.Read())
                {
                    iValue = ClassHelper.ToInt32(oReader.GetValue(oReader.GetOrdinal("ID")));
                    if(oCfgValuer == null)
                    {
                        oCfgValuer	= new _cCfgThValuer(eBaseType);
                        oCfgValuer.id = iValue;

                        iValue = ClassHelper.ToInt32(oReader.GetValue(oReader.GetOrdinal("ThType")));
                        // Any ThType other than ExactValue, including unknown codes, is treated as
                        // RangeValues.
                        oCfgValuer.Symbol.ThematicType = iValue == (int)eThematicTypes.ExactValue? eThematicTypes.ExactValue: eThematicTypes.RangeValues;
                    }
                    // Once a row gives a non-empty Name, later rows do not replace it. A DBNull
                    // leaves it empty, so the next row is tried.
                    if(oCfgValuer.Name == null || oCfgValuer.Name.Length <= 0)
                    {
                        oValue = oReader.GetValue(oReader.GetOrdinal("Name"));
                        oCfgValuer.Name = !(oValue is System.DBNull)? oValue.ToString(): string.Empty;
                    }
                    if(oCfgValuer.Symbol.KeyField == null || oCfgValuer.Symbol.KeyField.Length <= 0)
                    {
                        oValue = oReader.GetValue(oReader.GetOrdinal("Field"));
                        oCfgValuer.Symbol.KeyField = !(oValue is System.DBNull)? oValue.ToString(): string.Empty;
                    }

                    // A new symbol of the base type is made for each row, so entries share no
                    // symbol object.
                    cMapSymbol oCfgSymbol = cMapSymbol.CreateObject(eBaseType);
                    oCfgSymbol.Serialize(oReader, true);

                    oCfgValuer.Symbol.ThSymbols.Add(new cMapSymbolTHM.cThSymbol(oCfgSymbol, oReader.GetValue(oReader.GetOrdinal("Value")), oReader.GetValue(oReader.GetOrdinal("Description")).ToString()));
                }
                oReader.Close();    
                oReader.Dispose();
            }
            catch
            {
            }
            // Stays null when no row matches the id, or when an exception is swallowed before the
            // first row is read.
            return oCfgValuer;
        }
        #endregion
    }

}
