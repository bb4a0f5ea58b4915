/*
 * Models a processing step, drawn as a diamond, that accepts any number of incoming links at its
 * left point and one outgoing link at its right point, and holds an IGpcProgram loaded from the
 * assembly file named by ProgramName. Setting ProgramName builds the program object through
 * CreateProgram whenever none exists or the name changes, ignoring case. Connections are rebuilt
 * in one of two ways. UpdateLinks finds links touching the grid-snapped hot points, while
 * UpdateLinksByID uses ids saved by Serialize(XmlTextReader), so the read must come first. The
 * program object writes and reads its own settings inside this node's XML element, and its
 * property pages follow this node's own page.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Reflection;
using System.Drawing.Drawing2D;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GeoProcessor
{
	public class cGpcProgram : IGeoProcessorNode
	{
        /// <summary>
        /// Single outgoing link. Its LeftLink is pointed back at this node when links are resolved.
        /// </summary>
        public cGpcLink RightLink = null;
        /// <summary>
        /// Incoming cGpcLink objects. Several links may end at the left point.
        /// </summary>
        public ArrayList LeftLinks = new ArrayList();

        protected string m_sProgramName = String.Empty;
        public string Description = String.Empty;
        /// <summary>
        /// Program object created from ProgramName. It stays null when the file is missing, fails
        /// to load or exports no IGpcProgram type.
        /// </summary>
        internal IGpcProgram m_oGpcProgram = null;

        /// <summary>
        /// Left link ids read from XML, held until UpdateLinksByID resolves them and then clears
        /// the list.
        /// </summary>
        private ArrayList m_oLeftIDs = new ArrayList();
        /// <summary>
        /// Right link id read from XML. -9999 means none, and it is reset to -9999 after resolving.
        /// </summary>
        private int m_iRightID = -9999;
        
        internal cGpcProgram(cGeoProcessorCtrl oGpcContext) : base(oGpcContext) 
        {
            Type = IGeoProcessorNode.eGeoProcessorTypes.Program;
        }

        internal cGpcProgram(cGeoProcessorCtrl oGpcContext, Rectangle oClientRect) : base(oGpcContext, oClientRect)
        {
        	Type = IGeoProcessorNode.eGeoProcessorTypes.Program;
        }

		internal cGpcProgram(IGeoProcessorNode oGpcNode) : base(oGpcNode)
		{
		}

        public string ProgramName
        {
            get { return m_sProgramName; }
            set 
            {
                string sLastProgramName = m_sProgramName;
                // A null value becomes an empty name.
                m_sProgramName = (value != null ? value : string.Empty); 
                // The description defaults to the file name without extension, for example
                // buffer.dll gives buffer. This happens only when the description is still empty
                // and the file exists.
                if (Description.Length <= 0 && m_sProgramName.Length > 0 && File.Exists(m_sProgramName))
                    Description = Path.GetFileNameWithoutExtension(m_sProgramName);

                // Reloads only when no program exists or the name differs ignoring case, so
                // setting the same path with different casing keeps the current object. A name for
                // a missing file makes m_oGpcProgram null.
                if (m_oGpcProgram == null || string.Compare(sLastProgramName, m_sProgramName, true) != 0)
                    m_oGpcProgram = CreateProgram(m_oGpcContext, this, m_sProgramName);
            }
        }

        internal IGpcProgram Program
        {
            get { return m_oGpcProgram; }
        }
        
        /// <summary>
        /// Passes disposal on to the program object through MyFinalize, when one was created.
        /// </summary>
        public override void Dispose()
        {
            if (m_oGpcProgram != null)
                m_oGpcProgram.MyFinalize();
        }

        /// <summary>
        /// Left and right points at mid-height, snapped to the grid so they coincide with link ends
        /// placed on the same grid.
        /// </summary>
        internal override Point[] GetHotPoints()
        {
		    Rectangle rc = this.ClientRectangle;
            return new Point[] { m_oGpcContext.FixToGrid(rc.Left , rc.Top + rc.Height / 2), 
                                 m_oGpcContext.FixToGrid(rc.Right, rc.Top + rc.Height / 2)  };
        }

        /// <summary>
        /// Five points, with the last repeating the first, so DrawLines closes the diamond.
        /// </summary>
        private Point[] GetContourPoints()
        {
            Rectangle rc = this.ClientRectangle;
            int cx = rc.Width / 2;
            int cy = rc.Height / 2;
            return m_oGpcContext.FixToGrid(new Point[] { 
                                            new Point(rc.Left      , rc.Top + cy), 
                                            new Point(rc.Left + cx , rc.Top), 
                                            new Point(rc.Right     , rc.Top + cy), 
                                            new Point(rc.Left + cx , rc.Bottom), 
                                            new Point(rc.Left      , rc.Top + cy) });
        }

        /// <summary>
        /// Draws the fill and outline, then the end markers, then the description (or "---" when
        /// empty), and the base drawing last so it lies on top.
        /// </summary>
        internal override void Render(System.Drawing.Graphics g)
        {
            Point[] oContPtArray = this.GetContourPoints();
            g.FillPolygon(Brushes.LightYellow, oContPtArray);
            g.DrawLines(new Pen(Color.DarkBlue, 2), oContPtArray);

            Rectangle rc = this.ClientRectangle;
            Point ptCenter = m_oGpcContext.FixToGrid(rc.Left, rc.Top + rc.Height / 2);
            // The left marker is red with no incoming links and green with at least one. The right
            // marker follows RightLink.
            g.FillEllipse(LeftLinks.Count == 0 ? Brushes.Red : Brushes.Green, ptCenter.X - 3, ptCenter.Y - 3, 6, 6);
            g.DrawEllipse(Pens.Black, ptCenter.X - 3, ptCenter.Y - 3, 6, 6);

            ptCenter = m_oGpcContext.FixToGrid(rc.Right, rc.Top + rc.Height / 2);
            g.FillEllipse(RightLink == null ? Brushes.Red : Brushes.Green, ptCenter.X - 3, ptCenter.Y - 3, 6, 6);
            g.DrawEllipse(Pens.Black, ptCenter.X - 3, ptCenter.Y - 3, 6, 6);

            g.DrawString(Description.Length == 0 ? "---" : Description, m_oGpcContext.Font, Brushes.Black, rc, ms_oDrawFormat);

            base.Render(g);
        }

        /// <summary>
        /// Shares the program object and right link with the source node. LeftLinks becomes a new
        /// list holding the same link objects, so later adds or removes on either list do not
        /// affect the other.
        /// </summary>
        public override void Copy(IGeoProcessorNode oGpcNode)
        {
            base.Copy(oGpcNode);

            if (ClassHelper.IsDerivedOfType(oGpcNode, typeof(cGpcProgram)))
            {
                cGpcProgram oPrgNode = (cGpcProgram)oGpcNode;
                m_oGpcProgram = oPrgNode.m_oGpcProgram;
                m_sProgramName = oPrgNode.m_sProgramName;
                this.Description = oPrgNode.Description;
                LeftLinks = new ArrayList(oPrgNode.LeftLinks);
                RightLink = oPrgNode.RightLink;
            }
        }

        public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
        {
            base.Serialize(oXwriter, false);

            // The name is stored through TmpAliases.Collapse and read back through Expand.
            oXwriter.WriteAttributeString("ProgramName", m_oGpcContext.TmpAliases.Collapse(m_sProgramName));
            oXwriter.WriteAttributeString("Description", Description);
            if (LeftLinks != null && LeftLinks.Count > 0)
            {
                // Each id is followed by ';', so links with ids 4 and 7 give "4;7;". With no links
                // the single marker "-9999;" is written.
                string strLeftLinks = String.Empty;
                for (int idx = 0, iNumLnk = LeftLinks.Count; idx < iNumLnk; idx++)
                    strLeftLinks += ((IGeoProcessorNode)LeftLinks[idx]).id.ToString() + ";";
                oXwriter.WriteAttributeString("LeftLinks", strLeftLinks);
            }
            else oXwriter.WriteAttributeString("LeftLinks", (-9999).ToString() + ";");

            if (RightLink != null)
                 oXwriter.WriteAttributeString("RightLink", RightLink.id.ToString());
            else oXwriter.WriteAttributeString("RightLink", (-9999).ToString());

            // Program settings are nested in the same element. SerializeEmpty stands in when no
            // program is loaded, and the reader side mirrors this.
            if (m_oGpcProgram != null)
                m_oGpcProgram.Serialize(oXwriter, true);
            else IGpcProgram.SerializeEmpty(oXwriter);

            if (bCloseHdrElement)
                oXwriter.WriteEndElement();
        }

        public override void Serialize(XmlTextReader oXreader)
        {
            base.Serialize(oXreader);

            // Because Description is assigned first, the ProgramName setter only derives a
            // description from the file name when the stored one is empty.
            Description = oXreader.GetAttribute("Description");
            // Setting ProgramName here may load the assembly, so m_oGpcProgram exists before its
            // settings are read at the end of this method.
            this.ProgramName = m_oGpcContext.TmpAliases.Expand( oXreader.GetAttribute("ProgramName") );
            m_iRightID = Convert.ToInt32(oXreader.GetAttribute("RightLink"));
            // Link objects are cleared now and rebuilt from the ids by UpdateLinksByID.
            LeftLinks.Clear();
            m_oLeftIDs.Clear();
            string strLeftLinks = oXreader.GetAttribute("LeftLinks");
            if (strLeftLinks != null && strLeftLinks.Length > 0)
            {
                // Empty pieces left by the trailing ';' and the -9999 marker are skipped. For
                // example, "4;7;" yields ids 4 and 7, and "-9999;" yields none.
                string[] strSingleLinks = strLeftLinks.Split(';');
                for (int idx = 0, iNum = strSingleLinks.GetLength(0); idx < iNum; idx++)
                    if (strSingleLinks[idx] != null && strSingleLinks[idx].Length > 0)
                        if (strSingleLinks[idx] != (-9999).ToString())
                            m_oLeftIDs.Add(ClassHelper.ToInt32(strSingleLinks[idx]));
            }

            // Reads the program's settings, or consumes the empty block, matching what the writer
            // emitted.
            if (m_oGpcProgram != null)
                m_oGpcProgram.Serialize(oXreader);
            else IGpcProgram.SerializeEmpty(oXreader);
        }

        /// <summary>
        /// Checks the program name, at least one incoming link and an outgoing link. IsValid tests
        /// the same three conditions without messages.
        /// </summary>
        public override bool Validate(out string pErrMessage)
        {
            pErrMessage = string.Empty;
            if (m_sProgramName.Length == 0)
                pErrMessage += ResourceHelper.GetString("GeoProcessor.PromptNullProgram") + Environment.NewLine;
            if (LeftLinks == null || LeftLinks.Count <= 0)
                pErrMessage += ResourceHelper.GetString("GeoProcessor.PromptNullLeftLK") + Environment.NewLine;
            if (RightLink == null)
                pErrMessage += ResourceHelper.GetString("GeoProcessor.PromptNullRightLK") + Environment.NewLine;

            return(pErrMessage.Length == 0);
        }

        internal override bool IsValid()
        {
            return ( RightLink != null && LeftLinks.Count > 0 && m_sProgramName.Length > 0);
        }

        /// <summary>
        /// True when this node is the target or is reached by following RightLink downstream.
        /// </summary>
        internal override bool IsLinkedTo(IGeoProcessorNode oGpcNode)
        {
            if (this == oGpcNode)
                return true;
            else if (RightLink == null)
                return false;
            else
                return(RightLink.IsLinkedTo(oGpcNode));
        }

        /// <summary>
        /// Rebuilds connections by position. Every link found at the left hot point becomes an
        /// incoming link with its RightLink pointed here. At the right hot point, only the first
        /// link found is taken.
        /// </summary>
        internal override void UpdateLinks()
        {
            LeftLinks.Clear();
            RightLink = null;
            Rectangle rc = this.ClientRectangle;
            Point ptCenter = m_oGpcContext.FixToGrid(rc.Left , rc.Top + rc.Height / 2);
            cGpcLink[] linksAtLeft = m_oGpcContext.m_oProcessorNodes.GetLinksAt(ptCenter, false);
            if (linksAtLeft != null && linksAtLeft.GetLength(0) > 0)
            {
                for (int idx = 0, iNumLnk = linksAtLeft.GetLength(0); idx < iNumLnk; idx++)
                {
                    LeftLinks.Add(linksAtLeft[idx]);
                    linksAtLeft[idx].RightLink = this;
                }
            }
            // Any extra links found at the right point are ignored.
            ptCenter = m_oGpcContext.FixToGrid(rc.Right, rc.Top + rc.Height / 2);
            cGpcLink[] linksAtRight = m_oGpcContext.m_oProcessorNodes.GetLinksAt(ptCenter, true);
            if (linksAtRight != null && linksAtRight.GetLength(0) > 0)
            {
                RightLink = linksAtRight[0];
                linksAtRight[0].LeftLink = this;
            }
        } 

        /// <summary>
        /// Resolves the ids saved by the reader, dropping any id with no matching link. Both id
        /// stores are reset afterwards, so a second call without a new read leaves the node with no
        /// links.
        /// </summary>
        internal override void UpdateLinksByID()
        {
            LeftLinks.Clear();
            RightLink = null;

            if (m_oLeftIDs.Count > 0)
            {
                cGpcLink oLink;
                for (int idx = 0, iNum = m_oLeftIDs.Count; idx < iNum; idx++)
                {
                    oLink = m_oGpcContext.m_oProcessorNodes.GetLink((int)m_oLeftIDs[idx]);
                    if (oLink != null)
                    {
                        oLink.RightLink = this;
                        LeftLinks.Add(oLink);
                    }
                }
                m_oLeftIDs.Clear();
            }

            if (m_iRightID != -9999)
            {
                RightLink = m_oGpcContext.m_oProcessorNodes.GetLink(m_iRightID);
                if (RightLink != null)
                    RightLink.LeftLink = this;
                m_iRightID = -9999;
            }
        }

        /// <summary>
        /// Loads the assembly file, creates the first exported type deriving from IGpcProgram and
        /// initialises it with the container and node. A missing file returns null without a
        /// message. A load failure, or finding no matching type, shows an error box and returns
        /// null.
        /// </summary>
        internal static IGpcProgram CreateProgram(cGeoProcessorCtrl oGpcContainer, IGeoProcessorNode oGpcProgramNode, string sProgramName)
        {
            IGpcProgram oGpcProgram = null;
            if (File.Exists(sProgramName))
            {
                try
                {
                    Assembly oAssembly = Assembly.LoadFile(sProgramName);
                    Type[] oClsTypes = oAssembly.GetExportedTypes();
                    foreach (Type oClsType in oClsTypes)
                        if (ClassHelper.IsDerivedOfType(oClsType, typeof(IGpcProgram)))
                        {
                            oGpcProgram = (IGpcProgram)Activator.CreateInstance(oClsType);
                            oGpcProgram.InitObject(oGpcContainer, oGpcProgramNode);
                            break;
                        }
                    // Sends the no-matching-type case down the same error path as a load failure.
                    if (oGpcProgram == null)
                        throw new Exception("");
                }
                catch (Exception e)
                {
                    MessageBox.Show(String.Format(ResourceHelper.GetString("Programs.InvalidFile"), e.Message), 
                        ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return oGpcProgram;
        }

        /// <summary>
        /// Runs the same search as CreateProgram without creating an instance. Any exception is
        /// swallowed and gives false.
        /// </summary>
        internal static bool HasProgram(string sProgramName)
        {
            if (File.Exists(sProgramName))
            {
                try
                {
                    Assembly oAssembly = Assembly.LoadFile(sProgramName);
                    Type[] oClsTypes = oAssembly.GetExportedTypes();
                    foreach (Type oClsType in oClsTypes)
                        if (ClassHelper.IsDerivedOfType(oClsType, typeof(IGpcProgram)))
                            return true;
                }
                catch {}
            }
            return false;
        }

        /// <summary>
        /// The node's own page comes first, followed by the program's pages. Without a program,
        /// only the node's page is returned.
        /// </summary>
        public override IPropertyPage[] GetPropertyPages()
        {
            if (m_oGpcProgram != null)
            {
                IPropertyPage[] opagePrgs = m_oGpcProgram.GetPropertyPages();
                ArrayList oPropagesArr = new ArrayList();
                oPropagesArr.AddRange(opagePrgs);
                oPropagesArr.Insert(0, new cGpcProgramPage(this));
                return ((IPropertyPage[])oPropagesArr.ToArray(typeof(IPropertyPage)));
            }
            return new IPropertyPage[] { new cGpcProgramPage(this) };
        }
    }
}
