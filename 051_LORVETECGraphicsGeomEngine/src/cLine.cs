/*
 * Models a straight segment between two public points and offers static geometry tests on raw
 * point pairs: projecting a point onto a segment or its extended line, classifying a point against
 * a segment, comparing directions, and intersecting segments. Instance methods only forward pt1
 * and pt2 to the static versions, and the overloads without an out point discard it. Failure is
 * signalled by a negative return with the out point set to tPoint3D(true) or tPoint3D.Empty.
 * Project feeds PointInSegment, and Crossings narrows down to Crossings2D and then the private
 * Crossings_00, which solves in the XY plane while carrying z along.
 */
using System;
namespace LORVETEC.Graphics.GeomEngine
{
	[Serializable]
	public class cLine:IGorgObject
	{
		public tPoint3D pt1;
		public tPoint3D pt2;
		/// <summary>
		/// The default segment runs one unit along x from the origin, so Length and Normal have a
		/// non-zero direction to work with.
		/// </summary>
		public cLine()
		{
			pt1=new tPoint3D(0,0,0);
			pt2=new tPoint3D(1,0,0);
		}
		/// <summary>
		/// The given points are stored as passed; no check for a zero-length segment is made here.
		/// </summary>
		public cLine(tPoint3D p1,tPoint3D p2)
		{
			pt1=p1;
			pt2=p2;
		}
		/// <summary>
		/// Builds the axis-aligned box of the two endpoints from per-axis minimum and maximum, so
		/// the result does not depend on endpoint order.
		/// </summary>
		public cExtent GetExtent()
		{
			cExtent oret=new cExtent();
			oret.xLow=(double)System.Math.Min(pt1.x,pt2.x);
			oret.xHigh=(double)System.Math.Max(pt1.x,pt2.x);
			oret.yLow=(double)System.Math.Min(pt1.y,pt2.y);
			oret.yHigh=(double)System.Math.Max(pt1.y,pt2.y);
			oret.zLow=(double)System.Math.Min(pt1.z,pt2.z);
			oret.zHigh=(double)System.Math.Max(pt1.z,pt2.z);
			return oret;
		}
		public double Length()
		{
			return tPoint3D.Length(pt2.x-pt1.x,pt2.y-pt1.y,pt2.z-pt1.z);
		}
		/// <summary>
		/// Unit direction from pt1 towards pt2; PointFromA and cPlane.Intersection rely on it being
		/// unit length so that distances along it are true lengths.
		/// </summary>
		public tPoint3D Normal()
		{
			tPoint3D ret=pt2-pt1;
			ret.Normalize();
			return ret;
		}
		/// <summary>
		/// Walks dDistance along the unit direction from pt1; a negative distance goes back past
		/// pt1, and a value above Length() lands beyond pt2.
		/// </summary>
		public tPoint3D PointFromA(double dDistance)
		{
			return new tPoint3D(pt1+Normal()*dDistance);
		}
		/// <summary>
		/// Intersects segment p1-p2 with segment pt-pt2. When they cross at a point that
		/// PointInSegment accepts on p1-p2, it returns the distance from pt to that crossing;
		/// otherwise it returns -1 with outpt set to tPoint3D(true).
		/// </summary>
		public static double Project(tPoint3D p1,tPoint3D p2,tPoint3D pt,tPoint3D pt2,out tPoint3D outpt)
		{
			if(cLine.Crossings(p1,p2,pt,pt2,out outpt)==1)
			{
				if(PointInSegment(p1,p2,outpt)!=-1)
				{
					return tPoint3D.Length(pt,outpt);
				}
			}
			outpt=new tPoint3D(true);
			return -1;
		}
		/// <summary>
		/// Perpendicular foot of pt on segment p1-p2, returning its distance, or -1 when the foot
		/// falls outside the segment. The three tolerance checks come first, so a zero-length
		/// segment never reaches the division by den.
		/// </summary>
		public static double Project(tPoint3D p1,tPoint3D p2,tPoint3D pt,out tPoint3D outpt)
		{
			if(tPoint3D.CmpDp3dTol(p1,p2))
			{
				outpt=p1;
				return tPoint3D.Length(p1,pt);
			}
			else if(tPoint3D.CmpDp3dTol(p1,pt))
			{
				outpt=p1;
				return 0;
			}
			else if(tPoint3D.CmpDp3dTol(p2,pt))
			{
				outpt=p2;
				return 0;
			}
			// With A = p1-pt and B = p2-pt, num/den is the parameter u of the foot along p1->p2.
			// Example: p1=(0,0,0), p2=(10,0,0), pt=(4,3,0) gives A=(-4,-3,0), B=(6,-3,0),
			// num=25-(-24+9)=40, den=100, u=0.4, foot (4,0,0), distance 3.
			tPoint3D A=new tPoint3D(p1.x-pt.x,p1.y-pt.y,p1.z-pt.z);
			tPoint3D B=new tPoint3D(p2.x-pt.x,p2.y-pt.y,p2.z-pt.z);
			double num=A.x*A.x+A.y*A.y+A.z*A.z-A.x*B.x-A.y*B.y-A.z*B.z;
			double den=(B.x-A.x)*
				(B.x-A.x)+(B.y-A.y)*
				(B.y-A.y)+(B.z-A.z)*(B.z-A.z);
			double u=num/den;
			// u may pass either end by the tolerance, so a foot just outside an endpoint still
			// counts and is returned slightly beyond that endpoint rather than clamped.
			if((u>=-tPoint3D.CNS_MIN_TOLERANCE) && (u<=1+tPoint3D.CNS_MIN_TOLERANCE))
			{
				tPoint3D ptret=new tPoint3D(
					pt.x+A.x+u*(B.x-A.x),
					pt.y+A.y+u*(B.y-A.y),
					pt.z+A.z+u*(B.z-A.z));
				outpt=ptret;
				return tPoint3D.Length(pt,ptret);
			}				
			outpt=new tPoint3D(true);
			return -1;
		}
		public static double Project(tPoint3D p1,tPoint3D p2,tPoint3D pt)
		{
			tPoint3D oUnused;
			return cLine.Project(p1,p2,pt,out oUnused);
		}
		public double Project(tPoint3D pt,out tPoint3D outpt)
		{
			return cLine.Project(this.pt1,this.pt2,pt,out outpt);
		}
		public double Project(tPoint3D pt)
		{
			tPoint3D oUnused;
			return cLine.Project(this.pt1,this.pt2,pt,out oUnused);
		}
		
		/// <summary>
		/// A part holding exactly one point, with a point array, projects to that point and returns
		/// the plain distance. Otherwise GetClosestStretch2D picks the stretch nearest pt, and
		/// ProjectToVector lets the foot fall on that stretch's extension.
		/// </summary>
		public static double  ProjectToGeometry(cPart oGeometry,tPoint3D pt, out tPoint3D outpt)
		{
			if(oGeometry.NumPoints==1 && oGeometry.pElmPoints!=null)
			{
                outpt = oGeometry.pElmPoints[oGeometry.StartIndex];
				return tPoint3D.Length(pt,outpt);
			}
			tPoint3D v1,v2;
			bool found=oGeometry.GetClosestStretch2D(pt,eSearchingClosestModes.ProjectTo,out v1,out v2);
			if(found)
				return cLine.ProjectToVector(v1,v2,pt,out outpt);
			outpt=new tPoint3D(true);
			return -1;
		}

		/// <summary>
		/// Finds where the ray from pt along dir meets the line through p1 and p2. Both are
		/// approximated by segments 1000000 long: the line first forward from p1, then backward
		/// from p1. Meeting points farther than that, or behind pt, are not found. Returns the
		/// distance from pt, or -1.
		/// </summary>
		public static double ExtendsTo(tPoint3D p1,tPoint3D p2,tPoint3D pt ,tPoint3D dir,out tPoint3D outpt)
		{
            tPoint3D ptsx1, ptsx2;
			tPoint3D dif=p2-p1;
			ptsx1=dif.Normalized().ToLength(1000000);
			ptsx2=dir.ToLength(1000000);
			if(cLine.Crossings(p1,p1+ptsx1,pt,pt+ptsx2,out outpt)==1)
				return (double)tPoint3D.Length(pt,outpt);
			else
			{
				if(cLine.Crossings(p1,p1-ptsx1,pt,pt+ptsx2,out outpt)==1)
					return (double)tPoint3D.Length(pt,outpt);
				outpt=new tPoint3D(true);
				return -1;
			}
		}
		public double ExtendsTo(tPoint3D pt ,tPoint3D dir,out tPoint3D outpt)
		{
			return cLine.ExtendsTo(pt1,pt2,pt,dir,out outpt);
		}
		/// <summary>
		/// Projects onto the segment first. If the foot lies outside, it retries on segments
		/// 100000000 long running forward and then backward from p1 in the same direction, which
		/// stand in for the unbounded line. Example: p1=(0,0,0), p2=(1,0,0), pt=(5,2,0) misses the
		/// segment (u=5) but hits the forward extension, returning 2 with foot (5,0,0).
		/// </summary>
		public static double ProjectToVector(tPoint3D p1,tPoint3D p2,tPoint3D pt,out tPoint3D outpt)
		{
			double ret;
			if((ret= cLine.Project(p1,p2,pt,out outpt))>=0)
			{
				return ret;
			}
			else
			{
				tPoint3D vdir=(p2-p1).Normalized();
				ret=cLine.Project(p1,p1+vdir.ToLength(100000000),pt,out outpt);
				if(ret>=0)
					return ret;
				else
					ret=cLine.Project(p1,p1-vdir.ToLength(100000000),pt,out outpt);
				if(ret>=0)
					return ret;
				
			}
			outpt=new tPoint3D(true);
			return -1;
		}
		public static double ProjectToVector(tPoint3D p1,tPoint3D p2,tPoint3D pt)
		{
			tPoint3D oUnused;
			return ProjectToVector(p1,p2,pt,out oUnused);
		}
		public double ProjectToVector(tPoint3D pt,out tPoint3D outpt)
		{
			return ProjectToVector(this.pt1,this.pt2,pt,out outpt);
		}
		public double ProjectToVector(tPoint3D pt)
		{
			tPoint3D oUnused;
			return ProjectToVector(this.pt1,this.pt2,pt,out oUnused);
		}
		/// <summary>
		/// Same computation as Project with z dropped from A and B, so num and den use only x and y
		/// and the distance comes from Length2D. Because A.z and B.z are zero, the foot keeps pt's
		/// own z rather than a z interpolated along the segment.
		/// </summary>
		public static double Project2D(tPoint3D p1,tPoint3D p2,tPoint3D pt,out tPoint3D outpt)
		{
			if(tPoint3D.CmpDp2dTol(p1,p2))
			{
				outpt=p1;
				return (double)tPoint3D.Length2D(p1,pt);
			}
			else if(tPoint3D.CmpDp2dTol(p1,pt))
			{
				outpt=p1;
				return 0;
			}
			else if(tPoint3D.CmpDp2dTol(p2,pt))
			{
				outpt=p2;
				return 0;
			}
			tPoint3D A=new tPoint3D(p1.x-pt.x,p1.y-pt.y,0);
			tPoint3D B=new tPoint3D(p2.x-pt.x,p2.y-pt.y,0);
			double num=A.x*A.x+A.y*A.y+A.z*A.z-A.x*B.x-A.y*B.y-A.z*B.z;
			double den=(B.x-A.x)*(B.x-A.x)+(B.y-A.y)*(B.y-A.y)+(B.z-A.z)*(B.z-A.z);
			double u=num/den;
			if((u>=-tPoint3D.CNS_MIN_TOLERANCE) && (u<=1+tPoint3D.CNS_MIN_TOLERANCE))
			{
				tPoint3D ptret=new tPoint3D(
					pt.x+A.x+u*(B.x-A.x),
					pt.y+A.y+u*(B.y-A.y),
					pt.z+A.z+u*(B.z-A.z));
				outpt=ptret;
				return (double)tPoint3D.Length2D(pt,ptret);
			}
			outpt=new tPoint3D(true);
			return -1;
		}
		public static double Project2D(tPoint3D p1,tPoint3D p2,tPoint3D pt)
		{
			tPoint3D oUnused;
			return cLine.Project2D(p1,p2,pt,out oUnused);
		}
		public double Project2D(tPoint3D pt,out tPoint3D outpt)
		{
			return cLine.Project2D(this.pt1,this.pt2,pt,out outpt);
		}
		public double Project2D(tPoint3D pt)
		{
			tPoint3D oUnused;
			return cLine.Project2D(this.pt1,this.pt2,pt,out oUnused);
		}
		/// <summary>
		/// Classifies pt against segment p1-p2: 1 when it matches p1, 2 when it matches p2, 3 when
		/// it lies on the segment between them, -1 otherwise. p1 is checked first, so a zero-length
		/// segment reports 1. outpt receives the matched endpoint or Project's output point.
		/// </summary>
		public static int PointInSegment(tPoint3D p1,tPoint3D p2,tPoint3D pt,out tPoint3D outpt)
		{
			if(tPoint3D.CmpDp3dTol(p1,pt))
			{
				outpt=p1;
				return 1;
			}
			else if(tPoint3D.CmpDp3dTol(p2,pt))
			{
				outpt=p2;
				return 2;
			}
			else
			{
				double d=cLine.Project(p1,p2,pt,out outpt);
				// Only a point within CNS_MIN_TOLERANCE of its foot counts as on the segment; the
				// -1 that Project returns for a foot outside fails the d>=0 test.
				if((d>=0)&&(d<=tPoint3D.CNS_MIN_TOLERANCE))
				{
					// The foot must also lie inside the segment's x/y bounding box, and z is not
					// tested. A foot that Project's tolerance on u placed just past an endpoint
					// can be rejected here.
					double dminx=p1.x<p2.x?p1.x:p2.x;
					double dminy=p1.y<p2.y?p1.y:p2.y;
					double dmaxx=p1.x>p2.x?p1.x:p2.x;
					double dmaxy=p1.y>p2.y?p1.y:p2.y;
					if((dmaxx>=outpt.x)&&(dminx<=outpt.x)&&(dmaxy>=outpt.y)&&(dminy<=outpt.y))
					{
						return 3;
					}
					else
						return -1;
				}
				else
					return -1;
			}
		}
        public static int PointInSegment(tPoint3D p1, tPoint3D p2, tPoint3D pt)
		{
            tPoint3D oUnused;
			return cLine.PointInSegment(p1,p2,pt,out oUnused);
		}
		public int PointInSegment(tPoint3D pt,out tPoint3D outpt)
		{
            return cLine.PointInSegment(this.pt1,this.pt2,pt,out outpt);
		}
		public int PointInSegment(tPoint3D pt)
		{
			tPoint3D oUnused;
            return cLine.PointInSegment(this.pt1,this.pt2,pt,out oUnused);
		}
		/// <summary>
		/// 2D counterpart of PointInSegment: endpoint matching ignores z, the projection uses
		/// Project2D, and the distance allowance is five times CNS_MIN_TOLERANCE instead of one.
		/// </summary>
		public static int PointInSegment2D(tPoint3D p1,tPoint3D p2,tPoint3D pt,out tPoint3D outpt)
		{
			if(tPoint3D.CmpDp2dTol(p1,pt))
			{
				outpt=p1;
				return 1;
			}
			else if(tPoint3D.CmpDp2dTol(p2,pt))
			{
				outpt=p2;
				return 2;
			}
			else
			{
				double d=cLine.Project2D(p1,p2,pt,out outpt);
				if((d>=0)&&(d<=5*tPoint3D.CNS_MIN_TOLERANCE))
				{
					double dminx=p1.x<p2.x?p1.x:p2.x;
					double dminy=p1.y<p2.y?p1.y:p2.y;
					double dmaxx=p1.x>p2.x?p1.x:p2.x;
					double dmaxy=p1.y>p2.y?p1.y:p2.y;
					if((dmaxx>=outpt.x)&&(dminx<=outpt.x)&&(dmaxy>=outpt.y)&&(dminy<=outpt.y))
					{
						return 3;
					}
					else
						return -1;
				}
				else
					return -1;
			}
		}
        public static int PointInSegment2D(tPoint3D p1, tPoint3D p2, tPoint3D pt)
        {
            tPoint3D oUnused;
            return cLine.PointInSegment2D(p1, p2, pt, out oUnused);
        }
		public int PointInSegment2D(tPoint3D pt,out tPoint3D outpt)
		{
            return cLine.PointInSegment2D(this.pt1,this.pt2,pt,out outpt);
		}
        public int PointInSegment2D(tPoint3D pt)
        {
            tPoint3D oUnused;
            return cLine.PointInSegment2D(this.pt1, this.pt2, pt, out oUnused);
        }
		/// <summary>
		/// Walks the part's points from StartIndex as consecutive pairs, NumPoints-1 segments, and
		/// returns the code of the first segment that reports a hit. A point on a shared vertex
		/// therefore reports 2 for the earlier segment. With fewer than two points no segment is
		/// tested, and the result is -1 with outpt set to tPoint3D.Empty.
		/// </summary>
		public static int PointInSegment(cPart oGeometry,tPoint3D pt,out tPoint3D outpt)
		{
			int ret=-1;
			int ind=oGeometry.StartIndex;
			tPoint3D[] pts=oGeometry.pElmPoints;
			for(int i=0,n=oGeometry.NumPoints-1;i<n;i++)
			{
				if((ret=PointInSegment(pts[ind+i],pts[ind+i+1],pt,out outpt))!=-1)
				{
					return ret;
				}
			}
			outpt=tPoint3D.Empty;
			return -1;
		}
		public static int PointInSegment2D(cPart oGeometry,tPoint3D pt,out tPoint3D outpt)
		{
			int ret=-1;
			int ind=oGeometry.StartIndex;
			tPoint3D[] pts=oGeometry.pElmPoints;
			for(int i=0,n=oGeometry.NumPoints-1;i<n;i++)
			{
				if((ret=PointInSegment2D(pts[ind+i],pts[ind+i+1],pt,out outpt))!=-1)
				{
					return ret;
				}
			}
			outpt=tPoint3D.Empty;
			return -1;
		}
		/// <summary>
		/// Tries each part in enumeration order and returns the first code other than -1. The code
		/// tells where pt lies within the matching segment, but not which part or segment matched.
		/// </summary>
		public static int PointInSegment(cParts oGeometry,tPoint3D pt,out tPoint3D outpt)
		{
			int ret=-1;
			foreach(cPart oPart in oGeometry)
			{
				if((ret=PointInSegment(oPart,pt,out outpt))!=-1)
				{
					return ret;
				}
			}
			outpt=tPoint3D.Empty;
			return -1;
		}
		public static int PointInSegment2D(cParts oGeometry,tPoint3D pt,out tPoint3D outpt)
		{
			int ret=-1;
			foreach(cPart oPart in oGeometry)
			{
				if((ret=cLine.PointInSegment2D(oPart,pt,out outpt))!=-1)
				{
					return ret;
				}
			}
			outpt=tPoint3D.Empty;
			return -1;
		}
		public static int PointInSegment(cPart oGeometry,tPoint3D pt)
		{
			tPoint3D oUnused;
			return cLine.PointInSegment(oGeometry,pt,out oUnused);
		}
		public static int PointInSegment2D(cPart oGeometry,tPoint3D pt)
		{
			tPoint3D oUnused;
			return cLine.PointInSegment2D(oGeometry,pt,out oUnused);
		}
		public static int PointInSegment(cParts oGeometry,tPoint3D pt)
		{
			tPoint3D oUnused;
			return cLine.PointInSegment(oGeometry,pt,out oUnused);
		}
		public static int PointInSegment2D(cParts oGeometry,tPoint3D pt)
		{
			tPoint3D oUnused;
			return cLine.PointInSegment2D(oGeometry,pt,out oUnused);
		}
		/// <summary>
		/// Test against the endpoints' x/y box only, not the distance to the line: returns 1 or 2
		/// for a 2D match with p1 or p2, 3 when pt passes a box test, and 0 (not -1) otherwise.
		/// </summary>
		public static int ProjectPointInSegment(tPoint3D p1,tPoint3D p2,tPoint3D pt)
		{
			if(tPoint3D.CmpDp2dTol(p1,pt))
			{
				return 1;
			}
			if(tPoint3D.CmpDp2dTol(p2,pt))
			{
				return 2;
			}
			{
				bool oResult=false;
				// Each XOR pair is false exactly when pt lies between the two coordinates,
				// whichever endpoint is larger. This test accepts values above the smaller
				// endpoint value and up to the larger one; the next accepts values from the
				// smaller up to but below the larger. Example: p1=(0,0), p2=(4,2), pt=(2,1) passes
				// here and yields 3, while pt=(2,5) passes neither and yields 0.
				if(!((pt.y<=p1.y) ^ (pt.y>p2.y))&&!((pt.x<=p1.x)^(pt.x>p2.x)))
					oResult=true;
				if(!oResult && !((pt.y<p1.y) ^(pt.y>=p2.y))&&!((pt.x<p1.x)^(pt.x>=p2.x)))
					oResult=true;
				if(oResult)
				{
					if(tPoint3D.CmpDp2dTol(p1,pt))
						return 1;
					else if(tPoint3D.CmpDp2dTol(p2,pt))
						return 2;
					else
						return 3;
				}
			}
			return 0;
		}
		public int ProjectPointInSegment(tPoint3D pt)
		{
			return cLine.ProjectPointInSegment(this.pt1,this.pt2,pt);
		}
		/// <summary>
		/// Compares the direction of p1-&gt;p2 with that of p3-&gt;p4: 1 when they point the same
		/// way and -1 when opposite, within 0.005 radians, otherwise 0 or the fallback below. Only
		/// directions are compared at this stage, so parallel segments offset from each other still
		/// return 1 or -1; the gap p2-&gt;p3 (v2) is used only in the fallback.
		/// </summary>
		public static int Aligned(tPoint3D p1,tPoint3D p2,tPoint3D p3,tPoint3D p4)
		{
			tPoint3D v1=new tPoint3D(p2.x-p1.x,p2.y-p1.y,p2.z-p1.z);
			tPoint3D v2=new tPoint3D(p3.x-p2.x,p3.y-p2.y,p3.z-p2.z);
			tPoint3D v3=new tPoint3D(p4.x-p3.x,p4.y-p3.y,p4.z-p3.z);
			double ang=(double)System.Math.Abs(tPoint3D.GetAngle(v1.Normalized(),v3.Normalized(),false));
			if((ang<=0.005)||(System.Math.Abs(2*System.Math.PI-ang)<=0.005))
				return 1;
			else if(System.Math.Abs(System.Math.PI-ang)<=0.005)
				return -1;
			// This dot product uses unnormalised vectors, so the tolerance here depends on segment
			// lengths. With the cross product also below it, a segment is (near) zero length;
			// perpendicular segments go on to return 0.
			double cosv1v3=v1.x*v3.x+v1.y*v3.y+v1.z*v3.z;
			if(System.Math.Abs(cosv1v3)<tPoint3D.CNS_MIN_TOLERANCE&&v1.CrossProduct(v3).Length()<tPoint3D.CNS_MIN_TOLERANCE)
			{
				// In the fallback, the result depends only on whether the gap p2->p3 is
				// perpendicular to v3 within tolerance.
				double cosv2v3=v2.x*v3.x+v2.y*v3.y+v2.z*v3.z;
				if(System.Math.Abs(cosv2v3)<tPoint3D.CNS_MIN_TOLERANCE)
					return 1;
				else
					return -1;
			}
			return 0;
		}
		public int Aligned(tPoint3D p1,tPoint3D p2)
		{
			return cLine.Aligned(this.pt1,this.pt2,p1,p2);
		}
		public int Aligned(cLine ln)
		{
			return cLine.Aligned(this.pt1,this.pt2,ln.pt1,ln.pt2);
		}
		/// <summary>
		/// Segment intersection returning 1 with the point in rs, -1 for none, or Crossings2D's
		/// codes. Segments whose 2D boxes do not overlap are rejected first. Next, any pair of
		/// endpoints equal within 3D tolerance is taken as the crossing, returning the first
		/// segment's endpoint. Only then does the 2D solver run, and its second point is dropped.
		/// </summary>
		public static int Crossings(tPoint3D p1,tPoint3D p2,
			tPoint3D p3,tPoint3D p4,out tPoint3D rs)
		{
			rs=new tPoint3D(true);
			if(!cExtent.Overlaps2D(p1,p2,p3,p4))
			{
				return -1;
			}
			if(tPoint3D.CmpDp3dTol(p1,p3))
			{
				rs=p1;
				return 1;
			}
			else if(tPoint3D.CmpDp3dTol(p1,p4))
			{
				rs=p1;
				return 1;
			}
			if(tPoint3D.CmpDp3dTol(p2,p3))
			{
				rs=p2;
				return 1;
			}
			else if(tPoint3D.CmpDp3dTol(p2,p4))
			{
				rs=p2;
				return 1;
			}
			
			tPoint3D oUnused;
			return cLine.Crossings2D(p1,p2,p3,p4,out rs,out oUnused);
		}
		public int Crossings(tPoint3D p1,tPoint3D p2,out tPoint3D rs)
		{
			return cLine.Crossings(this.pt1,this.pt2,p1,p2,out rs);
		}
		public int Crossings(cLine ln,out tPoint3D rs)
		{
			return cLine.Crossings(this.pt1,this.pt2,ln.pt1,ln.pt2,out rs);
		}
        /// <summary>
        /// The inputs are shifted so p1 sits at the origin before solving, which keeps the solver's
        /// products small for large world coordinates. Each result point is then snapped to the
        /// first input point it equals within tolerance, in the order p1, p2, p3, p4, not
        /// necessarily the nearest one.
        /// </summary>
        public static int Crossings2D(tPoint3D p1, tPoint3D p2, tPoint3D p3, tPoint3D p4, out tPoint3D rs1, out tPoint3D rs2)
        {
            tPoint3D p0s1 = p1 - p1;
            tPoint3D p0s2 = p2 - p1;
            tPoint3D p0s3 = p3 - p1;
            tPoint3D p0s4 = p4 - p1;

            int ret = cLine.Crossings_00(p0s1, p0s2, p0s3, p0s4, out rs1, out rs2);
            if (ret == 1)
            {
                rs1 = rs1 + p1; // Translate its position to global coordination
                rs2 = rs2 + p1;
            }

            if (ret == 1) // Let's take the nearest point in p1,p2,p3,p4 for the intersection points
            {
                if (tPoint3D.CmpDp3dTol(rs1, p1))
                {
                    rs1 = p1;
                }
                else if (tPoint3D.CmpDp3dTol(rs1, p2))
                {
                    rs1 = p2;
                }
                else if (tPoint3D.CmpDp3dTol(rs1, p3))
                {
                    rs1 = p3;
                }
                else if (tPoint3D.CmpDp3dTol(rs1, p4))
                {
                    rs1 = p4;
                }

                if (tPoint3D.CmpDp3dTol(rs2, p1))
                {
                    rs2 = p1;
                }
                else if (tPoint3D.CmpDp3dTol(rs2, p2))
                {
                    rs2 = p2;
                }
                else if (tPoint3D.CmpDp3dTol(rs2, p3))
                {
                    rs2 = p3;
                }
                else if (tPoint3D.CmpDp3dTol(rs2, p4))
                {
                    rs2 = p4;
                }
            }

            return ret;
        }

        /// <summary>
        /// Calculate intersection of two lines in 2-dimensional space (it can be processed by samples of 3 dimensional lines(z=0)).
        /// </summary>
        /// <param name="p1">Start point of First line.</param>
        /// <param name="p2">End point of First line.</param>
        /// <param name="p3">Start point of Second line.</param>
        /// <param name="p4">End point of Second line.</param>
        /// <param name="rs1">Intersection point on the First line.</param>
        /// <param name="rs2">Intersection point on the Second line.</param>
        /// <returns>
        /// 1 : rs1(rs2) is the intersection point.
        /// -1 : No intersection.
        /// -2 : Some line(s) are balnk(x2==x1, y2==y1, points are overlaped each other, x4==x3, y4==y3)
        /// </returns>
        private static int Crossings_00(tPoint3D p1, tPoint3D p2, tPoint3D p3, tPoint3D p4, out tPoint3D rs1, out tPoint3D rs2)
        {
            // Both outputs start as tPoint3D(true), and every -1 or -2 return leaves them that
            // way.
            rs1 = rs2 = new tPoint3D(true);

            // Check if these lines overlaps each other in 2-dim.
            if (!cExtent.Overlaps2D(p1, p2, p3, p4))
            {
                return -1;
            }

            /*
             * For blank lines(x2==x1, x4==x3, y2==y1, y4==y3, x1==x3, y1==y3)
             *    This case causes -2, the duplicated line.
            */
            if ((Math.Abs(p2.x - p1.x) < tPoint3D.CNS_MIN_TOLERANCE)
                && (Math.Abs(p4.x - p3.x) < tPoint3D.CNS_MIN_TOLERANCE)
                && Math.Abs(p1.y - p3.y) < tPoint3D.CNS_MIN_TOLERANCE)
            {
                return -2;
            }
            else if (Math.Abs(p2.y - p1.y) < tPoint3D.CNS_MIN_TOLERANCE
                && Math.Abs(p4.y - p3.y) < tPoint3D.CNS_MIN_TOLERANCE
                && Math.Abs(p1.x - p3.x) < tPoint3D.CNS_MIN_TOLERANCE)
            {
                return -2;
            }

            double a, b;
            /*
             * Case Line1 is vertical.
             */
            if (Math.Abs(p2.x - p1.x) < tPoint3D.CNS_MIN_TOLERANCE) // Vertical line1
            {
                // For a vertical first segment, b is the parameter along the second segment where
                // x equals p1.x, and a is the matching parameter along the first. Example:
                // p1=(0,0), p2=(0,4), p3=(-2,1), p4=(2,3) gives b=2/4=0.5, a=(1*4+2*2)/(4*4)=0.5,
                // and both points (0,2). An exactly vertical second segment gives an infinite or
                // NaN b that fails the range test; a nearly vertical one is caught by the product
                // check before a.
                b = (p1.x - p3.x) / (p4.x - p3.x);
                if (b >= 0 && b <= 1) // Merges with the Second line 
                {
                    if (Math.Abs((p2.y - p1.y) * (p4.x - p3.x)) < tPoint3D.CNS_MIN_TOLERANCE)
                    {
                        return -1;
                    }
                    a = ((p3.y - p1.y) * (p4.x - p3.x) + (p1.x - p3.x) * (p4.y - p3.y))
                        / ((p2.y - p1.y) * (p4.x - p3.x));

                    if (a >= 0 && a <= 1)
                    {
                        rs1.x = p1.x + a * (p2.x - p1.x);
                        rs1.y = p1.y + a * (p2.y - p1.y);
                        rs1.z = p1.z + a * (p2.z - p1.z);
                        rs2.x = p3.x + b * (p4.x - p3.x);
                        rs2.y = p3.y + b * (p4.y - p3.y);
                        rs2.z = p3.z + b * (p4.z - p3.z);
                        return 1;
                    }
                }
                return -1;
            }
            /*
             * Case Line2 is vertical.
             */
            else if (Math.Abs(p4.x - p3.x) < tPoint3D.CNS_MIN_TOLERANCE) // Vertical line2
            {
                // Mirror case with the second segment vertical: a comes first from x, then b, with
                // the same near-zero denominator guard returning -1.
                a = (p3.x - p1.x) / (p2.x - p1.x);
                if (a >= 0 && a <= 1) // Merges with line 1
                {
                    if (Math.Abs((p4.y - p3.y) * (p2.x - p1.x)) < tPoint3D.CNS_MIN_TOLERANCE)
                    {
                        return -1;
                    }
                    b = ((p1.y - p3.y) * (p2.x - p1.x) + (p3.x - p1.x) * (p2.y - p1.y)) / ((p4.y - p3.y) * (p2.x - p1.x));
                    if (b >= 0 && b <= 1)
                    {
                        rs1.x = p1.x + a * (p2.x - p1.x);
                        rs1.y = p1.y + a * (p2.y - p1.y);
                        rs1.z = p1.z + a * (p2.z - p1.z);
                        rs2.x = p3.x + b * (p4.x - p3.x);
                        rs2.y = p3.y + b * (p4.y - p3.y);
                        rs2.z = p3.z + b * (p4.z - p3.z);
                        return 1;
                    }
                }
                return -1;
            }
            /*
             * Case of horizontal line.
             */ 
            else if (Math.Abs(p2.y - p1.y) < tPoint3D.CNS_MIN_TOLERANCE) // Horizontal line1
            {
                // Horizontal first segment, same scheme with x and y exchanged: b comes from where
                // the second segment reaches p1.y. This is reached only when neither segment is
                // vertical.
                b = (p1.y - p3.y) / (p4.y - p3.y);
                if (b >= 0 && b <= 1) // Merges with second line 
                {
                    if (Math.Abs((p2.x - p1.x) * (p4.y - p3.y)) < tPoint3D.CNS_MIN_TOLERANCE)
                    {
                        return -1;
                    }
                    a = ((p3.x - p1.x) * (p4.y - p3.y) + (p1.y - p3.y) * (p4.x - p3.x)) / ((p2.x - p1.x) * (p4.y - p3.y));
                    if (a >= 0 && a <= 1)
                    {
                        rs1.x = p1.x + a * (p2.x - p1.x);
                        rs1.y = p1.y + a * (p2.y - p1.y);
                        rs1.z = p1.z + a * (p2.z - p1.z);
                        rs2.x = p3.x + b * (p4.x - p3.x);
                        rs2.y = p3.y + b * (p4.y - p3.y);
                        rs2.z = p3.z + b * (p4.z - p3.z);
                        return 1;
                    }
                }
                return -1;
            }
            else if (Math.Abs(p4.y - p3.y) < tPoint3D.CNS_MIN_TOLERANCE) // Horizontal line2
            {
                a = (p3.y - p1.y) / (p2.y - p1.y);
                if (a >= 0 && a <= 1) // Merges with line 1
                {
                    if (Math.Abs((p4.x - p3.x) * (p2.y - p1.y)) < tPoint3D.CNS_MIN_TOLERANCE)
                    {
                        return -1;
                    }
                    b = ((p1.x - p3.x) * (p2.y - p1.y) + (p3.y - p1.y) * (p2.x - p1.x)) / ((p4.x - p3.x) * (p2.y - p1.y));
                    if (b >= 0 && b <= 1)
                    {
                        rs1.x = p1.x + a * (p2.x - p1.x);
                        rs1.y = p1.y + a * (p2.y - p1.y);
                        rs1.z = p1.z + a * (p2.z - p1.z);
                        rs2.x = p3.x + b * (p4.x - p3.x);
                        rs2.y = p3.y + b * (p4.y - p3.y);
                        rs2.z = p3.z + b * (p4.z - p3.z);
                        return 1;
                    }
                }
                return -1;
            }
            /*
             * Two line have arbitrary angle each others.
         */
            double dx1, dx2, dy1, dy2, k1, k2;
            // k1 and k2 are the slopes, which can be formed here because both vertical cases have
            // already returned. Slopes equal within tolerance mean parallel lines and give -2,
            // whether or not the segments overlap.
            dx1 = p2.x - p1.x;
            dy1 = p2.y - p1.y;
            dx2 = p4.x - p3.x;
            dy2 = p4.y - p3.y;
            k1 = dy1 / dx1;
            k2 = dy2 / dx2;
            if (Math.Abs(k1 - k2) < tPoint3D.CNS_MIN_TOLERANCE)
            {
                return -2;
            }

            // b solves the 2D cross-product equation for the second segment's parameter, and a
            // then follows from the x equation. Example: p1=(0,0), p2=(4,4), p3=(0,4), p4=(4,0)
            // gives b=16/32=0.5, a=(0+0.5*4)/4=0.5, and point (2,2).
            b = ((p3.y - p1.y) * (p2.x - p1.x) - (p3.x - p1.x) * (p2.y - p1.y))
                /
                ((p4.x - p3.x) * (p2.y - p1.y)
                 - (p4.y - p3.y) * (p2.x - p1.x));
            // The range test uses b rounded by Math2.Round, while the points below are built from
            // the unrounded b. A b slightly outside 0..1 that passes after rounding yields a point
            // slightly past the second segment's end.
            double _s = Math2.Round(b, 10000);
            if (_s >= 0 && _s <= 1)
            {
                a = (p3.x - p1.x + b * (p4.x - p3.x)) / (p2.x - p1.x);
                if (a >= 0 && a <= 1)
                {
                    rs1.x = p1.x + a * (p2.x - p1.x);
                    rs1.y = p1.y + a * (p2.y - p1.y);
                    rs1.z = p1.z + a * (p2.z - p1.z);

                    rs2.x = p3.x + b * (p4.x - p3.x);
                    rs2.y = p3.y + b * (p4.y - p3.y);
                    rs2.z = p3.z + b * (p4.z - p3.z);
                    return 1;
                }
            }
            return -1; // If there is no intersection
        }
		public int Crossings2D(tPoint3D p1,tPoint3D p2,out tPoint3D rs1,out tPoint3D rs2)
		{
			return cLine.Crossings2D(this.pt1,this.pt2,p1,p2,out rs1,out rs2);
		}
		public int Crossings2D(cLine ln,out tPoint3D rs1,out tPoint3D rs2)
		{
			return cLine.Crossings2D(this.pt1,this.pt2,ln.pt1,ln.pt2,out rs1,out rs2);
		}
		
		#region IGorgObject Members

		/// <summary>
		/// Forwards the same arguments to both endpoints; ResetGorgTransform below does the same
		/// for the reverse call.
		/// </summary>
		public void ApplyGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
		{
            pt1.ApplyGorgTransform(eInputSRS,eOutputSRS,oOrgWorld);
            pt2.ApplyGorgTransform(eInputSRS,eOutputSRS,oOrgWorld);
            return ;
		}

		public void ResetGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
		{
            pt1.ResetGorgTransform(eInputSRS,eOutputSRS,oOrgWorld);
            pt2.ResetGorgTransform(eInputSRS,eOutputSRS,oOrgWorld);
            return;
        }

		#endregion

        /// <summary>
        /// Moves both endpoints by the same offset, so the length and direction are unchanged.
        /// </summary>
        public void Translate(double dx, double dy, double dz)
        {
            pt1.Translate(dx, dy, dz);
            pt2.Translate(dx, dy, dz);
            return;
        }

        /// <summary>
        /// Returns a value indicating the information on z-coordinate
        /// </summary>
        /// <returns>
        ///		true: As least one point(pt1 or pt2) has non-zero z-coordinate
        ///		false: both points(pt1 and pt2) have one zero z-coordinate
        /// </returns>
        public bool Is3D()
        {
            // The comparison is exact, so a z of 1e-12 already counts as 3D.
            return (this.pt1.z!=0) || (this.pt2.z!=0);
        }

    }
}
