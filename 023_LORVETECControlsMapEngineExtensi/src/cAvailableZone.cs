/*
 * Two types keep track of rectangular zones and read and write them as XML. cAvailableZone holds
 * one zone: a description, a source name and a 2D extent. It can copy itself, write itself as a
 * single XML element with Theta1/Theta2/Landa1/Landa2 attributes and read itself back, compare by
 * value, and build and cache a closed 3D box of polygons around a globe. cAvailableZones is an
 * ArrayList of these zones. It deep-copies them, wraps them in one parent XML element, compares
 * two lists item by item, and finds the first zone whose extent contains a point.
 */
#region Using directives

using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using LORVETEC.Graphics.GeomEngine;

#endregion

namespace LORVETEC.Controls.MapEngine.Extensions
{
    internal class cAvailableZone
    {
        /// <summary>
        /// Cache for GetGeocentricZone. It is built on the first call and then returned as is, so
        /// later changes to Extent, or a different globe passed in, do not alter it; Copy does not
        /// carry it over.
        /// </summary>
        private cElement m_oGcnZone;
        public String Description = String.Empty;
        public String SourceName = String.Empty;
        /// <summary>
        /// In XML the x bounds are written as Theta1/Theta2 and the y bounds as Landa1/Landa2.
        /// </summary>
        public cExtent Extent = new cExtent(0.0, 0.0, 0.0, 0.0);

        //----------------------------------------------------------------------------
        //
        public cAvailableZone()
        {
        }
 
        //----------------------------------------------------------------------------
        //
        public cAvailableZone(XmlTextReader oXreader)
        {
            // The reader must already be on the cAvailableZone element, because only that node's
            // attributes are read.
            this.Serialize(oXreader);
        }
        
        //----------------------------------------------------------------------------
        //
        public cAvailableZone(cAvailableZone oSrcZone)
        {
            this.Copy(oSrcZone);
        }

        //----------------------------------------------------------------------------
        //
        public void Copy(cAvailableZone oSrcZone)
        {
            this.Description = oSrcZone.Description;
            this.SourceName = oSrcZone.SourceName;
            // A new cExtent is made so that the copy and its source do not share one extent object
            // whose bounds the reader overwrites in place.
            this.Extent = new cExtent(oSrcZone.Extent);
        }

        //----------------------------------------------------------------------------
        //
        public void Serialize(XmlTextWriter oXwriter)
        {
            // The element gets attributes only and no child content, which the list reader relies
            // on to stop at the list's own end tag.
            oXwriter.WriteStartElement("cAvailableZone");
            oXwriter.WriteAttributeString("Description", this.Description);
            oXwriter.WriteAttributeString("SourceName", this.SourceName);
            oXwriter.WriteAttributeString("Theta1", this.Extent.xLow.ToString());
            oXwriter.WriteAttributeString("Theta2", this.Extent.xHigh.ToString());
            oXwriter.WriteAttributeString("Landa1", this.Extent.yLow.ToString());
            oXwriter.WriteAttributeString("Landa2", this.Extent.yHigh.ToString());
            oXwriter.WriteEndElement();
        }
        
        //---------------------------------------------------------------------------
        //
        public void Serialize(XmlTextReader oXreader)
        {
            // GetAttribute gives null for a missing attribute, so these fields can end up null
            // instead of String.Empty.
            this.Description = oXreader.GetAttribute("Description");
            this.SourceName = oXreader.GetAttribute("SourceName");
            this.Extent.xLow = ClassHelper.ToDouble(oXreader.GetAttribute("Theta1"));
            this.Extent.xHigh = ClassHelper.ToDouble(oXreader.GetAttribute("Theta2"));
            this.Extent.yLow = ClassHelper.ToDouble(oXreader.GetAttribute("Landa1"));
            this.Extent.yHigh = ClassHelper.ToDouble(oXreader.GetAttribute("Landa2"));
        }

        //---------------------------------------------------------------------------
        //
        public override bool Equals(object Object)
        {
            // Only objects that pass this type check reach the cast below; anything else compares
            // unequal.
            if (!ClassHelper.IsDerivedOfType(Object, typeof(cAvailableZone)))
                return false;
            cAvailableZone oAvZones = (cAvailableZone)Object;
            // Bounds are compared with exact double equality, and the cached geometry is not
            // compared.
            return (this.Extent.xLow == oAvZones.Extent.xLow &&
                    this.Extent.xHigh == oAvZones.Extent.xHigh &&
                    this.Extent.yLow == oAvZones.Extent.yLow &&
                    this.Extent.yHigh == oAvZones.Extent.yHigh &&
                    this.SourceName.Equals(oAvZones.SourceName) &&
                    this.Description.Equals(oAvZones.Description)
                    ); 
        }

        //---------------------------------------------------------------------------
        //
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        
        //---------------------------------------------------------------------------
        //
        public cElement GetGeocentricZone(c3dQuadric oQuadricGlobe)
        {
            // Built lazily once; later calls skip straight to the return.
            if (m_oGcnZone == null)
            {
                m_oGcnZone = new cElement();
                m_oGcnZone.Type = eGeometryTypes.Polygon;
                // Six quads, each stored as a ring of five points that repeats its first point, so
                // part ends fall at 5, 10, …, 30 and the total is 6 × 5 = 30 points.
                m_oGcnZone.Geometry.NumParts = 6;
                m_oGcnZone.Geometry.pIxParts = new int[] { 5, 10, 15, 20, 25, 30 };
                m_oGcnZone.Geometry.NumPoints = 30;
                m_oGcnZone.Geometry.pPoints = new tPoint3D[30];

                // pt[0..3] become the inner corners and pt[4..7] the outer ones.
                tPoint3D[] pt = new tPoint3D[8];
                tPoint3D gorg = oQuadricGlobe.GorgedPosition;
                double globeRadius = oQuadricGlobe.Scale.GetMaxCoord();

                // Corners go round the extent in the order (xLow,yLow), (xHigh,yLow),
                // (xHigh,yHigh), (xLow,yHigh), and each is turned into a direction by
                // ToSphericSystem.
                pt[0] = cGlobeLocatorForm.ToSphericSystem(Extent.xLow, Extent.yLow, false);
                pt[1] = cGlobeLocatorForm.ToSphericSystem(Extent.xHigh, Extent.yLow, false);
                pt[2] = cGlobeLocatorForm.ToSphericSystem(Extent.xHigh, Extent.yHigh, false);
                pt[3] = cGlobeLocatorForm.ToSphericSystem(Extent.xLow, Extent.yHigh, false);
                
                // The outer corners are built first, from the raw directions still in pt[0..3],
                // before those slots are overwritten with inner points. With globeRadius 100, the
                // factors are 52 for the outer layer and 48 for the inner one, both offset from
                // the globe position gorg.
                pt[7] = gorg + pt[3].ToLength(0.52 * globeRadius);
                pt[6] = gorg + pt[2].ToLength(0.52 * globeRadius);
                pt[5] = gorg + pt[1].ToLength(0.52 * globeRadius);
                pt[4] = gorg + pt[0].ToLength(0.52 * globeRadius);
                pt[3] = gorg + pt[3].ToLength(0.48 * globeRadius);
                pt[2] = gorg + pt[2].ToLength(0.48 * globeRadius);
                pt[1] = gorg + pt[1].ToLength(0.48 * globeRadius);
                pt[0] = gorg + pt[0].ToLength(0.48 * globeRadius);

                int ix = 0;
                // Ring order: inner face 0-1-2-3, outer face 4-5-6-7, then the sides 0-4-7-3,
                // 1-5-6-2, 3-7-6-2 and 0-4-5-1, which together close the shell.
                m_oGcnZone.Geometry.pPoints[ix++] = pt[0];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[1];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[2];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[3];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[0];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[4];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[5];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[6];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[7];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[4];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[0];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[4];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[7];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[3];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[0];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[1];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[5];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[6];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[2];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[1];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[3];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[7];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[6];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[2];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[3];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[0];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[4];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[5];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[1];
                m_oGcnZone.Geometry.pPoints[ix++] = pt[0];
            }
            // Each call returns the same instance, so any caller that changes it changes it for
            // all callers.
            return m_oGcnZone;
        }// GetGeocentricZone
    }//eof cAvailableZone

    /// <summary>
    /// Because it derives from ArrayList, it accepts any object through Add; the typed indexer
    /// below casts on each read.
    /// </summary>
    internal class cAvailableZones : ArrayList
    {
   
        //---------------------------------------------------------------------------
        //
        public cAvailableZones()
        {
        }

        //---------------------------------------------------------------------------
        //
        public cAvailableZones(int capacity) : base(capacity)
        {
        }
        
        //---------------------------------------------------------------------------
        //
        public cAvailableZones(cAvailableZones oSrcZones) : base(oSrcZones.Count)
        {
            // Each zone is copied as a new cAvailableZone, so the two lists share no zone objects.
            this.Copy(oSrcZones);
        }
        
        //---------------------------------------------------------------------------
        //
        public void Copy(cAvailableZones oSrcZones)
        {
            // Clearing first makes Copy replace the contents rather than append to them.
            this.Clear();
            for (int i = 0, iOtherCount = oSrcZones.Count; i < iOtherCount; ++i)
                this.Add(new cAvailableZone(oSrcZones[i]));
        }

        //---------------------------------------------------------------------------
        //
        public void Serialize(XmlTextWriter oXwriter)
        {
            // Each zone is written as a child of one cAvailableZones element.
            oXwriter.WriteStartElement("cAvailableZones");
            for (int i = 0, iCount = this.Count; i < iCount; ++i)
                this[i].Serialize(oXwriter);
            oXwriter.WriteEndElement();
        }

        //---------------------------------------------------------------------------
        //
        public void Serialize(XmlTextReader oXreader)
        {
            // A list saved while empty has no end tag and no zones to read.
            if (oXreader.IsEmptyElement)
                return;
            // The loop stops at the first end tag, which is the list's own end tag because the
            // zone elements have no content.
            while (oXreader.Read() && oXreader.NodeType != XmlNodeType.EndElement)
            {
                // Names are matched without regard to case, and other nodes are skipped.
                if (String.Compare(oXreader.LocalName, "cAvailableZone", true) == 0)
                    this.Add(new cAvailableZone(oXreader));
            }
        }
        
        //---------------------------------------------------------------------------
        //
        public new cAvailableZone this[int index]
        {
            set { base[index] = value; }
            // The cast throws InvalidCastException if something other than a zone was stored
            // through the base class.
            get { return (cAvailableZone)base[index]; }
        }

        //---------------------------------------------------------------------------
        //
        public override bool Equals(object Object)
        {
            if (!ClassHelper.IsDerivedOfType(Object, typeof(cAvailableZones)))
                return false;
            cAvailableZones oAvZones = (cAvailableZones)Object;
            // A count mismatch returns early, and the loop then compares items in order, so the
            // same zones in a different order are unequal.
            if (this.Count != oAvZones.Count)
                return false;

            for (int i = 0, iCount = oAvZones.Count; i < iCount; ++i)
                if (!this[i].Equals(oAvZones[i]))
                    return false;
            return true;
        }

        //---------------------------------------------------------------------------
        //
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        //---------------------------------------------------------------------------
        //
        public cAvailableZone GetContainerPt(tPoint3D dms_pt)
        {
            for (int i = 0, iCount = this.Count; i < iCount; ++i)
            {
                // Zones are checked in list order, so where zones overlap the earliest one wins;
                // null is returned when no extent contains the point.
                if (this[i].Extent.Contains2D(dms_pt))
                    return this[i];
            }
            return null;
        }

   }// eof cAvailableZones
}
