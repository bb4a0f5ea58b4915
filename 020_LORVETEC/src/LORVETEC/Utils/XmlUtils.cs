using System;
using System.Text;
using System.Xml;
using System.IO;

namespace LORVETEC.Utils
{ 
    /// <summary>
    /// c# based xml document helper class.
    /// </summary>
    /// <remarks>
    /// Uses XmlDcoument internally.
    /// </remarks>
    class XmlUtils
    {
        /// <summary>
        /// Returns the document of the node.
        /// </summary>
        /// <param name="oNode">The node to get the document.</param>
        /// <returns>an XmlDocument object that contains the oNode.</returns>
        public static XmlDocument GetDocument(XmlNode oNode)
        {
            // OwnerDocument is null only when the node is itself an XmlDocument, so the cast below
            // yields the document; for any other node the cast is never reached.
            XmlDocument oDoc = oNode.OwnerDocument;
            if (oDoc == null)
                oDoc = oNode as XmlDocument; //when the oNode is an XmlDcoument
            return oDoc;
        }

        /// <summary>
        /// Adds a new child node to the specified node. 
        /// </summary>
        /// <param name="oParentNode">The parent node.</param>
        /// <param name="nodeName">the name of the new child node.</param>
        /// <returns>a new child xml node</returns>
        public static XmlNode AddNode(XmlNode oParentNode, string nodeName)
        {
            // Stays null only if the loop never assigns it, but Split always returns at least one
            // element, so a result is always set.
            XmlNode oNode = null;

            //nodeName levels may given as "level1\level2\level3"
            //Trim "\" characters at both ends
            nodeName = nodeName.Trim('\\');
            //Remove extra "\" characters between the nodes
            nodeName = nodeName.Replace("\\\\", "\\");
            // Example: "\\a\\\\b\\" trims to "a\\\\b", collapses to "a\\b" and splits into { "a",
            // "b" }. Only one pair of doubled separators is collapsed per occurrence, so three or
            // more in a row still leave an empty segment.
            string[] nodeNameArr = nodeName.Split('\\');

            for (int i = 0; i < nodeNameArr.Length; i++)
            {
                string nodeName2 = nodeNameArr[i];

                // Each segment is used as an XPath step, so a name with characters that XPath
                // treats specially changes the query or makes it throw.
                XmlNode oNode2 = oParentNode.SelectSingleNode(@"./" + nodeName2);

                // With a single-level name a new element is always appended, even when a sibling
                // of that name exists; with a multi-level path existing intermediate and leaf
                // elements are reused, and only missing ones are created.
                if (oNode2 == null || nodeNameArr.Length == 1)
                {
                    XmlDocument oDoc = GetDocument(oParentNode);

                    // Elements are created with an empty namespace URI, so they never inherit a
                    // default namespace declared on an ancestor.
                    oNode2 = oDoc.CreateNode(XmlNodeType.Element, nodeName2, "");
                    oParentNode.AppendChild(oNode2);
                }

                // Intermediate levels become the parent for the next segment; only the last level
                // is returned.
                if (i < nodeNameArr.Length - 1)
                    oParentNode = oNode2;
                else
                    oNode = oNode2;
            }
            return oNode;
        }

        /// <summary>
        /// Adds a new child node with value to the specified node. 
        /// </summary>
        /// <param name="oParentNode">The parent node.</param>
        /// <param name="nodeName">the name of the new child node.</param>
        /// <param name="value">value to set the InnerText for the new node.</param>
        /// <returns>a new child xml node</returns>
        public static XmlNode AddNode(XmlNode oParentNode, string nodeName, string value)
        {
            XmlNode oChildNode = AddNode(oParentNode, nodeName);
            // Setting InnerText replaces any existing children, so when a multi-level path reused
            // an existing leaf its content is overwritten.
            oChildNode.InnerText = value;
            return oChildNode;
        }

        /// <summary>
        /// Adds a clone of the specified xml node to another node. 
        /// </summary>
        /// <param name="oParentNode">The parent node to receive the xml node clone.</param>
        /// <param name="oChildNode">the node to be cloned and to be added to the target node.</param>
        /// <returns>a new child xml node</returns>
        public static XmlNode AddNode(XmlNode oParentNode, XmlNode oChildNode)
        {
            return AddNode(oParentNode, oChildNode, true);
        }

        /// <summary>
        /// Adds a clone of the specified xml node to another node. 
        /// </summary>
        /// <param name="oParentNode">The parent node to receive the xml node clone.</param>
        /// <param name="oChildNode">the node to be cloned and to be added to the target node.</param>
        /// <param name="bDeepClone">true if the all child nodes to be cloned also. false to clone only the specified xml node.</param>
        /// <returns>a new child xml node</returns>
        public static XmlNode AddNode(XmlNode oParentNode, XmlNode oChildNode, bool bDeepClone)
        {
            XmlNode newNode = null;
            XmlDocument oDoc = GetDocument(oParentNode);
            XmlDocument oChildNodeDoc = GetDocument(oChildNode);

            // ImportNode copies the node into the parent's document, which lets nodes from another
            // XmlDocument be appended without a wrong-document error; the source node is left
            // where it was.
            newNode = oDoc.ImportNode(oChildNode, bDeepClone);
            oParentNode.AppendChild(newNode);

            return newNode;
        }

        /// <summary>
        /// Adds an xml text containing a possibly multi-level branch to a parent node. 
        /// </summary>
        /// <param name="oParentNode">The parent node to receive the xml branch.</param>
        /// <param name="xmlTxt">xmlTxt containing the xml code.</param>
        /// <returns>a XmlNode object.</returns>
        public static XmlNode AddBranch(XmlNode oParentNode, string xmlTxt)
        {
            XmlNode newNode = null;
            XmlDocument oDoc = GetDocument(oParentNode);

            XmlDocumentFragment oDocFragment = oDoc.CreateDocumentFragment();
            // Assigning InnerXml parses the text and throws on malformed XML before anything is
            // appended.
            oDocFragment.InnerXml = xmlTxt;
            // Appending a fragment moves its children into the parent and leaves the fragment
            // empty, so the returned node is the emptied fragment rather than the new branch.
            newNode = oParentNode.AppendChild(oDocFragment);

            return newNode;
        }

        /// <summary>
        /// Adds an attribute to the specified node. 
        /// </summary>
        /// <param name="oParentNode">The parent node to receive the attribute.</param>
        /// <param name="sName">The name of the attribute.</param>
        /// <param name="sValue">The value of the attribute.</param>
        /// <returns>a XmlAttribute object.</returns>
        public static XmlAttribute AddAttribute(XmlNode oParentNode, string sName, string sValue)
        {
            XmlDocument oDoc = GetDocument(oParentNode);

            XmlAttribute oXmlAttr = oDoc.CreateAttribute(sName);
            oXmlAttr.Value = sValue;
            // Append replaces an existing attribute with the same qualified name instead of adding
            // a duplicate.
            oParentNode.Attributes.Append(oXmlAttr);

            return oXmlAttr;
        }

        /// <summary>
        /// Adds an namespaced attribute to the specified node. 
        /// </summary>
        /// <param name="oParentNode">The parent node to receive the attribute.</param>
        /// <param name="sName">The name of the attribute.</param>
        /// <param name="sValue">The value of the attribute.</param>
        /// <param name="sNamespaceURI">The namespace of the attribute.</param>
        /// <returns>a XmlAttribute object.</returns>
        public static XmlAttribute AddAttribute(XmlNode oParentNode, string sName, string sNamespaceURI,
            string sValue)
        {
            XmlDocument oDoc = GetDocument(oParentNode);

            XmlAttribute oXmlAttr = oDoc.CreateAttribute(sName, sNamespaceURI);
            oXmlAttr.Value = sValue;
            oParentNode.Attributes.Append(oXmlAttr);

            return oXmlAttr;
        }

        /// <summary>
        /// Adds a comment to the specified node. 
        /// </summary>
        /// <param name="oParentNode">The parent node to receive the comment.</param>
        /// <param name="text">The text of the comment.</param>
        /// <returns>a XmlNode object.</returns>
        public static XmlNode AddComment(XmlNode oParentNode, string text)
        {
            XmlDocument oDoc = GetDocument(oParentNode);
            XmlNode oCommentNode;

            oCommentNode = oDoc.CreateComment(text);
            oParentNode.AppendChild(oCommentNode);

            return oCommentNode;
        }

        /// <summary>
        /// Adds a comment to the specified node at the specified position. 
        /// </summary>
        /// <param name="oParentNode">The parent node to receive the comment.</param>
        /// <param name="text">The text of the comment.</param>
        /// <param name="nIndex">The position of the node to receive the comment.</param>
        /// <returns>a XmlNode object.</returns>
        public static XmlNode AddComment(XmlNode oParentNode, string text, int nIndex)
        {
            XmlDocument oDoc = GetDocument(oParentNode);
            XmlNode oCommentNode;

            oCommentNode = oDoc.CreateComment(text);

            // An index past the end falls back to appending; an index equal to Count maps to a
            // null reference child, and InsertBefore with null also appends.
            if (nIndex > oParentNode.ChildNodes.Count)
                nIndex = -1;

            // Any negative index means append at the end.
            if (nIndex < 0)
                oParentNode.AppendChild(oCommentNode);
            else
                oParentNode.InsertBefore(oCommentNode, oParentNode.ChildNodes[nIndex]);

            return oCommentNode;
        }

        /// <summary>
        /// Adds a declaration to the specified xml document. 
        /// </summary>
        /// <param name="oDocument">The document node to receive the declaration.</param>
        /// <returns>a generic XmlNode object.</returns>
        public static XmlDeclaration AddDeclaration(XmlDocument oDocument)
        {
            return AddDeclaration(oDocument, "1.0", "utf-8");
        }

        /// <summary>
        /// Adds a declaration to the specified xml document. 
        /// </summary>
        /// <param name="oDocument">The document node to receive the declaration.</param>
        /// <param name="sEncoding">The encoding of the document.</param>
        /// <returns>a generic XmlNode object.</returns>
        public static XmlDeclaration AddDeclaration(XmlDocument oDocument, string sEncoding)
        {
            return AddDeclaration(oDocument, "1.0", sEncoding);
        }

        /// <summary>
        /// Adds a declaration to the specified xml document. 
        /// </summary>
        /// <param name="oDocument">The document node to receive the declaration.</param>
        /// <param name="sVersion">The version of the document.</param>
        /// <param name="sEncoding">The encoding of the document.</param>
        /// <returns>a generic XmlNode object.</returns>
        public static XmlDeclaration AddDeclaration(XmlDocument oDocument, string sVersion, string sEncoding)
        {
            return AddDeclaration(oDocument, sVersion, sEncoding, null);
        }

        /// <summary>
        /// Adds a declaration to the specified xml document. 
        /// </summary>
        /// <param name="oDocument">The document node to receive the declaration.</param>
        /// <param name="sVersion">The version of the document.</param>
        /// <param name="sEncoding">The encoding of the document.</param>
        /// <param name="sStandalone">The standalone flag.</param>
        /// <returns>a generic XmlNode object.</returns>
        public static XmlDeclaration AddDeclaration(XmlDocument oDocument, string sVersion, string sEncoding,
            string sStandalone)
        {
            XmlDeclaration xmldecl = oDocument.CreateXmlDeclaration(sVersion, sEncoding, sStandalone);
            // The declaration is only accepted as the first child; appending it to a document that
            // already has content throws.
            oDocument.AppendChild(xmldecl);

            return xmldecl;
        }

        /// <summary>
        /// Converts text to xml comment text.
        /// </summary>
        /// <param name="sTxt">text to be converted.</param>
        /// <returns>commentized xml text</returns>
        public static string MakeComment(string sTxt)
        {
            return "<!--" + sTxt + "-->";
        }

        [Obsolete("Use AddAttribute instead", true)]
        public static XmlAttribute CreateAttribute(XmlDocument doc, string name, string value)
        {
            XmlAttribute oAttr = doc.CreateAttribute(name);
            oAttr.Value = value;

            return oAttr;
        }

        /// <summary>
        /// Returns the first child Element Node of a specified XmlDocument object.
        /// </summary>
        /// <param name="oDoc">The XmlDocument object.</param>
        /// <returns>a xmlnode or null value.</returns>
        /// <remarks>Use this method to return the root element of the xml document.</remarks>
        public static XmlNode GetFirstChildElementNode(XmlDocument oDoc)
        {
            return GetFirstChildNode(oDoc, XmlNodeType.Element);
        }

        /// <summary>
        /// Returns the first child of a specified XmlDocument object that has specified node type.
        /// </summary>
        /// <param name="oDoc">The XmlDocument object to search for the specified node.</param>
        /// <param name="oNodeType">The XmlNodeType enumerator to search for.</param>
        /// <returns>The child Element Node if found, null if not found.</returns>
        /// <remarks>Use this method to return the root element of the xml document.</remarks>
        public static XmlNode GetFirstChildNode(XmlDocument oDoc, XmlNodeType oNodeType)
        {
            XmlNode oChildNode = null;

            // Only direct children of the document are searched, so declarations and comments
            // before the root element are skipped when looking for an element.
            foreach (XmlNode oChild in oDoc.ChildNodes)
            {
                if (oChild.NodeType == oNodeType)
                {
                    oChildNode = oChild;
                    break;
                }
            }
            return oChildNode;
        }

        /// <summary>
        /// Formats XML using XmlWriter. 
        /// </summary>
        /// <param name="xmlTxt">The xml string to be formatted.</param>
        /// <returns>a string</returns>
        public static string FormatXml(string xmlTxt)
        {
            StringBuilder sb = new StringBuilder();
            StringWriter sw = new StringWriter(sb);
            // The writer wraps the shared StringBuilder, so whatever was written before a failure
            // is still returned.
            XmlTextWriter xtw = new XmlTextWriter(sw);

            xtw.Formatting = Formatting.Indented;
            try
            {
                XmlDocument doc = new XmlDocument();
                // Parse errors are swallowed, so invalid input yields an empty or partial string
                // instead of an exception.
                doc.LoadXml(xmlTxt);
                doc.WriteTo(xtw);
            }
            catch
            {
                /*** ignore any errors */
            }
            finally
            {
                // Closing flushes the writer; reading the builder before this point can miss
                // buffered output.
                xtw.Close();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Unformats xml. 
        /// </summary>
        /// <param name="xmlTxt">The xml string to be unformatted.</param>
        /// <returns>a string</returns>
        public static string UnformatXml(string xmlTxt)
        {
            StringBuilder sb = new StringBuilder();
            StringWriter sw = new StringWriter(sb);
            XmlTextWriter xtw = new XmlTextWriter(sw);

            xtw.Formatting = Formatting.None;
            try
            {
                XmlDocument doc = new XmlDocument();
                // Whitespace-only text nodes are dropped on load because PreserveWhitespace is
                // false, which is what removes the indentation.
                doc.LoadXml(xmlTxt);
                doc.WriteTo(xtw);
            }
            catch
            {
                /*** ignore any errors */
            }
            finally
            {
                xtw.Close();
            }
            return sb.ToString();
        }
    }
}
