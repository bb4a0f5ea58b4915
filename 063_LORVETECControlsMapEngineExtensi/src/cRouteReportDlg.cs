/*
 * A dockable window that shows a text report in a multiline, scrollable text box that fills it.
 * The Message property reads and writes that box's text directly. ProcessMessage builds a route
 * report from a list of elements and a node network, then replaces the shown text with it. The
 * report has a header with the current date, time and element count, then one block per element.
 * Each block shows the start and end nodes, perimeter, total cost, point count, node count and
 * edge count.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using LORVETEC.Controls.WinFormsUI;
using LORVETEC.Graphics.GeomEngine.Topology;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions {
	/// <summary>
	/// Summary description for cRouteReportDlg.
	/// </summary>
	class cRouteReportDlg : DockContent {
		private TextBox				txtMessage;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer	components;

		/// <summary>
		/// InitializeComponent must run before Message is assigned, because the Message setter
		/// writes into txtMessage, which that method creates.
		/// </summary>
		public cRouteReportDlg(string sMessage)
		{
			// Set up the resource helper with this class's namespace before anything else, since
			// ProcessMessage later looks up every report label through it.
			Data.ResourceHelper.InitResourceHelper(GetType().Namespace);
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			//
			Message = sMessage;
		}
		/// <summary>
		/// Starts with an empty report.
		/// </summary>
		public cRouteReportDlg() : this(string.Empty) { }
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing ) {
				// Release designer components only on an explicit dispose, not during
				// finalization.
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent() {
			this.txtMessage = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// txtMessage
			// 
			this.txtMessage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtMessage.Font = new System.Drawing.Font("Courier New", 9F);
			this.txtMessage.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.txtMessage.Location = new System.Drawing.Point(0, 0);
			this.txtMessage.Multiline = true;
			this.txtMessage.Name = "txtMessage";
			this.txtMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtMessage.Size = new System.Drawing.Size(520, 285);
			this.txtMessage.TabIndex = 0;
			this.txtMessage.TabStop = false;
			this.txtMessage.Text = "";
			// 
			// cRouteReportDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(520, 285);
			this.Controls.Add(this.txtMessage);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.HideOnClose = true;
			this.DockableAreas = ( (LORVETEC.Controls.WinFormsUI.DockAreas)(LORVETEC.Controls.WinFormsUI.DockAreas.Float | LORVETEC.Controls.WinFormsUI.DockAreas.DockLeft | LORVETEC.Controls.WinFormsUI.DockAreas.DockRight | LORVETEC.Controls.WinFormsUI.DockAreas.DockTop | LORVETEC.Controls.WinFormsUI.DockAreas.DockBottom) ); ;
			this.Name = "cRouteReportDlg";
			this.Text = " Resultados del cálculo realizado...";
			this.ResumeLayout(false);
		}
		/// <summary>
		/// Hidden from property grids; there is no backing field, so the text box is the only
		/// store.
		/// </summary>
		[Browsable(false)]
		public string Message {
			get { return txtMessage.Text; }
			set { txtMessage.Text = value; }
		}
		/// <summary>
		/// Each element needs at least one geometry point, since both the first and last points are
		/// read. It also needs "edges" and "weight" properties. The first element gets the
		/// best-element header and the rest get the other header.
		/// </summary>
		public void ProcessMessage(cEdgeWorkspace network, cElements oElements, tPoint3D.ApplyTransformEventHandler OnResetTransform) {
			string sCadena = string.Empty;
			string hCadena = "---------------------------------------------------------------------"; // 69 guientos
			//
			cElement oElement;
			cEdgeWorkspace.cTxPoint3D oFNode, oLNode;
			tPoint3D fNode, lNode;
			int i;
			// Node count is edge count plus one. For example, 4 edges give 5 nodes, and a null
			// edge array reports 0 for both.
			cNodeNetwork.cEdge[] Edges;
			//
			sCadena += hCadena + Environment.NewLine + DateTime.Now.ToLongDateString() + ". " + DateTime.Now.ToLongTimeString() + Environment.NewLine +
				string.Format(Data.ResourceHelper.GetString("Report.PromptHeaderTitle"), oElements.Count) +
				Environment.NewLine + hCadena + Environment.NewLine + Environment.NewLine;
			//
			for(i = 0; i < oElements.Count; i++) {
				oElement = oElements[i];
				//
				oFNode = network.FindStartPoint(oElement.Geometry.pPoints[0]);
				oLNode = network.FindFinalPoint(oElement.Geometry.pPoints[oElement.Geometry.NumPoints - 1]);
				//
				fNode = (OnResetTransform != null) ? (tPoint3D) OnResetTransform(oFNode.Position) : oFNode.Position;
				lNode = (OnResetTransform != null) ? (tPoint3D) OnResetTransform(oLNode.Position) : oLNode.Position;
				//
				Edges = (cNodeNetwork.cEdge[]) oElement.GetProperty("edges").Value;
				//
				sCadena += hCadena + Environment.NewLine + 
					Data.ResourceHelper.GetString((i == 0) ? "Report.BestElementHeader" : "Report.OthrElementHeader") + Environment.NewLine +
					string.Format(Data.ResourceHelper.GetString("Report.PromptStartNode"), 
						oFNode.Description, fNode.x, fNode.y, fNode.z) + Environment.NewLine +
					string.Format(Data.ResourceHelper.GetString("Report.PromptFinalNode"), 
						oLNode.Description, lNode.x, lNode.y, lNode.z) + Environment.NewLine +
					string.Format(Data.ResourceHelper.GetString("Report.PromptPerimeter"), oElement.Geometry.GetPerimeter(false)) +
						Environment.NewLine +
					string.Format(Data.ResourceHelper.GetString("Report.PromptTotalCost"), oElement.GetProperty("weight").Value) +
						Environment.NewLine +
					string.Format(Data.ResourceHelper.GetString("Report.PromptPntsCount"), oElement.Geometry.NumPoints) + 
						Environment.NewLine +
					string.Format(Data.ResourceHelper.GetString("Report.PromptNodeCount"), 
						((Edges != null) ? Edges.GetLength(0)+1 : 0)) +
						Environment.NewLine +
					string.Format(Data.ResourceHelper.GetString("Report.PromptEdgeCount"), 
						((Edges != null) ? Edges.GetLength(0) : 0)) +
					Environment.NewLine + hCadena + Environment.NewLine + Environment.NewLine;
			}
			// Replaces any earlier text rather than adding to it.
			this.Message = sCadena;
		}
	}
}
