/*
 * Models a data source node, drawn as a rectangle with one right-hand hot point, that names one or
 * more sources in SourceName and feeds them into the graph through one outgoing link. SourceName
 * may hold several entries separated by NUL or newline. GetExpandedSourceNames turns each entry
 * into concrete names: an existing file is taken as is, another rooted path is enumerated through
 * FileHelper (recursively when RecursivePath is set), and anything else is kept as given. Only
 * names accepted by IGisRecordset.TypeOfSourceValid are kept. The outgoing link is found by
 * position in UpdateLinks or by the stored XML id in UpdateLinksByID. A Disabled node is drawn
 * grey and crossed out, and IsValid accepts it without a source or link.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GeoProcessor
{
	public class cGpcSourceData : IGeoProcessorNode
	{
        public bool BufferToFile = false;
        public bool AutombToFile = false;
        public bool RecursivePath = false;
        public cGpcLink RightLink = null;
        public bool Disabled = false;
        protected string m_sSourceName = String.Empty;
        /// <summary>
        /// Display title derived by the SourceName setter and shown in Render.
        /// </summary>
        protected string m_sSourceTitle = String.Empty;
        public string Description = String.Empty;
        /// <summary>
        /// Right link id read from XML, -9999 when none. It is consumed by UpdateLinksByID.
        /// </summary>
        private int m_iRightID = -9999;

        internal cGpcSourceData(cGeoProcessorCtrl oGpcContext) : base(oGpcContext) 
        {
            Type = IGeoProcessorNode.eGeoProcessorTypes.Source;
        }

        internal cGpcSourceData(cGeoProcessorCtrl oGpcContext, Rectangle oClientRect) : base(oGpcContext, oClientRect)
        {
        	Type = IGeoProcessorNode.eGeoProcessorTypes.Source;
        }

		internal cGpcSourceData(IGeoProcessorNode oGpcNode) : base(oGpcNode)
		{
		}

        public string SourceName
        {
            get { return m_sSourceName; }
            set 
            { 
                // A null value becomes an empty name.
                m_sSourceName = (value != null ? value : String.Empty); 

                // Sets the title to the file name without extension for an existing file
                // (roads.shp gives roads) or the whole string for another rooted path. Otherwise
                // the title is the table name from IGisRecordset.ExtractTableName.
                if (System.IO.File.Exists(m_sSourceName))
                    m_sSourceTitle = System.IO.Path.GetFileNameWithoutExtension(m_sSourceName);
                else if (System.IO.Path.IsPathRooted(m_sSourceName))
                    m_sSourceTitle = m_sSourceName;
                else
                    m_sSourceTitle = IGisRecordset.ExtractTableName(m_sSourceName);
            }
        }

        internal override Point[] GetHotPoints()
        {
            Rectangle rc = this.ClientRectangle;
            // Only one hot point, on the right at mid-height.
            return new Point[] { m_oGpcContext.FixToGrid(rc.Right, rc.Top + rc.Height / 2) };
        }

        internal override void Render(System.Drawing.Graphics g)
        {
            Rectangle rc = this.ClientRectangle;
            // A disabled node is filled grey and crossed by both diagonals.
            g.FillRectangle((this.Disabled ? Brushes.LightGray : Brushes.LightGreen), rc);
            g.DrawRectangle((this.Disabled ? Pens.DarkGray : Pens.Black), rc);
            if (this.Disabled==true)
            {
                g.DrawLine(Pens.DarkGray,rc.Left , rc.Top, rc.Right, rc.Bottom);
                g.DrawLine(Pens.DarkGray,rc.Left , rc.Bottom, rc.Right, rc.Top);
            }

            Point ptCenter = m_oGpcContext.FixToGrid(rc.Right, rc.Top + rc.Height / 2);
            g.FillEllipse(this.RightLink == null ? Brushes.Red : Brushes.Green, ptCenter.X - 3, ptCenter.Y - 3, 6, 6);
            g.DrawEllipse(Pens.Black, ptCenter.X - 3, ptCenter.Y - 3, 6, 6);

            // The label is the title in angle brackets, then the description on a new line. For
            // example, title roads and description Input give "< roads >" above "Input". With
            // neither, "---" is drawn.
            string textLayerName = (m_sSourceTitle.Length > 0 ? "< " + m_sSourceTitle + " >" : String.Empty);
            if (this.Description.Length > 0)
                textLayerName += (textLayerName.Length > 0 ? Environment.NewLine : String.Empty) + this.Description;
            g.DrawString(textLayerName.Length == 0 ? "---" : textLayerName, m_oGpcContext.Font, Brushes.Black, rc, ms_oDrawFormat);
            
            base.Render(g);
        }

        /// <summary>
        /// Copies every setting when the source is a cGpcSourceData or derived type, and shares the
        /// outgoing link reference.
        /// </summary>
        public override void Copy(IGeoProcessorNode oGpcNode)
        {
            base.Copy(oGpcNode);

            if (ClassHelper.IsDerivedOfType(oGpcNode, typeof(cGpcSourceData)))
            {
                cGpcSourceData oSrcNode = (cGpcSourceData)oGpcNode;
                m_sSourceName  = oSrcNode.m_sSourceName;
                m_sSourceTitle = oSrcNode.m_sSourceTitle;
                BufferToFile   = oSrcNode.BufferToFile;
                AutombToFile = oSrcNode.AutombToFile;
                RecursivePath = oSrcNode.RecursivePath;
                Description    = oSrcNode.Description;
                RightLink      = oSrcNode.RightLink;
                Disabled = oSrcNode.Disabled;
            }
        }

        public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
        {
            base.Serialize(oXwriter, false);

            oXwriter.WriteAttributeString("SourceName" , m_sSourceName);
            oXwriter.WriteAttributeString("Description", Description);
            // Booleans are written with ToString as True or False, which Convert.ToBoolean reads
            // back.
            oXwriter.WriteAttributeString("BufferToFile", BufferToFile.ToString());
            oXwriter.WriteAttributeString("AutombToFile", AutombToFile.ToString());
            oXwriter.WriteAttributeString("RecursivePath", RecursivePath.ToString());
            oXwriter.WriteAttributeString("Disabled", Disabled.ToString());
            if (RightLink != null)
                 oXwriter.WriteAttributeString("RightLink", RightLink.id.ToString());
            else oXwriter.WriteAttributeString("RightLink", (-9999).ToString());
            
            if (bCloseHdrElement)
                 oXwriter.WriteEndElement();
        }

        public override void Serialize(XmlTextReader oXreader)
        {
            base.Serialize(oXreader);

            Description = oXreader.GetAttribute("Description");
            this.SourceName = oXreader.GetAttribute("SourceName");
            // BufferToFile is read unconditionally, and a missing attribute converts to false.
            this.BufferToFile = Convert.ToBoolean(oXreader.GetAttribute("BufferToFile"));
            m_iRightID = Convert.ToInt32(oXreader.GetAttribute("RightLink"));
            // These three flags are read only when present, so XML without them keeps the current
            // values (false after construction).
            if (oXreader.GetAttribute("AutombToFile")!=null)
                this.AutombToFile = Convert.ToBoolean(oXreader.GetAttribute("AutombToFile"));
            if (oXreader.GetAttribute("RecursivePath")!=null)
                this.RecursivePath = Convert.ToBoolean(oXreader.GetAttribute("RecursivePath"));
            if (oXreader.GetAttribute("Disabled")!=null)
                this.Disabled = Convert.ToBoolean(oXreader.GetAttribute("Disabled"));
        }

        /// <summary>
        /// Overrides settings from a table keyed by the XML attribute names. A key that is absent
        /// or null leaves the setting unchanged. SourceName goes through its property, so the title
        /// is recomputed. Convert.ToBoolean accepts either bool values or strings such as "True".
        /// </summary>
        internal void RedefineParameters(Hashtable oAttributes)
        {
            object oVal = null;
            
            oVal = oAttributes["SourceName"];
            if (oVal != null)
                this.SourceName = oVal.ToString(); 
            oVal = oAttributes["Description"];
            if (oVal != null)
                this.Description = oVal.ToString(); 
            oVal = oAttributes["BufferToFile"];
            if (oVal != null)
                this.BufferToFile = Convert.ToBoolean(oVal);
            oVal = oAttributes["AutombToFile"];
            if (oVal != null)
                this.AutombToFile = Convert.ToBoolean(oVal);
            oVal = oAttributes["RecursivePath"];
            if (oVal != null)
                this.RecursivePath = Convert.ToBoolean(oVal);
            oVal = oAttributes["Disabled"];
            if (oVal != null)
                this.Disabled = Convert.ToBoolean(oVal);
        }

        /// <summary>
        /// Requires a source name and an outgoing link, adding one message line for each that is
        /// missing.
        /// </summary>
        public override bool Validate(out string pErrMessage)
        {
            pErrMessage = string.Empty;
            if (m_sSourceName.Length == 0)
                pErrMessage += ResourceHelper.GetString("GeoProcessor.PromptNullSource") + Environment.NewLine;
            if (RightLink == null)
                pErrMessage += ResourceHelper.GetString("GeoProcessor.PromptNullRightLK") + Environment.NewLine;

            return(pErrMessage.Length == 0);
        }

        /// <summary>
        /// A disabled node passes whatever its source and link.
        /// </summary>
        internal override bool IsValid()
        {
            return ((RightLink != null && m_sSourceName.Length > 0) || (this.Disabled));
        }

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
        /// Takes only the first link found at the right hot point and points that link's LeftLink
        /// back here.
        /// </summary>
        internal override void UpdateLinks()
        {
            RightLink = null;
            Rectangle rc = this.ClientRectangle;
            Point ptCenter = m_oGpcContext.FixToGrid(rc.Right, rc.Top + rc.Height / 2);
            cGpcLink[] linksAtRight = m_oGpcContext.m_oProcessorNodes.GetLinksAt(ptCenter, true);
            if (linksAtRight != null && linksAtRight.GetLength(0) > 0)
            {
                RightLink = linksAtRight[0];
                linksAtRight[0].LeftLink = this;
            }
        } 

        /// <summary>
        /// The stored id is used once. A later call without a new read leaves RightLink null.
        /// </summary>
        internal override void UpdateLinksByID()
        {
            RightLink = null;
            if (m_iRightID == -9999)
                return;

            RightLink = m_oGpcContext.m_oProcessorNodes.GetLink(m_iRightID);
            if (RightLink != null)
                RightLink.LeftLink = this;

            m_iRightID = -9999;
        }

        /// <summary>
        /// Returns the concrete source names. When pOutRelativePaths is given, it receives one
        /// entry per returned name in the same order: empty for files and plain names, and
        /// FileHelper's relative path for entries found by enumerating a folder path.
        /// </summary>
        internal ArrayList GetExpandedSourceNames(ArrayList pOutRelativePaths)
        {
            ArrayList arrLayers = new ArrayList();
            if (m_sSourceName == null || m_sSourceName.Length <= 0)
                return arrLayers;

            // Splits entries on NUL and newline. Empty pieces, such as one after a trailing
            // newline, are skipped.
            string[] sources = m_sSourceName.Split('\0', '\n');
            foreach (string source in sources)
            {
                if (source != null && source.Length > 0)
                {
                    if (System.IO.File.Exists(source))
                    {
                        if (IGisRecordset.TypeOfSourceValid(source))
                        {
                            arrLayers.Add(source);
                            if (pOutRelativePaths != null)
                                pOutRelativePaths.Add(String.Empty);
                        }
                    }
                    else if (System.IO.Path.IsPathRooted(source))
                    {
                        int idx = 0;
                        // arrPaths exists only when paths are requested. idx counts every
                        // enumerated file, rejected ones included, so arrPaths[idx] stays aligned
                        // with the file being checked.
                        ArrayList arrPaths = (pOutRelativePaths != null ? (new ArrayList()) : null);
                        foreach (string strFile in FileHelper.GetFileNames(source, System.IO.FileAttributes.Archive | System.IO.FileAttributes.Normal, this.RecursivePath, arrPaths))
                        {
                            if (IGisRecordset.TypeOfSourceValid(strFile))
                            {
                                arrLayers.Add(strFile);
                                if (pOutRelativePaths != null)
                                    pOutRelativePaths.Add(arrPaths[idx]);
                            }
                            idx++;
                        }
                    }
                    else if (IGisRecordset.TypeOfSourceValid(source))
                    {
                        arrLayers.Add(source);
                        if (pOutRelativePaths != null)
                            pOutRelativePaths.Add(String.Empty);
                    }
                }
            }

            return arrLayers;
        }

        public ArrayList GetExpandedSourceNames()
        {
            return (GetExpandedSourceNames(null));
        }

        public override IPropertyPage[] GetPropertyPages()
        {
            return new IPropertyPage[] { new cGpcSourceDataPage(this) };
        }
    }
}
