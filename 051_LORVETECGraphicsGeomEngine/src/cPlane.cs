/*
 * Represents a plane as a Normal plus Distance, the value pt % Normal takes for a point on it, and
 * measures offsets and line hits against it. Project and Intersection return the origin when they
 * find no usable point.
 */
using System;
namespace LORVETEC.Graphics.GeomEngine
{
	[Serializable]
	public class cPlane
	{
		public tPoint3D Normal;
		public double Distance;
		public cPlane()
		{
			Normal=new tPoint3D(0,0,1);
			Distance=0;
		}
		public cPlane(tPoint3D pt)
		{
			Normal=new tPoint3D(0,0,1);
			Distance=pt%Normal;
		}
		public cPlane(tPoint3D pt,tPoint3D vNormal)
		{
			Init(pt,vNormal);
		}
		/// <summary>
		/// The coefficients are stored as given, without the normalising that Init applies.
		/// </summary>
		public cPlane(double A,double B,double C,double D)
		{
			Normal.x=A;
			Normal.y=B;
			Normal.z=C;
			Distance =D;
		}
		public virtual void Init(tPoint3D pt,tPoint3D vNormal)
		{
			Normal=new tPoint3D(vNormal);
			Normal.Normalize();
			Distance=pt%Normal;
		}
        /// <summary>
        /// Casts along the unit direction, using Normal when dir is near zero. A hit outside the
        /// unit-length cast segment is accepted only when the offset of pt and the % of Normal with
        /// dir have opposite signs.
        /// </summary>
        public tPoint3D Project(tPoint3D pt, tPoint3D dir)
		{
			tPoint3D ptret=new tPoint3D();
			{
				if(dir.Length()<1e-15)
					dir=Normal;
				else
					dir.Normalize();
				int res=Intersection(new cLine(pt,pt+dir),ref ptret);
				if(res==1 || (res==2 && DistanceToPlane(pt)*(Normal%dir)<0))
				{
					return ptret;
				}
			}
			return new tPoint3D(0,0,0);
		}
		public int Intersection(cLine oLine, ref tPoint3D ptout)
		{
            return Intersection(oLine, ref ptout, 0);
        }
        /// <summary>
        /// Near-parallel lines (|num| &lt; 1e-6) return 4 when pt1 lies exactly on the plane, else
        /// 3. Otherwise t is the distance along the line from pt1, and the result is 1 when t lies
        /// between -tolerance and the line's length, 2 elsewhere.
        /// </summary>
        public int Intersection(cLine oLine, ref tPoint3D ptout, double tolerance)
        {
            int result;
            double t;
            double num=Normal%oLine.Normal();
            if(Math.Abs(num)<1e-06)
            {
                ptout=new tPoint3D(0,0,0);
                if(DistanceToPlane(oLine.pt1)==0)
                    result= 4 ;
                else
                    result= 3;
            }
            else
            {
                t=(Distance-oLine.pt1%Normal)/num;
                ptout=oLine.PointFromA(t);
                if( ( -tolerance <=t) && (t<=oLine.Length()) )
                    result= 1 ;
                else
                    result=2;
            }
            return result;
        }
		public double DistanceToPlane(tPoint3D pt)
		{
			return(Normal%pt)-Distance;
		}
	}
}
