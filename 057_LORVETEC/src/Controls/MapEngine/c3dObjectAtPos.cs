/*
 * An abstract map object anchored at one point, with a scale and rotation per axis. Setting
 * Position rebuilds the object's extent as a cube around that point. The cube's half-side is the
 * largest scaled half-dimension of the extent the subclass supplies. The cube then goes through
 * the workspace transform and the terrain projection. The copy and XML-read paths, and the Scale
 * setter, all finish by assigning Position, so the extent follows the latest scale. GorgedPosition
 * converts between workspace coordinates and the stored position using the object's SRS.
 */
using System;
using System.Xml;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine
{
  /// <summary>
  /// Summary description for c3dObjectAtPos.
  /// </summary>
  [Serializable()]
  public abstract class c3dObjectAtPos : c3dObject, IGorgObject
  {
    internal tPoint3D m_oPosition;
    internal tPoint3D m_oScale;
    public tPoint3D Rotation;
    internal bool m_bWireframe;

    /// <summary>
    /// Subclasses return their unscaled local extent. If it is null or dummy, the Position setter
    /// stores the new point but leaves m_oExtent unchanged.
    /// </summary>
    protected abstract cExtent GetInstanceExtent();

    public c3dObjectAtPos() : base()
    {
      this.m_oPosition = new tPoint3D(0,0,0);
      this.Rotation = new tPoint3D(0,0,0);
      this.m_oScale = new tPoint3D(1,1,1);
    }

    public override void Serialize(c3dObject oObject)
    {
      base.Serialize(oObject);
      c3dObjectAtPos oItem = (c3dObjectAtPos)oObject;
      // The scale is copied before Position is assigned, so the extent is rebuilt with the copied
      // scale rather than the old one.
      m_oScale = oItem.Scale;
      this.Position = oItem.Position;
      this.Rotation = oItem.Rotation;
      this.m_bWireframe = oItem.m_bWireframe;
    }

    public override void Serialize(System.Xml.XmlTextWriter oXwriter, bool bCloseHdrElement)
    {
      // Passing false keeps the element open so the attributes below land on it. The element is
      // closed only if the caller asked for it.
      base.Serialize(oXwriter, false);
      oXwriter.WriteAttributeString("PositionX", this.m_oPosition.x.ToString());
      oXwriter.WriteAttributeString("PositionY", this.m_oPosition.y.ToString());
      oXwriter.WriteAttributeString("PositionZ", this.m_oPosition.z.ToString());
      oXwriter.WriteAttributeString("RotationX", this.Rotation.x.ToString());
      oXwriter.WriteAttributeString("RotationY", this.Rotation.y.ToString());
      oXwriter.WriteAttributeString("RotationZ", this.Rotation.z.ToString());
      oXwriter.WriteAttributeString("ScaleX", this.m_oScale.x.ToString());
      oXwriter.WriteAttributeString("ScaleY", this.m_oScale.y.ToString());
      oXwriter.WriteAttributeString("ScaleZ", this.m_oScale.z.ToString());
      if(bCloseHdrElement) oXwriter.WriteEndElement();
    } 

    public override void Serialize(System.Xml.XmlTextReader oXreader)
    {
      base.Serialize(oXreader);
      tPoint3D oPosition = new tPoint3D();
      oPosition.x = ClassHelper.ToDouble(oXreader.GetAttribute("PositionX"));
      oPosition.y = ClassHelper.ToDouble(oXreader.GetAttribute("PositionY"));
      oPosition.z = ClassHelper.ToDouble(oXreader.GetAttribute("PositionZ"));
      this.Rotation.x = ClassHelper.ToDouble(oXreader.GetAttribute("RotationX"));
      this.Rotation.y = ClassHelper.ToDouble(oXreader.GetAttribute("RotationY"));
      this.Rotation.z = ClassHelper.ToDouble(oXreader.GetAttribute("RotationZ"));
      this.m_oScale.x = ClassHelper.ToDouble(oXreader.GetAttribute("ScaleX"));
      this.m_oScale.y = ClassHelper.ToDouble(oXreader.GetAttribute("ScaleY"));
      this.m_oScale.z = ClassHelper.ToDouble(oXreader.GetAttribute("ScaleZ"));

      // A scale read as zero becomes 1, so the cube computed by Position cannot collapse to a
      // point.
      if(this.m_oScale.x == 0) this.m_oScale.x = 1;
      if(this.m_oScale.y == 0) this.m_oScale.y = 1;
      if(this.m_oScale.z == 0) this.m_oScale.z = 1;

      // Position is assigned last, after scale has been read, so the extent uses the restored
      // scale.
      this.Position = oPosition;
    }

    public c3dObjectAtPos(c3dObjectAtPos oObject) : base(oObject)
    {
    }

    #region IObjectAtPos Members

    virtual public tPoint3D GorgedPosition{
    get{
        if(this.m_oWorkspace == null)
          return this.m_oPosition;
        // With a workspace, the stored position is mapped to workspace coordinates. Without one,
        // it is returned as is. The setter applies the inverse through ResetTransform.
        return (tPoint3D)this.m_oWorkspace.ApplyTransform( this.SRS, 
															this.m_oPosition);
			}
		set{
      this.Position = ( this.m_oWorkspace != null ) ? 
		          (tPoint3D)this.m_oWorkspace.ResetTransform( this.SRS, value) : 
		          value;
			} 
		} // property GorgedPosition

    virtual public tPoint3D Position{
    get{
        return this.m_oPosition;
      }
    set{
        this.m_oPosition = value;
        // Compute Spherical extent
        cExtent oExtent = this.GetInstanceExtent();
        if(oExtent == null || oExtent.IsDummy())
          return;
        double xRadio,yRadio,zRadio;

        // Example: an instance extent of 10×4×2 at scale (1,1,1) gives radii 5, 2 and 1, with
        // squares 25, 4 and 1. The largest is 25, and its root gives 5, so the extent is the
        // position ±5 on every axis. Only one square root is taken, after the largest square is
        // chosen.
        xRadio = 0.5f*oExtent.GetWidth()*this.m_oScale.x;
        yRadio = 0.5f*oExtent.GetHeight()*this.m_oScale.y;
        zRadio = 0.5f*oExtent.GetDepth()*this.m_oScale.z;
        double r2x,r2y,r2z,max;
        r2x = xRadio*xRadio;
        r2y = yRadio*yRadio;
        r2z = zRadio*zRadio;
        max = r2x;

        if(r2y > max){
          max = r2y;
        }
        if(r2z > max){
          max = r2z;
        }
        max = Math.Sqrt(max);
        this.m_oExtent.xLow = this.m_oPosition.x - max;
        this.m_oExtent.yLow = this.m_oPosition.y - max;
        this.m_oExtent.zLow = this.m_oPosition.z - max;
        this.m_oExtent.xHigh = this.m_oPosition.x + max;
        this.m_oExtent.yHigh = this.m_oPosition.y + max;
        this.m_oExtent.zHigh = this.m_oPosition.z + max;

				// Considerar la proyección del objeto sobre el terreno m_oExtent.zLow = m_oExtent.zHigh = Mdt proyectado en x,y
				if(this.m_oWorkspace != null) 
         {
				 this.m_oExtent.VerifyNoNull(1f, false);
         this.ExecuteTransform( this.m_oWorkspace, this.m_oExtent, true);

				 // Caso 2D no proyectar, colocar en el nivel de la z pedida
				 double z;
				 // For a position that is not 3D, when terrain is loaded, InitZoffExtent is set
				 // and a terrain height is found at x,y, that height is added to both z bounds.
				 // The position's z is also set to it.
				 if(!this.m_oPosition.Is3D() && m_oWorkspace.HasTerrain3D() && (this.m_eInitFlags & eObjectFlags.InitZoffExtent) != 0 
					  && m_oWorkspace.m_oTerrainDEF.SearchMdtZ( this.m_oPosition, out z)){
						this.m_oExtent.zLow += z;
						this.m_oExtent.zHigh += z;
						this.m_oPosition.z = z;
					 }

				 this.ExecuteProjectsZ(this.m_oExtent);

				 // Borrar bounds
         this.m_oWorkspace.m_oBounds.Dummy();
         }
      }
    } // property Position

    public tPoint3D Scale{
    get{
        return this.m_oScale;
      }
    set{
        // A value equal to the current scale within tolerance is ignored. Otherwise, reassigning
        // Position rebuilds the extent for the new scale.
        if(!tPoint3D.CmpDp3dTol( this.m_oScale, value)){
          this.m_oScale = value;
          this.Position = this.m_oPosition;
          }
      }
    } // Property Scale

    internal override bool GetWireframe(){
      return m_bWireframe;
    }

    internal override void SetWireframe(bool bWireframe){
      this.m_bWireframe = bWireframe;
    }

    #endregion

    protected virtual void FixToCenteredPosition(){
      if(this.m_oWorkspace == null)
        return;
       // Collects the extents of every other open object. If any exist, the position becomes their
       // centre at z 0, converted into this object's SRS. It writes m_oPosition directly, so
       // m_oExtent is not rebuilt here.
       System.Collections.ArrayList saObjects = this.m_oWorkspace.m_oObjects.GetObjects(null, null, true);
       cExtent oExtent = new cExtent(true);
       foreach(c3dObject oObject in saObjects){
         if(oObject == this || !oObject.IsOpen())
           continue;
         oExtent.Add( oObject.GetExtent());
         }
       if(!oExtent.IsDummy()){
        this.m_oPosition = oExtent.GetCenterPoint();
        this.m_oPosition.z = 0;
        this.m_oPosition = (tPoint3D)this.m_oWorkspace.ResetTransform( this.SRS, this.m_oPosition);
        }
    }

    #region IGorgObject Members

    /// <summary>
    /// Apply the gorg user transform ( defined in the coordinate preferences )
    /// </summary>
    public void ApplyGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
    {
      // Like ResetGorgTransform and Translate, this changes m_oPosition directly and leaves
      // m_oExtent as it was.
      this.m_oPosition.ApplyGorgTransform(eInputSRS, eOutputSRS, oOrgWorld);
    }

    /// <summary>
    /// Reset the gorg user transform ( defined in the coordinate preferences )
    /// </summary>
    public void ResetGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
    {
      this.m_oPosition.ResetGorgTransform(eInputSRS, eOutputSRS, oOrgWorld);
    }

    public void Translate(double dx, double dy, double dz)
    {
      this.m_oPosition.Translate(dx, dy, dz);
    }

    #endregion
  }
}
