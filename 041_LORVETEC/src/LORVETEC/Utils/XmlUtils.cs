using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Text;
using System.Collections.Generic;
using System.Xml.Schema;

namespace LORVETEC.Utils
{
    /// <summary>
    /// Static helpers for building, formatting, merging and schema-checking XML through System.Xml;
    /// only the validation methods keep shared state.
    /// </summary>
    internal class XmlUtils
    {
        #region Misc

        #region Helper classes

        /// <summary>
        /// Collects XmlTextWriter output in memory; ToString returns whatever has been written so
        /// far, and the text is complete only after Close or Dispose flushes the writer.
        /// </summary>
        public class cXmlStringWriter : IDisposable
        {
            private XmlTextWriter m_oXmlWriter = null;
            private StringBuilder m_oStringBuilder = new StringBuilder();
            public cXmlStringWriter()
            {
                // The StringWriter wraps the same StringBuilder that ToString reads, so nothing
                // has to be copied out of the writer.
                StringWriter oStringWriter = new StringWriter(m_oStringBuilder);
                m_oXmlWriter = new XmlTextWriter(oStringWriter);
            }
            public void Dispose()
            {
                Close();
            }
            public void Close()
            {
                // Close may be called more than once; after the first call Writer returns null.
                if (m_oXmlWriter != null)
                {
                    m_oXmlWriter.Close();
                    m_oXmlWriter = null;
                }
            }

            public XmlTextWriter Writer
            {
                get { return m_oXmlWriter; }
            }

            public override string ToString()
            {
                return (m_oStringBuilder.ToString());
            }
        }

        #endregion Helper classes

        #endregion Misc

        #region Basic xml methods

        /// <summary>
        /// Gets document for given node
        /// </summary>
        /// <param name="oNode">Node</param>
        /// <returns>Document</returns>
        public static XmlDocument GetDocument(XmlNode oNode)
        {
            // OwnerDocument is null only when the node is itself an XmlDocument, so the cast
            // covers that case and lets callers pass either a document or any node inside one.
            XmlDocument oDoc = oNode.OwnerDocument;
            if (oDoc == null)
            {
                oDoc = oNode as XmlDocument;
            }
            return oDoc;
        }
        /// <summary>
        /// Adds node to given Xml node
        /// </summary>
        /// <param name="oParentNode">Parent node</param>
        /// <param name="nodeName">Nodes path separated with '\'</param>
        /// <returns>New added node</returns>
        public static XmlNode AddNode(XmlNode oParentNode, string nodeName)
        {
            XmlNode oNew = null;

            // Leading and trailing backslashes are trimmed and doubled ones collapsed, so "\a\\b\"
            // becomes the path a, b. An empty name still yields one segment, and creating an
            // element with an empty name throws.
            string[] oPaths = nodeName.Trim('\\').Replace(@"\\", @"\").Split(new char[] { '\\' });
            for (int n = 0; n < oPaths.Length; n++)
            {
                string oName = oPaths[n];
                // The segment goes into an XPath step unescaped, so it must be a valid XPath name
                // test; a name holding '/', '[' or a quote changes the query or throws.
                XmlNode oNode = oParentNode.SelectSingleNode("./" + oName);
                // A single-segment path always appends a new element even if a sibling of that
                // name exists, while in a multi-segment path each step reuses the first matching
                // child, including the last one. With "a\b", an existing a/b is returned rather
                // than duplicated.
                if (oNode == null ||
                    oPaths.Length == 1)
                {
                    XmlDocument oDoc = GetDocument(oParentNode);
                    // Elements are created with an empty namespace, so under a parent with a
                    // default namespace they are not picked up by an unprefixed lookup in that
                    // namespace.
                    oNode = oDoc.CreateNode(XmlNodeType.Element, oName, "");
                    oParentNode.AppendChild(oNode);
                }
                if (n < (oPaths.Length - 1))
                {
                    oParentNode = oNode;
                }
                else
                {
                    oNew = oNode;
                }
            }
            return (oNew);
        }
        /// <summary>
        /// Adds node to given Xml node with text
        /// </summary>
        /// <param name="oParentNode">Parent node</param>
        /// <param name="nodeName">New node's name</param>
        /// <param name="value">New node's value</param>
        /// <returns>New node with text</returns>
        public static XmlNode AddNode(XmlNode oParentNode, string nodeName, string value)
        {
            XmlNode oNode = XmlUtils.AddNode(oParentNode, nodeName);
            // Setting InnerText replaces any children a reused node already had, so calling this
            // on an existing path overwrites its content.
            oNode.InnerText = value;
            return oNode;
        }
        /// <summary>
        /// Adds node to given Xml node
        /// </summary>
        /// <param name="oParentNode">Parent node</param>
        /// <param name="oChildNode">Node to append</param>
        /// <returns>Added node</returns>
        public static XmlNode AddNode(XmlNode oParentNode, XmlNode oChildNode)
        {
            return (AddNode(oParentNode, oChildNode, true));
        }
        /// <summary>
        /// Adds node to given Xml node
        /// </summary>
        /// <param name="oParentNode">Parent node</param>
        /// <param name="oChildNode">Node to append</param>
        /// <param name="bDeepClone">Indicates if to clone node and all children</param>
        /// <returns>Added node</returns>
        public static XmlNode AddNode(XmlNode oParentNode, XmlNode oChildNode, bool bDeepClone)
        {
            XmlNode oNode = null;

            XmlDocument oDocument = GetDocument(oParentNode);
            XmlDocument oChildDoc = GetDocument(oChildNode);
            // ImportNode copies the node into the parent's document; the node passed in is left
            // untouched in its own document. With bDeepClone false, an element keeps its
            // attributes but loses its children.
            oNode = oDocument.ImportNode(oChildNode, bDeepClone);
            oParentNode.AppendChild(oNode);

            return oNode;
        }
        /// <summary>
        /// Adds branch to node. 
        /// Adds top level children of xml document parsed from text
        /// </summary>
        /// <param name="oParentNode">Parent node</param>
        /// <param name="xmlTxt">Xml formatted text</param>
        /// <returns>Added node</returns>
        public static XmlNode AddBranch(XmlNode oParentNode, string xmlTxt)
        {
            XmlNode oNode = null;
            XmlDocument oDoc = GetDocument(oParentNode);
            XmlDocumentFragment oDocFragment = oDoc.CreateDocumentFragment();
            // The text is parsed in the parent document's context, so it may hold several
            // top-level nodes or plain text but must be well-formed; a parse error throws before
            // anything is appended.
            oDocFragment.InnerXml = xmlTxt;
            // Appending a fragment moves its children into the parent and leaves the fragment
            // empty, so the node returned is that emptied fragment, not the first added child.
            oNode = oParentNode.AppendChild(oDocFragment);
            return oNode;
        }
        /// <summary>
        /// Adds attribute to given Xml node
        /// </summary>
        /// <param name="oParentNode">Parent node</param>
        /// <param name="sName">Attribute name</param>
        /// <param name="sValue">Attribute value</param>
        /// <returns>New attribute</returns>
        public static XmlAttribute AddAttribute(XmlNode oParentNode, string sName, string sValue)
        {
            XmlDocument oDocument = GetDocument(oParentNode);
            XmlAttribute oAttr = oDocument.CreateAttribute(sName);
            oAttr.Value = sValue;
            // Attributes is null for non-element nodes such as a document, so the parent must be
            // an element. An existing attribute with the same name is replaced.
            oParentNode.Attributes.Append(oAttr);
            return oAttr;
        }
        /// <summary>
        /// Xml attribute
        /// </summary>
        /// <param name="oParentNode">Parent node</param>
        /// <param name="sName">Attribute name</param>
        /// <param name="sNamespaceURI">Namespace URI</param>
        /// <param name="sValue">Attribute value</param>
        /// <returns>New attribute</returns>
        public static XmlAttribute AddAttribute(XmlNode oParentNode, string sName, string sNamespaceURI, string sValue)
        {
            XmlDocument oDocument = GetDocument(oParentNode);
            XmlAttribute oAttr = oDocument.CreateAttribute(sName, sNamespaceURI);
            oAttr.Value = sValue;
            oParentNode.Attributes.Append(oAttr);
            return oAttr;
        }
        /// <summary>
        /// Xml comment.
        /// </summary>
        /// <param name="oParentNode">Parent node</param>
        /// <param name="text">Comment text</param>
        /// <returns>New comment</returns>
        public static XmlNode AddComment(XmlNode oParentNode, string text)
        {
            XmlDocument oDocument = GetDocument(oParentNode);
            XmlNode oNode = oDocument.CreateComment(text);
            oParentNode.AppendChild(oNode);
            return (oNode);
        }
        /// <summary>
        /// Xml comment added at nIndex position of child nodes. For nIndex == -1 or when nIndex is 
        /// greater than child nodes count appended as last child.
        /// </summary>
        /// <param name="oParentNode">Parent node</param>
        /// <param name="text">Comment text</param>
        /// <param name="nIndex">Position in child nodes</param>
        /// <returns>New comment</returns>
        public static XmlNode AddComment(XmlNode oParentNode, string text, int nIndex)
        {
            XmlDocument oDocument = GetDocument(oParentNode);
            XmlNode oNode = oDocument.CreateComment(text);
            // An index equal to the child count passes this check but then reads
            // ChildNodes[Count], which is null, and InsertBefore with a null reference appends. So
            // Count, -1 and anything larger all append.
            if (nIndex > oParentNode.ChildNodes.Count)
            {
                nIndex = -1;
            }
            if (nIndex < 0)
            {
                oParentNode.AppendChild(oNode);
            }
            else
            {
                oParentNode.InsertBefore(oNode, oParentNode.ChildNodes[nIndex]);
            }
            return (oNode);
        }
        /// <summary>
        /// Xml declaration.
        /// </summary>
        /// <param name="oDocument">Document</param>
        /// <returns>New declaration</returns>
        public static XmlDeclaration AddDeclaration(XmlDocument oDocument)
        {
            return (AddDeclaration(oDocument, "1.0", "utf-8"));
        }
        /// <summary>
        /// Xml declaration.
        /// </summary>
        /// <param name="oDocument">Document</param>
        /// <param name="sEncoding">Encoding</param>
        /// <returns>New declaration</returns>
        public static XmlDeclaration AddDeclaration(XmlDocument oDocument, string sEncoding)
        {
            return (AddDeclaration(oDocument, "1.0", sEncoding));
        }
        /// <summary>
        ///  Xml declaration.
        /// </summary>
        /// <param name="oDocument">Document</param>
        /// <param name="sVersion">Version</param>
        /// <param name="sEncoding">Encoding</param>
        /// <returns>New declaration</returns>
        public static XmlDeclaration AddDeclaration(XmlDocument oDocument, string sVersion, string sEncoding)
        {
            return (AddDeclaration(oDocument, sVersion, sEncoding, null));
        }
        /// <summary>
        ///  Xml declaration.
        /// </summary>
        /// <param name="oDocument">Document</param>
        /// <param name="sVersion">Version</param>
        /// <param name="sEncoding">Encoding</param>
        /// <param name="sStandalone">Standalone</param>
        /// <returns></returns>
        public static XmlDeclaration AddDeclaration(XmlDocument oDocument, string sVersion, string sEncoding, string sStandalone)
        {
            XmlDeclaration oDeclaration = oDocument.CreateXmlDeclaration(sVersion, sEncoding, sStandalone);
            // A declaration is only allowed as the first child; on a document that already has
            // children this append throws.
            oDocument.AppendChild(oDeclaration);
            return (oDeclaration);
        }
        /// <summary>
        /// Makes Xml comment
        /// </summary>
        /// <param name="sTxt">Comment text</param>
        /// <returns>Comment</returns>
        public static string MakeComment(string sTxt)
        {
            // The text is inserted as it is; if it contains "--" or ends with "-", the result is
            // not a well-formed XML comment.
            return ("<!--" + sTxt + "-->");
        }

        /// <summary>
        /// Creates Xml attribute
        /// </summary>
        /// <param name="doc">Document</param>
        /// <param name="name">Attribute name</param>
        /// <param name="value">Attribute value</param>
        /// <returns>Attribute</returns>
        [Obsolete("Use AddAttribute instead", true)]
        public static XmlAttribute CreateAttribute(XmlDocument doc, string name, string value)
        {
            XmlAttribute attr = (XmlAttribute)doc.CreateAttribute(name);
            attr.Value = value;
            return (attr);
        }
        /// <summary>
        /// Returns first child element node
        /// </summary>
        /// <param name="oDoc">Document</param>
        /// <returns>Root element node</returns>
        public static XmlNode GetFirstChildElementNode(XmlDocument oDoc)
        {
            // Skips a leading declaration, comments and whitespace and returns the root element,
            // or null for an empty document.
            return GetFirstChildNode(oDoc, XmlNodeType.Element);
        }
        /// <summary>
        /// Returns first child node of given type
        /// </summary>
        /// <param name="oDoc">Document</param>
        /// <param name="oNodeType">Required type</param>
        /// <returns>First child node of given type or null</returns>
        public static XmlNode GetFirstChildNode(XmlDocument oDoc, XmlNodeType oNodeType)
        {
            XmlNode oNode = null;
            foreach (XmlNode oChild in oDoc.ChildNodes)
            {
                if (oChild.NodeType == oNodeType)
                {
                    oNode = oChild;
                    break;
                }
            }
            return(oNode);
        }
        #endregion Basic xml methods

        #region Formatting & custom serialization

        /// <summary>
        /// Formats xml
        /// </summary>
        /// <param name="xmlTxt">Xml text</param>
        /// <returns>Formatted Xml</returns>
        public static string FormatXml(string xmlTxt)
        {
            StringBuilder sb = new StringBuilder();
            StringWriter sw = new StringWriter(sb);
            XmlTextWriter xw = new XmlTextWriter(sw);
            xw.Formatting = Formatting.Indented;
            try
            {
                XmlDocument doc = new XmlDocument();
                // With XmlResolver set to null, external DTDs and entities are never fetched while
                // the text is parsed.
                doc.XmlResolver = null;
                doc.LoadXml(xmlTxt);
                // Any parse error is swallowed, so invalid input returns an empty or partly
                // written string rather than throwing.
                doc.WriteTo(xw);
            }
            catch
            {
            }
            finally
            {
                xw.Close();
            }
            return sb.ToString();
        }
        /// <summary>
        /// Removes extra whitespaces in xml
        /// </summary>
        /// <param name="xmlTxt">Xml text</param>
        /// <returns>Xml text without extra whitespaces</returns>
        public static string UnformatXml(string xmlTxt)
        {
            StringBuilder sb = new StringBuilder();
            StringWriter sw = new StringWriter(sb);
            XmlTextWriter xw = new XmlTextWriter(sw);
            xw.Formatting = Formatting.None;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(xmlTxt);
                doc.WriteTo(xw);
            }
            catch
            {
            }
            finally
            {
                // Closing the writer flushes buffered output into sb; reading sb before this could
                // return incomplete text.
                xw.Close();
            }
            return sb.ToString();
        }
        /// <summary>
        /// Converts special characters to their escaped sequences
        /// </summary>
        /// <param name="value">Input text</param>
        /// <returns>Encoded text</returns>
        public static string EncodeStringValue(string value)
        {
            StringBuilder sb = new StringBuilder();
            StringWriter sw = new StringWriter(sb);
            XmlTextWriter xw = new XmlTextWriter(sw);
            // WriteValue escapes the string as element text: '<', '&' and '>' are escaped, while
            // quotes are kept as they are. With no start element open, this only works because
            // XmlTextWriter allows text at the top level.
            xw.WriteValue(value);
            return sb.ToString();
        }
        /// <summary>
        /// Converts escaped sequeces to special characters
        /// </summary>
        /// <param name="value">Escaped characters sequence</param>
        /// <returns>Decoded text</returns>
        public static string DecodeStringValue(string value)
        {
            string result = "";
            // The value is wrapped in a dummy element so that entity and character references are
            // resolved by the reader. Markup inside the value, or a parse error, makes this return
            // an empty or partial result instead of throwing.
            StringReader sr = new StringReader("<a>" + value + "</a>");
            XmlTextReader xr = new XmlTextReader(sr);
            try
            {
                // The first Read positions the reader on the <a> start tag, which
                // ReadElementContentAsString requires.
                xr.Read();
                result = xr.ReadElementContentAsString();
            }
            catch
            {
            }
            return result;
        }

        #endregion Formatting & custom serialisation

        #region xml loading

        /// <summary>
        /// Gets navigator from string. Bypasses root node selecting its first child.
        /// </summary>
        /// <param name="sXml">Xml text</param>
        /// <returns>XPath navigator</returns>
        public static XPathNavigator GetNavigator(string sXml)
        {
            StringReader oStrReader = new StringReader(sXml);
            // The XPathDocument reads the whole text into memory here, so the reader can be closed
            // right afterwards while the navigator stays usable.
            XPathDocument oXmlDocument = new XPathDocument(oStrReader);
            oStrReader.Close();

            XPathNavigator oXPathNavigator = oXmlDocument.CreateNavigator();
            // Moves from the document node to the root element; if there is no element the
            // navigator stays on the document node.
            oXPathNavigator.MoveToChild(XPathNodeType.Element);
            return (oXPathNavigator);
        }
        /// <summary>
        /// Gets navigator from file. Bypasses root node selecting its first child.
        /// </summary>
        /// <param name="sXmlFile">Xml text</param>
        /// <returns>XPath navigator</returns>
        public static XPathNavigator GetNavigatorFromFile(string sXmlFile)
        {
            // StreamReader detects the encoding from a byte order mark and otherwise uses UTF-8;
            // the declared encoding in the XML is not applied.
            StreamReader oStrReader = new StreamReader(sXmlFile);
            XPathDocument oXmlDocument = new XPathDocument(oStrReader);
            oStrReader.Close();

            XPathNavigator oXPathNavigator = oXmlDocument.CreateNavigator();
            oXPathNavigator.MoveToChild(XPathNodeType.Element);
            return (oXPathNavigator);
        }
        /// <summary>
        /// Gets xml content. Bypasses xml root node.
        /// </summary>
        /// <param name="sXml">Full Xml with root node</param>
        /// <returns>Xml without root node</returns>
        public static string RemoveRoot(string sXml)
        {
            XPathNavigator oXPathNavigator = GetNavigator(sXml);
            // Returns the markup of the root element's children only, so "<r><a/>x</r>" gives
            // "<a/>x".
            return oXPathNavigator.InnerXml;
        }
        #endregion xml loading

        #region Xml joining

        /// <summary>
        /// Joins two given xml documents
        /// </summary>
        /// <param name="oDoc1">First document</param>
        /// <param name="oDoc2">Second document</param>
        /// <returns>Joined document</returns>
        public static XmlDocument JoinXml(XmlDocument oDoc1, XmlDocument oDoc2)
        {
            return(JoinXml(oDoc1, oDoc2, -1));
        }
        /// <summary>
        /// Joins two given xml documents up to the specified level.
        /// </summary>
        /// <param name="oDoc1">First document</param>
        /// <param name="oDoc2">Second document</param>
        /// <param name="nLevel">Required depth.<para >All levels for negative values.    </para></param>
        /// <returns>Joined document</returns>
        public static XmlDocument JoinXml(XmlDocument oDoc1, XmlDocument oDoc2, int nLevel)
        {
            XmlDocument oRes = new XmlDocument();
            // These two lookups have no effect on the merge.
            XmlNode oNode1 = XmlUtils.GetFirstChildElementNode(oDoc1);
            XmlNode oNode2 = XmlUtils.GetFirstChildElementNode(oDoc2);
            // Passing the documents themselves means the comparison starts at the document nodes:
            // the document node is not copied, and its children, including the root element, are
            // merged under oRes.
            XmlUtils.JoinXml(oDoc1, oDoc2, oRes, nLevel);

            return(oRes);
        }
        /// <summary>
        /// Joins two given xml nodes. The root node isn't compared just added once to the result
        /// </summary>
        /// <param name="oNode1">First node</param>
        /// <param name="oNode2">Second node</param>
        /// <param name="oParentNode">Parent node</param>
        /// <returns>Joined node</returns>
        public static XmlNode JoinXml(XmlNode oNode1, XmlNode oNode2, XmlNode oParentNode)
        {
            return (JoinXml(oNode1, oNode2, oParentNode, -1));
        }
        /// <summary>
        /// Joins two given xml nodes up to the specified level. The root node isn't compared
        /// </summary>
        /// <param name="oNode1">First node</param>
        /// <param name="oNode2">Second node</param>
        /// <param name="oParentNode">Parent node</param>
        /// <param name="nLevel">Required depth. <para >All levels for negative values.    </para></param>
        /// <returns>Joined node</returns>
        public static XmlNode JoinXml(XmlNode oNode1, XmlNode oNode2, XmlNode oParentNode, int nLevel)
        {
            // Only same-named nodes are merged. For two documents the names always match, but two
            // different root element names give an empty result.
            if (oNode1.Name != oNode2.Name)
            {
                return (null);
            }
            // A positive level is decremented before any copying, so a level of 1 returns null at
            // once and a level of 2 copies only the top pair. Zero or negative levels never stop
            // the recursion.
            if (nLevel > 0)
            {
                nLevel--;
                if (nLevel == 0)
                {
                    return (null);
                }
            }

            XmlNode oSResult = oParentNode;
            if (oNode1.NodeType == XmlNodeType.Element)
            {
                // A shallow import copies the element with its attributes but no children; the
                // children are rebuilt below from both sides. Attributes are taken from the first
                // node only.
                oSResult = XmlUtils.AddNode(oParentNode, oNode1, false);
            }

            Dictionary<string, XmlNode> mChildren1 = new Dictionary<string, XmlNode>();
            foreach (XmlNode child1 in oNode1.ChildNodes)
            {
                if (child1.NodeType == XmlNodeType.Element)
                {
                    // Elements are keyed by name, so among siblings with the same name only the
                    // last one on each side is kept in the merge. Text children are not copied.
                    mChildren1[child1.Name] = child1;
                }
                if (child1.NodeType == XmlNodeType.Comment)
                {
                    // Comments are copied from the first node only, and before any merged
                    // elements, so they end up ahead of the elements in the result.
                    XmlUtils.AddNode(oSResult, child1);
                }
            }

            Dictionary<string, XmlNode> mChildren2 = new Dictionary<string, XmlNode>();
            foreach (XmlNode child2 in oNode2.ChildNodes)
            {
                if (child2.NodeType == XmlNodeType.Element)
                {
                    mChildren2[child2.Name] = child2;
                }
            }

            // The first pass merges common names and copies what only the first node has, then
            // empties both maps of those keys. The second pass therefore sees only the elements
            // unique to the second node and copies them after the rest.
            JoinXml(mChildren1, mChildren2, oSResult, nLevel);
            JoinXml(mChildren2, mChildren1, oSResult, nLevel);

            return (oSResult);
        }
        /// <summary>
        /// JoinXml child nodes of two nodes 
        /// </summary>
        /// <param name="mChildren1">First node children</param>
        /// <param name="mChildren2">Second node children</param>
        /// <param name="oRes">Nodes parent</param>
        /// <param name="nLevel">Depth of recursion</param>
        private static void JoinXml(Dictionary<string, XmlNode> mChildren1, Dictionary<string, XmlNode> mChildren2, XmlNode oRes, int nLevel)
        {
            List<string> toRemove = new List<string>();
            foreach (KeyValuePair<string, XmlNode> pair in mChildren1)
            {
                string name = pair.Key;
                XmlNode child1 = pair.Value;
                XmlNode child2 = null;
                if (mChildren2.TryGetValue(name, out child2))
                {
                    // Both children have the same name here, so the recursive call never fails its
                    // name check; it adds the merged child under oRes.
                    JoinXml(child1, child2, oRes, nLevel);
                }
                else
                {
                    XmlUtils.AddNode(oRes, child1);
                }
                toRemove.Add(name);
            }

            // Removal is done after the loop because a Dictionary cannot be changed while it is
            // being enumerated.
            foreach (string node in toRemove)
            {
                mChildren1.Remove(node);
                mChildren2.Remove(node);
            }
        }

        #endregion Xml joining

        #region xml schema validation

        /// <summary>
        /// Loads xml schema
        /// </summary>
        /// <param name="sXmlSchema">Schema file path</param>
        /// <returns>Xml schema</returns>
        public static XmlSchema LoadSchema(string sXmlSchema)
        {
            return (LoadSchema(sXmlSchema, null));
        }
        /// <summary>
        /// Loads xml schema
        /// </summary>
        /// <param name="sXmlSchema">Schema file path</param>
        /// <param name="oValidationEventHandler">Validation event handler</param>
        /// <returns>Xml schema</returns>
        public static XmlSchema LoadSchema(string sXmlSchema, ValidationEventHandler oValidationEventHandler)
        {
            XmlSchema schema = null;
            try
            {
                // A failure to open or parse is traced and gives null instead of an exception.
                StreamReader sr = new StreamReader(sXmlSchema);
                schema = XmlSchema.Read(sr, oValidationEventHandler);
            }
            catch (Exception ex)
            {
                Tracer.WriteError(ex);
            }
            return (schema);
        }
        /// <summary>
        /// Validates xml against schema
        /// </summary>
        /// <param name="sXmlText">Xml text</param>
        /// <param name="sXmlSchema">Path to schema file</param>
        /// <returns>Validation errors</returns>
        public static List<string> ValidateXmlString(string sXmlText, string sXmlSchema)
        {
            // The error list is a static field that the handler appends to, so concurrent
            // validations on different threads would mix their errors.
            g_lValidationErrors = new List<string>();
            StringReader textReader = null;
            XmlReader reader = null;
            try
            {
                // A schema that fails to load is null, and adding null to Schemas throws; the
                // exception message is then recorded as the only error.
                XmlSchema schema = LoadSchema(sXmlSchema, ValidationEventHandler);
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.Schemas.Add(schema);
                settings.ValidationType = ValidationType.Schema;
                // With a handler attached, validation problems are collected rather than thrown;
                // well-formedness errors still throw and end the read at the first one.
                settings.ValidationEventHandler += ValidationEventHandler;

                textReader = new StringReader(sXmlText);
                reader = XmlReader.Create(textReader, settings);

                while (reader.Read()) ;
            }
            catch (Exception ex)
            {
                g_lValidationErrors.Add(ex.Message);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                if (textReader != null)
                {
                    textReader.Close();
                }
            }
            List<string> result = g_lValidationErrors;
            // The field is cleared so that events arriving outside a validation call are ignored
            // by the handler.
            g_lValidationErrors = null;
            return result;
        }
        /// <summary>
        /// Validates xml against schema
        /// </summary>
        /// <param name="sXmlText">Xml text</param>
        /// <param name="oSchema">Schema</param>
        /// <returns>Validation errors</returns>
        public static List<string> ValidateXmlString(string sXmlText, XmlSchema oSchema)
        {
            g_lValidationErrors = new List<string>();
            StringReader textReader = null;
            XmlReader reader = null;
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.Schemas.Add(oSchema);
                settings.ValidationType = ValidationType.Schema;
                settings.ValidationEventHandler += ValidationEventHandler;

                textReader = new StringReader(sXmlText);
                reader = XmlReader.Create(textReader, settings);

                while (reader.Read()) ;
            }
            catch (Exception ex)
            {
                g_lValidationErrors.Add(ex.Message);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                if (textReader != null)
                {
                    textReader.Close();
                }
            }
            List<string> result = g_lValidationErrors;
            g_lValidationErrors = null;
            return result;
        }
        private static List<string> g_lValidationErrors = null;
        private static void ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            if (g_lValidationErrors != null)
            {
                // Records the position as "L:(line,column) message"; for example an error at line
                // 3, column 7 is stored as "L:(3,7) ...".
                string err = "L:(" + 
                                e.Exception.LineNumber + "," + 
                                e.Exception.LinePosition + ") " + e.Message;
                g_lValidationErrors.Add(err);
            }
        }
        #endregion xml schema validation

    }
}
