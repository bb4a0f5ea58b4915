/*
 * Holds a parsed GeoSQL where clause as an ANTLR tree and serves it in two ways. ParseGeoSqlNode
 * walks the tree back into SQL text, optionally keeping only chosen identifiers and renaming them,
 * and it turns spatial predicates or dropped comparisons into 1=1. EvalSQL walks the same tree
 * against one cElement, pushing operand values on the private _cStack and returning whether the
 * condition holds, while ResolveSQL returns the value left on top as text. Comparison, arithmetic,
 * IN, LIKE and function nodes pop what their children pushed, and the stack also caches resolved
 * attribute indexes and parsed constants by their position in the walk. PrepareGeoSqlWhere must
 * fill the cached where text before EvalSQL(cElement, Hashtable) filters anything.
 */
namespace LORVETEC.Catalog.GeoSQL
{
	using System;
    using System.Text;
    using System.Collections;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using LORVETEC.Graphics.GeomEngine;
	/// <summary>
    /// Represents the SQL definition &lt;WhereClause&gt;[&lt;GeoSqlSentence&gt;] WHERE &lt;SqlExpression&gt;;
	/// <br/>
	/// The GeoSQL definition allows define a collection of conditional elements based on Spatial and Alphanumeric filters, based on this definition allow generate specific spatial barrels for attributes and spatial definitions.
    /// </summary>
    public class GeoSQLDefinition
    {
        /// <summary>
        /// Geometric conditions of the definition; HasGraphWhere reports true as soon as this holds
        /// any entry.
        /// </summary>
        public _WKBGeometries Geometries;
        /// <summary>
        /// Modifier names as strings; PrepareGeoSqlWhere reads NO_IGNORECASE and IGNORECASE from
        /// it, matched ignoring case, and the last matching entry decides m_bIgnoreCase.
        /// </summary>
        public ArrayList Modifiers;
        public ArrayList Attributes;
        public ArrayList Features;

        /// <summary>
        /// Delegate for function names ExecutionPredefiniedFunction does not know. ResolveSQL sets
        /// it for one evaluation and clears it afterwards, so during EvalSQL(cElement, Hashtable)
        /// it is normally null and an unknown function name throws.
        /// </summary>
        private tPoint3D.ApplyFunctionEventHandler m_pUsrFunction;
        //allow simulate not case sensitive
        private bool m_bIgnoreCase = true;
        //
        private string m_sWhere;
        //this is the AST SQL root node
        public antlr.collections.AST Where;
        /// <summary>
        /// Evaluator state shared by every EvalSQL walk: the value stack plus the per-position
        /// caches of attribute indexes and constants, described on _cStack.
        /// </summary>
        private _cStack m_stack;

        //for double an int checking
		CultureInfo m_oEngCultureInfo = new CultureInfo("en-us");

        /// <summary>
        /// Default class constructor.
        /// </summary>
		public GeoSQLDefinition() 
		{
            // Both constructors build the same empty collections and stack; they differ only in
            // the starting case rule, which PrepareGeoSqlWhere may still replace from Modifiers.
            Modifiers = new ArrayList();
            Attributes = new ArrayList();
            Features = new ArrayList();
            //
            Geometries = new _WKBGeometries();
            m_stack = new _cStack();
            m_bIgnoreCase = true;
		}
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="bIgnoreCase">specifies if the string comparation method will use the ignorecase option</param>
        public GeoSQLDefinition(bool bIgnoreCase)
        {
            Modifiers = new ArrayList();
            Attributes = new ArrayList();
            Features = new ArrayList();
            //
            Geometries = new _WKBGeometries();
            m_stack = new _cStack();
            // Sets the case rule used by string comparisons, LIKE, equality and IN; a later first
            // call of PrepareGeoSqlWhere that finds IGNORECASE or NO_IGNORECASE in Modifiers
            // overrides it.
            m_bIgnoreCase = bIgnoreCase;
        }
        /// <summary>
        /// Gets the alphanumeric sentence "Where" turned to string.
        /// </summary>
        /// <param name="bNormalizedForADO">indicates if the AST conversion must be normalized for ADO compatibility.</param>
        /// <param name="pKeepIdentifiers">An array of directly specifies the identifiers to keep from the sentence "Where".</param>
        /// <param name="oIdentToFdNames">Contains table wth alias converting contains.</param>
        /// <returns>The alphanumeric sentence "Where" turned to string.</returns>
        public string AlphaWhere(bool bNormalizedForADO, string[] pKeepIdentifiers, Hashtable oIdentToFdNames)
        {
            // Without a keep list or rename table the cached text from PrepareGeoSqlWhere is
            // returned as it is, and it is null until that method has run.
            string sWhere = m_sWhere;
            // && binds tighter than ||, so the tree is rendered again when either a non-empty keep
            // list or a non-empty rename table is given; an empty array or empty table counts as
            // absent.
            if ((pKeepIdentifiers != null) && (pKeepIdentifiers.GetLength(0) > 0) || (oIdentToFdNames != null) && (oIdentToFdNames.Count > 0))
                sWhere = ParseASTWhere(Where,pKeepIdentifiers,oIdentToFdNames);
            if (bNormalizedForADO)
            {
                // ADO normalization doubles the apostrophes of literals, then swaps double quotes
                // for single quotes and brackets for parentheses; this is plain character
                // replacement and also touches those characters inside literals.
                sWhere = sWhere.Replace("'", "''");
                // Example: name = "O'Hara" first becomes name = "O''Hara" and then name =
                // 'O''Hara'. The apostrophe doubling has to come before the quote swap, or the
                // single quotes produced by the swap would be doubled as well.
                sWhere = sWhere.Replace('"', '\'');
                sWhere = sWhere.Replace('[', '(');
                sWhere = sWhere.Replace(']', ')');
                return sWhere;
            }
            return sWhere;
        }
        /// <summary>
        /// Gets the alphanumeric sentence "Where" turned to string.
        /// </summary>
        /// <param name="bNormalizedForADO">indicates if the AST conversion must be normalized for ADO compatibility.</param>
        /// <param name="pKeepIdentifiers">An array of directly specifies the identifiers to keep from the sentence "Where".</param>
        /// <returns>The alphanumeric sentence "Where" turned to string.</returns>
        public string AlphaWhere(bool bNormalizedForADO, string[] pKeepIdentifiers)
        {
            // No rename table: comparisons on identifiers outside the keep list become 1 = 1, and
            // kept identifiers keep their own names.
            return AlphaWhere(bNormalizedForADO, pKeepIdentifiers, (Hashtable)null);
        }
        /// <summary>
        /// Gets the alphanumeric sentence "Where" turned to string.
        /// </summary>
        /// <param name="bNormalizedForADO">indicates if the AST conversion must be normalized for ADO compatibility.</param>
        /// <param name="oIdentToFdNames">contains table for name converting.</param>
        /// <returns>The alphanumeric sentence "Where" turned to string.</returns>
        public string AlphaWhere(bool bNormalizedForADO, Hashtable oIdentToFdNames)
        {
            // No keep list: every comparison stays, and only identifiers whose lowercased name is
            // a key of the table are renamed.
            return AlphaWhere(bNormalizedForADO, (string[])null, oIdentToFdNames);
        }
        /// <summary>
        /// Gets the alphanumeric sentence "Where" turned to string.
        /// </summary>
        /// <param name="bNormalizedForADO">indicates if the AST conversion must be normalized for ADO compatibility.</param>
        /// <returns>The alphanumeric sentence "Where" turned to string.</returns>
        public string AlphaWhere(bool bNormalizedForADO)
        {
            // Neither a keep list nor a rename table, so the result is the cached text,
            // ADO-normalised when asked.
            return AlphaWhere(bNormalizedForADO, (string[])null, (Hashtable)null);
        }
		//-------------------------------------------------------------------------
		// Determines whether the AST input node is a GEOSQL node or not
        //[in] GeoSQLDefinition oSqlNode node.
		static bool IsGraphGeoSqlNode(antlr.collections.AST oSqlNode)
		{
			// True for the same eight spatial token types that ParseGeoSqlNode renders as nothing
			// and EvalSQL counts as satisfied; every other node type is treated as alphanumeric.
			switch (oSqlNode.Type)
			{
				case GEOSQLTokenTypes.SPATIAL_RELATION: 
				case GEOSQLTokenTypes.SPATIAL_PRED_WITHIN: 
				case GEOSQLTokenTypes.SPATIAL_PRED_CROSSES:
				case GEOSQLTokenTypes.SPATIAL_PRED_DISJOINT: 
				case GEOSQLTokenTypes.SPATIAL_PRED_TOUCHES: 
				case GEOSQLTokenTypes.SPATIAL_PRED_CONTAINS: 
				case GEOSQLTokenTypes.SPATIAL_PRED_INTERSECTS: 
				case GEOSQLTokenTypes.SPATIAL_PRED_OVERLAPS: 
					return true;
			}
			return false;
		}
        //
        private bool KeepIdentifier(string sIdentifier,string[] pKeepIdentifiers)
        {
            // A null or empty keep list keeps every identifier; otherwise the name must equal one
            // entry, compared with String.Compare ignoring case, so Width matches a keep entry
            // width.
            int iLoop, iKeepLoop = (pKeepIdentifiers != null) ? pKeepIdentifiers.GetLength(0) : 0;
            //
            if (iKeepLoop == 0)
                return true;
            for (iLoop=0;iLoop<iKeepLoop;iLoop++)
            {
                if (String.Compare(sIdentifier,pKeepIdentifiers[iLoop],true) == 0)
                    return true;
            }
            return false;
        }
        //
        private bool ParseGeoSqlNode(StringBuilder sBuffer, antlr.collections.AST oSqlNode, bool bOnlyKeepIdentifiers, string[] pKeepIdentifiers, Hashtable oIdentToFdNames)
        {            
            // Appends the SQL text of one node to sBuffer and returns false only for a spatial
            // predicate, which writes nothing so the logical branch can put 1=1 in its place. In
            // only-keep mode, used by GetIdentifierWhere, comparisons on other identifiers vanish
            // and no parentheses or logical operators are written. That mode needs a keep list, so
            // without one the call renders normally, parentheses and 1 = 1 replacements included.
            if ((bOnlyKeepIdentifiers) && ((pKeepIdentifiers == null)))
                bOnlyKeepIdentifiers = false;
            //
            switch (oSqlNode.Type)
            {//"["|"]"|"+"|"-"|"*"|"/"|"%"|"^"|EQ|NT_EQ|LT_EQ|GT_EQ|"<"|">"|LIKE|BLIKE|NOT_LIKE|NOT_BLIKE
                //process all expressions
                case GEOSQLTokenTypes.ADDITIVE_EXPRESSION:
                case GEOSQLTokenTypes.ADDITIVE_EXPRESSION_SUBSTRACT:
                case GEOSQLTokenTypes.ADDITIVE_EXPRESSION_DIVIDE:
                case GEOSQLTokenTypes.MULTIPLY_ADDITIVE_EXPRESSION:
                case GEOSQLTokenTypes.POWER_ADDITIVE_EXPRESSION:
                case GEOSQLTokenTypes.MODULUS_ADDITIVE_EXPRESSION:
                case GEOSQLTokenTypes.FAST_EQ_EXPRESSION:
                case GEOSQLTokenTypes.FAST_LT_EQ_EXPRESSION:
                case GEOSQLTokenTypes.FAST_GT_EQ_EXPRESSION:
                case GEOSQLTokenTypes.FAST_NT_EQ_EXPRESSION:
                case GEOSQLTokenTypes.FAST_NT_B_EQ_EXPRESSION:
                case GEOSQLTokenTypes.FAST_LT_EXPRESSION:
                case GEOSQLTokenTypes.FAST_GT_EXPRESSION:
                case GEOSQLTokenTypes.FAST_LIKE_EXPRESSION:
                case GEOSQLTokenTypes.FAST_LIKE_NOCASE_EXPRESSION:
                case GEOSQLTokenTypes.FAST_B_LIKE_EXPRESSION:
                case GEOSQLTokenTypes.FAST_NOT_LIKE_EXPRESSION:
                case GEOSQLTokenTypes.FAST_NOT_LIKE_NOCASE_EXPRESSION:
                case GEOSQLTokenTypes.FAST_NOT_B_LIKE_EXPRESSION:
                case GEOSQLTokenTypes.FAST_NOT_B_LIKE_NOCASE_EXPRESSION:
                    // bHasErased stays true while the comparison is kept and turns false as soon
                    // as a child identifier is outside the keep list; from then on the remaining
                    // children are skipped.
                    bool bIsFirst = true;
                    bool bHasErased = true;
                    // Start of this comparison's text, remembered so a dropped comparison can be
                    // cut back out of the buffer.
                    int iExprStart = sBuffer.Length;
                    for (antlr.collections.AST leaf = oSqlNode.getFirstChild(); leaf != null; leaf = leaf.getNextSibling())
                    {
                        if (bHasErased)
                        {
                            switch (leaf.Type)
                            {
                                #region string definition chars
                                //string definition chars
                                case GEOSQLTokenTypes.QUOTED_STRING:
                                case GEOSQLTokenTypes.QUOTED_BSTRING:
                                    // String literals are written between double quotes; the ADO
                                    // option of AlphaWhere later turns them into single quotes.
                                    sBuffer.Append("\""+leaf.getText()+"\"");
                                    break;
                                #endregion
                                #region attributes
                                case GEOSQLTokenTypes.IDENTIFIER:
                                    // Without a keep list every identifier stays; the renaming
                                    // below applies only to kept names.
                                    bool bKeep = ((pKeepIdentifiers == null) || (KeepIdentifier(leaf.getText(),pKeepIdentifiers)));
                                    bHasErased = bKeep;
                                    if (!bKeep)
                                        continue;
                                    //
                                    string sIdentifier = leaf.getText();
                                    // The rename table is looked up with the lowercased name, so
                                    // its keys must be lowercase: Width is looked up as width and,
                                    // when present, replaced by the table's value.
                                    if ((oIdentToFdNames != null) && (oIdentToFdNames.ContainsKey(sIdentifier.ToLower())))
                                        sIdentifier = oIdentToFdNames[sIdentifier.ToLower()].ToString();
                                    sBuffer.Append(sIdentifier);
                                    if (bOnlyKeepIdentifiers) 
                                        pKeepIdentifiers[0] = "__x/x__y-y__z|z__";
                                    break;
                                #endregion
                                #region UCASE and UPPER transformator
                                case GEOSQLTokenTypes.SQLFN_UCASE: 
                                case GEOSQLTokenTypes.SQLFN_UPPER: 
                                case GEOSQLTokenTypes.SQLFN_BUCASE: 
                                case GEOSQLTokenTypes.SQLFN_BUPPER: 
                                    // Only the text of the function's second child, its argument,
                                    // is written, so UPPER, BUCASE and BUPPER all render as UCASE(
                                    // argument ).
                                    sBuffer.Append(" UCASE( "+leaf.getFirstChild().getNextSibling().getText()+" ) ");
                                    break;
                                #endregion
                                #region LCASE and LOWER  transformator
                                case GEOSQLTokenTypes.SQLFN_LCASE: 
                                case GEOSQLTokenTypes.SQLFN_LOWER:
                                case GEOSQLTokenTypes.SQLFN_BLCASE: 
                                case GEOSQLTokenTypes.SQLFN_BLOWER:
                                    // Likewise LOWER, BLCASE and BLOWER all render as LCASE(
                                    // argument ).
                                    sBuffer.Append(" LCASE( "+leaf.getFirstChild().getNextSibling().getText()+" ) ");
                                    break;
                                #endregion
                                default:
                                    // Any other child, such as a number, contributes its token
                                    // text unchanged.
                                    sBuffer.Append(leaf.getText());
                                    break;
                            }
                            // The node's own text, the operator, goes after the first child only:
                            // children name and 5 under a node whose text is = give name = 5.
                            if ((bIsFirst) && (bHasErased))
                                sBuffer.Append(" "+oSqlNode.getText()+" ");
                        }
                        // Cleared after every child, kept or skipped, so the operator text is
                        // never repeated after a later child.
                        bIsFirst = false;
                    }
                    // When an identifier was dropped because it is not in the keep list, the text
                    // already written for the comparison is removed and, unless only the kept
                    // identifiers are wanted, replaced by the always-true 1 = 1 so the surrounding
                    // AND/OR stays valid.
                    if (!bHasErased)
                        sBuffer.Length = iExprStart;
                    // In only-keep mode a dropped comparison leaves nothing behind and, like a
                    // kept one, reports true to its caller.
                    if ((!bHasErased) && (!bOnlyKeepIdentifiers))
                        sBuffer.Append("1 = 1"); //you know 1 = 1, this means exists, because the original was erased.
                    else
                        return true;
                    break;
                #region Logical Expressions
                case GEOSQLTokenTypes.LOGICAL_AND_EXPRESSION:
                case GEOSQLTokenTypes.LOGICAL_AND_IN_LEFT_EXPRESSION:
                case GEOSQLTokenTypes.LOGICAL_AND_IN_RIGHT_EXPRESSION:
                case GEOSQLTokenTypes.LOGICAL_OR_EXPRESSION:
                case GEOSQLTokenTypes.LOGICAL_OR_IN_LEFT_EXPRESSION:
                case GEOSQLTokenTypes.LOGICAL_OR_IN_RIGHT_EXPRESSION:
                case GEOSQLTokenTypes.XOR_OR_EXPRESSION:
                    // Both operands are rendered in order, each inside parentheses with the node
                    // text between them: a = 1 and b = 2 under a node whose text is AND give " (a
                    // = 1) AND (b = 2) ".
                    antlr.collections.AST oLeftExpression = oSqlNode.getFirstChild();
                    if ((!bOnlyKeepIdentifiers))
                        sBuffer.Append(" (");
                    // A spatial operand returns false and is replaced by 1=1, so a spatial test
                    // next to a = 1 leaves (a = 1) AND (1=1) in the text; this happens in
                    // only-keep mode too.
                    if (!ParseGeoSqlNode(sBuffer,oLeftExpression,bOnlyKeepIdentifiers,pKeepIdentifiers,oIdentToFdNames))
                        sBuffer.Append("1=1"); //LEFT AS ALWAYS TURE
                    if (!bOnlyKeepIdentifiers)
                        sBuffer.Append(") "+ oSqlNode.getText() +" (");
                    if (!ParseGeoSqlNode(sBuffer,oLeftExpression.getNextSibling(),bOnlyKeepIdentifiers,pKeepIdentifiers,oIdentToFdNames))
                        sBuffer.Append("1=1");  //RIGHT ALWAYS TURE
                    // In only-keep mode neither parentheses nor the operator are written, so the
                    // result holds just the kept comparisons one after another.
                    if (bOnlyKeepIdentifiers)
                        break;
                    sBuffer.Append(") ");
                    break;
                #endregion
                #region IN lists and function calls
                case GEOSQLTokenTypes.USER_DEFINED_ADDITIVE_EXPRESSION:
                case GEOSQLTokenTypes.FAST_OR_EXPRESSION:
                case GEOSQLTokenTypes.FAST_OR_MINOR_EXPRESSION:
                case GEOSQLTokenTypes.FAST_AND_EXPRESSION:
                case GEOSQLTokenTypes.FAST_AND_MINOR_EXPRESSION:
                    // The first child is the left-hand value; the node's own text, lowercased, is
                    // written after it, and the remaining children supply the values inside the
                    // parentheses.
                    antlr.collections.AST oLeftSpatialIdent = oSqlNode.getFirstChild();
                    bool bFirstIdentifier = true;
                    string sSpatialDef = oSqlNode.getText().ToLower();
                    int bHasErased2 = 1;
                    //Spatial definition
                    switch( oLeftSpatialIdent.Type )
                    {//"["|"]"|"+"|"-"|"*"|"/"|"%"|"^"|EQ|NT_EQ|LT_EQ|GT_EQ|"<"|">"|LIKE|BLIKE|NOT_LIKE|NOT_BLIKE
                        case GEOSQLTokenTypes.SQLFN_UCASE: 
                        case GEOSQLTokenTypes.SQLFN_UPPER: 
                        case GEOSQLTokenTypes.SQLFN_BUCASE: 
                        case GEOSQLTokenTypes.SQLFN_BUPPER: 
                        case GEOSQLTokenTypes.SQLFN_LCASE: 
                        case GEOSQLTokenTypes.SQLFN_LOWER:
                        case GEOSQLTokenTypes.SQLFN_BLCASE: 
                        case GEOSQLTokenTypes.SQLFN_BLOWER:
                            // A case function on the left is written with its function name and
                            // its argument node, so the wrapper survives in the text.
                            bHasErased2 = 2;
                            sBuffer.Append(String.Format("{0} ( {1} ) {2} (",oLeftSpatialIdent.getText(),oLeftSpatialIdent.getFirstChild().getNextSibling(),sSpatialDef));
                            break;
                        default:
                            // bHasErased2 is 0 when the left identifier is outside the keep list,
                            // 1 when it is kept and 2 after a case function. With 0 the text is 1
                            // = 1 and the loop below skips every value, so no parenthesis is left
                            // open.
                            bHasErased2 = ((pKeepIdentifiers != null) && (!KeepIdentifier(oLeftSpatialIdent.getText(),pKeepIdentifiers))) ? 0 : 1;
                            if (bHasErased2 == 1)
                                sBuffer.Append(String.Format("{0} {1} (",oLeftSpatialIdent.getText(),sSpatialDef));
                            else
                                sBuffer.Append("1 = 1");
                            break;
                    }
                    oLeftSpatialIdent = oLeftSpatialIdent.getNextSibling();
                    for (; oLeftSpatialIdent != null; oLeftSpatialIdent = oLeftSpatialIdent.getNextSibling())
                    {
                        if (bHasErased2 == 0)
                            continue;
                        switch (oLeftSpatialIdent.Type)
                        {
                            // Parameter list markers carry no value themselves and are not
                            // written.
                            case GEOSQLTokenTypes.PARMS_LIST_CLOSE: 
                                continue;
                            case GEOSQLTokenTypes.PARMS_LIST: 
                                continue;
                            #region string definition chars
                            //string definition chars
                            case GEOSQLTokenTypes.QUOTED_STRING:
                            case GEOSQLTokenTypes.QUOTED_BSTRING:
                                if(!bFirstIdentifier)
                                {
                                    sBuffer.Append(",");
                                    bFirstIdentifier = false;
                                }
                                sBuffer.Append("\""+oLeftSpatialIdent.getText()+"\"");
                                break;
                            #endregion
                            default:
                                if(!bFirstIdentifier)
                                {
                                    sBuffer.Append(",");
                                    bFirstIdentifier = false;
                                }
                                sBuffer.Append(oLeftSpatialIdent.getText());
                                break;
                        }
                    }
                    // The parenthesis opened above is closed only when the left side was written.
                    if (bHasErased2 > 0)
                        sBuffer.Append(") ");
                    break;
                #endregion
				//-------------------------------------------------------------------------
				//Spatial definitions
				case GEOSQLTokenTypes.SPATIAL_RELATION: 
				case GEOSQLTokenTypes.SPATIAL_PRED_WITHIN: 
				case GEOSQLTokenTypes.SPATIAL_PRED_CROSSES:
				case GEOSQLTokenTypes.SPATIAL_PRED_DISJOINT: 
				case GEOSQLTokenTypes.SPATIAL_PRED_TOUCHES: 
				case GEOSQLTokenTypes.SPATIAL_PRED_CONTAINS: 
				case GEOSQLTokenTypes.SPATIAL_PRED_INTERSECTS: 
				case GEOSQLTokenTypes.SPATIAL_PRED_OVERLAPS: 
					// Spatial predicates write nothing and return false; at the root this leaves
					// an empty string, because ParseASTWhere ignores the returned value.
					return false;
            }
			//-------------------------------------------------------------------------
            return true;
        }
        /// <summary>
        /// Resolves all sentences in the GeoSQLDefinition.Where property.
        /// </summary>
        /// <param name="oElement">Element to be used for resolving the sentences.</param>
        /// <param name="pfFunction">The SQL/GeoSql function evaluator.</param>
        /// <param name="mConvAttrToFdNames">Hashtable with Attribute column names conversor</param>
        /// <returns>The resultant string.</returns>
        public string ResolveSQL(cElement oElement, tPoint3D.ApplyFunctionEventHandler pfFunction, Hashtable mConvAttrToFdNames)
        {
            //Reset the stack for the evaluator
            m_pUsrFunction = pfFunction;
            //
            m_stack.Reset(oElement,mConvAttrToFdNames);
            //
            object oResult = null;

            // Evaluates the tree against oElement on a freshly reset stack; a true result means
            // the walk succeeded and the answer is the value left on top. A single comparison
            // whose operands both evaluate pops them and leaves nothing, so it yields
            // String.Empty.
            if (EvalSQL(Where))
            {
                oResult = m_stack.Pop();
                // Floats and doubles are formatted with the en-US culture, so 7.0 / 2 evaluates to
                // double 3.5 and returns "3.5" with a dot whatever the thread culture; other
                // values use their own ToString.
                if (oResult != null)
                {
                    m_pUsrFunction = null;
                    //parse to string the double is required to get a calculator like functionality;
                    if ((oResult is float) || (oResult is Double))
                        return Convert.ToString(oResult,m_oEngCultureInfo); 
                    //
                    return oResult.ToString();
                }
            }
            // The delegate is cleared on this path as well, so a later EvalSQL call cannot reach a
            // function passed to an earlier ResolveSQL.
            m_pUsrFunction = null;
            return String.Empty;
        }
        /// <summary>
        /// Evaluates the GeoSQL and SQL expressions with the specified element.
        /// </summary>
        /// <param name="oElement">the element to be taken up to evaluate</param>
        /// <param name="mConvAttrToFdNames">for attribute conversor</param>
        /// <returns>true if the expression is true; otherwise, false.</returns>
        public bool EvalSQL(cElement oElement, Hashtable mConvAttrToFdNames)
        {
            //Reset the stack for the evaluator
            m_stack.Reset(oElement,mConvAttrToFdNames);
            //
            if ((m_sWhere == null) || (m_sWhere.Length <= 0) || (Where == null))
                return true;
            // Reached only when both the cached text and the tree exist; until PrepareGeoSqlWhere
            // has filled the text, the check above lets every element pass even when Where is set.
            // This method does not set the user function delegate, so only predefined functions
            // can be called through it.
            return EvalSQL(Where);
        }
        //-------------------------------------------------------------------------
        // The SQL evaluator method
        private bool EvalSQL(antlr.collections.AST oSqlNode)
        {
            // Each node either pushes a value and returns true, as identifiers, constants, lists
            // and functions do, or pops what its children pushed and returns the truth of a test,
            // as comparisons, LIKE and IN do. Logical nodes only combine those truths; spatial
            // predicates count as satisfied and any node type not listed is false.
            switch (oSqlNode.Type)
            {
                #region Attribute token definition
                case GEOSQLTokenTypes.IDENTIFIER:
                    cElement oCurrElement = m_stack.oCurrElement;
                    // pBuffIxf caches, per identifier position in the walk, the property index
                    // plus one, with 0 meaning not yet resolved. Example: if the first identifier
                    // visited is found at index 3, slot 0 holds 4 and later walks read 4 - 1 = 3
                    // without a name lookup.
                    int iAttrIndex = m_stack.pBuffIxf[m_stack.iFreeIxf] - 1;
                    if (iAttrIndex == -1)
                    {
                        //Perform alias to column definition for table complex column definition support
                        string sAttrName = oSqlNode.getText().ToLower();
                        //
                        Hashtable pAttrConversation = m_stack.mConvAttrToFdNames;
                        // The lowercased name is looked up in the rename table given to Reset, and
                        // a hit replaces it before the property search; the table's value is used
                        // as given.
                        if ((pAttrConversation != null) && (pAttrConversation.ContainsKey(sAttrName)))
                            sAttrName = (string)pAttrConversation[sAttrName];
                        iAttrIndex = oCurrElement.IndexOfProperty(sAttrName);
                        // An unknown property makes the node false without caching anything or
                        // advancing the identifier position.
                        if (iAttrIndex == -1)
                            return false;
                        //descarta los valores correspondientes a las cadenas de strin que no pueden coincidir con
                        //la geometría
                        if (sAttrName.ToLower() == "shape")
                            iAttrIndex = -2;
                        //asigna los identificadores de propiedad para que el primer paso les transforme en double
                        m_stack.pBuffIxf[m_stack.iFreeIxf] = iAttrIndex + 1;
                    }
                    // A shape property is cached as -2 + 1 = -1, so later walks read back -2 and
                    // push the element's type identifier from TypeToID instead of a property
                    // value. The position advances for every resolved identifier, cached or not.
                    m_stack.iFreeIxf++;
                    //
                    if (iAttrIndex == -2)
                        return m_stack.Push(cElement.TypeToID(oCurrElement.Type,oCurrElement.State));
                    else if (iAttrIndex < oCurrElement.pProperties.GetLength(0))
                        return m_stack.Push(oCurrElement.pProperties[iAttrIndex].Value);
                    // An index the current element does not have, which can occur when a cached
                    // index came from another element, pushes null, and the comparisons that pop
                    // it return false.
                    return m_stack.Push(null);
                #endregion
                #region Static integer values
                case GEOSQLTokenTypes.INTEGER:
                    // pBuffSql caches constants by their position among constant nodes in the
                    // walk, so each literal is parsed once and reused on every later evaluation.
                    object oCurrConst = m_stack.pBuffSql[m_stack.iFreeSql];
                    if (oCurrConst == null)
                    {
                        string sCurrConstValue = oSqlNode.getText();
                        //64 bits to allow semantically overflow defined.
                        long lConstValueTest = (sCurrConstValue.Length > 0) ? Convert.ToInt64(sCurrConstValue) : 0;
                        // Values strictly between int.MinValue and int.MaxValue are stored as int,
                        // others as long: 42 becomes int 42 and 3000000000 becomes long
                        // 3000000000; the comparisons pair int with long as needed.
                        oCurrConst = m_stack.pBuffSql[m_stack.iFreeSql] = (lConstValueTest > int.MinValue) && (lConstValueTest < int.MaxValue) ? (object)Convert.ToInt32(lConstValueTest) : lConstValueTest;
                    }
                    m_stack.iFreeSql++;
                    return m_stack.Push(oCurrConst);
                #endregion
                #region Static double values
                case GEOSQLTokenTypes.REAL:
                    oCurrConst = m_stack.pBuffSql[m_stack.iFreeSql];
                    if (oCurrConst == null)
                    {
                        string sCurrConstValue = oSqlNode.getText();
                        // The en-US culture makes a dot the decimal separator, so 2.5 reads as two
                        // and a half on any machine.
                        oCurrConst = m_stack.pBuffSql[m_stack.iFreeSql] = (sCurrConstValue.Length > 0) ? Convert.ToDouble(sCurrConstValue,m_oEngCultureInfo) : 0.0;
                    }
                    m_stack.iFreeSql++;
                    return m_stack.Push(oCurrConst);
                #endregion
                #region Static string values
                case GEOSQLTokenTypes.QUOTED_STRING:
                case GEOSQLTokenTypes.QUOTED_BSTRING:
                    oCurrConst = m_stack.pBuffSql[m_stack.iFreeSql];
                    if (oCurrConst == null)
                        oCurrConst = m_stack.pBuffSql[m_stack.iFreeSql] = oSqlNode.getText();
                    m_stack.iFreeSql++;
                    return m_stack.Push(oCurrConst);
                #endregion
                #region Static list of values
                case GEOSQLTokenTypes.PARMS_LIST:
                    // A list node holds no values itself; they are its following siblings up to
                    // PARMS_LIST_CLOSE. Literals are converted directly, integers always to long,
                    // and anything else, such as an identifier or a function, is evaluated and
                    // popped.
                    oCurrConst = m_stack.pBuffSql[m_stack.iFreeSql];
                    if (oCurrConst == null)
                    {
                        //This is a IN list of values definition for the SQL list
                        antlr.collections.AST leaf = oSqlNode.getNextSibling();
                        ArrayList list_values = new ArrayList();
                        while ((leaf != null) && (leaf.Type != GEOSQLTokenTypes.PARMS_LIST_CLOSE))
                        {
                            switch(leaf.Type)
                            {
                                case GEOSQLTokenTypes.INTEGER:
                                    list_values.Add(Convert.ToInt64(leaf.getText()));
                                    break;
                                case GEOSQLTokenTypes.REAL:
                                    list_values.Add(Convert.ToDouble(leaf.getText(),m_oEngCultureInfo));
                                    break;
                                case GEOSQLTokenTypes.QUOTED_STRING:
                                case GEOSQLTokenTypes.QUOTED_BSTRING:
                                    list_values.Add(leaf.getText());
                                    break;
                                default:
                                    // A failing element, such as an unknown identifier, fails the
                                    // whole list before anything is cached.
                                    if (!EvalSQL(leaf))
                                        return false;
                                    object oResult = m_stack.Pop();
                                    // Popped integers are kept as long and floats as double;
                                    // arrays are added whole and anything else is added as its
                                    // text.
                                    if ((oResult is short) ||
                                        (oResult is int) ||
                                        (oResult is long))
                                        list_values.Add(Convert.ToInt64(oResult));
                                    else if ((oResult is float) ||
                                             (oResult is Double))
                                        list_values.Add(Convert.ToDouble(oResult,m_oEngCultureInfo));
                                    else if (oResult is Array)
                                        list_values.Add(oResult);
                                    else
                                        list_values.Add(oResult.ToString());
                                    break;
                            }
                            leaf = leaf.getNextSibling();
                            // After each value the walk steps over one following node; when that
                            // node opens a nested parameter list, that list belongs to the
                            // function just evaluated and is skipped as a whole first.
                            if (leaf.Type == GEOSQLTokenTypes.PARMS_LIST)
                                leaf = instruction_skip_parameters(leaf);
                            if (leaf.Type != GEOSQLTokenTypes.PARMS_LIST_CLOSE)
                                leaf = leaf.getNextSibling();
                        }

                        // The list is cached as object[] in the constant slot; instruction_in and
                        // instruction_equal recognise that type when deciding which operand is the
                        // list.
                        oCurrConst = m_stack.pBuffSql[m_stack.iFreeSql] = (object[]) list_values.ToArray(typeof(object));
                    }
                    m_stack.iFreeSql++;
                    return m_stack.Push(oCurrConst);
                #endregion
                #region Arithmetic expressions
                case GEOSQLTokenTypes.ADDITIVE_EXPRESSION:
                case GEOSQLTokenTypes.ADDITIVE_EXPRESSION_SUBSTRACT:
                case GEOSQLTokenTypes.ADDITIVE_EXPRESSION_DIVIDE:
                case GEOSQLTokenTypes.MULTIPLY_ADDITIVE_EXPRESSION:
                case GEOSQLTokenTypes.POWER_ADDITIVE_EXPRESSION:
                case GEOSQLTokenTypes.MODULUS_ADDITIVE_EXPRESSION:
                    return instruction_calculate(oSqlNode);
                #endregion
                case GEOSQLTokenTypes.USER_DEFINED_ADDITIVE_EXPRESSION:
                    // A function node's parameters are its next sibling, not its children;
                    // instruction_pfunction evaluates them and pushes the function's result.
                    return instruction_pfunction(oSqlNode);
                #region Comparison definition
                case GEOSQLTokenTypes.FAST_EQ_EXPRESSION:
                    return instruction_equal(oSqlNode);
                case GEOSQLTokenTypes.FAST_LT_EQ_EXPRESSION:
                    return instruction_minorequal(oSqlNode);
                case GEOSQLTokenTypes.FAST_GT_EQ_EXPRESSION:
                    return instruction_majorequal(oSqlNode);
                case GEOSQLTokenTypes.FAST_NT_EQ_EXPRESSION:
                case GEOSQLTokenTypes.FAST_NT_B_EQ_EXPRESSION:
                    // Not-equal is the negation of the equality test, so an operand that fails to
                    // evaluate or is null makes it true.
                    return !instruction_equal(oSqlNode);
                case GEOSQLTokenTypes.FAST_LT_EXPRESSION:
                    return instruction_minor(oSqlNode);
                case GEOSQLTokenTypes.FAST_GT_EXPRESSION:
                    return instruction_major(oSqlNode);
                case GEOSQLTokenTypes.FAST_LIKE_EXPRESSION:
                case GEOSQLTokenTypes.FAST_LIKE_NOCASE_EXPRESSION:
                case GEOSQLTokenTypes.FAST_B_LIKE_EXPRESSION:
                    return instruction_like(oSqlNode);
                case GEOSQLTokenTypes.FAST_NOT_LIKE_EXPRESSION:
                case GEOSQLTokenTypes.FAST_NOT_LIKE_NOCASE_EXPRESSION:
                case GEOSQLTokenTypes.FAST_NOT_B_LIKE_EXPRESSION:
                case GEOSQLTokenTypes.FAST_NOT_B_LIKE_NOCASE_EXPRESSION:
                    // All LIKE variants share instruction_like, whose case handling follows
                    // m_bIgnoreCase rather than the variant; NOT LIKE is the negation, so a null
                    // operand makes it true.
                    return !instruction_like(oSqlNode);
                #endregion    
                #region Logical Expressions
                case GEOSQLTokenTypes.LOGICAL_AND_EXPRESSION:
                case GEOSQLTokenTypes.LOGICAL_AND_IN_LEFT_EXPRESSION:
                case GEOSQLTokenTypes.LOGICAL_AND_IN_RIGHT_EXPRESSION:
                    return instruction_and(oSqlNode);
                case GEOSQLTokenTypes.LOGICAL_OR_EXPRESSION:
                case GEOSQLTokenTypes.LOGICAL_OR_IN_LEFT_EXPRESSION:
                case GEOSQLTokenTypes.LOGICAL_OR_IN_RIGHT_EXPRESSION:
                case GEOSQLTokenTypes.XOR_OR_EXPRESSION:
                    // XOR shares the OR path and is true as soon as one operand is true.
                    return instruction_or(oSqlNode);
                #endregion    
                #region IN Expression
                //instrucciones
                case GEOSQLTokenTypes.FAST_OR_EXPRESSION:
                case GEOSQLTokenTypes.FAST_OR_MINOR_EXPRESSION:
                case GEOSQLTokenTypes.FAST_AND_EXPRESSION:
                case GEOSQLTokenTypes.FAST_AND_MINOR_EXPRESSION:
                    // The four IN forms share one evaluator.
                    return instruction_in(oSqlNode);
                #endregion
                #region UCASE and UPPER transformator
                case GEOSQLTokenTypes.SQLFN_UCASE: 
                case GEOSQLTokenTypes.SQLFN_UPPER: 
                case GEOSQLTokenTypes.SQLFN_BUCASE: 
                case GEOSQLTokenTypes.SQLFN_BUPPER: 
                    return instruction_ucase(oSqlNode);
                #endregion
                #region LCASE and LOWER transformator
                case GEOSQLTokenTypes.SQLFN_LCASE: 
                case GEOSQLTokenTypes.SQLFN_LOWER: 
                case GEOSQLTokenTypes.SQLFN_BLCASE: 
                case GEOSQLTokenTypes.SQLFN_BLOWER: 
                    return instruction_lcase(oSqlNode);
                #endregion
                #region Spatial definitions
                case GEOSQLTokenTypes.SPATIAL_RELATION: 
                case GEOSQLTokenTypes.SPATIAL_PRED_WITHIN: 
                case GEOSQLTokenTypes.SPATIAL_PRED_CROSSES:
                case GEOSQLTokenTypes.SPATIAL_PRED_DISJOINT: 
                case GEOSQLTokenTypes.SPATIAL_PRED_TOUCHES: 
                case GEOSQLTokenTypes.SPATIAL_PRED_CONTAINS: 
                case GEOSQLTokenTypes.SPATIAL_PRED_INTERSECTS: 
                case GEOSQLTokenTypes.SPATIAL_PRED_OVERLAPS: 
                    // Spatial predicates count as satisfied here; only the alphanumeric part of
                    // the tree decides the result.
                    return true;
                #endregion
                default:
                    // Unknown node types evaluate as false.
                    return false;
            }
        }
        //
        private string ParseASTWhere(antlr.collections.AST oSQLWhere, string[] pKeepIdentifiers,Hashtable oIdentToFdNames)
        {
            System.Text.StringBuilder sBuffer;
            // With no tree the cached text is returned, possibly null; otherwise the tree is
            // rendered in normal mode, where dropped comparisons become 1 = 1.
            if (oSQLWhere == null)
                return m_sWhere;
            sBuffer = new System.Text.StringBuilder(512);
            // The returned flag is ignored; only a spatial root returns false, and it has written
            // nothing.
            ParseGeoSqlNode(sBuffer,oSQLWhere,false,pKeepIdentifiers,oIdentToFdNames);
            string sWhereConverted = sBuffer.ToString();
            //-------------------------------------------------------------------------
            return sWhereConverted;
        }
        //expand where definition
        internal void PrepareGeoSqlWhere()
        {
            // The body runs only while the cached text is empty, so the text and the case rule
            // taken from Modifiers are fixed by the first call; Modifiers added afterwards are
            // ignored.
            if ((m_sWhere == null) || (m_sWhere.Length <= 0))
            {
                // Without a tree the text is 1=1, which matches every row; otherwise the whole
                // tree is rendered with no keep list or renaming.
                m_sWhere = (Where == null)? "1=1" : ParseASTWhere(Where,null,null);
                #region Semanthic Modifiers (#NOICASE, #IGNORECASE)
                //Costumized definitions
                for (int i=0, iLen = Modifiers.Count; i < iLen; i++)
                {
                    // Entries are scanned in order and matched ignoring case, so IGNORECASE
                    // followed by NO_IGNORECASE leaves comparisons case-sensitive.
                    if (String.Compare((string)Modifiers[i],"NO_IGNORECASE",true)==0)
                        m_bIgnoreCase = false;
                    else if (String.Compare((string)Modifiers[i],"IGNORECASE",true)==0)
                        m_bIgnoreCase = true;
                }
                #endregion
            }
        }
        /// <summary>
        /// Gets the string of one Alphanumeric property of the Where condition (filter)
        /// </summary>
        /// <param name="pKeepIdentifiers">array of identifiers to keep</param>
        /// <param name="oAttrToFdNames">converter table</param>
        /// <returns>The equivalent filter needed to evaluate the identifier property</returns>
        public string GetSinglestWhere(string[] pKeepIdentifiers, Hashtable oAttrToFdNames)
        {
            // Without identifiers this is the full cached text, prepared on first use; with them
            // the tree is rendered on each call and comparisons on other identifiers become 1 = 1.
            // Example: a = 1 and b = 2 under = and AND nodes with keep list {b} give " (1 = 1) AND
            // (b = 2) ".
            if ((pKeepIdentifiers == null) || (pKeepIdentifiers.GetLength(0)<=0))
            {
                PrepareGeoSqlWhere();
                return m_sWhere;
            }
            return ParseASTWhere(Where,pKeepIdentifiers,oAttrToFdNames);
        }
        /// <summary>
        /// Gets the string of one Alphanumeric property of the Where condition (filter)
        /// </summary>
        /// <param name="sKeepIdentifier">the identifier to keep</param>
        /// <param name="oAttrToFdNames">converter table</param>
        /// <returns>The equivalent filter needed to evaluate the identifier property</returns>
        public string GetSinglestWhere(string sKeepIdentifier, Hashtable oAttrToFdNames)
        {
            // Wraps one name in an array; a null name still makes a one-element list, which
            // matches no identifier.
            string[] oIdentifiers = new string[1];
            oIdentifiers[0] = sKeepIdentifier;
            return GetSinglestWhere(oIdentifiers,oAttrToFdNames);
        }
        /// <summary>
        /// Gets the string of one property of the Where condition.
        /// </summary>
        /// <param name="sIdentifier">the identifier to keep</param>
        /// <returns>The equivalent filter needed to evaluate the identifier property</returns>
        public string GetIdentifierWhere(string sIdentifier)
        {
            if (Where != null)
            {
                // Renders in only-keep mode with a fresh one-element array, so the marker written
                // into it stays local. Example: a = 1 AND b = 2 asked for b gives b = 2 with no
                // parentheses, and a tree with neither a comparison on b nor a spatial predicate
                // gives an empty string.
                StringBuilder sBuffer = new StringBuilder(512);
                ParseGeoSqlNode(sBuffer,Where,true,new string[]{sIdentifier},null);
                string sFilterDef = sBuffer.ToString();
                //-------------------------------------------------------------------------
                return sFilterDef;
            }
            // No tree yields an empty string, not the cached text.
            return String.Empty;
        }
        /// <summary>
        /// Gets the value of a property of the Where condition.
        /// </summary>
        /// <param name="sIdentifier">the identifier to keep</param>
        /// <returns>The property value</returns>
        public string GetIdentifierValue(string sIdentifier)
        {
            string sFilterDef = GetIdentifierWhere(sIdentifier);
            if (sFilterDef.Length > 0)
            {
                // Strips each "identifier operator " prefix as rendered, so b = 2 becomes 2 and
                // name = "x" becomes "x" with its quotes. Replace is case-sensitive, so the name
                // must be spelled as in the tree for its prefix to be removed.
                sFilterDef = sFilterDef.Replace(sIdentifier+" = ",String.Empty);
                sFilterDef = sFilterDef.Replace(sIdentifier+" > ",String.Empty);
                sFilterDef = sFilterDef.Replace(sIdentifier+" < ",String.Empty);
                sFilterDef = sFilterDef.Replace(sIdentifier+" >= ",String.Empty);
                sFilterDef = sFilterDef.Replace(sIdentifier+" <= ",String.Empty);
                sFilterDef = sFilterDef.Replace(sIdentifier+" != ",String.Empty);
                sFilterDef = sFilterDef.Replace(sIdentifier+" <> ",String.Empty);
                // LIKE is removed in these three spellings only; operators not listed here stay in
                // the text.
                sFilterDef = sFilterDef.Replace(sIdentifier+" like ",String.Empty);
                sFilterDef = sFilterDef.Replace(sIdentifier+" LIKE ",String.Empty);
                sFilterDef = sFilterDef.Replace(sIdentifier+" Like ",String.Empty);
            }
            return sFilterDef;
        }
        /// <summary>
        /// Gets a value indicating the GeoSQL "Where" has geometric conditions.
        /// </summary>
        public bool HasGraphWhere
        {
            get{
                // Depends only on Geometries being filled; the Where tree is not inspected.
                return (Geometries.Count > 0);
            }
        }
        //--------------------------------------------------------------------------
		// The instruction_minor inner evaluator
        private bool instruction_minor(antlr.collections.AST  oSqlNode)
		{
			// Left is evaluated before right, so the right value is on top: oOperand1 holds the
			// right value, oOperand2 the left, and the test is left < right. Pairs of int, long
			// and double are widened as needed, strings use String.Compare with the case option,
			// and a null, a failed operand or any other pair, such as a short or float, gives
			// false. Example: 3 < 3.5 pairs int with double and compares 3.0 < 3.5, which is true.
			antlr.collections.AST oLeft  = oSqlNode.getFirstChild();
			antlr.collections.AST oRight = oLeft.getNextSibling();
			//
			if(EvalSQL(oLeft) && EvalSQL(oRight))
			{
				object oOperand1 = m_stack.Pop();
				if(oOperand1 == null) return false;
				object oOperand2 = m_stack.Pop();
				if(oOperand2 == null) return false;
				//
				Type OpType1 = oOperand2.GetType();
				Type OpType2 = oOperand1.GetType();
				//
				if(OpType1 == typeof(int))
				{
					if(OpType2 == typeof(int)) 
						return((int)oOperand2 < (int)oOperand1);
					else if(OpType2 == typeof(long))
						return(Convert.ToInt64(oOperand2) < (long)oOperand1);
					else if(OpType2 == typeof(double))
						return(Convert.ToDouble(oOperand2) < (double)oOperand1);
				}
				else if(OpType1 == typeof(long))
				{
					if(OpType2 == typeof(int)) 
						return((long)oOperand2 < Convert.ToInt64(oOperand1));
					else if(OpType2 == typeof(long))
						return((long)oOperand2 < (long)oOperand1);
					else if(OpType2 == typeof(double))
						return(Convert.ToDouble(oOperand2) < (double)oOperand1);
				}else if(OpType1 == typeof(double))
				{
					if(OpType2 == typeof(int)) 
						return((double)oOperand2 < Convert.ToDouble(oOperand1));
					else if(OpType2 == typeof(long))
						return((double)oOperand2 < Convert.ToDouble(oOperand1));
					else if(OpType2 == typeof(double))
						return((double)oOperand2 < (double)oOperand1);
				}
				else if(OpType1 == typeof(string))
					if(OpType2 == typeof(string))
						return(String.Compare((string)oOperand2, (string)oOperand1, m_bIgnoreCase) < 0);
			}
			return false;
		}
        //--------------------------------------------------------------------------
        // The instruction_major inner evaluator
        private bool instruction_major(antlr.collections.AST oSqlNode)
        {
            // Same operand order and type pairing as instruction_minor, testing left > right; for
            // example 'b' > 'A' with the ignore-case rule is true.
            antlr.collections.AST oLeft = oSqlNode.getFirstChild();
            antlr.collections.AST oRight = oLeft.getNextSibling();
            if (EvalSQL(oLeft) && EvalSQL(oRight))
            {
                object oOperand1 = m_stack.Pop();
                if (oOperand1 == null) return false;
                object oOperand2 = m_stack.Pop();
                if (oOperand2 == null) return false;

                Type OpType1 = oOperand2.GetType();
                Type OpType2 = oOperand1.GetType();

                if (OpType1 == typeof(int))
                {
                    if (OpType2 == typeof(int))
                        return ((int)oOperand2 > (int)oOperand1);
                    else if (OpType2 == typeof(long))
                        return (Convert.ToInt64(oOperand2) > (long)oOperand1);
                    else if (OpType2 == typeof(Double))
                        return (Convert.ToDouble(oOperand2) > (Double)oOperand1);
                }
                else if (OpType1 == typeof(long))
                {
                    if (OpType2 == typeof(int))
                        return ((long)oOperand2 > Convert.ToInt64(oOperand1));
                    else if (OpType2 == typeof(long))
                        return ((long)oOperand2 > (long)oOperand1);
                    else if (OpType2 == typeof(Double))
                        return (Convert.ToDouble(oOperand2) > (Double)oOperand1);
                }
                else if (OpType1 == typeof(Double))
                {
                    if (OpType2 == typeof(int))
                        return ((Double)oOperand2 > Convert.ToDouble(oOperand1));
                    else if (OpType2 == typeof(long))
                        return ((Double)oOperand2 > Convert.ToDouble(oOperand1));
                    else if (OpType2 == typeof(Double))
                        return ((Double)oOperand2 > (Double)oOperand1);
                }
                else if (OpType1 == typeof(string))
                    if (OpType2 == typeof(string))
                        return (String.Compare((string)oOperand2, (string)oOperand1, m_bIgnoreCase) > 0);
            }
            return false;
        }
        //--------------------------------------------------------------------------
        // The instruction_minorequal inner evaluator
        private bool instruction_minorequal(antlr.collections.AST oSqlNode)
        {
            // Same pairing, testing left <= right; 5 <= 5.0 widens the int to double and is true.
            antlr.collections.AST oLeft = oSqlNode.getFirstChild();
            antlr.collections.AST oRight = oLeft.getNextSibling();
            if (EvalSQL(oLeft) && EvalSQL(oRight))
            {
                object oOperand1 = m_stack.Pop();
                if (oOperand1 == null) return false;
                object oOperand2 = m_stack.Pop();
                if (oOperand2 == null) return false;

                Type OpType1 = oOperand2.GetType();
                Type OpType2 = oOperand1.GetType();

                if (OpType1 == typeof(int))
                {
                    if (OpType2 == typeof(int))
                        return ((int)oOperand2 <= (int)oOperand1);
                    else if (OpType2 == typeof(long))
                        return (Convert.ToInt64(oOperand2) <= (long)oOperand1);
                    else if (OpType2 == typeof(Double))
                        return (Convert.ToDouble(oOperand2) <= (Double)oOperand1);
                }
                else if (OpType1 == typeof(long))
                {
                    if (OpType2 == typeof(int))
                        return ((long)oOperand2 <= Convert.ToInt64(oOperand1));
                    else if (OpType2 == typeof(long))
                        return ((long)oOperand2 <= (long)oOperand1);
                    else if (OpType2 == typeof(Double))
                        return (Convert.ToDouble(oOperand2) <= (Double)oOperand1);
                }
                else if (OpType1 == typeof(Double))
                {
                    if (OpType2 == typeof(int))
                        return ((Double)oOperand2 <= Convert.ToDouble(oOperand1));
                    else if (OpType2 == typeof(long))
                        return ((Double)oOperand2 <= Convert.ToDouble(oOperand1));
                    else if (OpType2 == typeof(Double))
                        return ((Double)oOperand2 <= (Double)oOperand1);
                }
                else if (OpType1 == typeof(string))
                    if (OpType2 == typeof(string))
                        return (String.Compare((string)oOperand2, (string)oOperand1, m_bIgnoreCase) <= 0);
            }
            return false;
        }
        //--------------------------------------------------------------------------
        // The instruction_majorequal inner evaluator
        private bool instruction_majorequal(antlr.collections.AST oSqlNode)
        {
            // Same pairing, testing left >= right; a string against a number matches no branch, so
            // '10' >= 9 is false.
            antlr.collections.AST oLeft = oSqlNode.getFirstChild();
            antlr.collections.AST oRight = oLeft.getNextSibling();
            if (EvalSQL(oLeft) && EvalSQL(oRight))
            {
                object oOperand1 = m_stack.Pop();
                if (oOperand1 == null) return false;
                object oOperand2 = m_stack.Pop();
                if (oOperand2 == null) return false;

                Type OpType1 = oOperand2.GetType();
                Type OpType2 = oOperand1.GetType();

                if (OpType1 == typeof(int))
                {
                    if (OpType2 == typeof(int))
                        return ((int)oOperand2 >= (int)oOperand1);
                    else if (OpType2 == typeof(long))
                        return (Convert.ToInt64(oOperand2) >= (long)oOperand1);
                    else if (OpType2 == typeof(Double))
                        return (Convert.ToDouble(oOperand2) >= (Double)oOperand1);
                }
                else if (OpType1 == typeof(long))
                {
                    if (OpType2 == typeof(int))
                        return ((long)oOperand2 >= Convert.ToInt64(oOperand1));
                    else if (OpType2 == typeof(long))
                        return ((long)oOperand2 >= (long)oOperand1);
                    else if (OpType2 == typeof(Double))
                        return (Convert.ToDouble(oOperand2) >= (Double)oOperand1);
                }
                else if (OpType1 == typeof(Double))
                {
                    if (OpType2 == typeof(int))
                        return ((Double)oOperand2 >= Convert.ToDouble(oOperand1));
                    else if (OpType2 == typeof(long))
                        return ((Double)oOperand2 >= Convert.ToDouble(oOperand1));
                    else if (OpType2 == typeof(Double))
                        return ((Double)oOperand2 >= (Double)oOperand1);
                }
                else if (OpType1 == typeof(string))
                    if (OpType2 == typeof(string))
                        return (String.Compare((string)oOperand2, (string)oOperand1, m_bIgnoreCase) >= 0);
            }
            return false;
        }
        private object GetMaximalObjectType(object[] pSrcNumbers)
        {
            // Returns the parameter with the widest type in the order short, int, long, float,
            // double, but each candidate is weighed against the first parameter's type only, and
            // the first double found wins at once. Example: (3, 7L) returns 7L, so min gives a
            // long; (2, 1.5) returns 1.5, so min gives a double. Non-numeric parameters never
            // replace the first one.
            Type oNumType = pSrcNumbers[0].GetType();
            Type oCurrentType;
            object oMaxNumber = pSrcNumbers[0];
            foreach (object oSrcNumber in pSrcNumbers)
            {
                oCurrentType = oSrcNumber.GetType();
                if (oCurrentType == typeof(double))
                    return oSrcNumber;
                if (oCurrentType == typeof(float))
                {
                    if ((oNumType == typeof(short)) || (oNumType == typeof(int)) || (oNumType == typeof(long)))
                        oMaxNumber = oSrcNumber;
                }
                else if (oCurrentType == typeof(long))
                {
                    if ((oNumType == typeof(short)) || (oNumType == typeof(int)))
                        oMaxNumber = oSrcNumber;
                }
                else if ((oCurrentType == typeof(int)) && (oNumType == typeof(short)))
                    oMaxNumber = oSrcNumber;
            }
            return oMaxNumber;
        }
        private object FixNumberType(double dNumber, object[] pParams)
        {
            // Casts the double result back to the type chosen by GetMaximalObjectType, rounding
            // half to even through Convert: mod(7, 2) gives int 1 and abs(-2) gives int 2. Any
            // other chosen type, such as double or a string, leaves the result a double.
            object oNumberType = GetMaximalObjectType(pParams);
            //
            if (oNumberType is short)
                return Convert.ToInt16(dNumber,m_oEngCultureInfo);
            else if (oNumberType is int)
                return Convert.ToInt32(dNumber,m_oEngCultureInfo);
            else if (oNumberType is long)
                return Convert.ToInt64(dNumber,m_oEngCultureInfo);
            else if (oNumberType is float)
                return Convert.ToSingle(dNumber,m_oEngCultureInfo);
            return dNumber;
        }
        private bool ExecutionPredefiniedFunction(string sFunctionName, object[] pParams, out object rslt)
        {
            // Matches the lowercased name and its parameter count; an unknown name, or a known
            // name with a count it does not accept, returns false with rslt null so
            // instruction_pfunction can try the user delegate. Numbers are read through Convert
            // with the en-US culture, so a string parameter '2.5' counts as two and a half.
            int iParmsCount = (pParams == null) ? 0 : pParams.GetLength(0);
            switch (sFunctionName)
            {
                // sign returns int -1, 0 or 1 from Math.Sign.
                case "sign":
                    if (iParmsCount == 1)
                    {
                        rslt = Math.Sign(Convert.ToDouble(pParams[0],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                #region min
                case "min":
                    // With two parameters the result type follows FixNumberType: min(4, 9) gives
                    // int 4.
                    if (iParmsCount == 2)
                    {
                        rslt = FixNumberType(Math.Min(Convert.ToDouble(pParams[0],m_oEngCultureInfo), Convert.ToDouble(pParams[1],m_oEngCultureInfo)), pParams);
                        return true;
                    }
                    if (iParmsCount > 2)
                    {
                        // Three or more parameters are scanned from double.MaxValue down: min(5,
                        // 2, 8) gives int 2.
                        double minvalue = double.MaxValue, currentval;
                        foreach (object oParam in pParams)
                        {
                            currentval = Convert.ToDouble(oParam,m_oEngCultureInfo);
                            if (currentval < minvalue)
                                minvalue = currentval;
                        }
                        rslt = FixNumberType(minvalue, pParams);
                        return true;
                    }
                    break;
                #endregion
                #region max
                case "max":
                    if (iParmsCount == 2)
                    {
                        rslt = FixNumberType(Math.Max(Convert.ToDouble(pParams[0],m_oEngCultureInfo), Convert.ToDouble(pParams[1],m_oEngCultureInfo)), pParams);
                        return true;
                    }
                    if (iParmsCount > 2)
                    {
                        // Starts from double.MinValue, the most negative double, so negative
                        // inputs are found: max(-3, -7, -1) gives -1.
                        double maxvalue = double.MinValue, currentval;
                        foreach (object oParam in pParams)
                        {
                            currentval = Convert.ToDouble(oParam,m_oEngCultureInfo);
                            if (currentval > maxvalue)
                                maxvalue = currentval;
                        }
                        rslt = FixNumberType(maxvalue, pParams);
                        return true;
                    }
                    break;
                #endregion
                case "abs":
                    if (iParmsCount == 1)
                    {
                        // abs and negative keep integer inputs integral through FixNumberType:
                        // negative(5) gives int -5.
                        rslt = FixNumberType(Math.Abs(Convert.ToDouble(pParams[0],m_oEngCultureInfo)), pParams);
                        return true;
                    }
                    break;
                case "negative":
                    if (iParmsCount == 1)
                    {
                        rslt = FixNumberType(-Convert.ToDouble(pParams[0],m_oEngCultureInfo), pParams);
                        return true;
                    }
                    break;
                // The trigonometric and hyperbolic functions take radians and return double;
                // toradians converts degrees first.
                case "tan":
                    if (iParmsCount == 1)
                    {
                        rslt = Math.Tan(Convert.ToDouble(pParams[0],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                case "cos":
                    if (iParmsCount == 1)
                    {
                        rslt = Math.Cos(Convert.ToDouble(pParams[0],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                case "sin":
                    if (iParmsCount == 1)
                    {
                        rslt = Math.Sin(Convert.ToDouble(pParams[0],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                case "tanh":
                    if (iParmsCount == 1)
                    {
                        rslt = Math.Tanh(Convert.ToDouble(pParams[0],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                case "cosh":
                    if (iParmsCount == 1)
                    {
                        rslt = Math.Cosh(Convert.ToDouble(pParams[0],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                case "sinh":
                    if (iParmsCount == 1)
                    {
                        rslt = Math.Sinh(Convert.ToDouble(pParams[0],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                // atan2 takes y first, then x, as Math.Atan2 does: atan2(1, 1) is pi / 4.
                case "atan2":
                    if (iParmsCount == 2)
                    {
                        rslt = Math.Atan2(Convert.ToDouble(pParams[0],m_oEngCultureInfo), Convert.ToDouble(pParams[1],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                case "atan":
                    if (iParmsCount == 1)
                    {
                        rslt = Math.Atan(Convert.ToDouble(pParams[0],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                case "acos":
                    if (iParmsCount == 1)
                    {
                        rslt = Math.Acos(Convert.ToDouble(pParams[0],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                case "asin":
                    if (iParmsCount == 1)
                    {
                        rslt = Math.Asin(Convert.ToDouble(pParams[0],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                // The remainder takes the sign of the dividend: mod(-7, 3) gives int -1.
                case "mod":
                    if (iParmsCount == 2)
                    {
                        rslt = FixNumberType(Convert.ToDouble(pParams[0],m_oEngCultureInfo) % Convert.ToDouble(pParams[1],m_oEngCultureInfo), pParams);
                        return true;
                    }
                    break;
                // ceiling, floor and truncate return double even for integer inputs;
                // truncate(-2.7) is -2 while floor(-2.7) is -3.
                case "ceiling":
                    if (iParmsCount == 1)
                    {
                        rslt = Math.Ceiling(Convert.ToDouble(pParams[0],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                case "floor":
                    if (iParmsCount == 1)
                    {
                        rslt = Math.Floor(Convert.ToDouble(pParams[0],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                case "truncate":
                    if (iParmsCount == 1)
                    {
                        rslt = Math.Truncate(Convert.ToDouble(pParams[0],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                // round needs the digit count as second parameter; Math.Round without a rounding
                // mode rounds midpoints to even, so round(2.5, 0) gives 2 and round(3.5, 0) gives
                // 4.
                case "round":
                    if (iParmsCount == 2)
                    {
                        rslt = Math.Round(Convert.ToDouble(pParams[0],m_oEngCultureInfo), Convert.ToInt32(Convert.ToDouble(pParams[1],m_oEngCultureInfo)));
                        return true;
                    }
                    break;
                case "sqrt":
                    if (iParmsCount == 1)
                    {
                        rslt = Math.Sqrt(Convert.ToDouble(pParams[0],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                case "pow":
                    if (iParmsCount == 2)
                    {
                        rslt = Math.Pow(Convert.ToDouble(pParams[0],m_oEngCultureInfo), Convert.ToDouble(pParams[1],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                case "exp":
                    if (iParmsCount == 1)
                    {
                        rslt = Math.Exp(Convert.ToDouble(pParams[0],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                // log takes the value first and the base second: log(8, 2) is about 3.
                case "log":
                    if (iParmsCount == 2)
                    {
                        rslt = Math.Log(Convert.ToDouble(pParams[0],m_oEngCultureInfo), Convert.ToDouble(pParams[1],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                case "log10":
                    if (iParmsCount == 1)
                    {
                        rslt = Math.Log10(Convert.ToDouble(pParams[0],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                // sum, multiply and average return double; average divides by the parameter count,
                // so average(1, 2) is 1.5.
                case "sum":
                    if (iParmsCount >= 1)
                    {
                        double sum = 0;
                        foreach (object oParam in pParams)
                        {
                            sum += Convert.ToDouble(oParam,m_oEngCultureInfo);
                        }
                        rslt = sum;
                        return true;
                    }
                    break;
                case "multiply":
                    if (iParmsCount >= 1)
                    {
                        double mul = 1;
                        foreach (object oParam in pParams)
                        {
                            mul *= Convert.ToDouble(oParam,m_oEngCultureInfo);
                        }
                        rslt = mul;
                        return true;
                    }
                    break;
                case "average":
                    if (iParmsCount >= 1)
                    {
                        double avg = 0;
                        foreach (object oParam in pParams)
                        {
                            avg += Convert.ToDouble(oParam,m_oEngCultureInfo);
                        }
                        rslt = avg/iParmsCount;
                        return true;
                    }
                    break;
                #region Comparation operators
                //Equal to
                case "equalto":
                    // The comparison functions return int 1 or 0, which if and arithmetic accept
                    // as numbers. Two non-strings compare as doubles, so equalto(2, 2.0) is 1; if
                    // either is a string both compare as text, so equalto('2', 2.0) compares '2'
                    // with '2' and is 1.
                    if (iParmsCount == 2)
                    {
                        rslt = ((!(pParams[0] is string))&&(!(pParams[1] is string))) ? 
                            ((Convert.ToDouble(pParams[0],m_oEngCultureInfo) == Convert.ToDouble(pParams[1],m_oEngCultureInfo))) ? 1 : 0 : ((pParams[0].ToString() == pParams[1].ToString())) ? 1 : 0;
                        return true;
                    }
                    break;
                //Not Equal to
                case "notequalto":
                    if (iParmsCount == 2)
                    {
                        rslt = ((!(pParams[0] is string)) && (!(pParams[1] is string))) ?
                            ((Convert.ToDouble(pParams[0], m_oEngCultureInfo) != Convert.ToDouble(pParams[1], m_oEngCultureInfo))) ? 1 : 0 : ((pParams[0].ToString() != pParams[1].ToString())) ? 1 : 0;
                        return true;
                    }
                    break;
                //Less Than
                case "lessthan":
                    // Text comparison here uses CompareTo, which is culture-sensitive and does not
                    // follow m_bIgnoreCase; lessthan('10', '9') is 1 because the texts compare
                    // character by character.
                    if (iParmsCount == 2)
                    {
                        rslt = ((!(pParams[0] is string))&&(!(pParams[1] is string))) ? 
                            ((Convert.ToDouble(pParams[0],m_oEngCultureInfo) < Convert.ToDouble(pParams[1],m_oEngCultureInfo))) ? 1 : 0 : ((pParams[0].ToString().CompareTo(pParams[1].ToString()) < 0)) ? 1 : 0;
                        return true;
                    }
                    break;
                //Greater Than
                case "greaterthan":
                    if (iParmsCount == 2)
                    {
                        rslt = ((!(pParams[0] is string))&&(!(pParams[1] is string))) ? 
                            ((Convert.ToDouble(pParams[0],m_oEngCultureInfo) > Convert.ToDouble(pParams[1],m_oEngCultureInfo))) ? 1 : 0 : ((pParams[0].ToString().CompareTo(pParams[1].ToString()) > 0)) ? 1 : 0;
                        return true;
                    }
                    break;
                //Less Than Or Equal To
                case "lessorequalto":
                    if (iParmsCount == 2)
                    {
                        rslt = ((!(pParams[0] is string))&&(!(pParams[1] is string))) ? 
                            ((Convert.ToDouble(pParams[0],m_oEngCultureInfo) <= Convert.ToDouble(pParams[1],m_oEngCultureInfo))) ? 1 : 0 : ((pParams[0].ToString().CompareTo(pParams[1].ToString()) <= 0)) ? 1 : 0;
                        return true;
                    }
                    break;
                //Greater Than Or Equal To 
                case "greaterorequalto":
                    if (iParmsCount == 2)
                    {
                        rslt = ((!(pParams[0] is string))&&(!(pParams[1] is string))) ? 
                            ((Convert.ToDouble(pParams[0],m_oEngCultureInfo) >= Convert.ToDouble(pParams[1],m_oEngCultureInfo))) ? 1 : 0 : ((pParams[0].ToString().CompareTo(pParams[1].ToString()) >= 0)) ? 1 : 0;
                        return true;
                    }
                    break;
                #endregion
                #region Transformators
                //Convert to integer
                case "toint":
                    // toint rounds half to even through Convert.ToInt32: toint(2.5) gives 2 and
                    // toint(3.5) gives 4; a value outside the int range throws OverflowException.
                    if (iParmsCount == 1)
                    {
                        rslt = Convert.ToInt32(Convert.ToDouble(pParams[0],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                //Convert to double
                case "todouble":
                    if (iParmsCount == 1)
                    {
                        rslt = Convert.ToDouble(pParams[0],m_oEngCultureInfo);
                        return true;
                    }
                    break;
                //Convert to string
                case "tostring":
                    if (iParmsCount == 1)
                    {
                        // tostring formats numbers with the en-US culture, so tostring(0.5) gives
                        // '0.5'.
                        rslt = Convert.ToString(pParams[0],m_oEngCultureInfo);
                        return true;
                    }
                    break;
                //Converts Degrees to Radians
                case "toradians":
                    if (iParmsCount == 1)
                    {
                        // toradians(180) gives pi; todegrees is the inverse conversion.
                        rslt = (Math.PI*Convert.ToDouble(pParams[0],m_oEngCultureInfo)/180.0);
                        return true;
                    }
                    break;
                //Converts Radians to Degrees
                case "todegrees":
                    if (iParmsCount == 1)
                    {
                        rslt = (180.0*Convert.ToDouble(pParams[0],m_oEngCultureInfo)/Math.PI);
                        return true;
                    }
                    break;
                #endregion
                #region String functions
                case "toupper":
                    if (iParmsCount == 1)
                    {
                        // toupper and tolower use the current culture's casing rules.
                        rslt = pParams[0].ToString().ToUpper();
                        return true;
                    }
                    break;
                case "tolower":
                    if (iParmsCount == 1)
                    {
                        rslt = pParams[0].ToString().ToLower();
                        return true;
                    }
                    break;
                case "format":
                    if (iParmsCount >= 2)
                    {
                        // The first parameter is the format string and the rest fill its
                        // placeholders with the en-US culture: format('{0:F2}', 3.14159) gives
                        // '3.14'.
                        object[] pFormatParms = new object[iParmsCount - 1];
                        for (int iLoop = 1; iLoop < iParmsCount; iLoop++)
                            pFormatParms[iLoop - 1] = pParams[iLoop];
                        rslt = String.Format(m_oEngCultureInfo,pParams[0].ToString(), pFormatParms);
                        return true;
                    }
                    else if (iParmsCount == 1)
                    {
                        // A lone format string goes through String.Format without arguments, so
                        // doubled braces such as {{ come out single.
                        rslt = String.Format(pParams[0].ToString());
                        return true;
                    }
                    break;
                case "substring":
                    if (iParmsCount == 3)
                    {
                        // substring takes a zero-based start and an optional length, as
                        // String.Substring does: substring('abcdef', 2, 3) gives 'cde'.
                        string sSubStr = pParams[0].ToString();
                        rslt = sSubStr.Substring(Convert.ToInt32(pParams[1],m_oEngCultureInfo), Convert.ToInt32(pParams[2],m_oEngCultureInfo));
                        return true;
                    }
                    else if (iParmsCount == 2)
                    {
                        string sSubStr = pParams[0].ToString();
                        rslt = sSubStr.Substring(Convert.ToInt32(pParams[1],m_oEngCultureInfo));
                        return true;
                    }
                    break;
                case "split":
                    if (iParmsCount == 2)
                    {
                        string sSplittable = pParams[0].ToString();
                        // Each character of the second parameter is a separator and empty pieces
                        // are dropped: split('a,,b;c', ',;') gives the string[] {a, b, c}.
                        rslt = sSplittable.Split(pParams[1].ToString().ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        return true;
                    }
                    break;
                #endregion
                #region geometry_
                //id
                case "geometry_id":
					if (iParmsCount == 0)
					{
						// The geometry functions read the element given to Reset; with none,
						// geometry_id gives -9999.
						rslt = (m_stack.oCurrElement == null) ? -9999 : m_stack.oCurrElement.id;
						return true;
					}
					break;
				//area
				case "geometry_area":
					if (iParmsCount == 0)
					{
                        // Area, perimeter and point count fall back to 0 when there is no element
                        // or its geometry has no points.
                        rslt = ((m_stack.oCurrElement == null) || (m_stack.oCurrElement.Geometry.pPoints == null)) ? 0 : m_stack.oCurrElement.GetArea();
						return true;
					}
					break;
				//perimeter
				case "geometry_perimeter":
					if (iParmsCount == 0)
					{
                        rslt = ((m_stack.oCurrElement == null) || (m_stack.oCurrElement.Geometry.pPoints == null)) ? 0 : m_stack.oCurrElement.GetPerimeter();
						return true;
					}
					break;
				//points
				case "geometry_numpoints":
					if (iParmsCount == 0)
					{
                        rslt = ((m_stack.oCurrElement == null) || (m_stack.oCurrElement.Geometry.pPoints == null)) ? 0 : m_stack.oCurrElement.Geometry.NumPoints;
						return true;
					}
					break;
				//centroid
				case "geometry_centroidx":
					if (iParmsCount == 0)
					{
                        // Centroid coordinates fall back to Double.MinValue; the Normal search
                        // mode is passed to GetCentroid.
                        rslt = ((m_stack.oCurrElement == null) || (m_stack.oCurrElement.Geometry.pPoints == null)) ? Double.MinValue : m_stack.oCurrElement.GetCentroid(eCentroidSearchingModes.Normal).x;
						return true;
					}
					break;
				case "geometry_centroidy":
					if (iParmsCount == 0)
					{
                        rslt = ((m_stack.oCurrElement == null) || (m_stack.oCurrElement.Geometry.pPoints == null)) ? Double.MinValue : m_stack.oCurrElement.GetCentroid(eCentroidSearchingModes.Normal).y;
						return true;
					}
					break;
				case "geometry_centroidz":
					if (iParmsCount == 0)
					{
                        rslt = ((m_stack.oCurrElement == null) || (m_stack.oCurrElement.Geometry.pPoints == null)) ? Double.MinValue : m_stack.oCurrElement.GetCentroid(eCentroidSearchingModes.Normal).z;
						return true;
					}
					break;
				//coords
				case "geometry_coordx":
					if (iParmsCount == 1)
					{
						// The coordinate functions take a zero-based point index; an index below 0
						// or at least NumPoints gives Double.MinValue instead of reading the point
						// array.
						int iPoint = Convert.ToInt32(pParams[0],m_oEngCultureInfo);
                        rslt = ((m_stack.oCurrElement == null) || (m_stack.oCurrElement.Geometry.pPoints == null) || (iPoint < 0) || (iPoint >= m_stack.oCurrElement.Geometry.NumPoints)) ? Double.MinValue : m_stack.oCurrElement.Geometry.pPoints[iPoint].x;
						return true;
					}
					break;
				case "geometry_coordy":
					if (iParmsCount == 1)
					{
						int iPoint = Convert.ToInt32(pParams[0],m_oEngCultureInfo);
                        rslt = ((m_stack.oCurrElement == null) || (m_stack.oCurrElement.Geometry.pPoints == null) || (iPoint < 0) || (iPoint >= m_stack.oCurrElement.Geometry.NumPoints)) ? Double.MinValue : m_stack.oCurrElement.Geometry.pPoints[iPoint].y;
						return true;
					}
					break;
				case "geometry_coordz":
					if (iParmsCount == 1)
					{
						int iPoint = Convert.ToInt32(pParams[0],m_oEngCultureInfo);
                        rslt = ((m_stack.oCurrElement == null) || (m_stack.oCurrElement.Geometry.pPoints == null) || (iPoint < 0) || (iPoint >= m_stack.oCurrElement.Geometry.NumPoints)) ? Double.MinValue : m_stack.oCurrElement.Geometry.pPoints[iPoint].z;
						return true;
					}
					break;
                #endregion
                #region property_
                //Number of values into a list
				case "property_numvalues":
					if (iParmsCount == 1)
					{
                        // Any array counts, including the typed arrays built by
                        // property_additemvalue; a non-array gives 0.
                        rslt = ((pParams[0] is Array)) ? ((Array)pParams[0]).GetLength(0) : 0;
						return true;
					}
					break;
                //Get a value into a list by index
				case "property_itemvalue":
					if (iParmsCount == 2)
					{
						// int.MaxValue is returned when the first parameter is not an array or the
						// index is outside 0 to length - 1.
						rslt = int.MaxValue;
                        if (pParams[0] is Array)
						{
							Array oValues = (Array)pParams[0];
							int iIndex = Convert.ToInt32(pParams[1],m_oEngCultureInfo);
							if ((iIndex >= 0) && (iIndex < oValues.GetLength(0)))
								rslt = oValues.GetValue(iIndex);
						}
						return true;
					}
					break;
                //create or add a item value into a list.
				case "property_additemvalue":
					if (iParmsCount >= 2)
					{
						//type of error control (see arcgis labeling documentation)
						bool bFiltered = (iParmsCount == 3) ? (Convert.ToInt32(pParams[2],m_oEngCultureInfo) != 0) : false;
						object oEntry = pParams[1];
						rslt = pParams[0];
                        // A non-zero third parameter turns on filtering: an entry equal to
                        // int.MinValue or int.MaxValue, a NaN, infinite, Double.MinValue or
                        // Double.MaxValue number, an empty string, or any other type is rejected
                        // and the list comes back unchanged.
                        if (bFiltered)
						{//check the parameters
                            if ((oEntry is short)||(oEntry is int)||(oEntry is long))
                            { 
								int iErrorValue = Convert.ToInt32(oEntry,m_oEngCultureInfo);
								if ((iErrorValue == int.MinValue) || (iErrorValue == int.MaxValue))
                                    return true;
                            }
							else if ((oEntry is float)||(oEntry is Double))
							{
                                Double iErrorValue = Convert.ToDouble(oEntry,m_oEngCultureInfo);
								if ((Double.IsNaN(iErrorValue)) || (Double.IsInfinity(iErrorValue)) || (Double.IsNegativeInfinity(iErrorValue)) || (Double.IsPositiveInfinity(iErrorValue)) || (iErrorValue == Double.MinValue) || (iErrorValue == Double.MaxValue))
									return true;
							}
							else if (oEntry is string)
							{
                                string iErrorValue = oEntry.ToString();
								if (iErrorValue.Length <= 0) 
									return true;
							}
							else
								return true;
						}
					    // A missing, non-array or empty list starts a new object[] holding the
					    // entry as int, double or text. Example: additemvalue(null, 3) gives {3};
					    // adding 4.6 to that list converts it to int 5, because the first value is
					    // an int, and the result becomes int[] {3, 5}.
					    if ((pParams[0] == null) || (!(pParams[0] is Array))||(((Array)pParams[0]).Length <= 0))
					    {//first parameter must be a Array Type
                            //doesn't exist or is not a list, just create it
                            if ((oEntry is int)||(oEntry is long)||(oEntry is short))
						        rslt = new object[] { Convert.ToInt32(oEntry,m_oEngCultureInfo) };
						    else if ((oEntry is Double)||(oEntry is float))
						        rslt = new object[] { Convert.ToDouble(oEntry,m_oEngCultureInfo) };
						    else
						        rslt = new object[] { oEntry.ToString() };
					    }
					    else
					    {
						    //get a array
						    ArrayList arr = new ArrayList();
						    // Existing values are copied into a new list, so the array passed in
						    // is left as it was.
						    arr.AddRange((Array)pParams[0]);
						    //check the value types
						    object oValueType = ((Array)pParams[0]).GetValue(0);
						    // The element type of a new list follows its first existing value; the
						    // existing values and the added entry are converted to that type.
						    if ((oValueType is int)||(oValueType is long)||(oValueType is short))
						    {
							    arr.Add(Convert.ToInt32(oEntry,m_oEngCultureInfo));
							    //done
							    rslt = Array.ConvertAll(arr.ToArray(), o => Convert.ToInt32(o,m_oEngCultureInfo));
						    }
						    else if ((oValueType is Double)||(oValueType is float))
						    {
							    arr.Add(Convert.ToDouble(oEntry,m_oEngCultureInfo));
							    //done
							    rslt = Array.ConvertAll(arr.ToArray(), o => Convert.ToDouble(o,m_oEngCultureInfo));
						    }
						    else
						    {
							    arr.Add(oEntry.ToString());
							    //done
							    rslt = Array.ConvertAll(arr.ToArray(), o => Convert.ToString(o,m_oEngCultureInfo));
						    }
					    }
						return true;
					}
					break;
                #endregion

                #region Conditional support
                //Conditional function if
                case "if":
                    if (iParmsCount == 3)
                    {
                        double dValue = 0;
                        // The condition is read as text and parsed with the en-US culture; zero,
                        // an empty value or text that is not a number selects the third parameter,
                        // anything else the second. Example: if(lessthan(a, 5), 'low', 'high')
                        // picks 'low' when lessthan returns 1.
                        String sValue = pParams[0].ToString();
                        Double.TryParse(((sValue.Length > 0) ? sValue : "0"), System.Globalization.NumberStyles.Float, m_oEngCultureInfo, out dValue);
                        rslt = (dValue == 0) ? pParams[2] : pParams[1];
                        return true;
                    }
                    break;
                #endregion

                #region Definiciones de constantes estáticas
                // The constants pi and e take no parameters.
                case "pi":
                    if (iParmsCount == 0)
                    {
                        rslt = Math.PI;
                        return true;
                    }
                    break;
                case "e":
                    if (iParmsCount == 0)
                    {
                        rslt = Math.E;
                        return true;
                    }
                    break;
                #endregion
            }
            // No match: rslt is null, and false lets the caller try the user delegate.
            rslt = null;
            return false;
        }
        //Process all predefined and user defined functions
        private bool instruction_pfunction(antlr.collections.AST oSqlNode)
        {
            //evaluate the parameter
            if (!EvalSQL(oSqlNode.getNextSibling()))
                return false;
            //id identifier is not case sensitive and the descomposition or conversion value to lower
            object oParams = m_stack.Pop();
            // Parameters are brought to object[]: any array, typed or not, is copied element by
            // element into a new object[], and a single value is wrapped, so a call with one
            // argument 5 receives {5}.
            object[] pParams;
            //find into the function repository
            if (oParams is Array)
            {//leaved as is 
                Array oArray = (Array)oParams;
                oParams = pParams = new object[oArray.Length];
                oArray.CopyTo(pParams, 0);
            }
            else if (!(oParams is object[]))
            {
                oParams = pParams = new object[] { oParams };
            }
            else
            {
                pParams = (object[])oParams;
            }
            //call the equavalent function
            string sFunctionName = oSqlNode.getText().ToLower();
            object rslt;
            // Predefined names are tried first, so a user function named max is reached only with
            // a parameter count max does not accept, such as one; unknown names need the delegate
            // set by ResolveSQL, otherwise an exception is thrown.
            if (!ExecutionPredefiniedFunction(sFunctionName,pParams,out rslt))
            {
                if (m_pUsrFunction == null)
                    throw new Exception("Delegado de Funciones de usuario no asignado para la resolución de '"+oSqlNode.getText().ToLower()+"' dentro de la expresión especificada.");
                // The delegate receives the lowercased name and the object[] built above.
                rslt = m_pUsrFunction(sFunctionName,oParams as object[]);
            }
            //put on top of the stack
            m_stack.Push(rslt);
            return true;
        }
		//--------------------------------------------------------------------------
		// The instruction_calculate inner evaluator
		private bool instruction_calculate(antlr.collections.AST  oSqlNode)
		{
			antlr.collections.AST oLeft  = oSqlNode.getFirstChild();
			antlr.collections.AST oRight = oLeft.getNextSibling();
            // When the left operand is a function call, its parameter list sits between it and the
            // right operand as siblings, so the list is skipped to reach the right operand.
            oRight = instruction_skip_parameters(oRight);
			//
			if(EvalSQL(oLeft) && EvalSQL(oRight))
			{
				// Right is popped before left because it was pushed last; a null on either side
				// fails the node.
				object oOperand2 = m_stack.Pop();
				if(oOperand2 == null) 
					return false;
				object oOperand1 = m_stack.Pop();
				if(oOperand1 == null) 
					return false;
				//
				Type OpType1 = oOperand1.GetType();
				Type OpType2 = oOperand2.GetType();
				// Two non-string operands compute in double; a string on either side concatenates
				// the en-US text of both whatever the operator, so 'id' + 5 gives 'id5' and '2' *
				// 3 gives '23'.
				if((OpType1 != typeof(String))&&(OpType2 != typeof(String)))
				{
                    // Example: 7 / 2 with two int operands computes 3.5 and pushes long 3, while
                    // 7.0 / 2 pushes double 3.5; integer operands always give a long, not an int.
                    double dNumber1 = Convert.ToDouble(oOperand1);
					double dNumber2 = Convert.ToDouble(oOperand2);
					double dResult;
					//ownership and precedence operation
					switch(oSqlNode.Type)
					{
						case GEOSQLTokenTypes.ADDITIVE_EXPRESSION:
							dResult = dNumber1 + dNumber2;
							break;
						case GEOSQLTokenTypes.ADDITIVE_EXPRESSION_SUBSTRACT:
							dResult = dNumber1 - dNumber2;
							break;
						case GEOSQLTokenTypes.MULTIPLY_ADDITIVE_EXPRESSION:
							dResult = dNumber1 * dNumber2;
							break;
						case GEOSQLTokenTypes.ADDITIVE_EXPRESSION_DIVIDE:
							dResult = dNumber1 / dNumber2;
							break;
						case GEOSQLTokenTypes.MODULUS_ADDITIVE_EXPRESSION:
							dResult = dNumber1 % dNumber2;
							break;
						case GEOSQLTokenTypes.POWER_ADDITIVE_EXPRESSION:
							dResult = System.Math.Pow(dNumber1,dNumber2);
							break;
						default:
							return false;
					}
					//the operand type for double promotion and integer (truncated toward zero, as integer division)
					if((OpType1 == typeof(float)) || (OpType1 == typeof(double))  ||  (OpType2 == typeof(float)) || (OpType2 == typeof(double)))
						m_stack.Push(dResult);
					else
						m_stack.Push(Convert.ToInt64(Math.Truncate(dResult)));
				}
				else 
					m_stack.Push(Convert.ToString(oOperand1,m_oEngCultureInfo) + Convert.ToString(oOperand2,m_oEngCultureInfo));
				return true;
			}
			return false;
		}
        //-------------------------------------------------------------------------
        // The instruction_equal inner evaluator
        private bool instruction_equal(antlr.collections.AST  oSqlNode)
		{
			// Same operand order and numeric pairing as instruction_minor, testing equality. A
			// left value that is object[], such as an IN list, is swapped to the right side first.
			// Two strings compare with String.Compare under m_bIgnoreCase, so 'Road' = 'road' is
			// true unless NO_IGNORECASE is active.
			antlr.collections.AST oLeft  = oSqlNode.getFirstChild();
			antlr.collections.AST oRight = oLeft.getNextSibling();
			//
			if(EvalSQL(oLeft) && EvalSQL(oRight))
			{
				object oOperand1 = m_stack.Pop();
				if(oOperand1 == null) return false;
				object oOperand2 = m_stack.Pop();
				if(oOperand2 == null) return false;
				//
				Type OpType1 = oOperand2.GetType();
				Type OpType2 = oOperand1.GetType();
				//
				if(OpType1 == typeof(object[]))
				{//in case for is invertable, flip the values for match the in definition
					object ob = oOperand2;
					oOperand2 = oOperand1;
					oOperand1 = ob;
					OpType1 = oOperand2.GetType();
					OpType2 = oOperand1.GetType();
				}
				//try to matsh
				if(OpType1 == typeof(int))
				{
					if(OpType2 == typeof(int)) 
						return((int)oOperand2 == (int)oOperand1);
					else if(OpType2 == typeof(long))
						return(Convert.ToInt64(oOperand2) == (long)oOperand1);
					else if(OpType2 == typeof(double))
						return(Convert.ToDouble(oOperand2) == (double)oOperand1);
				}
				else if(OpType1 == typeof(long))
				{
					if(OpType2 == typeof(int)) 
						return((long)oOperand2 == Convert.ToInt64(oOperand1));
					else if(OpType2 == typeof(long))
						return((long)oOperand2 == (long)oOperand1);
					else if(OpType2 == typeof(double))
						return(Convert.ToDouble(oOperand2) == (double)oOperand1);
				}
				else if(OpType1 == typeof(double))
				{
					if(OpType2 == typeof(int)) 
						return((double)oOperand2 == Convert.ToDouble(oOperand1));
					else if(OpType2 == typeof(long))
						return((double)oOperand2 == Convert.ToDouble(oOperand1));
					else if(OpType2 == typeof(double))
						return((double)oOperand2 == (double)oOperand1);
				}
				else if((OpType1 == typeof(string)) && (OpType2 == typeof(string)))
					return(String.Compare((string)oOperand2, (string)oOperand1, m_bIgnoreCase) == 0);
				//the arrays specific instructions
				switch(OpType1.ToString()) 
				{
					// When the left value is a typed array, such as a multi-valued property or a
					// list from property_additemvalue, the test is true if any element equals the
					// right value converted to the element type: {3, 7} = 7 is true.
					case "System.Int16[]":
						foreach(short OpValue in (short[])oOperand2)
						{
							if (OpValue == Convert.ToInt16(Convert.ToDouble(oOperand1,m_oEngCultureInfo)))
								return true;
						}
						break;
					case "System.Int32[]":
						foreach(int OpValue in (int[])oOperand2)
						{
							// Converting through double rounds the right value to the element
							// type, so 7.4 matches an int element 7.
							if (OpValue == Convert.ToInt32(Convert.ToDouble(oOperand1,m_oEngCultureInfo)))
								return true;
						}
						break;
					case "System.Int64[]":
						foreach(long OpValue in (long[])oOperand2)
						{
							if (OpValue == Convert.ToInt64(Convert.ToDouble(oOperand1,m_oEngCultureInfo)))
								return true;
						}
						break;
					case "System.Single[]":
						foreach(Single lOpValue in (float[])oOperand2)
						{
                            Single OpValue = (float)lOpValue;
							if (OpValue == Convert.ToSingle(Convert.ToDouble(oOperand1,m_oEngCultureInfo)))
								return true;
						}
						break;
					case "System.Double[]":
						foreach(Double lOpValue in (double[])oOperand2)
						{
							Double OpValue = (double)lOpValue;
							if (OpValue == Convert.ToDouble(oOperand1,m_oEngCultureInfo))
								return true;
						}
						break;
					case "System.String[]":
						foreach(string OpValue in (string[])oOperand2)
						{
							// String arrays match when any element equals the right value's en-US
							// text under the case option.
							if (String.Compare(OpValue,Convert.ToString(oOperand1,m_oEngCultureInfo),(m_bIgnoreCase))==0)
								return true;
						}
						break;
				}
			}
            return false;
        }
        //-------------------------------------------------------------------------
        // The instruction_like inner evaluator
        private bool instruction_like(antlr.collections.AST oSqlNode)
		{
			antlr.collections.AST oLeft = oSqlNode.getFirstChild();
			antlr.collections.AST oRight = oLeft.getNextSibling();
			//
			if(EvalSQL(oLeft) && EvalSQL(oRight))
			{
				object oOperand1 = m_stack.Pop();
				if(oOperand1 == null) return false;
				object oOperand2 = m_stack.Pop();
				if(oOperand2 == null) return false;
				//Parse the string
				string sOperand1 = oOperand2.ToString();
				// The left value is tested as text against the right value as pattern, both
				// through ToString, so numbers can be matched: 1234 LIKE '12%' is true.
				string sOperand2 = oOperand1.ToString();
				// The LIKE pattern becomes an anchored regex: * and % match any run, ? one
				// character; every other character, the backslash too, matches itself.
				sOperand2 = Regex.Escape(sOperand2).Replace("\\*",".*").Replace("%",".*").Replace("\\?",".");
				// Anchoring makes the pattern cover the whole value: 'ab%c?' becomes ^ab.*c.$,
				// which matches abXYcZ but not abXYc.
				sOperand2 = "^" + sOperand2 + "$";
				//match
                return System.Text.RegularExpressions.Regex.Match(sOperand1, sOperand2, (m_bIgnoreCase) ? System.Text.RegularExpressions.RegexOptions.IgnoreCase : System.Text.RegularExpressions.RegexOptions.None).Success;
			}
			return false;
		}
        //-------------------------------------------------------------------------
        // The instruction_and inner evaluator
        private bool instruction_and(antlr.collections.AST oSqlNode)
		{
			// Children are evaluated left to right and evaluation stops at the first false one; an
			// AND with no children is true.
			antlr.collections.AST oLeaf = oSqlNode.getFirstChild();
			for (; oLeaf != null; oLeaf = oLeaf.getNextSibling())
			{
				if(!EvalSQL(oLeaf)) return false;
			}
			return true;
		}
        //-------------------------------------------------------------------------
        // The instruction_or inner evaluator
        private bool instruction_or(antlr.collections.AST oSqlNode)
		{
			// Stops at the first true child; with no children the result is false.
			antlr.collections.AST oLeaf = oSqlNode.getFirstChild();
			for (; oLeaf != null; oLeaf = oLeaf.getNextSibling())
			{
				if(EvalSQL(oLeaf)) return true;
			}
			return false;
		}
        //-------------------------------------------------------------------------
        // The instruction_in inner evaluator
        private bool instruction_in(antlr.collections.AST oSqlNode)
		{
			// The right value is popped first; whichever side holds the object[] list built for
			// PARMS_LIST ends up in oOperand1, and if neither does the test is false. The left
			// value's type then picks the comparison, converting each list element to that type.
			// Example: 5 IN (1, 5, 9) holds longs 1, 5, 9 and compares int 5 with Convert.ToInt32
			// of each, true at the second.
			antlr.collections.AST oLeft = oSqlNode.getFirstChild();
			antlr.collections.AST oRight = oLeft.getNextSibling();
			//
			if(EvalSQL(oLeft) && EvalSQL(oRight))
			{
				object oOperand1 = m_stack.Pop();
				if(oOperand1 == null) return false;
				object oOperand2 = m_stack.Pop();
				if(oOperand2 == null) return false;
				//
				Type OpType1 = oOperand2.GetType();
				Type OpType2 = oOperand1.GetType();
				//compare not case sensitive
				if(OpType1 == typeof(object[]))
				{//in case for is invertable, flip the values for match the in definition
					object ob = oOperand2;
					oOperand2 = oOperand1;
					oOperand1 = ob;
					OpType1 = oOperand2.GetType();
					OpType2 = oOperand1.GetType();
				}
				//if one of them is an array type operand, the other operator
				//must be an array, and must be and array of objects. the convertion
				//make with that fail onless both may match any thing.
				if (!(OpType2 == typeof(object[])))
				{
					return false;
				}
				//
				switch(OpType1.ToString()) 
				{
					// Short, int and long values compare after converting each element through
					// double, so a list value 5.4 matches int 5.
					case "System.Int16":
						foreach(object OpValue in (Array)oOperand1)
						{
							if ((short)oOperand2 == Convert.ToInt16(Convert.ToDouble(OpValue,m_oEngCultureInfo)))
								return true;
						}
						break;
					case "System.Int32":
						foreach(object OpValue in (Array)oOperand1)
						{
							if ((int)oOperand2 == Convert.ToInt32(Convert.ToDouble(OpValue,m_oEngCultureInfo)))
								return true;
						}
						break;
					case "System.Int64":
						foreach(object OpValue in (Array)oOperand1)
						{
							if ((long)oOperand2 == Convert.ToInt64(Convert.ToDouble(OpValue,m_oEngCultureInfo)))
								return true;
						}
						break;
					case "System.Single":
						foreach(object OpValue in (Array)oOperand1)
						{
							if ((float)oOperand2 == Convert.ToSingle(Convert.ToDouble(OpValue,m_oEngCultureInfo)))
								return true;
						}
						break;
					case "System.Double":
						foreach(object OpValue in (Array)oOperand1)
						{
							if ((Double)oOperand2 == Convert.ToDouble(OpValue,m_oEngCultureInfo))
								return true;
						}
						break;
					// Strings compare with each element's en-US text under the case option, so
					// 'ROAD' IN ('road') is true unless NO_IGNORECASE is active.
					case "System.String":
						foreach(object OpValue in (Array)oOperand1)
						{
							if (String.Compare((string)oOperand2,Convert.ToString(OpValue,m_oEngCultureInfo),(m_bIgnoreCase))==0)
								return true;
						}
						break;
					// A typed array on the left, such as a multi-valued property, matches when any
					// of its elements equals any list element: {2, 4} IN (4, 6) is true.
					case "System.Int16[]":
						foreach(short intOpValue in (short[])oOperand2)
						{
							foreach(object OpValue in (Array)oOperand1)
							{
								if (intOpValue == Convert.ToInt16(Convert.ToDouble(OpValue,m_oEngCultureInfo)))
									return true;
							}
						}
						break;
					case "System.Int32[]":
						foreach(int intOpValue in (int[])oOperand2)
						{
							foreach(object OpValue in (Array)oOperand1)
							{
								if (intOpValue == Convert.ToInt32(Convert.ToDouble(OpValue,m_oEngCultureInfo)))
									return true;
							}
						}
						break;
					case "System.Int64[]":
						foreach(long intOpValue in (long[])oOperand2)
						{
							foreach(object OpValue in (Array)oOperand1)
							{
								if (intOpValue == Convert.ToInt64(Convert.ToDouble(OpValue,m_oEngCultureInfo)))
									return true;
							}
						}
						break;
					case "System.Single[]":
						foreach(Single fltOpValue in (float[])oOperand2)
						{
							Single intOpValue = (float)fltOpValue;
							foreach(object OpValue in (Array)oOperand1)
							{
								if (intOpValue == Convert.ToSingle(Convert.ToDouble(OpValue,m_oEngCultureInfo)))
									return true;
							}
						}
						break;
					case "System.Double[]":
						foreach(Double fltOpValue in (double[])oOperand2)
						{
							Double intOpValue = (double)fltOpValue;
							foreach(object OpValue in (Array)oOperand1)
							{
								if (intOpValue == Convert.ToDouble(OpValue,m_oEngCultureInfo))
									return true;
							}
						}
						break;
					case "System.String[]":
						foreach(string strOpValue in (string[])oOperand2)
						{
							foreach(object OpValue in (Array)oOperand1)
							{
								if (String.Compare(strOpValue,Convert.ToString(OpValue,m_oEngCultureInfo),(m_bIgnoreCase))==0)
									return true;
							}
						}
						break;
				}
			}
			return false;		
		}
        //-------------------------------------------------------------------------
        // The instruction_ucase inner evaluator
        private bool instruction_ucase(antlr.collections.AST oSqlNode)
		{
			// Only the argument, the second child, is evaluated; a string on top of the stack is
			// replaced in place, so the value stays pushed for the enclosing comparison. A
			// non-string value is left unchanged and still counts as success, while a null value
			// fails.
			antlr.collections.AST oLeft = oSqlNode.getFirstChild();
			antlr.collections.AST oRight = oLeft.getNextSibling();
			if(EvalSQL(oRight))
			{
                object oOperand = m_stack.CurrentPop;
				if(oOperand != null)
				{
					if(oOperand is string)
					{
						m_stack.CurrentPop = ((string)oOperand).ToUpper();
						return true;
					}
				}
				return !(oOperand == null);
			}
			return false;
		}
        //-------------------------------------------------------------------------
        // The instruction_lcase inner evaluator
        private bool instruction_lcase(antlr.collections.AST oSqlNode)
		{
			// Mirror of instruction_ucase using ToLower.
			antlr.collections.AST oLeft = oSqlNode.getFirstChild();
			antlr.collections.AST oRight = oLeft.getNextSibling();
			if(EvalSQL(oRight))
			{
                object oOperand = m_stack.CurrentPop;
				if(oOperand != null)
				{
					if(oOperand is string)
					{
						m_stack.CurrentPop = ((string)oOperand).ToLower();
						return true;
					}
				}
				return !(oOperand == null);
			}
			return false;
		}
        //-------------------------------------------------------------------------
        // The instruction_skip_parameters inner recolocation method
        private antlr.collections.AST instruction_skip_parameters(antlr.collections.AST oSqlNode)
        {
            // Returns the node itself unless it opens a parameter list; then it walks the siblings
            // counting nested opens and closes and returns the sibling after the matching close.
            // Example: PARMS_LIST a PARMS_LIST b CLOSE CLOSE x gives x, since the count goes 1, 2,
            // 1, 0. Every opened list must be closed among the siblings.
            antlr.collections.AST oTarget = oSqlNode;
            if (oTarget.Type == GEOSQLTokenTypes.PARMS_LIST)
            {
                int nOpenCount = 1;
                do
                {
                    oTarget = oTarget.getNextSibling();
                    if (oTarget.Type == GEOSQLTokenTypes.PARMS_LIST)
                        ++nOpenCount;
                    else if (oTarget.Type == GEOSQLTokenTypes.PARMS_LIST_CLOSE)
                        --nOpenCount;
                } while (nOpenCount > 0);
                oTarget = oTarget.getNextSibling();
            }
            return oTarget;
        }
        //-------------------------------------------------------------------------
        //Este el stack que se emplea para resolver toda la evaluación de los símbolos

        private class _cStack
        {
            /// <summary>
            /// Capacity of the value stack and of each position cache.
            /// </summary>
            private const int _STACK_SIZE_ = 256;
            //-------------------------------------------------------------------------
            //Attributes identifier buffer
            public int[] pBuffIxf;
            /// <summary>
            /// Next identifier position; pBuffIxf holds the property index plus one per position, 0
            /// meaning unresolved and -1 meaning the shape property.
            /// </summary>
            public int iFreeIxf;
            //Evaluation value buffer
            public ArrayList pBuffVal;
            /// <summary>
            /// Number of values on the stack; the top value sits at iFreeVal - 1.
            /// </summary>
            public int iFreeVal;
            //SQL const values
            public ArrayList pBuffSql;
            /// <summary>
            /// Next constant position; pBuffSql holds the parsed literal or list per position, null
            /// meaning not parsed yet.
            /// </summary>
            public int iFreeSql;
            //Evaluation entity
            public cElement oCurrElement;
            /// <summary>
            /// Rename table passed to Reset, used when an identifier is resolved for the first
            /// time.
            /// </summary>
            public Hashtable mConvAttrToFdNames;
            /// <summary>
            /// Constructor method
            /// </summary>
            public _cStack()
            {
                // Both value lists start with 256 null slots so they can be written by index,
                // which an ArrayList allows only below its Count.
                pBuffIxf = new int[_STACK_SIZE_];
                object[] empty = new object[_STACK_SIZE_];
                pBuffVal = new ArrayList(empty);
                pBuffSql = new ArrayList(empty);
            }
            /// <summary>
            /// Reset the stack buffer poinetrs
            /// </summary>
            public void Reset(cElement oElement, Hashtable mUseConvAttrToFdNames)
            {
                // Only the cursors, element and rename table change: the index and constant caches
                // keep their contents, so each walk after the first reuses what earlier walks
                // resolved at each position.
                iFreeIxf = iFreeVal = iFreeSql = 0;
                oCurrElement = oElement;
                mConvAttrToFdNames = mUseConvAttrToFdNames;
            }
            /// <summary>
            /// Push a identifier on the stack
            /// </summary>
            public bool Push(object value)
            {
                // A full stack rejects the value and returns false; enum values are stored as
                // their int value so comparisons treat them as numbers.
                if (iFreeVal >= _STACK_SIZE_)
                    return false;
                //
                pBuffVal[iFreeVal++] = value != null ? (value.GetType().IsEnum ? (object)Convert.ToInt32(value) : value) : null;
                return true;
            }
            /// <summary>
            /// Pop a value from the stack
            /// </summary>
            public object Pop()
            {
                // An empty stack yields null, which the comparison and arithmetic evaluators treat
                // as a failed operand.
                if (iFreeVal <= 0)
                    return null;
                object oValue = pBuffVal[--iFreeVal];
                pBuffVal[iFreeVal + 1] = null;
                return oValue;
            }
            /// <summary>
            /// Gets or sets a value directly without any operations
            /// </summary>
            public object CurrentPop
            {
                get
                {
                    // Reads the top value without removing it; null when the stack is empty.
                    if (iFreeVal > 0)
                        return pBuffVal[iFreeVal - 1];
                    return null;
                }
                set
                {
                    // Replaces the top value in place; a null assignment is ignored, and the stack
                    // must hold at least one value.
                    if (value != null)
                        pBuffVal[iFreeVal - 1] = value;
                }
            }
        }
    }

}//namespace LORVETEC.Catalog.GeoSQL
