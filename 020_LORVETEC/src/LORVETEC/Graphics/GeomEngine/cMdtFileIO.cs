/*
 * Reads and writes a binary triangulated terrain file that starts with the signature "MDTOP003",
 * and exposes it as a recordset in which each triangle is one record. Open calls GetRecordCount,
 * which loads the whole vertex list and the flat triangle index list into memory. Record reads
 * rebuild coordinates from those lists, using an origin and a divisor that may come from a sidecar
 * ".mdtorg" file. Edits change only the in-memory lists and set a dirty flag, and Close then calls
 * Rewrite to regenerate the whole file. GetMesh also reads the breakline block and the boundary
 * polygon, and the static SaveAs writes a whole cMesh in the same layout.
 */
namespace LORVETEC.Graphics.GeomEngine
{
	using System;
	using System.Collections;
	using System.Drawing.Design;
	using System.Globalization;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Windows.Forms;
	using System.Xml.Serialization;

	/// <summary>
	/// Record i maps to entries 3i, 3i+1 and 3i+2 of m_oVtxIndexes, and the record count is the
	/// number of such triplets, deleted ones included.
	/// </summary>
	internal class cMdtFileIO : IGisRecordset, IDisposable
	{
		/// <summary>
		/// A vertex is held as three scaled integers, written as 12 bytes in x, y, z order, and a
		/// coordinate is recovered as origin + value / divisor.
		/// </summary>
		private struct _cMdtVertex
		{
			public int ix;
			public int iy;
			public int iz;

			public _cMdtVertex(int x, int y, int z)
			{
				this.ix=x;
				this.iy=y;
				this.iz=z;
			}

			public void Serialize(BinaryReader oFreader)
			{
				this.ix=oFreader.ReadInt32();
				this.iy=oFreader.ReadInt32();
				this.iz=oFreader.ReadInt32();
			}

			public void Serialize(BinaryWriter oFwriter)
			{
				oFwriter.Write(this.ix);
				oFwriter.Write(this.iy);
				oFwriter.Write(this.iz);
			}

			public long key
			{
				get
				{
					// Combines ix and iy and ignores z, so points that differ only in height share
					// a key; for example ix=5 and iy=7 give 50000000007.
					return this.ix*10000000000L + this.iy;
				}
			}
		}

		/// <summary>
		/// Three vertices make 36 bytes; in the file header and in the boundary header, min and max
		/// hold the scaled low and high corners of the extent.
		/// </summary>
		private struct _cMdtEntity
		{
			public _cMdtVertex min;
			public _cMdtVertex max;
			public _cMdtVertex lib;

			public void Initialize()
			{
				// Sets all nine integers to zero.
				this.min.ix=this.min.iy=this.min.iz=this.max.ix=this.max.iy=this.max.iz=this.lib.ix=this.lib.iy=this.lib.iz=0;
			}

			public void Serialize(BinaryReader oFreader)
			{
				this.min.Serialize(oFreader);
				this.max.Serialize(oFreader);
				this.lib.Serialize(oFreader);
			}

			public void Serialize(BinaryWriter oFwriter)
			{
				this.min.Serialize(oFwriter);
				this.max.Serialize(oFwriter);
				this.lib.Serialize(oFwriter);
			}
		}

		/// <summary>
		/// One 24-byte triangle record: p1 to p3 are 1-based vertex numbers, and i1 to i3 are
		/// breakline indexes, written as -1 when there are none.
		/// </summary>
		private struct _cMdtTriangle
		{
			public int p1;
			public int p2;
			public int p3;
			public int i1;
			public int i2;
			public int i3;

			public void Serialize(BinaryReader oFreader)
			{
				this.p1=oFreader.ReadInt32();
				this.p2=oFreader.ReadInt32();
				this.p3=oFreader.ReadInt32();
				this.i1=oFreader.ReadInt32();
				this.i2=oFreader.ReadInt32();
				this.i3=oFreader.ReadInt32();
			}

			public void Serialize(BinaryWriter oFwriter)
			{
				oFwriter.Write(this.p1);
				oFwriter.Write(this.p2);
				oFwriter.Write(this.p3);
				oFwriter.Write(this.i1);
				oFwriter.Write(this.i2);
				oFwriter.Write(this.i3);
			}
		}

		/// <summary>
		/// One stream is shared by the reader and the writer, so every method that seeks moves both
		/// of them.
		/// </summary>
		private FileStream m_oFstream;
		private BinaryReader m_oFreader;
		private BinaryWriter m_oFwriter;
		/// <summary>
		/// Set by each successful edit; Close calls Rewrite only when this is true.
		/// </summary>
		private bool m_bNeedFlushing;
		private string m_sFileName=string.Empty;
		private cExtent m_oExtent;
		/// <summary>
		/// Subtracted from each coordinate before scaling; it is loaded from the sidecar file or
		/// moved by the first appended element.
		/// </summary>
		private tPoint3D m_oOrgToUOR=tPoint3D.Empty;
		/// <summary>
		/// Stored integers count units of 1/m_dDivToUOR, so with 1000 the value 12.345 is stored as
		/// 12345.
		/// </summary>
		private double m_dDivToUOR=1000.0;
		/// <summary>
		/// Holds _cMdtVertex values indexed from 0, while the file and m_oVtxIndexes number
		/// vertices from 1.
		/// </summary>
		ArrayList m_oVtxPoints;
		/// <summary>
		/// Flat list with three 1-based vertex numbers per triangle; a deleted triangle holds -1 in
		/// all three slots.
		/// </summary>
		ArrayList m_oVtxIndexes;
		/// <summary>
		/// Maps the x/y key to the first vertex index with that key; it is built only when the file
		/// is writable, so otherwise GetVtxIndex scans the list.
		/// </summary>
		Hashtable m_oVtxHashXY;

		public cMdtFileIO()
		{
			// This one extent object is reused across opens; Close resets it with Dummy.
			this.m_oExtent=new cExtent(true);
		}


		~cMdtFileIO()
		{
			// Closing here can still run Rewrite when edits are pending.
			this.Dispose();
		}


		public void Dispose()
		{
			if(this.IsOpen())this.Close();
		}


		private int GetVtxIndex(double x, double y)
		{
			// Uses the same truncating cast as ToMdtVertex, so a lookup matches stored values;
			// x=1.2349 with origin 0 and divisor 1000 gives 1234.
			int ix=(int)((x-this.m_oOrgToUOR.x)*this.m_dDivToUOR), iy=(int)((y-this.m_oOrgToUOR.y)*this.m_dDivToUOR);

			if(this.m_oVtxPoints!=null)
			{
				if(this.m_oVtxHashXY!=null)
				{
					long key=ix*10000000000L + iy;
					if( m_oVtxHashXY.ContainsKey(key))
						return (int)m_oVtxHashXY[key];
					else
						return -1;
				}
				else
				{
					_cMdtVertex pt;
					// Without the hash, the first vertex with equal ix and iy wins, which matches
					// the hash keeping the first index.
					for(int i=0, iCount=this.m_oVtxPoints.Count ;i<iCount ;i++)
					{
						pt=(_cMdtVertex)this.m_oVtxPoints[i];
						if(pt.ix==ix && pt.iy==iy)
							return i;
					}
				}
			}
			return -1;
		}


		private void AppendVtxHashXY(int index)
		{
			long key=((_cMdtVertex)this.m_oVtxPoints[index]).key;
			// A later vertex with the same x/y key is not entered, so lookups keep returning the
			// earliest index.
			if(!this.m_oVtxHashXY.ContainsKey(key))this.m_oVtxHashXY.Add(key, index);
	}


		private void CreateVtxHashXY()
		{
			long key=0;
			this.m_oVtxHashXY=new Hashtable();
			// Rebuilds the hash from the whole vertex list, keeping the first index for each key.
			for(int i=0,iCount=this.m_oVtxPoints.Count ;i<iCount ;i++)
			{
				key=((_cMdtVertex)this.m_oVtxPoints[i]).key;
				if(!this.m_oVtxHashXY.ContainsKey(key))this.m_oVtxHashXY.Add(key, i);
			}
		}


		private _cMdtVertex ToMdtVertex(tPoint3D pt)
		{
			// Point (100.5, 200.25, 3) with origin (100, 200, 0) and divisor 1000 becomes (500,
			// 250, 3000).
			return new _cMdtVertex((int)((pt.x-this.m_oOrgToUOR.x)*this.m_dDivToUOR),
														 (int)((pt.y-this.m_oOrgToUOR.y)*this.m_dDivToUOR),
														 (int)((pt.z-this.m_oOrgToUOR.z)*this.m_dDivToUOR));
		}


		private void ReadVtxTriangle(int index, tPoint3D[] pts)
		{
			double dR=1.0/this.m_dDivToUOR;
			_cMdtVertex pt;
			// Stored numbers are 1-based, hence the -1; triangle 2 reads entries 6, 7 and 8, and
			// pts must hold at least three points.
			int i=3*index, i1=(int)this.m_oVtxIndexes[i]-1, i2=(int)this.m_oVtxIndexes[i+1]-1, i3=(int)this.m_oVtxIndexes[i+2]-1;

			pt=(_cMdtVertex)this.m_oVtxPoints[i1];
			pts[0].x=this.m_oOrgToUOR.x + pt.ix*dR;
			pts[0].y=this.m_oOrgToUOR.y + pt.iy*dR;
			pts[0].z=this.m_oOrgToUOR.z + pt.iz*dR;

			pt=(_cMdtVertex)this.m_oVtxPoints[i2];
			pts[1].x=this.m_oOrgToUOR.x + pt.ix*dR;
			pts[1].y=this.m_oOrgToUOR.y + pt.iy*dR;
			pts[1].z=this.m_oOrgToUOR.z + pt.iz*dR;

			pt=(_cMdtVertex)this.m_oVtxPoints[i3];
			pts[2].x=this.m_oOrgToUOR.x + pt.ix*dR;
			pts[2].y=this.m_oOrgToUOR.y + pt.iy*dR;
			pts[2].z=this.m_oOrgToUOR.z + pt.iz*dR;
		}


		private long GetRemainingBytes()
		{
			// Used to reject counts read from the file that claim more data than is left.
			return this.m_oFstream.Length-this.m_oFstream.Position;
		}


		private bool SetCurrentFpos(int index)
		{
			// Only stores the index and always returns true, so the callers' false branches never
			// run.
			this.m_iRecordIndex=index;
			return true;
		}


		/// <summary>
		/// Builds a cMesh from the in-memory vertices and triangle indexes, and reads the breakline
		/// names, breakline indexes and boundary polygon from the file.
		/// </summary>
		public cMesh GetMesh()
		{
			cMesh oMesh=new cMesh(eGeometryTypes.Polygon);

			int iRecordCount=this.GetRecordCount(), iVtxCount=this.m_oVtxPoints!=null ? this.m_oVtxPoints.Count : 0;

			// With no triangles or no vertices the mesh comes back empty, without breaklines or a
			// boundary.
			if(iRecordCount<=0 || iVtxCount<=0)return oMesh;

			tPoint3D[] pts=new tPoint3D[iVtxCount];
			int[] indexes=null;
			int i=-1, iPos;
			_cMdtVertex vtx;
			// Saved so the shared stream can be put back after the reads below.
			long lOriginalPos=this.m_oFstream.Position;

			// Breaklines
			this.m_oFstream.Seek(0,SeekOrigin.Begin);
			// 45 is the 9-character signature plus the 36-byte entity, 7 is "TRIANG" plus NUL, and
			// 4 is the vertex count; the vertex block then ends at the breakline count.
			this.m_oFstream.Position+=45;
			this.m_oFstream.Position+=7;
			this.m_oFstream.Position+=4;
			this.m_oFstream.Position+=iVtxCount*Marshal.SizeOf(typeof(_cMdtVertex));
			int iNumBreaklines=this.m_oFreader.ReadInt32();
			// Each breakline entry is a 10-character name plus a short, and a negative or
			// oversized count leaves the mesh without breaklines or triangles.
			if(iNumBreaklines<0 || (long)iNumBreaklines*(10+Marshal.SizeOf(typeof(short)))>this.GetRemainingBytes())
			{
				this.m_oFstream.Seek(lOriginalPos,SeekOrigin.Begin);
				return oMesh;
			}
			if(iNumBreaklines>0)
			{
				cMesh._cBreaklines oBreaklines=new cMesh._cBreaklines(iNumBreaklines);
				string sBreakfname=null;
				for(i=0;i<iNumBreaklines ;i++)
				{
					sBreakfname=new string(this.m_oFreader.ReadChars(10));
					// A name such as "C=12" padded with NULs becomes "12" once the NULs and the
					// two-character prefix are removed, giving feature 12.
					iPos=Convert.ToInt32(sBreakfname.Replace("\0","").Substring(2));
					// For a duplicate feature the short is still read, so the next name stays
					// aligned.
					if(!oBreaklines.ContainsKey(iPos))
						oBreaklines.Add(new cMesh._cBreakline(iPos, this.m_oFreader.ReadInt16()));
					else
						iPos=this.m_oFreader.ReadInt16();
				}
				oMesh.Breaklines=oBreaklines;
				// Sized from the in-memory triangle count, with three entries per triangle.
				oMesh.Breaklines.Indexes=new int[iRecordCount*3];
			}

			// TRIANGLES
			iRecordCount=this.m_oFreader.ReadInt32();
			// The triangle count is read again here from the file, and the reader must step past
			// this block to reach the boundary.
			if(iRecordCount==0 || this.m_oFreader.PeekChar()==-1)return oMesh;
			if(iRecordCount<0 || (long)iRecordCount*6*Marshal.SizeOf(typeof(int))>this.GetRemainingBytes())
			{
				this.m_oFstream.Seek(lOriginalPos,SeekOrigin.Begin);
				return oMesh;
			}
			// Triangle indexes already sit in m_oVtxIndexes, so only the breakline indexes are read
			// from the block, which is otherwise skipped to reach the boundary. Each record is 6
			// ints, or 24 bytes.
			if(iNumBreaklines>0)
			{
				_cMdtTriangle oTriangle=new _cMdtTriangle();
				for(i=0;i<iRecordCount ;i++)
				{
					oTriangle.Serialize(this.m_oFreader);
					oMesh.Breaklines.Indexes[3*i]=oTriangle.i1;
					oMesh.Breaklines.Indexes[3*i+1]=oTriangle.i2;
					oMesh.Breaklines.Indexes[3*i+2]=oTriangle.i3;
				}
			}
			else
				this.m_oFstream.Position+=(long)iRecordCount*6*Marshal.SizeOf(typeof(int));

			// Copies the list so that the 1-based stored numbers stay untouched.
			indexes=(int[])this.m_oVtxIndexes.ToArray(typeof(int));
			// Stored vertex numbers are 1-based, while the mesh uses 0-based indexes.
			for(i=0;i<indexes.Length ;i++)indexes[i]--;

			double dR=1.0/this.m_dDivToUOR;
			// Converts every stored vertex back to real coordinates.
			for(i=0;i<iVtxCount ;i++)
			{
				vtx=(_cMdtVertex)this.m_oVtxPoints[i];
				pts[i].x=this.m_oOrgToUOR.x + vtx.ix*dR;
				pts[i].y=this.m_oOrgToUOR.y + vtx.iy*dR;
				pts[i].z=this.m_oOrgToUOR.z + vtx.iz*dR;
			}


			// POLYGON
			if(this.m_oFreader.PeekChar()!=-1)
			{
				// Boundary layout: a 10-character name, a short point count, a 36-byte entity and
				// then the points.
				string sPolyfname=new string(this.m_oFreader.ReadChars(10));
				short iBoundarySize=this.m_oFreader.ReadInt16();
				_cMdtEntity oLimitEntity=new _cMdtEntity();
				oLimitEntity.Serialize(this.m_oFreader);
				// A negative count, or one that does not fit in the remaining bytes, gives an
				// empty boundary.
				if(iBoundarySize<0 || (long)iBoundarySize*Marshal.SizeOf(typeof(_cMdtVertex))>this.GetRemainingBytes())
					iBoundarySize=0;
				_cMdtVertex[] vtxs=new _cMdtVertex[iBoundarySize];
				IGisRecordset.ReadBufferedBytes(this.m_oFreader, iBoundarySize*Marshal.SizeOf(typeof(_cMdtVertex)), vtxs);
				tPoint3D[] boundPts=new tPoint3D[iBoundarySize];
				for(i=0;i<iBoundarySize ;i++)
				{
					boundPts[i].x=this.m_oOrgToUOR.x + vtxs[i].ix*dR;
					boundPts[i].y=this.m_oOrgToUOR.y + vtxs[i].iy*dR;
					boundPts[i].z=this.m_oOrgToUOR.z + vtxs[i].iz*dR;
				}
				oMesh.Boundary=new cElement();
				oMesh.Boundary.id=0;
				oMesh.Boundary.Type=eGeometryTypes.Polygon;
				oMesh.Boundary.Geometry.NumPoints=iBoundarySize;
				oMesh.Boundary.Geometry.pPoints=boundPts;
			}

			// Restores the stream position before the mesh takes the vertices.
			this.m_oFstream.Seek(lOriginalPos,SeekOrigin.Begin);

			oMesh.AddVertex(pts, indexes);
			return oMesh;
		}


		/// <summary>
		/// Writes a whole file from a mesh, applying OnResetTransform, when given, to every point
		/// and extent before scaling. It returns true, and I/O and conversion errors propagate to
		/// the caller.
		/// </summary>
		internal static bool SaveAs(string sOutputSourceName, cMesh oMesh, tPoint3D.ApplyTransformEventHandler OnResetTransform)
		{
			bool bWritingCorrectionFile=false;
			double dDivToUOR=1000;


			using(FileStream oFile=new FileStream(sOutputSourceName, FileMode.Create, FileAccess.Write))
			{
				using(BinaryWriter oFwriter=new BinaryWriter(oFile, Encoding.ASCII))
				{
					int i, iMax, j, iCount;
					// The extent sets the scale, so it must cover every vertex that is written.
					cExtent oOriginalExtent=oMesh.NumVertices>0 ? oMesh.GetExtent() : cExtent.Empty;
					if(OnResetTransform!=null)
						oOriginalExtent=(cExtent)OnResetTransform(oOriginalExtent.Clone());

					// Divides the scale by 10 until each scaled extent coordinate fits in Int32,
					// since Convert.ToInt32 throws on overflow; xHigh 3,000,000 gives 3e9 at 1000,
					// too large, and 3e8 at 100.
					while(true)
					{
						try
						{
							Convert.ToInt32(dDivToUOR*oOriginalExtent.xLow);
							Convert.ToInt32(dDivToUOR*oOriginalExtent.yLow);
							Convert.ToInt32(dDivToUOR*oOriginalExtent.zLow);
							Convert.ToInt32(dDivToUOR*oOriginalExtent.xHigh);
							Convert.ToInt32(dDivToUOR*oOriginalExtent.yHigh);
							Convert.ToInt32(dDivToUOR*oOriginalExtent.zHigh);
							break;
						}
						catch
						{
							bWritingCorrectionFile=true;dDivToUOR/=10.0;
						}
					}

					// Signature plus NUL make 9 bytes, and with the nine integers below they make
					// the 45 bytes that GetMesh skips.
					oFwriter.Write("MDTOP003".ToCharArray());
					oFwriter.Write('\0');
					oFwriter.Write(Convert.ToInt32(dDivToUOR*oOriginalExtent.xLow));
					oFwriter.Write(Convert.ToInt32(dDivToUOR*oOriginalExtent.yLow));
					oFwriter.Write(Convert.ToInt32(dDivToUOR*oOriginalExtent.zLow));
					oFwriter.Write(Convert.ToInt32(dDivToUOR*oOriginalExtent.xHigh));
					oFwriter.Write(Convert.ToInt32(dDivToUOR*oOriginalExtent.yHigh));
					oFwriter.Write(Convert.ToInt32(dDivToUOR*oOriginalExtent.zHigh));
					// A fixed value and two zeros fill the entity's third vertex.
					oFwriter.Write(494919);
					oFwriter.Write(0);
					oFwriter.Write(0);
					oFwriter.Write("TRIANG".ToCharArray());
					oFwriter.Write('\0');

					tPoint3D[] oVertices=oMesh.Vertices;
					oFwriter.Write(oMesh.NumVertices);
					for(i=0, iMax=oMesh.NumVertices; i<iMax ;i++)
					{
						tPoint3D oVtx=oVertices[i];
						if(OnResetTransform!=null)
							oVtx=(tPoint3D)OnResetTransform(oVtx);
						// Convert.ToInt32 rounds to the nearest integer, with halves going to
						// even, while ToMdtVertex truncates.
						oFwriter.Write(Convert.ToInt32(dDivToUOR*oVtx.x));
						oFwriter.Write(Convert.ToInt32(dDivToUOR*oVtx.y));
						oFwriter.Write(Convert.ToInt32(dDivToUOR*oVtx.z));
					}

					cMesh._cBreaklines oBreaklines=oMesh.Breaklines;
					if(oBreaklines!=null && oBreaklines.Count>0)
					{
						cMesh._cBreakline oBreakline=null;
						string sFeatureName=null;
						oFwriter.Write(oBreaklines.Count);
						for(i=0, iMax=oBreaklines.Count ;i<iMax ;i++)
						{
							oBreakline=(cMesh._cBreakline)oBreaklines[i];
							// Feature 57 becomes "C=57" followed by six NULs, filling the
							// 10-character slot.
							sFeatureName=string.Format("C={0}", oBreakline.idFeature.ToString());
							oFwriter.Write(sFeatureName.ToCharArray());
							for(j=0, iCount=10-sFeatureName.Length ;j<iCount ;j++)
								oFwriter.Write('\0');
							// Convert.ToInt16 throws when an element count is above 32767.
							oFwriter.Write(Convert.ToInt16(oBreakline.NumElements));
						}
					}
					else
						oFwriter.Write(0);

					int[] oIndexes=oMesh.Indexes;
					int[] oBreakIndexes=oBreaklines!=null ? oBreaklines.Indexes : null;
					// Mesh indexes are 0-based, and the file stores them plus one.
					oFwriter.Write(oMesh.NumTriangles);
					for(i=0, iMax=oMesh.NumTriangles, j=0 ;i<iMax ;i++,j+=3)
					{
						oFwriter.Write(oIndexes[j]+1);
						oFwriter.Write(oIndexes[j+1]+1);
						oFwriter.Write(oIndexes[j+2]+1);
						// Breakline indexes are copied when the mesh has them, otherwise -1 is
						// written for each triangle.
						if(oBreakIndexes!=null)
						{
							oFwriter.Write(oBreakIndexes[j]);
							oFwriter.Write(oBreakIndexes[j+1]);
							oFwriter.Write(oBreakIndexes[j+2]);
						}
						else
						{
							oFwriter.Write(-1);
							oFwriter.Write(-1);
							oFwriter.Write(-1);
						}
					}

					// POLYGON
					oFwriter.Write("C=LIMITE".ToCharArray());
					// "C=LIMITE" plus two NULs fills the same 10-character slot as the breakline
					// names.
					oFwriter.Write('\0');
					oFwriter.Write('\0');
					if(oMesh.Boundary!=null && oMesh.Boundary.Geometry.NumPoints>0)//poly
					{
						cParts oPart=oMesh.Boundary.Geometry;
						// Point count as a short, then the boundary's own extent and three zeros
						// form the 36-byte entity.
						oFwriter.Write(Convert.ToInt16(oPart.NumPoints));

						oOriginalExtent=oMesh.Boundary.GetExtent();
						if(OnResetTransform!=null)
							oOriginalExtent=(cExtent)OnResetTransform(oOriginalExtent.Clone());
						oFwriter.Write(Convert.ToInt32(dDivToUOR*oOriginalExtent.xLow));
						oFwriter.Write(Convert.ToInt32(dDivToUOR*oOriginalExtent.yLow));
						oFwriter.Write(Convert.ToInt32(dDivToUOR*oOriginalExtent.zLow));
						oFwriter.Write(Convert.ToInt32(dDivToUOR*oOriginalExtent.xHigh));
						oFwriter.Write(Convert.ToInt32(dDivToUOR*oOriginalExtent.yHigh));
						oFwriter.Write(Convert.ToInt32(dDivToUOR*oOriginalExtent.zHigh));
						
						oFwriter.Write(0); oFwriter.Write(0); oFwriter.Write(0);
						oVertices=oPart.pPoints;

						for(i=0, iMax=oPart.NumPoints;i<iMax;i++)
						{
							tPoint3D pt=oVertices[i];
							if(OnResetTransform!=null)
								pt=(tPoint3D)OnResetTransform(pt);

							oFwriter.Write(Convert.ToInt32(dDivToUOR*pt.x));
							oFwriter.Write(Convert.ToInt32(dDivToUOR*pt.y));
							oFwriter.Write(Convert.ToInt32(dDivToUOR*pt.z));
						}
					}
					else
          {
              // With no boundary, an int zero and a zeroed entity are written.
              oFwriter.Write(0);
              _cMdtEntity oEntity = new _cMdtEntity();
              oEntity.Serialize(oFwriter);
          }
				}
			}

			// The sidecar holds a zero origin and the reduced divisor, and for a name ending in
			// ".mdt" it is the file Open reads back; a stale sidecar is deleted so an older scale
			// is not applied.
			if(bWritingCorrectionFile)
			{
				using(StreamWriter oStreamWriter=new StreamWriter(sOutputSourceName+"org"))
				{
					oStreamWriter.WriteLine("0");
					oStreamWriter.WriteLine("0");
					oStreamWriter.WriteLine("0");
					oStreamWriter.WriteLine(Convert.ToString(dDivToUOR, ClassHelper.EngCultureInfo));
				}
			}
			else if(File.Exists(sOutputSourceName+"org"))
				File.Delete(sOutputSourceName+"org");

			return true;
		}


		bool Rewrite(string sOutputSourceName)
		{
			// Does nothing unless the file is writable and has unsaved edits.
			if(this.m_oFwriter==null || !this.m_bNeedFlushing)return false;

			bool bWritingCorrectionFile=false;
			double dDivToUOR=this.m_dDivToUOR;


			// 52 is the 45-byte header plus "TRIANG" and NUL; the vertex count of the file on disk
			// locates the breakline block, whose raw bytes are copied over unchanged.
			this.m_oFstream.Position=52;
			int iNumVertices=this.m_oFreader.ReadInt32();
			this.m_oFstream.Position+=iNumVertices*12;
			int iFieldsCount=this.m_oFreader.ReadInt32();
			// The block is kept only when it fits in the remaining bytes, otherwise a zero count
			// is written.
			byte[] oViewFields=iFieldsCount>0 && (long)iFieldsCount*(10*Marshal.SizeOf(typeof(char))+Marshal.SizeOf(typeof(short)))<=this.GetRemainingBytes() ? this.m_oFreader.ReadBytes(iFieldsCount*(10*Marshal.SizeOf(typeof(char))+Marshal.SizeOf(typeof(short)))) : null;

			// The old contents must be read before this point, because FileMode.Create below
			// truncates the same file.
			if(this.m_oFwriter!=null)
			{
				this.m_oFwriter.Close();
				this.m_oFwriter=null;
			}
			if(this.m_oFreader!=null)
			{
				this.m_oFreader.Close();
				this.m_oFreader=null;
			}
			if(this.m_oFstream!=null)
			{
				this.m_oFstream.Close();
				this.m_oFstream=null;
			}
			this.m_oFstream=new FileStream(sOutputSourceName, FileMode.Create, FileAccess.ReadWrite);
			this.m_oFreader=new BinaryReader(this.m_oFstream);
			this.m_oFwriter=new BinaryWriter(this.m_oFstream, System.Text.Encoding.ASCII);

			// Same scale-reduction loop as SaveAs, but measured from the origin.
			while(true)
			{
				try
				{
					Convert.ToInt32(dDivToUOR*(this.m_oExtent.xLow-this.m_oOrgToUOR.x));
					Convert.ToInt32(dDivToUOR*(this.m_oExtent.yLow-this.m_oOrgToUOR.y));
					Convert.ToInt32(dDivToUOR*(this.m_oExtent.zLow-this.m_oOrgToUOR.z));
					Convert.ToInt32(dDivToUOR*(this.m_oExtent.xHigh-this.m_oOrgToUOR.x));
					Convert.ToInt32(dDivToUOR*(this.m_oExtent.yHigh-this.m_oOrgToUOR.y));
					Convert.ToInt32(dDivToUOR*(this.m_oExtent.zHigh-this.m_oOrgToUOR.z));
					break;
				}
				catch
				{
					bWritingCorrectionFile=true;dDivToUOR/=10.0;
				}
			}
			this.m_oFwriter.Write("MDTOP003".ToCharArray());
			this.m_oFwriter.Write('\0');
			this.m_oFwriter.Write(Convert.ToInt32(dDivToUOR*(this.m_oExtent.xLow-this.m_oOrgToUOR.x)));
			this.m_oFwriter.Write(Convert.ToInt32(dDivToUOR*(this.m_oExtent.yLow-this.m_oOrgToUOR.y)));
			this.m_oFwriter.Write(Convert.ToInt32(dDivToUOR*(this.m_oExtent.zLow-this.m_oOrgToUOR.z)));
			this.m_oFwriter.Write(Convert.ToInt32(dDivToUOR*(this.m_oExtent.xHigh-this.m_oOrgToUOR.x)));
			this.m_oFwriter.Write(Convert.ToInt32(dDivToUOR*(this.m_oExtent.yHigh-this.m_oOrgToUOR.y)));
			this.m_oFwriter.Write(Convert.ToInt32(dDivToUOR*(this.m_oExtent.zHigh-this.m_oOrgToUOR.z)));
			this.m_oFwriter.Write(494919);
			this.m_oFwriter.Write(0);
			this.m_oFwriter.Write(0);
			this.m_oFwriter.Write("TRIANG".ToCharArray());
			this.m_oFwriter.Write('\0');
			this.m_oFwriter.Write(this.m_oVtxPoints.Count);
			// Rescales the stored integers when the divisor dropped; going from 1000 to 100 gives
			// 0.1, so 12346 becomes 1234.6 and is rounded to 1235.
			double dScale=dDivToUOR/this.m_dDivToUOR;
			for(int i=0, iMax=this.m_oVtxPoints.Count ;i<iMax ;i++)
			{
				_cMdtVertex vtx=(_cMdtVertex)this.m_oVtxPoints[i];
				this.m_oFwriter.Write(Convert.ToInt32(vtx.ix*dScale));
				this.m_oFwriter.Write(Convert.ToInt32(vtx.iy*dScale));
				this.m_oFwriter.Write(Convert.ToInt32(vtx.iz*dScale));
			}
			if(oViewFields!=null && iFieldsCount>0)
			{
				this.m_oFwriter.Write(iFieldsCount);
				this.m_oFwriter.Write(oViewFields);
			}
			else
				this.m_oFwriter.Write(0);

			// TRIANGLES
			ArrayList oVtxIndexes=new ArrayList(this.m_oVtxIndexes.Count);
			// Deleted triangles, marked with -1, are dropped, so record numbers after a deletion
			// shift down.
			for(int i=0, iCount=this.m_oVtxIndexes.Count ;i<iCount ;i++)
			{
				if((int)this.m_oVtxIndexes[i]!=-1)
					oVtxIndexes.Add(this.m_oVtxIndexes[i]);
			}
			this.m_oVtxIndexes=oVtxIndexes;
			this.m_oFwriter.Write(this.m_oVtxIndexes.Count/3);
			for(int i=0, iMax=this.m_oVtxIndexes.Count/3, j=0 ;i<iMax ;i++,j+=3)
			{
				this.m_oFwriter.Write((int)this.m_oVtxIndexes[j]);
				this.m_oFwriter.Write((int)this.m_oVtxIndexes[j+1]);
				this.m_oFwriter.Write((int)this.m_oVtxIndexes[j+2]);
				// Breakline indexes are not kept in memory, so every triangle is written with -1.
				this.m_oFwriter.Write(-1);
				this.m_oFwriter.Write(-1);
				this.m_oFwriter.Write(-1);
			}

			// POLYGON
			this.m_oFwriter.Write("C=LIMITE".ToCharArray());
			this.m_oFwriter.Write('\0');
			this.m_oFwriter.Write('\0');
			// The boundary is written empty: an int zero and a zeroed entity.
			this.m_oFwriter.Write(0);
			_cMdtEntity oLimitEntity=new _cMdtEntity();
			oLimitEntity.Serialize(this.m_oFwriter);

			this.m_oFstream.Position=0;
			// The sidecar is needed whenever scaling used a non-empty origin or a reduced divisor,
			// so that Open can restore both.
			if(bWritingCorrectionFile || !this.m_oOrgToUOR.IsEmpty())
			{
				using(StreamWriter oStreamWriter=new StreamWriter(sOutputSourceName+"org"))
				{
					oStreamWriter.WriteLine(Convert.ToString(this.m_oOrgToUOR.x, ClassHelper.EngCultureInfo));
					oStreamWriter.WriteLine(Convert.ToString(this.m_oOrgToUOR.y, ClassHelper.EngCultureInfo));
					oStreamWriter.WriteLine(Convert.ToString(this.m_oOrgToUOR.z, ClassHelper.EngCultureInfo));
					oStreamWriter.WriteLine(Convert.ToString(dDivToUOR, ClassHelper.EngCultureInfo));
				}
			}
			return true;
		}

		#region IGisRecordset Members

		/// <summary>
		/// Evento sobreescrito
		/// Abre un fichero MDT
		/// </summary>
		/// <param name="sSourceName">Nombre fichero (con el MDT)</param>
		/// <param name="bReadOnly">Abrir solo para lectura o no</param>
		/// <param name="oUserParameters">Tabla con parámetros de conexión</param>
		/// <returns>Devuelve si se ha podido o no</returns>
		public override bool Open(string sSourceName, bool bReadOnly, Hashtable oUserParameters)
		{
			// Only one file per instance; Close must run before another Open.
			if(this.m_oFstream!=null) throw new Exception("Ya existe un fichero MDT abierto. Ciérrelo antes de abrir otro.");

			// Sidecar path for "terrain.mdt" is "terrain.mdtorg" in the same folder, holding
			// origin x, y, z and the divisor, one per line.
			string sFilesrg=String.Concat(Path.GetDirectoryName(sSourceName), Path.DirectorySeparatorChar, Path.GetFileNameWithoutExtension(sSourceName), ".mdtorg");
			if(File.Exists(sFilesrg))
			{
				// Parse errors are swallowed, and values read before the failure stay set.
				try
				{
					TextReader oFile=new StreamReader(sFilesrg);
					CultureInfo oEpochInfo=new CultureInfo("en-us");
					this.m_oOrgToUOR.x=Convert.ToDouble(oFile.ReadLine(), oEpochInfo);
					this.m_oOrgToUOR.y=Convert.ToDouble(oFile.ReadLine(), oEpochInfo);
					this.m_oOrgToUOR.z=Convert.ToDouble(oFile.ReadLine(), oEpochInfo);
					this.m_dDivToUOR=Convert.ToDouble(oFile.ReadLine(), oEpochInfo);
					oFile.Close();
				}
				catch(Exception e) 
				{
					string sDetail=e.Message;
				}
			}

			try
			{
				// Read-only opens get no writer, so edits return -1 or false and no vertex hash is
				// built.
				this.m_oFstream=new FileStream(sSourceName, FileMode.Open, bReadOnly ? FileAccess.Read : FileAccess.ReadWrite);
				this.m_oFreader=new BinaryReader(this.m_oFstream, System.Text.Encoding.ASCII);
				if(!bReadOnly)this.m_oFwriter=new BinaryWriter(this.m_oFstream, System.Text.Encoding.ASCII);

				this.m_sFileName=sSourceName;
				// Loads all vertices and triangles, then starts at record 0.
				this.GetRecordCount();
				this.SetCurrentFpos(0);
			}
			catch(Exception e)
			{
				// Releases whatever was opened and rethrows with the file name in the message.
				if(this.m_oFwriter!=null)
				{
					this.m_oFwriter.Close();
					this.m_oFwriter=null;
				}
				if(this.m_oFreader!=null)
				{
					this.m_oFreader.Close();
					this.m_oFreader=null;
				}
				if(this.m_oFstream!=null)
				{
					this.m_oFstream.Close();
					this.m_oFstream=null;
				}
				throw new Exception(string.Format("No ha sido posible abrir el fichero MDT ({0})\nError={1}", sSourceName, e.Message));
			}
			if(this.m_oFstream!=null)
			{
				this.GetTableDef();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Evento sobreescrito
		/// Crea un nuevo fichero MDT *
		/// </summary>
		/// <param name="sSourceName">Path</param>
		/// <param name="oSeedRecordset">Seed</param>
		/// <param name="oUserParameters">Parámetros del usuario</param>
		/// <returns>Devuelve si el fichero se ha podido o no crear</returns>
		public override bool Create(string sSourceName, IGisRecordset oSeedRecordset,	Hashtable oUserParameters)
		{
			// Writes a file holding an empty mesh, then reopens it for writing.
			cMesh oMesh=new cMesh(eGeometryTypes.Polygon);
			return cMdtFileIO.SaveAs(sSourceName, oMesh, null) ? this.Open(sSourceName, false, oUserParameters) : false;
		}

		/// <summary>
		/// Evento sobreescrito
		/// Cierra el fichero MDT actual
		/// </summary>
		public override void Close()
		{
			// Pending edits are written to the same file name before the streams close.
			if(this.m_bNeedFlushing)this.Rewrite(this.m_sFileName);
			if(this.m_oFields!=null)
			{
				this.m_oFields.Clear();
				this.m_oFields=null;
			}
			if(this.m_oFwriter!=null)
			{
				this.m_oFwriter.Close();
				this.m_oFwriter=null;
			}
			if(this.m_oFreader!=null)
			{
				this.m_oFreader.Close();
				this.m_oFreader=null;
			}
			if(this.m_oFstream!=null)
			{
				this.m_oFstream.Close();
				this.m_oFstream=null;
			}
			if(this.m_oVtxHashXY!=null)
			{
				this.m_oVtxHashXY.Clear();
				this.m_oVtxHashXY=null;
			}
			// Restores the defaults so the next Open starts with no origin and a divisor of 1000.
			this.m_oVtxPoints=null;
			this.m_oVtxIndexes=null;
			this.m_bNeedFlushing=false;
			this.m_oOrgToUOR=tPoint3D.Empty;
			this.m_dDivToUOR=1000;
			this.m_sFileName=string.Empty;
			this.m_iRecordCount=this.m_iRecordIndex=0;
			this.m_oExtent.Dummy();
		}

		/// <summary>
		/// Evento sobreescrito
		/// Para saber si el fichero MDT se está abierto y listo para su utilización
		/// </summary>
		/// <returns>Devuelve si el fichero MDT se está abierto y listo para su utilización</returns>
		public override bool IsOpen()
		{
			// Open means a stream exists, is readable and has a handle.
			return (this.m_oFstream==null || !this.m_oFstream.CanRead || this.m_oFstream.SafeFileHandle==null)==false;
		}

		/// <summary>
		/// Evento sobreescrito
		/// Saber el path del fichero MDT
		/// </summary>
		/// <returns>Devuelve el path del fichero MDT</returns>
		public override string GetSourceName()
		{
			return this.m_sFileName;
		}

		/// <summary>
		/// Evento sobreescrito
		/// Saber la "tabla"
		/// </summary>
		/// <returns>Devuelve la "tabla" de un fichero MDT</returns>
		public override string GetTableName()
		{
			return Path.GetFileNameWithoutExtension(this.m_sFileName);
		}

		/// <summary>
		/// Evento sobreescrito
		/// Saber la definición de la tabla
		/// </summary>
		/// <returns>Devuelve la definción de la tala</returns>
		public override cFieldsDef GetTableDef()
		{
			// The four fields are built once and then shared until Close.
			if(this.m_oFields==null && this.m_oFstream!=null)
			{
				this.m_oFields=new cFieldsDef();
				this.m_oFields.Add(new cFieldDef("shape", ePropertyTypes.Geometry, -1, 0));
				this.m_oFields.Add(new cFieldDef("fpos", ePropertyTypes.Integer, -1, 0));
				this.m_oFields.Add(new cFieldDef("feature", ePropertyTypes.Integer, -1, 0));
				this.m_oFields.Add(new cFieldDef("mslink", ePropertyTypes.Integer, -1, 0));
			}
			return this.m_oFields;
		}


		/// <summary>
		/// Evento sobreescrito
		/// Saber el número de registros
		/// </summary>
		/// <returns>Devuelve el número de registros</returns>
		public override int GetRecordCount()
		{
			// A positive count is cached, while zero triggers a fresh load on every call.
			if(this.m_oFstream==null || this.m_iRecordCount>0)return this.m_iRecordCount;


			bool bFastLoad=false;
			int[] pFposArray=null;
			// When a quadtree header supplies both an fpos array and a count, the extent is taken
			// from it and the extent pass below is skipped; otherwise its count and extent are
			// discarded.
			if(IGisRecordset.ReadQuadTreeHeader(this.m_sFileName, ref this.m_oExtent, ref this.m_iRecordCount, ref pFposArray))
			{
				if(pFposArray!=null && this.m_iRecordCount>0)
				{
					pFposArray=null;
					bFastLoad=true;
				}
				else
				{
					this.m_iRecordCount=0;
					this.m_oExtent.Dummy();
				}
			}


			if(this.m_oFstream.Position>=this.m_oFstream.Length)
				return 0;
			long lFilePos=this.m_oFstream.Position;
			this.m_oFstream.Seek(0, SeekOrigin.Begin);
			// Skips the signature and the header entity, the same 45 bytes that GetMesh skips.
			this.m_oFreader.ReadChars(9);//MDTOP003+'\0'
			_cMdtEntity oDummyEntity=new _cMdtEntity();
			oDummyEntity.Serialize(this.m_oFreader);
			// PeekChar returns -1 at the end of the stream, meaning the file is truncated.
			if(this.m_oFreader.PeekChar()==-1)return 0;
			this.m_oFreader.ReadChars(7);//TRIANG+'\0'
			if(this.m_oFreader.PeekChar()==-1)return 0;
			int iNumVertices=this.m_oFreader.ReadInt32(), i=0;
			if(iNumVertices==0 || this.m_oFreader.PeekChar()==-1)return 0;
			// Rejects negative counts and counts larger than the bytes that are left.
			if(iNumVertices<0 || (long)iNumVertices*Marshal.SizeOf(typeof(_cMdtVertex))>this.GetRemainingBytes())return 0;
			_cMdtVertex[] vtxs=new _cMdtVertex[iNumVertices];
			IGisRecordset.ReadBufferedBytes(this.m_oFreader, iNumVertices*Marshal.SizeOf(typeof(_cMdtVertex)), vtxs);
			this.m_oVtxPoints=new ArrayList(iNumVertices);
			this.m_oVtxPoints.AddRange(vtxs);
			// The hash is only needed for edits, so it is built only when a writer exists.
			if(this.m_oFwriter!=null)this.CreateVtxHashXY();
			int iFieldsCount=this.m_oFreader.ReadInt32();
			if(iFieldsCount<0 || (long)iFieldsCount*(10*Marshal.SizeOf(typeof(char))+Marshal.SizeOf(typeof(short)))>this.GetRemainingBytes())return 0;
			// Skips the breakline block of 10 characters plus a short per entry.
			this.m_oFstream.Position=iFieldsCount*(10*Marshal.SizeOf(typeof(char))+Marshal.SizeOf(typeof(short)))+this.m_oFstream.Position;
			this.m_iRecordCount=this.m_oFreader.ReadInt32();
			if(this.m_iRecordCount==0 || this.m_oFreader.PeekChar()==-1)return 0;
			if(this.m_iRecordCount<0 || (long)this.m_iRecordCount*6*Marshal.SizeOf(typeof(int))>this.GetRemainingBytes())
			{
				this.m_iRecordCount=0;
				return 0;
			}
			// Keeps the three vertex numbers of each 6-int record and drops the breakline indexes.
			int[] indexes=new int[this.m_iRecordCount*3];
			int[] triangles=new int[this.m_iRecordCount*6];
			IGisRecordset.ReadBufferedBytes(this.m_oFreader, this.m_iRecordCount*6*Marshal.SizeOf(typeof(int)), triangles);
			i=0;
			int iTriangle=i;int iPos=i;int j;
			// Records [a,b,c,d,e,f] and [g,h,i,j,k,l] give indexes [a,b,c,g,h,i].
			for(j=0 ;j<this.m_iRecordCount ;j++)
			{
				indexes[iPos++]=triangles[iTriangle++];
				indexes[iPos++]=triangles[iTriangle++];
				indexes[iPos++]=triangles[iTriangle++];
				iTriangle+=3;
			}
			// Any vertex number outside 1 to iNumVertices makes the whole recordset count as
			// empty.
			for(j=0 ;j<indexes.Length ;j++)
			{
				if(indexes[j]<1 || indexes[j]>iNumVertices)
				{
					this.m_iRecordCount=0;
					return 0;
				}
			}
			this.m_oVtxIndexes=new ArrayList(this.m_iRecordCount*3);
			this.m_oVtxIndexes.AddRange(indexes);

			if(bFastLoad)return this.m_iRecordCount;

			tPoint3D[] pts=new tPoint3D[3];
			if(this.m_iRecordCount>0)
			{
				// The z bounds are reset so the Add calls take them from the triangle points.
				this.m_oExtent.zLow=double.MaxValue;
				this.m_oExtent.zHigh=double.MinValue;
			}
			for(j=0 ;j<this.m_iRecordCount ;j++)
			{
				this.ReadVtxTriangle(j, pts);
				this.m_oExtent.Add(pts[0]);this.m_oExtent.Add(pts[1]);this.m_oExtent.Add(pts[2]);
			}

			// Puts the shared stream back where the caller left it.
			this.m_oFstream.Seek(lFilePos, SeekOrigin.Begin);
			return this.m_iRecordCount;
		}

		/// <summary>
		/// Evento sobreescrito
		/// Saber el valor de un campo dado un índice
		/// </summary>
		/// <param name="index">Índice del campo</param>
		/// <returns>Devuelve el valor del campo</returns>
		public override object GetFieldValue(int index)
		{
			// Shape returns null, fpos and mslink both return the current record index, and
			// feature is the constant 9999.
			switch(index)
			{
				case 0:return null;
				case 1:
				case 3:
					return this.m_iRecordIndex;
				case 2: return 9999;
				default:return null;
			}
		}


		/// <summary>
		/// Evento sobreescrito
		/// Moverse a cierto registro
		/// </summary>
		/// <param name="index">Índice del registro</param>
		public override void MoveTo(int index)
		{
			SetCurrentFpos(index);
		}


		/// <summary>
		/// Evento sobreescrito
		/// Saber el tipo del Shape
		/// </summary>
		/// <returns>Devuelve el tipo del Shape</returns>
		public override eShapeFileType GetShapeType()
		{
			return eShapeFileType.PolygonZ;
		}


		/// <summary>
		/// Evento sobreescrito
		/// Cargar el array del Fpos
		/// </summary>
		/// <param name="ppFposArray">Array de los Fpos</param>
		/// <param name="bAssignMemory">Sobreescribir o no el nuevo</param>
		/// <returns>Devuelve si el array se ha cargado correctamente</returns>
		public override bool LoadFposArray(ref int[] ppFposArray, bool bAssignMemory)
		{
			// Each entry receives the first vertex number of a triangle, or -1 for a deleted one;
			// without bAssignMemory the caller's array must hold the record count, or the
			// exception is caught and false is returned.
			if(this.m_oFstream==null||this.m_iRecordCount<=0)return false;
			try
			{
				if(bAssignMemory)ppFposArray=new int[this.m_iRecordCount];
				for(int i=0, j=0 ;i<this.m_iRecordCount ;i++, j+=3)
					ppFposArray[i]=(int)this.m_oVtxIndexes[j];
				return true;
			}
			catch(Exception e)
			{
				string sDetail=e.Message;
				return false;
			}
		}

		/// <summary>
		/// Evento sobreescrito
		/// Saber la extensión del fichero MDT
		/// </summary>
		/// <returns>Devuelve la extensión del MDT</returns>
		public override cExtent GetExtent()
		{
			// Forces the lazy load so the extent is filled in.
			this.GetRecordCount();
			return this.m_oExtent;
		}


		/// <summary>
		/// Evento sobreescrito
		/// Recibe la definición del elemento dado un índice
		/// </summary>
		public override bool GetElementDef(int index, cElement oElement)
		{
			if(this.m_oFstream==null)return false;

			if(!this.SetCurrentFpos(index))
				return false;
			// Deleted triangles report no element.
			if((int)this.m_oVtxIndexes[3*index]==-1)return false;

			oElement.Type=eGeometryTypes.Polygon;

			// Four points describe the triangle as a closed ring.
			oElement.Geometry.NumPoints=4;

			tPoint3D[] pts=new tPoint3D[3];
			this.ReadVtxTriangle(index, pts);
			oElement.pExtent.Dummy3D();oElement.pExtent.Add(pts[0]);oElement.pExtent.Add(pts[1]);oElement.pExtent.Add(pts[2]);
			return oElement.Type!=eGeometryTypes.Null;
		}

		/// <summary>
		/// Evento sobreescrito
		/// Recibe un elemento en base a su índice
		/// </summary>
		/// <param name="index">Índice del elemento</param>
		/// <param name="bReadingProperties">Leer o no sus propiedades</param>
		/// <returns>Devuelve el elemento</returns>
		public override bool GetElement(int index, cElement oElement, bool bReadingProperties)
		{
			if(this.m_oFstream==null)return false;

			if(!this.SetCurrentFpos(index))
				return false;

			if((int)this.m_oVtxIndexes[3*index]==-1)return false;
			// pPoints must hold at least four points, since the fourth closes the ring.
			this.ReadVtxTriangle(index, oElement.Geometry.pPoints);
			oElement.Geometry.pPoints[3]=oElement.Geometry.pPoints[0];

      // Hay que asegurar que la normal siempre apunta hacia arriba para todos los triángulos que vienen del MDT
      if (new cPart(oElement.Geometry, 0).IsCCW())
      {
        // Swapping the first and third points reverses the winding, and the fourth is reset so the
        // ring stays closed.
        var vfirst = oElement.Geometry.pPoints[0];
        oElement.Geometry.pPoints[0] = oElement.Geometry.pPoints[2];
        oElement.Geometry.pPoints[2] = vfirst;
        oElement.Geometry.pPoints[3] = oElement.Geometry.pPoints[0];
      }

			return bReadingProperties ? this.GetElementProps(index, oElement) : true;
		}


		/// <summary>
		/// Only the first three points are used; it returns the record index, or -1 with fewer than
		/// three points or without a writer.
		/// </summary>
		private int UpdateElement(cElement oElement, bool bAddingRecord, int iElemFpos)
		{
			if(oElement.Geometry.NumPoints<3 || this.m_oFwriter==null)return -1;

			// Refrescar
			var oSource=oElement.Geometry.pPoints[0];
			var oTarget=oElement.Geometry.pPoints[1];
			var oDest=oElement.Geometry.pPoints[2];
			// On the first record, each axis whose scaled offset from the current origin overflows
			// Int32 moves its origin to the first point; x=5,000,000 at divisor 1000 gives 5e9, so
			// origin.x becomes 5,000,000.
			if(m_iRecordCount==0)
			{
				m_oExtent.Dummy3D();
				try
				{
					Convert.ToInt32(m_dDivToUOR*(oSource.x-m_oOrgToUOR.x));
				}
				catch{m_oOrgToUOR.x=oSource.x;}
				try
				{
					Convert.ToInt32(m_dDivToUOR*(oSource.y-m_oOrgToUOR.y));
				}
				catch{m_oOrgToUOR.y=oSource.y;}
				try
				{
					Convert.ToInt32(m_dDivToUOR*(oSource.z-m_oOrgToUOR.z));
				}
				catch{m_oOrgToUOR.z=oSource.z;}
			}
			m_oExtent.Add(oSource);m_oExtent.Add(oTarget);m_oExtent.Add(oDest);
			// A new record takes the next index, equal to the current count.
			if(bAddingRecord && iElemFpos==-1)iElemFpos=this.m_iRecordCount;

			// The first triangle is stored as given, without the x/y dedupe, and its numbers are
			// 1, 2 and 3.
			if(this.m_oVtxPoints==null)
			{
				this.m_oVtxPoints=new ArrayList(1024);
				this.m_oVtxPoints.Add(ToMdtVertex(oSource));
				this.m_oVtxPoints.Add(ToMdtVertex(oTarget));
				this.m_oVtxPoints.Add(ToMdtVertex(oDest));
				this.m_oVtxHashXY=new Hashtable(1024);
				AppendVtxHashXY(0);
				AppendVtxHashXY(1);
				AppendVtxHashXY(2);
				this.m_oVtxIndexes=new ArrayList(1024);
				this.m_oVtxIndexes.Add(1);this.m_oVtxIndexes.Add(2);this.m_oVtxIndexes.Add(3);
			}
			else
			{
				// Existing vertices are matched by truncated x/y only, so a matched vertex keeps
				// its stored z.
				int iVtxIndex=this.GetVtxIndex(oSource.x, oSource.y);
				int iVtxTarget=this.GetVtxIndex(oTarget.x, oTarget.y);
				int iVtxDest=this.GetVtxIndex(oDest.x, oDest.y);

				// New vertices go at the end of the list, and iPosition tracks the next free slot.
				int iPosition=this.m_oVtxPoints.Count;
				if(iVtxIndex==-1)
				{
					this.m_oVtxPoints.Add(this.ToMdtVertex(oSource));
					AppendVtxHashXY(iPosition);
					iVtxIndex=iPosition++;
				}
				if(iVtxTarget==-1)
				{
					this.m_oVtxPoints.Add(this.ToMdtVertex(oTarget));
					AppendVtxHashXY(iPosition);
					iVtxTarget=iPosition++;
				}
				if(iVtxDest==-1)
				{
					this.m_oVtxPoints.Add(this.ToMdtVertex(oDest));
					AppendVtxHashXY(iPosition);
					iVtxDest=iPosition++;
				}

				if(bAddingRecord)
				{
						m_oVtxIndexes.Add(iVtxIndex+1);
						m_oVtxIndexes.Add(iVtxTarget+1);
						m_oVtxIndexes.Add(iVtxDest+1);
				}
				else
				{
					// Overwrites the triplet in place; vertices the old triangle used stay in the
					// list.
					int i=3*iElemFpos;
					this.m_oVtxIndexes[i]=iVtxIndex+1;
					this.m_oVtxIndexes[i+1]=iVtxTarget+1;
					this.m_oVtxIndexes[i+2]=iVtxDest+1;
				}
			}
			this.m_bNeedFlushing=true;
			return iElemFpos;
		}


		/// <summary>
		/// Evento sobreescrito
		/// Guardar un elemento al final del registro actual
		/// </summary>
		/// <param name="oElement">Elemento</param>
		/// <param name="oUseProperties">Propiedades del elemento</param>
		/// <returns>El índice del nuevo elemento</returns>
		public override int AppendElement(cElement oElement, cProperty[] oUseProperties)
		{
			// The count grows only when the element was stored.
			int iElemFpos=this.UpdateElement(oElement, true, -1);
			if(iElemFpos!=-1)
			{
				this.m_iRecordCount++;
				return iElemFpos;
			}
			return -1;
		}

		/// <summary>
		/// Evento sobreescrito
		/// Actualizar un elemento en base a un índice
		/// </summary>
		/// <param name="index">Índice del elemento</param>
		/// <param name="oElement">Elemento Nuevo</param>
		/// <param name="oUseProperties">Array con todas las propiedades del elemento</param>
		public override int UpdateElement(int index, cElement oElement, cProperty[] oUseProperties)
		{
			// Only existing records can be replaced.
			if(index<0 || index>=this.m_iRecordCount)return -1;
			return this.UpdateElement(oElement, false, index);
		}

		/// <summary>
		/// Evento sobreescrito
		/// Borrar un elemento en base a un índice
		/// </summary>
		/// <param name="index">Índice del elemento</param>
		/// <returns>Devuelve si el elemento se ha borrado correctamente</returns>
		public override bool DeleteElement(int index)
		{
			// Marks the triplet -1 without changing the count; GetElement then skips it, and
			// Rewrite drops it when the file is written.
			if(index>=0 && index<this.m_iRecordCount && this.m_oFwriter!=null)
			{
				int i=3*index;
				this.m_oVtxIndexes[i]=-1;
				this.m_oVtxIndexes[i+1]=-1;
				this.m_oVtxIndexes[i+2]=-1;
				m_bNeedFlushing=true;
				return true;
			}
			return false;
		}
		#endregion
	}
}
