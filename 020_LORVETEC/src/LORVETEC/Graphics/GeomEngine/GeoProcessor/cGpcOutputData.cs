/*
 * Represents an output node in a geoprocessing diagram. The node draws itself on the canvas and
 * attaches to the link whose end lands on the grid-snapped midpoint of its left edge. It saves and
 * restores its settings as XML attributes, and at run time writes each result's GIS file to a path
 * derived from its output name. When WorkAsParameter is set, it writes nothing and instead
 * registers its results with the context, for programs that consume them. Links are restored in
 * two steps: Serialize(reader) stores the link id, and UpdateLinksByID must run afterwards to turn
 * that id into the link object.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Runtime.InteropServices;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine.GpcPrograms;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GeoProcessor
{
	public class cGpcOutputData : IGeoProcessorNode
	{
		/// <summary>
		/// Target path or source string for the results. The setter keeps it non-null, but
		/// RedefineParameters and Serialize(reader) assign it directly and skip the title update.
		/// </summary>
		protected string m_sOutputName = string.Empty;
		/// <summary>
		/// Filled only by the OutputName setter, and only when the name is an existing file, e.g.
		/// "C:\data\roads.shp" gives "roads".
		/// </summary>
		protected string m_sOutputTitle = string.Empty;
		public string Description = string.Empty;
		/// <summary>
		/// Extra key/value pairs that Serialize writes as attributes of a UserParameters child
		/// element and that SaveOutputs passes to GisFile.SaveAs.
		/// </summary>
		public Hashtable UserParameters;
		public bool PreserveFeature;
		public bool PreserveEmptyResults;
		public bool WorkAsParameter;
		public bool QueryOutputAlreadyExist;
		public cGpcLink LeftLink;
		/// <summary>
		/// Holds the link id read from XML until UpdateLinksByID resolves it; -9999 means no link.
		/// </summary>
		private int m_iLeftID = -9999;

		//Constructors
		internal cGpcOutputData(cGeoProcessorCtrl oGpcContext) : base(oGpcContext)
		{
			Type = IGeoProcessorNode.eGeoProcessorTypes.Output;
		}

		internal cGpcOutputData(cGeoProcessorCtrl oGpcContext, Rectangle oClientRect) : base(oGpcContext, oClientRect) 
		{
			Type = IGeoProcessorNode.eGeoProcessorTypes.Output;
		}

		internal cGpcOutputData(IGeoProcessorNode oGpcNode) : base(oGpcNode) {}

		//Properties
		public string OutputName
		{
			set
			{
				// A null value is stored as empty, so the Length checks in Validate, IsValid and
				// SaveOutputs see an empty name.
				this.m_sOutputName = value != null ? value : string.Empty;
				if (System.IO.File.Exists(this.m_sOutputName))
				{
					m_sOutputTitle = System.IO.Path.GetFileNameWithoutExtension(m_sOutputName);
				}
				else
				{
					m_sOutputTitle = String.Empty;
				}
			}
			get {return m_sOutputName;}
		}

		//Virtual Methods
		internal override Point[] GetHotPoints() 
		{
			Rectangle oClientRect = this.ClientRectangle;
			// The single hot point; UpdateLinks and Render compute the same snapped point, so
			// links attach where the dot is drawn.
			return new Point[]{m_oGpcContext.FixToGrid(oClientRect.Left, oClientRect.Top + oClientRect.Height / 2)};
		}

		internal override void Render(System.Drawing.Graphics g)
		{
			Rectangle rcNode = this.ClientRectangle;
			Pen oLinkPen;
			cGpcProgram oGpcProgram;
			Rectangle rcTarget;
			Point[] rgPts;

			//draw-render links of parameters
			if (this.WorkAsParameter)
			{
				// Dashed arrow from this node's centre to the centre of every program that reports
				// using this output as a parameter; the pen is disposed after the loop.
				oLinkPen = new Pen(Color.Black, 2f);
				oLinkPen.DashStyle = DashStyle.Dash;
				oLinkPen.StartCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;
				oLinkPen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
				foreach(IGeoProcessorNode oGpcNode in m_oGpcContext.m_oProcessorNodes.GetNodes(typeof(cGpcProgram)))
				{
					oGpcProgram = (cGpcProgram)oGpcNode;
					// Programs with no name or no program object are skipped before being asked.
					if (oGpcProgram.ProgramName.Length > 0 && oGpcProgram.Program != null && oGpcProgram.Program.MyOutputDataWorkingAsParameter(this))
					{
						rcTarget = oGpcProgram.ClientRectangle;
						g.DrawLine(oLinkPen, rcNode.Left + rcNode.Width / 2, rcNode.Top + rcNode.Height / 2, rcTarget.Left + rcTarget.Width / 2,  rcTarget.Top + rcTarget.Height / 2);
					}
				}
				oLinkPen.Dispose();
			}
			
			//draw node
			if (this.WorkAsParameter)
			{
				// Arrow-like hexagon pointing left: the tip is at the left-edge midpoint and the
				// slanted sides start a quarter of the width in; the last point repeats the first.
				rgPts = new Point[6]{new Point(rcNode.Left, rcNode.Top + rcNode.Height / 2),
									 new Point(rcNode.Left + rcNode.Width / 4, rcNode.Top),
									 new Point(rcNode.Right, rcNode.Top),
									 new Point(rcNode.Right, rcNode.Bottom),
									 new Point(rcNode.Left + rcNode.Width / 4, rcNode.Bottom),
									 new Point(rcNode.Left, rcNode.Top + rcNode.Height / 2)};
				g.FillPolygon(Brushes.LightCoral, rgPts);
				g.DrawPolygon(Pens.Black, rgPts);
			}
			else
			{
				g.FillRectangle(Brushes.LightBlue, rcNode);
				g.DrawRectangle(Pens.Black, rcNode);
			}
			Point oHotPt = m_oGpcContext.FixToGrid(rcNode.Left, rcNode.Top + rcNode.Height / 2);
			// Red dot means no incoming link, green means LeftLink is set.
			g.FillEllipse(this.LeftLink == null ? Brushes.Red : Brushes.Green, oHotPt.X-3, oHotPt.Y-3, 6, 6);
			g.DrawEllipse(Pens.Black, oHotPt.X-3, oHotPt.Y-3, 6, 6);

			// Label example: title "roads" and description "Main" give "< roads >" and "Main" on
			// two lines. With neither, the table name is taken from OutputName, with any exception
			// ignored, and "---" is drawn if that is empty too.
			string sTrunc = this.m_sOutputTitle.Length > 0 ? "< " + m_sOutputTitle + " >" : string.Empty;
			if (this.Description.Length > 0)
			{
				sTrunc += (sTrunc.Length > 0 ? System.Environment.NewLine + Description : Description);
			}
			if (sTrunc.Length == 0)
			{
				try {sTrunc = IGisRecordset.ExtractTableName(this.OutputName);} 
				catch {}
			}
			g.DrawString(sTrunc.Length == 0 ? "---" : sTrunc, m_oGpcContext.Font, Brushes.Black, rcNode, ms_oDrawFormat);

			base.Render(g);
		}

		public override void Copy(IGeoProcessorNode oGpcNode)
		{
			// The base copies first; the output fields follow only when the source is a
			// cGpcOutputData or derived type. LeftLink is shared by reference, while
			// UserParameters gets a new table with the same entries. If the source has no
			// parameters, this node keeps its current table.
			base.Copy(oGpcNode);
			
			if (System.ClassHelper.IsDerivedOfType(oGpcNode, typeof(cGpcOutputData)))
			{
				cGpcOutputData oGpcOutputData = (cGpcOutputData)oGpcNode;
				m_sOutputName = oGpcOutputData.m_sOutputName;
				m_sOutputTitle = oGpcOutputData.m_sOutputTitle;
				Description = oGpcOutputData.Description;
				LeftLink = oGpcOutputData.LeftLink;
				PreserveFeature = oGpcOutputData.PreserveFeature;
				PreserveEmptyResults = oGpcOutputData.PreserveEmptyResults;
				WorkAsParameter = oGpcOutputData.WorkAsParameter;
				QueryOutputAlreadyExist = oGpcOutputData.QueryOutputAlreadyExist;
				if (oGpcOutputData.UserParameters != null  && oGpcOutputData.UserParameters.Count > 0)
				{
					UserParameters = new Hashtable();
					IDictionaryEnumerator oEnum = oGpcOutputData.UserParameters.GetEnumerator();
					while(oEnum.MoveNext())
					{
						UserParameters.Add(oEnum.Key, oEnum.Value);
					}
				}
			}
		}

		/// <summary>
		/// Only keys present in oAttributes overwrite values; absent keys leave the current
		/// settings unchanged. Boolean values go through Convert.ToBoolean, so "True"/"False"
		/// strings and bool objects both work.
		/// </summary>
		internal void RedefineParameters(Hashtable oAttributes)
		{
			object oAttrValue = null;
			
			oAttrValue = oAttributes["OutputName"];
			if (oAttrValue != null) this.m_sOutputName = oAttrValue.ToString();
			oAttrValue = oAttributes["Description"];
			if (oAttrValue != null) this.Description = oAttrValue.ToString();
			oAttrValue = oAttributes["PreserveFeature"];
			if (oAttrValue != null) this.PreserveFeature = Convert.ToBoolean(oAttrValue);
			oAttrValue = oAttributes["PreserveEmptyResults"];
			if (oAttrValue != null) this.PreserveEmptyResults = Convert.ToBoolean(oAttrValue);
			oAttrValue = oAttributes["WorkAsParameter"];
			if (oAttrValue != null) this.WorkAsParameter = Convert.ToBoolean(oAttrValue);
			oAttrValue = oAttributes["QueryOutputAlreadyExist"];
			if (oAttrValue != null) this.QueryOutputAlreadyExist = Convert.ToBoolean(oAttrValue);
		}

		public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
		{
			// The base opens the element without closing it, so the attributes written here land
			// on the same element. The caller decides through bCloseHdrElement whether it is
			// closed here.
			base.Serialize(oXwriter,false);
			oXwriter.WriteAttributeString("OutputName", this.m_sOutputName);
			oXwriter.WriteAttributeString("Description", this.Description);
			oXwriter.WriteAttributeString("PreserveFeature", this.PreserveFeature.ToString());
			oXwriter.WriteAttributeString("PreserveEmptyResults", this.PreserveEmptyResults.ToString());
			oXwriter.WriteAttributeString("WorkAsParameter", this.WorkAsParameter.ToString());
			oXwriter.WriteAttributeString("QueryOutputAlreadyExist", this.QueryOutputAlreadyExist.ToString());
			// -9999 marks a missing link, the same sentinel m_iLeftID uses.
			if (this.LeftLink != null) oXwriter.WriteAttributeString("LeftLink", this.LeftLink.id.ToString());
			else oXwriter.WriteAttributeString("LeftLink", (-9999).ToString());
			//user parameters
			oXwriter.WriteStartElement("UserParameters");
			if (UserParameters != null && UserParameters.Count > 0)
			{
				IDictionaryEnumerator oEnum = UserParameters.GetEnumerator();
				while (oEnum.MoveNext())
				{
					// Keys become XML attribute names and values are written with ToString, so
					// they are read back as strings.
					oXwriter.WriteAttributeString(oEnum.Key.ToString(), oEnum.Value.ToString());
				}
			}
			oXwriter.WriteEndElement();
			if (bCloseHdrElement) oXwriter.WriteEndElement();
		}
		
		public override void Serialize(XmlTextReader oXreader)
		{
			base.Serialize(oXreader);
			// Description, OutputName, PreserveFeature and LeftLink are read unconditionally; the
			// three later flags are changed only when their attribute exists.
			this.Description = oXreader.GetAttribute("Description");
			this.m_sOutputName = oXreader.GetAttribute("OutputName");
			this.PreserveFeature = Convert.ToBoolean(oXreader.GetAttribute("PreserveFeature"));
			this.m_iLeftID = Convert.ToInt32(oXreader.GetAttribute("LeftLink"));
			if (oXreader.GetAttribute("PreserveEmptyResults") != null) this.PreserveEmptyResults = Convert.ToBoolean(oXreader.GetAttribute("PreserveEmptyResults"));
			if (oXreader.GetAttribute("WorkAsParameter") != null) this.WorkAsParameter = Convert.ToBoolean(oXreader.GetAttribute("WorkAsParameter"));
			if (oXreader.GetAttribute("QueryOutputAlreadyExist") != null) this.QueryOutputAlreadyExist = Convert.ToBoolean(oXreader.GetAttribute("QueryOutputAlreadyExist"));
			if (!oXreader.IsEmptyElement)
			{
				// Child nodes are scanned until the first end element. Only a UserParameters
				// element that has attributes replaces the table, so an empty one leaves
				// UserParameters unchanged.
				while(oXreader.Read() && oXreader.NodeType != XmlNodeType.EndElement)
				{
					if (oXreader.HasAttributes && string.Compare(oXreader.LocalName,"UserParameters", true) == 0)
					{
						UserParameters = new Hashtable();
						while(oXreader.MoveToNextAttribute())
						{
							UserParameters.Add(oXreader.Name, oXreader.Value);
						}
					}
				}
			}
		}
		
		public override bool Validate(out string pErrMessage) 
		{
			pErrMessage = string.Empty;
			// An empty output name is allowed only in parameter mode. Both messages can
			// accumulate, each followed by a newline, and success means no message was added.
			if (this.m_sOutputName.Length == 0 && !this.WorkAsParameter) pErrMessage += ResourceHelper.GetString("GeoProcessor.PromptNullSource") + System.Environment.NewLine;
			if (this.LeftLink == null) pErrMessage += ResourceHelper.GetString("GeoProcessor.PromptNullLeftLK") + System.Environment.NewLine;
			return (pErrMessage.Length == 0);
		}

		internal override bool IsValid()
		{
			// Checks the same two conditions as Validate, without building messages.
			return (this.LeftLink != null && (this.m_sOutputName.Length > 0 || this.WorkAsParameter)); 
		}
		internal override bool IsLinkedTo(IGeoProcessorNode oGpcNode)
		{
			// Only the node itself counts as linked.
			return (this == oGpcNode);
		}


		internal override void UpdateLinks() 
		{
			// Cleared first, so the node ends up unlinked when no link lies at the hot point.
			// Otherwise the first link found wins and gets its RightLink pointed back here,
			// keeping both ends consistent.
			this.LeftLink = null;
			
			Rectangle rcClient = this.ClientRectangle;
			cGpcLink[] rgLinks;
			Point oHotPt = m_oGpcContext.FixToGrid(rcClient.Left, rcClient.Top + rcClient.Height / 2);
			rgLinks = m_oGpcContext.m_oProcessorNodes.GetLinksAt(oHotPt, false);
			if (rgLinks != null && rgLinks.GetLength(0) > 0)
			{
				this.LeftLink = rgLinks[0];
				rgLinks[0].RightLink = this;
			}
		}

		internal override void UpdateLinksByID() 
		{
			this.LeftLink = null;
			// Resolution happens once; the sentinel is restored afterwards, so a second call just
			// clears LeftLink.
			if (m_iLeftID == -9999) return;
			this.LeftLink = m_oGpcContext.m_oProcessorNodes.GetLink(m_iLeftID);
			if (this.LeftLink != null)
			{this.LeftLink.RightLink = this;}
			m_iLeftID = -9999;
		}

		internal void SaveOutputs(cGpcResult[] pGpcResults, cGpcProgressDlg oProgressDlg, ref System.Collections.ArrayList pExecutedSngNodes, ref System.Collections.ArrayList pExecutedGlbNodes)
		{
			// Parameter mode: every result is flagged Grouppered, and the node feeding the
			// incoming link moves from the single to the global executed list. The results are
			// then registered in the context keyed by this node, and nothing is written. This path
			// needs LeftLink and its LeftLink to be set.
			if (this.WorkAsParameter)
			{
				foreach(cGpcResult oGpcResult in pGpcResults)
				{
					oGpcResult.Reserved |= cGpcResult.eReservedFlags.Grouppered;
				}
				IGeoProcessorNode oSourceNode = this.LeftLink.LeftLink;
				pExecutedSngNodes.Remove(oSourceNode);
				pExecutedGlbNodes.Add(oSourceNode);
				m_oGpcContext.m_oExecutingPrms.Add(this, pGpcResults);
				return;
			}
			if (this.m_sOutputName != null && this.m_sOutputName.Length > 0)
			{
				if (oProgressDlg != null) oProgressDlg.MainMessage = ResourceHelper.GetString("GeoProcessor.PromptSaving");
				cEcfConfiguration.cErrorsHandler oErrHandler = m_oGpcContext != null && m_oGpcContext.EcfContext != null ? m_oGpcContext.EcfContext.ErrorsHandler : null;
				// A null results array gives zero iterations.
				for(int i=0, len = pGpcResults != null ? pGpcResults.GetLength(0) : 0; i < len; i++)
				{
					cGpcResult oGpcResult = pGpcResults[i];
					string sFileOut = this.m_sOutputName;
					//portada datos fuente
					bool bIsSrcFile = IGisRecordset.IsKindOfSourceFile(sFileOut);
					// For file outputs, OutputPath is inserted by replacing the directory text
					// with the normalized directory followed by OutputPath. For other sources it
					// becomes a table prefix: OutputPath "a/b" and table "roads" give "a_b_roads".
					if (oGpcResult.OutputPath!=null && oGpcResult.OutputPath.Length > 0)
					{
						if (bIsSrcFile)
						{
							string sDir = System.IO.Path.GetDirectoryName(sFileOut);
							sFileOut = sFileOut.Replace(sDir, System.FileHelper.NormalizeDirectory(sDir) + oGpcResult.OutputPath);
						}
						else
						{
							string sTblName = IGisRecordset.ExtractTableName(sFileOut);
							string sFieldName = oGpcResult.OutputPath.Replace('/','_');
							sFieldName = sFieldName.Replace('\\','_');
							sFileOut = IGisRecordset.ReplaceTableName(sFileOut,sFieldName + "_" + sTblName);
						}
					}
					// "*" or "$PRESERVE_FEATURE$" in the table name are replaced by the result's
					// feature, e.g. "roads_*" with feature "north" gives "roads_north". The name
					// is rewritten only when a placeholder was present.
					if (oGpcResult.OutputFeature!=null && oGpcResult.OutputFeature.Length > 0)
					{
						string sTblName2 = IGisRecordset.ExtractTableName(sFileOut);
						string sTblName3 = sTblName2;
						sTblName2 = sTblName2.Replace("*", oGpcResult.OutputFeature);
						sTblName2 = sTblName2.Replace("$PRESERVE_FEATURE$", oGpcResult.OutputFeature);
						if (sTblName2 != sTblName3)
						{
							sFileOut = IGisRecordset.ReplaceTableName(sFileOut,sTblName2);
						}
					}
					// An existing file is deleted before saving. When QueryOutputAlreadyExist is
					// set and the session is interactive, the user is asked first; answering No
					// opens a save dialog limited to the same extension. Cancelling that dialog
					// skips this result, and non-interactive runs overwrite without asking.
					if (bIsSrcFile && System.IO.File.Exists(sFileOut))
					{
						if (this.QueryOutputAlreadyExist && System.Environment.UserInteractive)
						{
							if (System.Windows.Forms.MessageBox.Show(string.Format(ResourceHelper.GetString("GeoProcessor.PromptQueryRewriting"), sFileOut), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
							{
								SaveFileDialog oDlgSave = new SaveFileDialog();
								oDlgSave.InitialDirectory = System.IO.Path.GetDirectoryName(sFileOut);
								oDlgSave.Title = ResourceHelper.GetString("Documents.FilterTitleOut");
								oDlgSave.FileName = IGisRecordset.ExtractTableName(sFileOut);
								oDlgSave.Filter = string.Format("(*{0})|*{0}", System.IO.Path.GetExtension(sFileOut));
								oDlgSave.FilterIndex =0;
								oDlgSave.OverwritePrompt = true;
								sFileOut = (oDlgSave.ShowDialog()==DialogResult.OK? oDlgSave.FileName : string.Empty);
							}
							if (sFileOut == null ||sFileOut.Length <= 0 ) continue;
						}
						IGisRecordset.DeleteSource(sFileOut);
					}
					if (oProgressDlg != null) oProgressDlg.MainMessage = ResourceHelper.GetString("GeoProcessor.PromptSaving") + System.Environment.NewLine +sFileOut;
					// Results with no records are skipped unless PreserveEmptyResults is set.
					if (this.PreserveEmptyResults || oGpcResult.GisFile.Recordset.GetRecordCount()>0)
					{
						// The error handler saves its own output first; after the file is saved,
						// its errors are reassigned as normal for this GIS file.
						if (oErrHandler != null) oErrHandler.SaveAs(oGpcResult.GisFile, sFileOut, oErrHandler.SerializingMode, false, null);
						Hashtable oSaveParams = UserParameters;
						LORVETEC.Catalog.GeoModel.cEcfConfiguration oEcfContext = m_oGpcContext != null ? m_oGpcContext.EcfContext : null;
						if (oEcfContext != null && oEcfContext.IsOpen())
						{
							// EcfContext is added to a clone or a new table, so UserParameters
							// itself is never modified; the open context is not added when the
							// table already has that key.
							if (oSaveParams == null || !oSaveParams.ContainsKey("EcfContext"))
							{
								oSaveParams = (oSaveParams != null ? oSaveParams.Clone() as Hashtable : new Hashtable());
								oSaveParams.Add("EcfContext", oEcfContext);
							}
						}
						// With a progress dialog, each added element reports to OnPercentDone.
						if (oProgressDlg != null)	oGpcResult.GisFile.SaveAs(sFileOut, oSaveParams, false, new LORVETEC.Graphics.GeomEngine.cGisFile.AddedElementEventHandler(oProgressDlg.OnPercentDone));
						else						oGpcResult.GisFile.SaveAs(sFileOut, oSaveParams, false);
						//Errors management
						if (oErrHandler != null) oErrHandler.ReassignsErrorsAsNormal(oGpcResult.GisFile);
					}
				}
			}
		}
		
		public override IPropertyPage[] GetPropertyPages() 
		{
			return new IPropertyPage[1]{new cGpcOutputDataPage(this)};
		}

		/// <summary>
		/// List box offering outputs that work as parameters. Each item wraps a node so the list
		/// shows DisplayName, while Selected and SelectedId map back to the node.
		/// </summary>
		public class cWorkAsParameterListCtrl : System.Windows.Forms.ListBox
		{
			private class _cDynParameter
			{
				private cGpcOutputData m_oOutputData;
				public _cDynParameter(cGpcOutputData oGpcNode)
				{
					m_oOutputData = oGpcNode;
				}
				public string DisplayName 
				{
					get 
					{
						string sDisplayName = m_oOutputData.Description;
						if (sDisplayName == null || sDisplayName.Length <=0)
						{
							// Without a description the item shows "DynOutputData: " followed by
							// the node id, e.g. "DynOutputData: 7".
							sDisplayName = "DynOutputData: " + m_oOutputData.id.ToString();
						}
						return sDisplayName;
					}
				}

				public override string ToString()
				{
					return this.DisplayName;
				}

				public cGpcOutputData Value {get {return m_oOutputData;}}
			}

			public cWorkAsParameterListCtrl()
			{
			}
			
			public void Initialize(cGeoProcessorCtrl oGpcContext, cGpcOutputData oSelectNode)
			{
				this.Items.Clear();
				// Each available node is cast to cGpcOutputData and kept only if WorkAsParameter
				// is set. The selection is applied after the list is filled, so a node that was
				// filtered out ends up unselected.
				foreach(cGpcOutputData oGpcNode in oGpcContext.m_oProcessorNodes.AvailableOutputDataWorkingAsParameter)
				{
					if (oGpcNode.WorkAsParameter) this.Items.Add(new _cDynParameter(oGpcNode));
				}
				this.DisplayMember = "DisplayName";
				this.ValueMember = "Value";
				this.Selected = oSelectNode;
			}
			public void Initialize(cGeoProcessorCtrl oGpcContext, int idOutputSelectNode)
			{
				IGeoProcessorNode oGpcNode = oGpcContext.m_oProcessorNodes.GetNode(idOutputSelectNode);
				// An id with no node selects nothing.
				this.Initialize(oGpcContext, oGpcNode!= null ? (cGpcOutputData) oGpcNode : null);
			}
			public void Initialize(cGeoProcessorCtrl oGpcContext)
			{
				this.Initialize(oGpcContext, (cGpcOutputData) null);
			}
			public void Initialize(IGpcProgram oGpcProgram, cGpcOutputData oSelectNode)
			{
				this.Initialize(oGpcProgram.m_oGpcContext, oSelectNode);
			}
			public void Initialize(IGpcProgram oGpcProgram, int idOutputSelectNode)
			{
				this.Initialize(oGpcProgram.m_oGpcContext,idOutputSelectNode);
			}
			public void Initialize(IGpcProgram oGpcProgram)
			{
				this.Initialize(oGpcProgram.m_oGpcContext, (cGpcOutputData) null);
			}
			
			public cGpcOutputData Selected 
			{
				get 
				{
					// No selection (-1) returns null.
					return this.SelectedIndex != -1? ((_cDynParameter)this.Items[this.SelectedIndex]).Value : null;
				}
				set 
				{
					// Matches by reference to the first equal item; null or a node not in the list
					// clears the selection.
					if (value != null)
					{
						int iCont = 0;
						foreach(_cDynParameter oObj in this.Items)
						{
							if (oObj.Value == value) 
							{
								this.SelectedIndex = iCont;
								return;
							}
							iCont++;
						}
						this.SelectedIndex = -1;
					} 
					else 
					{
						this.SelectedIndex = -1;
					}
				}
			}
			public int SelectedId 
			{
				get 
				{
					cGpcOutputData oOutData = this.Selected;
					// -9999 when nothing is selected, the same sentinel used for missing links.
					return oOutData == null? -9999:oOutData.id;
				}
				set 
				{
					// Matches by id, and the first match wins; no match clears the selection.
					int iCont = 0;
					foreach(_cDynParameter oObj in this.Items)
					{
						if (oObj.Value.id == value) 
						{
							this.SelectedIndex = iCont;
							return;
						}
						iCont++;
					}
					this.SelectedIndex = -1;
				}
			}
		}
	}
}
