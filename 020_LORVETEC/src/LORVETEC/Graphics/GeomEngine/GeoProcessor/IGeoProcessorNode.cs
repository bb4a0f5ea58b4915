/*
 * Base class for the nodes of a geo processor diagram: each node carries a type tag, a selection
 * flag and a client rectangle on its owning control, and subclasses supply validation, linking and
 * property pages. The two factory methods map the type tag to a concrete node class, either fresh
 * on a control or as a copy of another node. The link-walking methods follow left or right link
 * chains from a node and branch into each link where a node has several, to find or collect nodes
 * of a given runtime type. Rendering, hit testing and resize-handle detection all work from
 * SafeRectangle, which pads degenerate rectangles. XML serialization writes and reads the header
 * attributes shared by every node.
 */
using System;
using System.Data.OleDb;
using System.Drawing;
using System.Collections;
using System.Xml;
using System.Windows.Forms;

namespace LORVETEC.Graphics.GeomEngine.GeoProcessor
{
	/// <summary>
	/// An IGeoProcessorNode in an abstracted Geo Processor Element that handles all basic functions and is never used as a standalone object.
	/// </summary>
	public abstract class IGeoProcessorNode:IPropertyPageFactory, IDisposable
	{
		#region ENUMERATORS
      /// <summary>
      /// Value held in Type; CreateObject switches on it to pick the concrete class, returning null
      /// for Undef, and Serialize stores it as its integer value.
      /// </summary>
      public enum eGeoProcessorTypes
      {
         Undef,
         Source,
         Program,
         Link,
         Output,
         Junction,
         Grouper
      }
      /// <summary>
      /// Result of CheckSizeControl: which corner handle the point hits, Within for the node's
      /// interior shrunk by 4 pixels per side, or None.
      /// </summary>
      internal enum eSizeControlTypes
      {
         None,
         UpperLeft,
         UpperRight,
         LowerLeft,
         LowerRight,
         Within
      }
		#endregion
	  #region VARIABLES
      /// <summary>
      /// Stays -9999 until set; Copy and the XML reader overwrite it, and Id exposes it read-only.
      /// </summary>
      internal int id = -9999;
      /// <summary>
      /// The link walks cast a node to a concrete class based on this tag, so it must match the
      /// node's actual class.
      /// </summary>
      public eGeoProcessorTypes Type=eGeoProcessorTypes.Undef;
      /// <summary>
      /// Starts true; it decides whether Render draws corner handles and whether CheckSizeControl
      /// reports anything.
      /// </summary>
      public bool Selected=true;
      /// <summary>
      /// May have a width or height of zero or near zero; drawing and hit testing read it through
      /// SafeRectangle.
      /// </summary>
      public Rectangle ClientRectangle;
      /// <summary>
      /// Owning control; NotifyChanged and RenderContour both handle a null context.
      /// </summary>
      protected cGeoProcessorCtrl m_oGpcContext;
      /// <summary>
      /// Shared by all nodes and created once in the static constructor.
      /// </summary>
      protected static Pen ms_oErrPencil=null;
      protected static StringFormat ms_oDrawFormat=null;
	  #endregion
	  #region MAIN
	  public abstract bool Validate(out string pErrMessage);
	  internal abstract bool IsValid();
      internal abstract bool IsLinkedTo(IGeoProcessorNode oGpcNode);
      internal abstract void UpdateLinks();
      internal abstract void UpdateLinksByID();
      internal abstract Point[] GetHotPoints();
      public abstract IPropertyPage[] GetPropertyPages();
	  /// <summary>
	  /// Sets the shared text format to centre text on both axes, for subclasses that read it
	  /// through StringFormat, and creates the 2-pixel red pen used for the invalid-node cross.
	  /// </summary>
	  static IGeoProcessorNode()
	  {
		  ms_oDrawFormat=new StringFormat();
		  ms_oDrawFormat=new StringFormat();
		  ms_oDrawFormat.Alignment=StringAlignment.Center;
		  ms_oDrawFormat.LineAlignment=StringAlignment.Center;
		  ms_oErrPencil=new Pen(Color.Red,2.0f);
	  }
	  #endregion
	  #region INITIALIZATION
      internal IGeoProcessorNode(cGeoProcessorCtrl oGpcContext)
      {
         m_oGpcContext=oGpcContext;
         ClientRectangle=new Rectangle();
      }
      internal IGeoProcessorNode(cGeoProcessorCtrl oGpcContext,Rectangle rect)
      {
         m_oGpcContext=oGpcContext;
         ClientRectangle=rect;
      }
      /// <summary>
      /// Copy is virtual, so a subclass override runs here before that subclass's own constructor
      /// body.
      /// </summary>
      internal IGeoProcessorNode(IGeoProcessorNode oGpcNode)
      {
         Copy(oGpcNode);
      }
	  #endregion
	  /// <summary>
	  /// Empty hook that subclasses may override.
	  /// </summary>
	  internal virtual void NotifyInitiatingProcess()
	  {
	  }
	  internal virtual void NotifyFinalizingProcess()
	  {
	  }
      /// <summary>
      /// Forwards the change to the owning control; without a context it does nothing.
      /// </summary>
      public void NotifyChanged() 
      {
         if (m_oGpcContext!=null) m_oGpcContext.DoNotifyChanged(this);
      }
      public virtual void Dispose()
      {
      }
      public int Id
      {
         get {return id;}
      }
      /// <summary>
      /// Any axis with a size of 2 or less is padded by 6 pixels on both sides; for example
      /// (10,20,0,50) becomes (4,20,12,50), so thin nodes such as links can still be hit and drawn.
      /// </summary>
      public Rectangle SafeRectangle
      {
         get 
         {
            Rectangle rect=ClientRectangle;
            int inflateX=(rect.Width<=2)?6:0;
            int inflateY=(rect.Height<=2)?6:0;
            if (inflateX>0 || inflateY>0)
            {
               rect=new Rectangle(rect.Location,rect.Size);
               rect.Inflate(inflateX,inflateY);
            }
          return rect;
         }
         // Stores the absolute size but keeps Left and Top as given, so (100,100,-30,20) becomes
         // (100,100,30,20); for links the signs of width and height also update m_iOrderFigure.
         set
         {
            int sizeX=value.Width;
            int sizeY=value.Height;
            ClientRectangle=new Rectangle(value.Left,value.Top,System.Math.Abs(sizeX),System.Math.Abs(sizeY));
            // The cast assumes a node tagged Link is a cGpcLink. A negative width swaps order 0
            // with 1 and 3 with 2, a negative height swaps 0 with 3 and 1 with 2, and positive
            // sizes swap back. Width is applied first, so order 0 with both sizes negative ends as
            // 2; a zero size leaves it unchanged.
            if (Type==eGeoProcessorTypes.Link)
            {
               cGpcLink oGpcLink=(cGpcLink)this;
               if (sizeX<0) 
               {
                  if (oGpcLink.m_iOrderFigure==0) oGpcLink.m_iOrderFigure=1;
                  if (oGpcLink.m_iOrderFigure==3) oGpcLink.m_iOrderFigure=2;
               }
               else if (sizeX>0) 
               {
                  if (oGpcLink.m_iOrderFigure==1) oGpcLink.m_iOrderFigure=0;
                  if (oGpcLink.m_iOrderFigure==2) oGpcLink.m_iOrderFigure=3;
               }
               if (sizeY<0) 
               {
                  if (oGpcLink.m_iOrderFigure==0) oGpcLink.m_iOrderFigure=3;
                  if (oGpcLink.m_iOrderFigure==1) oGpcLink.m_iOrderFigure=2;
               }
               else if (sizeY>0) 
               {
                  if (oGpcLink.m_iOrderFigure==3) oGpcLink.m_iOrderFigure=0;
                  if (oGpcLink.m_iOrderFigure==2) oGpcLink.m_iOrderFigure=1;
               }
            }
         }
      }
      /// <summary>
      /// Builds a new node of the same kind through the subclass copy constructor; an undefined
      /// type yields null.
      /// </summary>
      internal static IGeoProcessorNode CreateObject(IGeoProcessorNode oGpcNode)
      {
         switch (oGpcNode.Type)
         {
            case eGeoProcessorTypes.Source:		return new cGpcSourceData(oGpcNode);
            case eGeoProcessorTypes.Program:	return new cGpcProgram(oGpcNode);
            case eGeoProcessorTypes.Link:		return new cGpcLink(oGpcNode);
            case eGeoProcessorTypes.Output:		return new cGpcOutputData(oGpcNode);
            case eGeoProcessorTypes.Junction:	return new cGpcJunction(oGpcNode);
            case eGeoProcessorTypes.Grouper:	return new cGpcGroupper(oGpcNode);
            default: return null;
         }
      }
      /// <summary>
      /// Builds an empty node of the requested kind on the given control; Undef yields null.
      /// </summary>
      internal static IGeoProcessorNode CreateObject(cGeoProcessorCtrl oGpcContext,eGeoProcessorTypes eNodeType)
      {
         switch (eNodeType)
         {
            case eGeoProcessorTypes.Source:		return new cGpcSourceData(oGpcContext);
            case eGeoProcessorTypes.Program:	return new cGpcProgram(oGpcContext);
            case eGeoProcessorTypes.Link:		return new cGpcLink(oGpcContext);
            case eGeoProcessorTypes.Output:		return new cGpcOutputData(oGpcContext);
            case eGeoProcessorTypes.Junction:	return new cGpcJunction(oGpcContext);
            case eGeoProcessorTypes.Grouper:	return new cGpcGroupper(oGpcContext);
            default: return null;
         }
      }
      /// <summary>
      /// Uses SafeRectangle so a zero-width node still has 6 pixels of slack on each side.
      /// </summary>
      public virtual bool Crosses(Point pt)
      {
         return SafeRectangle.Contains(pt);
      }
      public virtual bool Crosses(Rectangle rect)
      {
         return SafeRectangle.IntersectsWith(rect);
      }
      /// <summary>
      /// True when FirstLinkedTo finds a match; the walk starts at this node, so a node of the
      /// asked type matches itself.
      /// </summary>
      public virtual bool IsLinkedTo(Type oGpcType,bool bInLeftLink)
	  {
         return (FirstLinkedTo(oGpcType,bInLeftLink)!=null);
	  }
      /// <summary>
      /// Returns every match in visit order, including this node when its own type matches.
      /// </summary>
      public virtual IGeoProcessorNode[] FindLinkedTo(Type oGpcType,bool bInLeftLink)
      {
         ArrayList oGpcNodes=new ArrayList();
         _FindLinkedTo(oGpcType,bInLeftLink,ref oGpcNodes);
         return (IGeoProcessorNode[])oGpcNodes.ToArray(typeof(IGeoProcessorNode)); 
	  }
      /// <summary>
      /// Walks upstream through left links when bInLeftLink is set, otherwise downstream through
      /// right links. A source has no left side and an output has no right side, so the walk stops
      /// there. Programs and groupers fan out on their left links and junctions on their right
      /// links; each branch is walked recursively and the loop then stops. Types are compared
      /// exactly, so subclasses of oGpcType are not collected, and a node reached through two
      /// branches is added once per branch.
      /// </summary>
      private void _FindLinkedTo(Type oGpcType,bool bInLeftLink,ref ArrayList oGpcNodes)
	  {   
		  IGeoProcessorNode oGpcNode = this;
		  while (oGpcNode != null)
		  {
          if (oGpcNode.GetType() == oGpcType)  oGpcNodes.Add(oGpcNode);
          switch (oGpcNode.Type)
          {
            case eGeoProcessorTypes.Source:	
               oGpcNode = bInLeftLink ? null : ((cGpcSourceData)oGpcNode).RightLink;
               break;
            case eGeoProcessorTypes.Program:	
            {
               cGpcProgram oGpcProgram = (cGpcProgram)oGpcNode;
               if (bInLeftLink)
               {
                  for(int i = 0, iC = oGpcProgram.LeftLinks.Count; i < iC; i++) ((cGpcLink)oGpcProgram.LeftLinks[i])._FindLinkedTo(oGpcType,bInLeftLink,ref oGpcNodes);
                  oGpcNode = null; // Next is not needed and already used above (applied recursion)
               }
               else
               {
                  oGpcNode = oGpcProgram.RightLink;
               }
               break; 
            }
            case eGeoProcessorTypes.Link:		
               oGpcNode = bInLeftLink ? ((cGpcLink)oGpcNode).LeftLink : ((cGpcLink)oGpcNode).RightLink;
               break;
            case eGeoProcessorTypes.Junction:	
            {
               cGpcJunction oGpcJunction = (cGpcJunction)oGpcNode;
               if (!bInLeftLink)
               {
                  for(int i=0,iC=oGpcJunction.RightLinks.Count;i<iC;i++) ((cGpcLink)oGpcJunction.RightLinks[i])._FindLinkedTo(oGpcType,bInLeftLink,ref oGpcNodes);
                  oGpcNode = null; // Next is not needed and already used above (applied recursion)
               }
               else
               {
                  oGpcNode = oGpcJunction.LeftLink;
               }
               break;
            }
            case eGeoProcessorTypes.Grouper:	
            {
               cGpcGroupper oGpcGroupper = (cGpcGroupper)oGpcNode;
               if (bInLeftLink)
               {
                  for(int i=0,iC=oGpcGroupper.LeftLinks.Count;i<iC;i++) ((cGpcLink)oGpcGroupper.LeftLinks[i])._FindLinkedTo(oGpcType,bInLeftLink,ref oGpcNodes);
                  oGpcNode = null; // Next is not needed and already used above (applied recursion)
               }
               else
               {
                  oGpcNode = oGpcGroupper.RightLink;
               }
               break;
            }
            case eGeoProcessorTypes.Output:		
               oGpcNode = bInLeftLink ? ((cGpcOutputData)oGpcNode).LeftLink : null;
               break;
            default:
               oGpcNode = null;
               break;
         }
		  }
	  }
	/// <summary>
	/// Same walk as _FindLinkedTo, but depth-first with an early return: branches are tried in list
	/// order and the first node whose runtime type equals oGpcType wins.
	/// </summary>
	internal virtual IGeoProcessorNode FirstLinkedTo(Type oGpcType,bool bInLeftLink)
	{   
		IGeoProcessorNode oGpcNode = this;
		while (oGpcNode != null)
		{
          if (oGpcNode.GetType() == oGpcType)  return oGpcNode;
          switch (oGpcNode.Type)
          {
            case eGeoProcessorTypes.Source:	
               oGpcNode = bInLeftLink ? null : ((cGpcSourceData)oGpcNode).RightLink;
               break;
            case eGeoProcessorTypes.Program:	
            {
               cGpcProgram oGpcProgram = (cGpcProgram)oGpcNode;
               if (bInLeftLink)
               {
                  IGeoProcessorNode oGpcFoundNode=null;
                  for(int i = 0, iC = oGpcProgram.LeftLinks.Count; i < iC; i++) 
                     if ((oGpcFoundNode=((cGpcLink)oGpcProgram.LeftLinks[i]).FirstLinkedTo(oGpcType,bInLeftLink))!=null) return oGpcFoundNode;
                  oGpcNode = null; // Next is not needed and already used above (applied recursion)
               }
               else
               {
                  oGpcNode = oGpcProgram.RightLink;
               }
               break; 
            }
            case eGeoProcessorTypes.Link:		
               oGpcNode = bInLeftLink ? ((cGpcLink)oGpcNode).LeftLink : ((cGpcLink)oGpcNode).RightLink;
               break;
            case eGeoProcessorTypes.Junction:	
            {
               cGpcJunction oGpcJunction = (cGpcJunction)oGpcNode;
               if (!bInLeftLink)
               {
                  IGeoProcessorNode oGpcFoundNode=null;
                  for(int i=0,iC=oGpcJunction.RightLinks.Count;i<iC;i++) 
                     if ((oGpcFoundNode=((cGpcLink)oGpcJunction.RightLinks[i]).FirstLinkedTo(oGpcType,bInLeftLink))!=null) return oGpcFoundNode;
                  oGpcNode = null; // Next is not needed and already used above (applied recursion)
               }
               else
               {
                  oGpcNode = oGpcJunction.LeftLink;
               }
               break;
            }
            case eGeoProcessorTypes.Grouper:	
            {
               cGpcGroupper oGpcGroupper = (cGpcGroupper)oGpcNode;
               if (bInLeftLink)
               {
                  IGeoProcessorNode oGpcFoundNode=null;
                  for(int i=0,iC=oGpcGroupper.LeftLinks.Count;i<iC;i++) 
                     if ((oGpcFoundNode=((cGpcLink)oGpcGroupper.LeftLinks[i]).FirstLinkedTo(oGpcType,bInLeftLink))!=null) return oGpcFoundNode;
                  oGpcNode = null; // Next is not needed and already used above (applied recursion)
               }
               else
               {
                  oGpcNode = oGpcGroupper.RightLink;
               }
               break;
            }
            case eGeoProcessorTypes.Output:		
               oGpcNode = bInLeftLink ? ((cGpcOutputData)oGpcNode).LeftLink : null;
               break;
            default:
               oGpcNode = null;
               break;
         }
	  }
	  return null;
	}
      /// <summary>
      /// When selected, draws a 6x6 white square centred on each corner. When invalid, draws a red
      /// cross in the cell one to two grid steps in from the top-left corner; with a grid size of
      /// 10 and a corner at (50,40), the lines run from (60,50) to (70,60) and from (60,60) to
      /// (70,50).
      /// </summary>
      internal virtual void Render(System.Drawing.Graphics g)
      {
         Rectangle rect=SafeRectangle;
         if (Selected)
         {
            // Render End Points
            g.FillRectangle(Brushes.White,rect.Left-3,rect.Top-3,6,6);
            g.DrawRectangle(Pens.Black,rect.Left-3,rect.Top-3,6,6);
            g.FillRectangle(Brushes.White,rect.Right-3,rect.Top-3,6,6);
            g.DrawRectangle(Pens.Black,rect.Right-3,rect.Top-3,6,6);
            g.FillRectangle(Brushes.White,rect.Left-3,rect.Bottom-3,6,6);
            g.DrawRectangle(Pens.Black,rect.Left-3,rect.Bottom-3,6,6);
            g.FillRectangle(Brushes.White,rect.Right-3,rect.Bottom-3,6,6);
            g.DrawRectangle(Pens.Black,rect.Right-3,rect.Bottom-3,6,6);
         }
         if (!IsValid())
         {
            // Reads GridSize from the owning control.
            int gridSize=m_oGpcContext.GridSize;
            g.DrawLine(ms_oErrPencil,rect.Left+gridSize,rect.Top+gridSize,rect.Left+2*gridSize,rect.Top+2*gridSize);
            g.DrawLine(ms_oErrPencil,rect.Left+gridSize,rect.Top+2*gridSize,rect.Left+2*gridSize,rect.Top+gridSize);
         }
      }
      /// <summary>
      /// Draws a 5-pixel magenta frame one grid step outside the node, or 10% of its size per axis
      /// when there is no owning control.
      /// </summary>
      internal virtual void RenderContour(System.Drawing.Graphics g)
      {
         Rectangle rect = SafeRectangle;
         if (m_oGpcContext!=null)
         {
            rect.Inflate(m_oGpcContext.GridSize,m_oGpcContext.GridSize);
         }
         else
         {
            rect.Inflate((int)(0.1*rect.Width),(int)(0.1*rect.Height));
         }
         g.DrawRectangle(new Pen(Color.Magenta,5.0f),rect);
      }
      /// <summary>
      /// Shared centred format built by the static constructor.
      /// </summary>
      internal static StringFormat StringFormat 
      {
         get 
         {
             return ms_oDrawFormat;
         }
      }
      /// <summary>
      /// Corner hit areas are 2x2 and checked in the order upper left, upper right, lower left,
      /// lower right, so on a tiny node the first match wins. Rectangle.Contains excludes the right
      /// and bottom edges; for a rectangle (10,10,40,20), the upper-left handle covers x and y in
      /// 9..10, and Within covers x in 14..45 and y in 14..25.
      /// </summary>
      internal virtual eSizeControlTypes CheckSizeControl(int x,int y)
      {
         if (!Selected) return eSizeControlTypes.None;
         Rectangle rect=SafeRectangle;
         Rectangle ctlRect=new Rectangle(rect.Left-1,rect.Top-1,2,2);
         if (ctlRect.Contains(x,y)) return eSizeControlTypes.UpperLeft;
         ctlRect=new Rectangle(rect.Right-1,rect.Top-1,2,2);
         if (ctlRect.Contains(x,y)) return eSizeControlTypes.UpperRight;
         ctlRect=new Rectangle(rect.Left-1,rect.Bottom-1,2,2);
         if (ctlRect.Contains(x,y)) return eSizeControlTypes.LowerLeft;
         ctlRect=new Rectangle(rect.Right-1,rect.Bottom-1,2,2);
         if (ctlRect.Contains(x,y)) return eSizeControlTypes.LowerRight;
         ctlRect=new Rectangle(rect.Location,rect.Size);
         ctlRect.Inflate(-4,-4);
         if (ctlRect.Contains(x,y)) return eSizeControlTypes.Within;
         return eSizeControlTypes.None;
      }
	  /// <summary>
	  /// Member-wise copy: the copy shares the owning control and keeps the same id.
	  /// </summary>
	  public virtual void Copy(IGeoProcessorNode oGpcNode)
	  {
         id=oGpcNode.id;
         Type=oGpcNode.Type;
         Selected=oGpcNode.Selected;
         ClientRectangle=oGpcNode.ClientRectangle;
         m_oGpcContext=oGpcNode.m_oGpcContext;
	  }
      /// <summary>
      /// Writes the unpadded ClientRectangle, not SafeRectangle. With bCloseHdrElement false the
      /// element stays open, so an override can add its own attributes or children and then close
      /// it.
      /// </summary>
      public virtual void Serialize(XmlTextWriter oXwriter,bool bCloseHdrElement)
      {
         oXwriter.WriteStartElement("GeoProcessorNode");
         oXwriter.WriteAttributeString("Id",id.ToString());
         oXwriter.WriteAttributeString("Type",((int)Type).ToString());
         oXwriter.WriteAttributeString("Selected",Selected.ToString());
         oXwriter.WriteAttributeString("Left",ClientRectangle.Left.ToString());
         oXwriter.WriteAttributeString("Top",ClientRectangle.Top.ToString());
         oXwriter.WriteAttributeString("Width",ClientRectangle.Width.ToString());
         oXwriter.WriteAttributeString("Height",ClientRectangle.Height.ToString());
         if (bCloseHdrElement) oXwriter.WriteEndElement();
      }
      /// <summary>
      /// The reader must sit on the node's element; a missing attribute converts to 0 or false, and
      /// a Type number outside the enum is stored unchanged.
      /// </summary>
      public virtual void Serialize(XmlTextReader oXreader)
      {
         id = Convert.ToInt32(oXreader.GetAttribute("Id"));
         Type = (eGeoProcessorTypes)Convert.ToInt32(oXreader.GetAttribute("Type"));
         Selected = Convert.ToBoolean(oXreader.GetAttribute("Selected"));
         ClientRectangle=new Rectangle(Convert.ToInt32(oXreader.GetAttribute("Left")),
                                       Convert.ToInt32(oXreader.GetAttribute("Top")),
                                       Convert.ToInt32(oXreader.GetAttribute("Width")),
                                       Convert.ToInt32(oXreader.GetAttribute("Height")));
      }
      /// <summary>
      /// Corners of the padded rectangle, clockwise from the top left.
      /// </summary>
      internal Point[] GetRectanglePoints()
      {
         Rectangle rect=SafeRectangle;
         return new Point[]{new Point(rect.Left,rect.Top),new Point(rect.Right,rect.Top),new Point(rect.Right,rect.Bottom),new Point(rect.Left,rect.Bottom)};
      }
      /// <summary>
      /// Collects the source names offered to a node. Without a current node but with a program,
      /// the current node is the program node that wraps it. Sources are sorted by the
      /// nearest-source comparer when a program is given and then by the upper-node comparer, which
      /// sets the final order. The first source linked to the current node is moved to the front.
      /// Sources with null or empty names are skipped, and directory sources are expanded on
      /// request.
      /// </summary>
      internal static string[] GetContextSourceNames(cGeoProcessorCtrl oGpcContext, bool bExpandDirectorySources, IGeoProcessorNode oGpcCurrentNode, IGpcProgram oGpcProgram)
      {
         cGpcSourceData oGpcSource;
         IGeoProcessorNode[] oGpcSources=oGpcContext.m_oProcessorNodes.GetNodes(typeof(cGpcSourceData));
         // No source nodes at all gives an empty array, not null.
         if (oGpcSources==null || oGpcSources.GetLength(0)<=0) return new string[0];
         // Find current node
         if (oGpcCurrentNode==null && oGpcProgram!=null)
         {
            foreach(IGeoProcessorNode oGpcNode in oGpcContext.m_oProcessorNodes)
            {
               if (oGpcNode.Type==eGeoProcessorTypes.Program && ((cGpcProgram)oGpcNode).m_oGpcProgram==oGpcProgram)
               {
                  oGpcCurrentNode=oGpcNode;
                  break;
               }
            }
         }
         // Order by Nearest and/or link to current node
         int iC=oGpcSources.GetLength(0);
         IGeoProcessorNode oGpcTempNode;
         if (oGpcProgram!=null) Array.Sort(oGpcSources,new cGeoProcessorCtrl._cComparerNearestSource(oGpcContext,oGpcProgram));
         Array.Sort(oGpcSources,new cGeoProcessorCtrl._cComparerUpperNode());
         int iLink;
         // If the linked source sits at index 3, it swaps with index 0; at index 0 or with no link
         // found, the order stays.
         if (oGpcCurrentNode!=null)
         {
            iLink=-1;
            for(int i=0;i<iC;i++) 
            {
               if (oGpcSources[i].IsLinkedTo(oGpcCurrentNode)) 
               {
                  iLink=i;
                  break;
               }
            }
            if (iLink>0) 
            {
               oGpcTempNode=oGpcSources[0];
               oGpcSources[0]=oGpcSources[iLink];
               oGpcSources[iLink]=oGpcTempNode;
            }
         }
         // Build Array
         ArrayList oSourceNames=new ArrayList(iC);
         for(int i=0;i<iC;i++) 
         {
            oGpcSource=(cGpcSourceData)oGpcSources[i];
            if (oGpcSource.SourceName!=null && oGpcSource.SourceName.Length>0) 
            {
               if (bExpandDirectorySources) 
               { 
                  // Adds each name GetExpandedSourceNames returns in place of the source's own
                  // name.
                  oSourceNames.AddRange(oGpcSource.GetExpandedSourceNames());
               }
               else 
               {
                  oSourceNames.Add(oGpcSource.SourceName);
               }
            }
         }
         // Return
         if (oSourceNames.Count<=0) return new string[0];
         return (string[])oSourceNames.ToArray(typeof(string));
      }
      /// <summary>
      /// Uses this node as the current node, expands directory sources and passes no program, so
      /// only the upper-node sort and the link promotion apply.
      /// </summary>
      internal string[] GetContextSourceNames()
      {
         return GetContextSourceNames(m_oGpcContext,true,this,null);
      }
      /// <summary>
      /// Same as the overload above, but the caller chooses whether directory sources are expanded.
      /// </summary>
      internal string[] GetContextSourceNames(bool bExpandDirectorySources)
      {
         return GetContextSourceNames(m_oGpcContext,bExpandDirectorySources,this,null);
      }
   }
}
