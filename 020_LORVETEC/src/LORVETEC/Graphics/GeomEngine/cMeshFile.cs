/*
 * Loads a mesh from a text or binary file, chosen by extension, into a cMesh, and writes a held
 * cMesh back out in one of the same formats. Open clears any current mesh, picks a reader, and
 * records FileName only when that reader reports success; SaveAs picks a writer the same way and
 * can pass every vertex through a transform delegate before writing it. The node, poly and smesh
 * readers are line-driven state machines with the same pattern: a header line gives counts, then
 * that many data lines follow, with 1-based indices in the file turned into 0-based indices in
 * memory. The writers produce that same layout, so a saved file can be read back by the matching
 * reader.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Text;
using System.Windows.Forms;


namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Contenedor de los datos geométricos de una malla.
	/// </summary>
	public class cMeshFile : IGorgObject, IDisposable
	{
		#region Parámetros y Propiedades
		
		/// <summary>
		/// The held mesh; a null value is what IsOpen, Close, GetExtent and the transform
		/// forwarders test for "no mesh loaded".
		/// </summary>
		protected cMesh m_oMesh;
		/// <summary>
		/// Set to the source path only after a successful Open, to a marker for in-memory meshes,
		/// and cleared by Close; Open's return value is derived from whether it is non-empty.
		/// </summary>
		public string FileName = string.Empty;
		
		public cMesh ObjectMesh	{
		    get	{
		        return m_oMesh;
		    }
		    set	{
		        m_oMesh = value;
		    }
		}
		
		#endregion

		#region Constructores
		
		public cMeshFile() 
		{
		}
		
		/// <summary>
		/// Wraps a mesh that came from memory rather than disk; the non-empty marker name makes the
		/// instance look loaded in the same way a file-backed one does.
		/// </summary>
		public cMeshFile(cMesh oMesh)
		{
			m_oMesh = new cMesh(oMesh);
			FileName = "_memory_";
		}
		
		/// <summary>
		/// Any read error surfaces through Open's message box, not as an exception, so a caller
		/// should check IsOpen afterwards.
		/// </summary>
		public cMeshFile(string sSourceName)
		{
			this.Open(sSourceName);
		}
		
		#endregion
		
		#region Liberar recursos

		// Finalizador
		~cMeshFile()
		{
			// Runs the same release path as Dispose, so the held mesh is disposed even if the
			// caller never disposed this object.
			Dispose();
		}
		
		// Elimina el recurso del sistema
		public void Dispose()
		{
			// Close is called only when a mesh is held, so disposing an empty instance leaves
			// FileName untouched.
			if(this.IsOpen()) this.Close();
		}
		#endregion

		public virtual Boolean IsOpen()
		{
			return (m_oMesh != null);
		}
		
		/// <summary>
		/// Returns true when FileName ends up non-empty; exceptions from the readers are caught
		/// here and shown to the user, and an unrecognised extension leaves bolValue false.
		/// </summary>
		public virtual Boolean Open(string sSourceName)
		{
			if(this.IsOpen()) this.Close();
			
			// The comparisons below are against lowercase extensions, so ".STL" and ".stl" both
			// reach the STL branch.
			string sValue = Path.GetExtension(sSourceName).ToLower();
            bool bolValue = false;
            
            try //Abrir malla desde archivo de texto
            {
                if(String.Compare(sValue, ".node") == 0)	bolValue = this.ReadFromNODE(sSourceName);
                else if(String.Compare(sValue, ".poly") == 0)	bolValue = this.ReadFromPOLY(sSourceName);
                else if(String.Compare(sValue, ".smesh") == 0)	bolValue = this.ReadFromMESH(sSourceName);
                else if(String.Compare(sValue, ".mdt") == 0)	bolValue = this.ReadFromMDTD(sSourceName);
                else if(String.Compare(sValue, ".stl") == 0)
                {
                	//Comprobar si el archivo está en formato texto o binario
                	bool bolIsText = false;
                    // The first line is read as text only to look for the "solid" keyword that
                    // starts ASCII STL files.
                    using (StreamReader oReader = new StreamReader(sSourceName))
                    {
                    	string sLine = oReader.ReadLine();
                        // A line shorter than five characters, or an empty file (null line),
                        // counts as binary.
                        bolIsText = (sLine != null) && (sLine.Length >= 5) && (sLine.Substring(0, 5).ToLower() == "solid");
                    }
                    if (bolIsText)
                    {
                        // Binary STL headers may also begin with "solid", so a second check is
                        // made: if the face count at byte 80 predicts the exact file length, the
                        // file is binary.
                        using (BinaryReader oBin = new BinaryReader(File.OpenRead(sSourceName)))
                        {
                            if (oBin.BaseStream.Length >= 84)
                            {
                                oBin.BaseStream.Seek(80, SeekOrigin.Begin);
                                // Example: a count of 10 predicts 84 + 50 * 10 = 584 bytes; a
                                // 584-byte file is then read as binary even though its first line
                                // starts with "solid".
                                bolIsText = (84L + 50L * oBin.ReadUInt32()) != oBin.BaseStream.Length;
                            }
                        }
                    }
                    
                    bolValue = bolIsText ? this.ReadFromASTL(sSourceName) : this.ReadFromBSTL(sSourceName);
                }
            }
            catch(Exception oEx)
            {
            	// The failure is reported to the user with the file name as caption, and execution
            	// continues so the method can still return a status.
            	MessageBox.Show(oEx.Message, Path.GetFileNameWithoutExtension(sSourceName), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            
            // A reader may already have assigned m_oMesh before returning false, but FileName is
            // only updated on success.
            if(bolValue) this.FileName = sSourceName;
            return (this.FileName.Length > 0);
        }
		
		/// <summary>
		/// Needs a held mesh whose geometry type is not Null; when OnResetTransform is given, each
		/// vertex is written as the delegate's result rather than as stored.
		/// </summary>
		public Boolean SaveAs(string sOutputSourceName, tPoint3D.ApplyTransformEventHandler OnResetTransform)
		{
			if(!this.IsOpen() || (this.m_oMesh.GeometryType == GeomEngine.eGeometryTypes.Null)) return false;
			
			string sValue = Path.GetExtension(sOutputSourceName).ToLower();
            bool bolValue = false;
            
            try //Guardar malla en archivo de texto
            {
                // Each writer returns true only if it finishes, so an exception or unknown
                // extension leaves the result false.
                if(String.Compare(sValue, ".node") == 0)	bolValue = this.SaveAsNODE(sOutputSourceName, OnResetTransform);
                else if(String.Compare(sValue, ".poly") == 0)	bolValue = this.SaveAsPOLY(sOutputSourceName, OnResetTransform);
                else if(String.Compare(sValue, ".smesh") == 0)	bolValue = this.SaveAsMESH(sOutputSourceName, OnResetTransform);
                else if(String.Compare(sValue, ".mdt") == 0)	bolValue = this.SaveAsMDTD(sOutputSourceName, OnResetTransform);
                else if(String.Compare(sValue, ".stl") == 0)    bolValue = this.SaveAsBSTL(sOutputSourceName, OnResetTransform);  // asume .stl in binary format
            }
            catch(Exception oEx)
            {
            	MessageBox.Show(oEx.Message, Path.GetFileNameWithoutExtension(sOutputSourceName), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            
            return bolValue;
        }
		
		public Boolean SaveAs(string sOutputSourceName)
		{
			return this.SaveAs(sOutputSourceName, null);
		}
		
        /// <summary>
        /// Disposes the mesh before dropping it, then clears FileName so IsOpen and Open's success
        /// test both see an empty instance.
        /// </summary>
        public virtual void Close()
		{
            if(m_oMesh != null) m_oMesh.Dispose();
            m_oMesh = null;
            FileName = string.Empty;
		}

        /// <summary>
        /// With no mesh, a new cExtent built with both flags true is returned in place of a mesh
        /// extent.
        /// </summary>
        public virtual cExtent GetExtent()
        {
            if(m_oMesh == null) return new cExtent(true, true);
            return m_oMesh.GetExtent();
        }

        #region Métodos de importación

        /// <summary>
        /// Binary STL layout: 80-byte header, 4-byte face count, then 50 bytes per face (normal,
        /// three vertices, 2 attribute bytes); equal vertex values are merged into one entry of the
        /// vertex list.
        /// </summary>
        private bool ReadFromBSTL(string sSourceName)
        {
            ArrayList oVertices = null;
            ArrayList oFaces = null;
            tPoint3D v;
            object   idx = null;
            Hashtable oHash = new Hashtable();

            #region STL Binary Format
            using (FileStream fs = new FileStream(sSourceName, FileMode.Open, FileAccess.Read))
            using (BinaryReader reader = new BinaryReader(fs, System.Text.Encoding.ASCII))
            {
                // A file of 80 bytes or less cannot hold the face count, so it is rejected before
                // reading.
                if (fs.Length <= 80) return false;
        		string sTitle = ClassHelper.ToString(reader.ReadBytes(80));
        		int numFaces = reader.ReadInt32();
                // Rejects negative counts and counts larger than the remaining bytes can hold; for
                // a 584-byte file, (584 - 84) / 50 = 10 faces at most.
                if ((numFaces < 0) || (numFaces > (fs.Length - 84) / 50)) return false;
                oVertices = new ArrayList(numFaces * 3);
                oFaces = new ArrayList(numFaces * 3);

				for(int i = 0; i < numFaces; i++) //Read triangles as [V1, V2, V3]
				{
					// The stored facet normal is skipped; only the vertex positions are kept.
					reader.ReadSingle();
					reader.ReadSingle();
					reader.ReadSingle();
					
					for(int j = 0; j < 3; j++)
					{
                        v = new tPoint3D(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                        // The hashtable maps a point to its index in oVertices, so a corner shared
                        // by several faces is stored once and referred to by index each time it
                        // recurs.
                        if ((idx = oHash[v]) == null)
                        {
                            oVertices.Add(v); oFaces.Add(idx = oVertices.Count - 1); oHash.Add(v, idx);
                        }
                        else
                        {
                            oFaces.Add(idx);
                        }
					}
					// The 2-byte attribute field ends each record and is discarded to keep the
					// reader aligned on the next face.
					reader.ReadBytes(2);
				}
            }
            #endregion

            if(oFaces == null) return false;
            m_oMesh = new cMesh(eGeometryTypes.Polygon, (tPoint3D[])oVertices.ToArray(typeof(tPoint3D)), (int[])oFaces.ToArray(typeof(int)));
            // Success needs at least one index and a whole number of triangles, three indices
            // each.
            return (oFaces.Count > 0) && ((oFaces.Count % 3) == 0);
        }

        /// <summary>
        /// ASCII STL is read by keeping only the "vertex" lines, in file order; facet, loop and
        /// endsolid lines fall through and are ignored, and every three vertices form one triangle.
        /// </summary>
        private bool ReadFromASTL(string sSourceName)
        {
            string     sLine;
            string[]   aData;
            ArrayList  oVertices = new ArrayList();
            ArrayList  oFaces = new ArrayList();
            tPoint3D   v;
            object     idx = null;
            Hashtable oHash = new Hashtable();

            //STL ASCII format
            using(StreamReader oFS = new StreamReader(sSourceName))
            {
                while((sLine = oFS.ReadLine()) != null)
                {
                    sLine = sLine.Trim();
                         // The "vertex" test is case-insensitive and needs more than six
                         // characters, so a bare keyword with no coordinates is skipped.
                         if((sLine.Length >  1) && (sLine[0] == '#'))                                                                   continue;
                    else if((sLine.Length >  6) && (sLine.Substring(0, 6).ToLower() == "vertex"))   
                    {
                        aData = ParseNoNullItems(sLine);
                        // Token 0 is the keyword; tokens 1 to 3 are x, y and z, and equal points
                        // are merged through the hashtable as in the binary reader.
                        v = new tPoint3D(ClassHelper.ToDouble(aData[1]), ClassHelper.ToDouble(aData[2]), ClassHelper.ToDouble(aData[3]));
                        if ((idx = oHash[v]) == null)
                        {
                            oVertices.Add(v); oFaces.Add(idx = oVertices.Count - 1); oHash.Add(v, idx);
                        }
                        else
                        {
                            oFaces.Add(idx);
                        }
                    }
				}
            }

            m_oMesh = new cMesh(eGeometryTypes.Polygon, (tPoint3D[])oVertices.ToArray(typeof(tPoint3D)), (int[])oFaces.ToArray(typeof(int)));
            return (oFaces.Count > 0) && ((oFaces.Count % 3) == 0);
        }

        /// <summary>
        /// The first data line is a header of at least four integers (count, dimension and two
        /// more); each following line is "index x y [z]", and lines past the declared count are
        /// ignored.
        /// </summary>
        private bool ReadFromNODE(string sSourceName)
		{
			string   sLine;
			string[] aData;
			bool     bolData0 = true;
			int      i = 0, numNodes = 0, dim = 2;
			tPoint3D[] vertices = null;

			using(StreamReader oFS = new StreamReader(sSourceName))
			{
				while((sLine = oFS.ReadLine()) != null)
				{
					sLine = sLine.Trim();
					// Lines of one character or less are skipped along with comments, so a lone
					// "0" line such as the trailing island and region counts the writers emit
					// never reaches the parser.
					if((sLine.Length <= 1) || (sLine[0] == '#'))	continue;

					if(bolData0)
					{
						aData    = ParseNoNullItems(sLine);
						numNodes = ClassHelper.ToInt32(aData[0]);
						dim      = ClassHelper.ToInt32(aData[1]);
						// The third and fourth header values are parsed but not kept; with fewer
						// than four tokens the indexing throws and Open reports the error.
						ClassHelper.ToInt32(aData[2]);
						ClassHelper.ToInt32(aData[3]);
						i        = 0;
						vertices = new tPoint3D[numNodes];

						bolData0 = false;
					}
					else if(numNodes > 0)
					{
						aData = ParseNoNullItems(sLine);

						// The node's own index in token 0 is ignored; nodes are stored in the
						// order they appear.
						vertices[i].x = ClassHelper.ToDouble(aData[1]);
						vertices[i].y = ClassHelper.ToDouble(aData[2]);
                        if (dim > 2) vertices[i].z = ClassHelper.ToDouble(aData[3]);
						
						// numNodes counts down to zero, which is what stops further lines being
						// taken as nodes.
						i++; numNodes--;
					}
				}
			}
			
			// A node file yields a point-only mesh with no connectivity.
			this.m_oMesh = new cMesh(eGeometryTypes.Point);
			this.m_oMesh.AddVertex(vertices);
			return true;
		}
		
		/// <summary>
		/// After the node header and nodes comes a segment header (count, marker) and then lines
		/// "index a b" with 1-based endpoints; a node count of zero means the nodes live in a
		/// companion .node file of the same name.
		/// </summary>
		private bool ReadFromPOLY(string sSourceName)
		{
			string   sLine;
			string[] aData;
			bool     bolData0 = true, bolData1 = true;
			int      i = 0, numNodes = 0, dim = 2, numSegs = 0;
			tPoint3D[] vertices = null;
			int[]    aSegments = null;

			using(StreamReader oFS = new StreamReader(sSourceName))
			{
				while((sLine = oFS.ReadLine()) != null)
				{
					sLine = sLine.Trim();
					if((sLine.Length <= 1) || (sLine[0] == '#'))	continue;

					if(bolData0)
					{
						aData    = ParseNoNullItems(sLine);
						numNodes = ClassHelper.ToInt32(aData[0]);
						dim      = ClassHelper.ToInt32(aData[1]);
						ClassHelper.ToInt32(aData[2]);
						ClassHelper.ToInt32(aData[3]);

						// The companion file is loaded through ReadFromNODE, which sets m_oMesh;
						// its vertices are taken and that mesh is replaced at the end of this
						// method.
						if(numNodes == 0)
						{
							if(!ReadFromNODE(Path.ChangeExtension(sSourceName, ".node"))) return false;
							if((this.m_oMesh == null) || (this.m_oMesh.NumVertices <= 0)) return false;
							vertices = this.m_oMesh.Vertices;
						}
						else
						{
							vertices = new tPoint3D[numNodes];
						}

						i = 0;
						bolData0 = false;
					}
					else if(numNodes > 0)
					{
						aData = ParseNoNullItems(sLine);

						vertices[i].x = ClassHelper.ToDouble(aData[1]);
						vertices[i].y = ClassHelper.ToDouble(aData[2]);
                        if (dim > 2) vertices[i].z = ClassHelper.ToDouble(aData[3]);
						
						i++; numNodes--;
					}
					else if(bolData1)
					{
						// Reached only once the node count has run out, so the first non-comment
						// line after the nodes is taken as the segment header.
						aData    = ParseNoNullItems(sLine);
						numSegs  = ClassHelper.ToInt32(aData[0]);
						int marker  = ClassHelper.ToInt32(aData[1]);
					    i        = 0;
						aSegments = new int[numSegs * 2];
						bolData1 = false;
					}
					else if(numSegs > 0)
					{
						aData = ParseNoNullItems(sLine);

						// Example: the line "3 5 6" stores the 0-based pair 4, 5.
						aSegments[i++] = ClassHelper.ToInt32(aData[1]) - 1;
						aSegments[i++] = ClassHelper.ToInt32(aData[2]) - 1;
						numSegs--;
					}
				}
			}
			
			// With at least one segment the mesh is a line set; a zero segment count or no segment
			// header gives a point set.
			this.m_oMesh = new cMesh((aSegments != null) && (aSegments.GetLength(0) > 0) ? eGeometryTypes.Line : eGeometryTypes.Point);
			this.m_oMesh.AddVertex(vertices, aSegments);
			
			return true;
		}
		
		/// <summary>
		/// Same node handling as ReadFromPOLY, but the element lines are faces: "3 a b c" for a
		/// triangle or "4 a b c d" for a quad, all 1-based.
		/// </summary>
		private bool ReadFromMESH(string sSourceName)
		{
			string   sLine;
			string[] aData;
			bool     bolData0 = true, bolData1 = true;
			int      i = 0, numNodes = 0, dim = 2, numElems = 0, atrs;
			int      idx0, idx1, idx2, idx3;
			tPoint3D[] vertices = null;
			ArrayList  aTriangles = null;

			using(StreamReader oFS = new StreamReader(sSourceName))
			{
				while((sLine = oFS.ReadLine()) != null)
				{
					sLine = sLine.Trim();
					if((sLine.Length <= 1) || (sLine[0] == '#'))	continue;

					if(bolData0)
					{
						aData    = ParseNoNullItems(sLine);
						numNodes = ClassHelper.ToInt32(aData[0]);
                        dim      = ClassHelper.ToInt32(aData[1]);
                        // Unlike the other readers, the header may carry only two values, since
                        // the extra ones are read only when present.
                        if (aData.GetLength(0) > 2) atrs = ClassHelper.ToInt32(aData[2]);
                        if (aData.GetLength(0) > 3) ClassHelper.ToInt32(aData[3]);

						if(numNodes == 0)
						{
							if(!ReadFromNODE(Path.ChangeExtension(sSourceName, ".node"))) return false;
							if((this.m_oMesh == null) || (this.m_oMesh.NumVertices <= 0)) return false;
							vertices = this.m_oMesh.Vertices;
						}
						else
						{
							vertices = new tPoint3D[numNodes];
						}

						i = 0;
						bolData0 = false;
					}
					else if(numNodes > 0)
					{
						aData = ParseNoNullItems(sLine);

						vertices[i].x = ClassHelper.ToDouble(aData[1]);
						vertices[i].y = ClassHelper.ToDouble(aData[2]);
                        if (dim > 2) vertices[i].z = ClassHelper.ToDouble(aData[3]);
						
						i++; numNodes--;
					}
					else if(bolData1)
					{
						aData    = ParseNoNullItems(sLine);
						numElems = ClassHelper.ToInt32(aData[0]);
						int marker  = ClassHelper.ToInt32(aData[1]);
					    i        = 0;
						aTriangles = new ArrayList(numElems * 3);
						bolData1 = false;
					}
					else if(numElems > 0)
					{
						aData = ParseNoNullItems(sLine);
						
						// A leading 4 marks a quad, which is split into triangles (0,1,2) and
						// (0,2,3); any other leading value is read as a triangle with three
						// indices.
						if(ClassHelper.ToInt32(aData[0]) == 4)
						{
							idx0 = ClassHelper.ToInt32(aData[1]) - 1;
							idx1 = ClassHelper.ToInt32(aData[2]) - 1;
							idx2 = ClassHelper.ToInt32(aData[3]) - 1;
							idx3 = ClassHelper.ToInt32(aData[4]) - 1;

                            // Winding is decided from the first three corners only; when they are
                            // counter-clockwise the indices are kept in file order.
                            if(tPoint3D.IsCCW3D(vertices[idx0], vertices[idx1], vertices[idx2]))
                            {
                                aTriangles.Add(idx0); aTriangles.Add(idx1); aTriangles.Add(idx2);
                                aTriangles.Add(idx0); aTriangles.Add(idx2); aTriangles.Add(idx3);
                            }
                            else
                            {
                                // Otherwise both triangles are emitted reversed, (2,1,0) and
                                // (0,3,2), so the output winding is flipped for the whole face.
                                aTriangles.Add(idx2); aTriangles.Add(idx1); aTriangles.Add(idx0);
                                aTriangles.Add(idx0); aTriangles.Add(idx3); aTriangles.Add(idx2);
                            }
						}
						else
						{
							idx0 = ClassHelper.ToInt32(aData[1]) - 1;
							idx1 = ClassHelper.ToInt32(aData[2]) - 1;
							idx2 = ClassHelper.ToInt32(aData[3]) - 1;
							
                            if(tPoint3D.IsCCW3D(vertices[idx0], vertices[idx1], vertices[idx2]))
                            {
                                aTriangles.Add(idx0); aTriangles.Add(idx1); aTriangles.Add(idx2);
                            }
                            else
                            {
                                aTriangles.Add(idx2); aTriangles.Add(idx1); aTriangles.Add(idx0);
                            }
						}
						
						numElems--;
					}
				}
			}
			
            // With no faces the result is a point set built from the nodes alone.
            this.m_oMesh = new cMesh((aTriangles != null) && (aTriangles.Count > 0) ? eGeometryTypes.Polygon : eGeometryTypes.Point);
			this.m_oMesh.AddVertex(vertices, (aTriangles != null) ? (int[])aTriangles.ToArray(typeof(int)) : null);
			return true;
		}
		
		/// <summary>
		/// Reading is delegated to cMdtFileIO; success is reported whenever no exception escapes,
		/// and the mesh is whatever GetMesh returns.
		/// </summary>
		private bool ReadFromMDTD(string sSourceName)
        {
            cMdtFileIO mdt = new cMdtFileIO();
            mdt.Open(sSourceName, true, null);
            m_oMesh = mdt.GetMesh();
            mdt.Close(); mdt.Dispose();
            return true;
        }
        #endregion

        #region Métodos de exportación

        /// <summary>
        /// Writes the binary STL layout that ReadFromBSTL expects: an 80-byte header, the triangle
        /// count, then 50 bytes per triangle.
        /// </summary>
        private bool SaveAsBSTL(string sOutputSourceName, tPoint3D.ApplyTransformEventHandler OnResetTransform)
        {
            using (FileStream fs = new FileStream(sOutputSourceName, FileMode.Create, FileAccess.Write))
            using (BinaryWriter writter = new BinaryWriter(fs, System.Text.Encoding.ASCII))
            {
                tPoint3D bnorm, p0, p1, p2;
        		// The header text is the output file name plus a fixed notice, capped at 79
        		// characters so a zero terminator still fits.
        		string sTitle = string.Format("{0}. Copyright Example Cartography Ltd. - <contact@cartography.example>", Path.GetFileNameWithoutExtension(sOutputSourceName));
                if (sTitle.Length > 79) sTitle = sTitle.Substring(0, 79);

                //Write the title
				writter.Write(sTitle.ToCharArray());
				// With ASCII encoding each char is one byte, so title, terminator and space
				// padding add up to 80; a 30-character title gets 1 zero byte and 49 spaces.
				writter.Write((byte)0);
				if (80 > sTitle.Length + 1) writter.Write(new string(' ',80 - sTitle.Length - 1).ToCharArray());

				//Write the number of faces
                int i, j = 0, numFaces = m_oMesh.NumTriangles;
                // The count is written as a 4-byte int, which puts the first triangle at byte 84.
                writter.Write(numFaces);

				tPoint3D[] verts = m_oMesh.Vertices;
				int[] faces = m_oMesh.Indexes;
                for(i = 0; i < numFaces; ++i)
                {
            		p0 = verts[faces[j]];
            		p1 = verts[faces[j + 1]];
            		p2 = verts[faces[j + 2]];
                    if(OnResetTransform != null)
                    {
                        p0 = (tPoint3D)OnResetTransform(p0);
                        p1 = (tPoint3D)OnResetTransform(p1);
                        p2 = (tPoint3D)OnResetTransform(p2);
                    }
					// The normal is the normalised cross product of two edges from p0, taken after
					// any transform so it matches the written points and follows their winding.
					bnorm = (p1 - p0) ^ (p2 - p0);
                    bnorm.Normalize();

					//Write the 3 points of triangle
					writter.Write((float)(bnorm.x)); writter.Write((float)(bnorm.y)); writter.Write((float)(bnorm.z));
					writter.Write((float)(p0.x)); writter.Write((float)(p0.y)); writter.Write((float)(p0.z));
					writter.Write((float)(p1.x)); writter.Write((float)(p1.y)); writter.Write((float)(p1.z));
					writter.Write((float)(p2.x)); writter.Write((float)(p2.y)); writter.Write((float)(p2.z));

                    // Two zero bytes fill the attribute field and complete the 50-byte record.
                    writter.Write((byte)0); writter.Write((byte)0);
                    j += 3;
                }

                writter.Flush();
                writter.Close();
            }

            return true;
        }

        /// <summary>
        /// Writes the layout ReadFromNODE reads: a header "count 3 0 0" and then "index x y z" per
        /// vertex, with 1-based indices.
        /// </summary>
        private bool SaveAsNODE(string sOutputSourceName, tPoint3D.ApplyTransformEventHandler OnResetTransform)
        {
            using(StreamWriter fs = new StreamWriter(sOutputSourceName))
            {
            	fs.WriteLine("# Malla de nodos de tipo MESH");
            	fs.WriteLine(string.Empty);
            	
            	fs.WriteLine("# Conjunto de vértices:");
				// The dimension is always written as 3, so the reader will also take z back.
				fs.WriteLine(string.Format("{0} 3 0 0", m_oMesh.NumVertices));
				
            	int i, num;
                tPoint3D[]  verts = this.m_oMesh.Vertices;
                tPoint3D    t;
                for(i = 0, num = m_oMesh.NumVertices; i < num; i++)
                {
                	t = verts[i];
                    if(OnResetTransform != null) t = (tPoint3D)OnResetTransform(t);
                    // Coordinates are formatted with ClassHelper.EngCultureInfo, so the decimal
                    // separator does not depend on the machine's culture.
                    fs.WriteLine(string.Format("{0} {1} {2} {3}", (i + 1).ToString(),
                                                                Convert.ToString(t.x, ClassHelper.EngCultureInfo),
                                                                Convert.ToString(t.y, ClassHelper.EngCultureInfo),
                                                                Convert.ToString(t.z, ClassHelper.EngCultureInfo)));
                }
            }

            return true;
        }
        
        /// <summary>
        /// Writes nodes as SaveAsNODE does, then a "count 0" segment header and one "index a b"
        /// line per segment with 1-based endpoints, matching ReadFromPOLY.
        /// </summary>
        private bool SaveAsPOLY(string sOutputSourceName, tPoint3D.ApplyTransformEventHandler OnResetTransform)
        {
            using(StreamWriter fs = new StreamWriter(sOutputSourceName))
            {
            	fs.WriteLine("# Malla de segmentos de tipo MESH");
            	fs.WriteLine(string.Empty);
            	
            	//Vertices
            	fs.WriteLine("# Conjunto de vértices:");
				fs.WriteLine(string.Format("{0} 3 0 0", m_oMesh.NumVertices));
				int i, num, j;
                tPoint3D[]  verts = this.m_oMesh.Vertices;
                tPoint3D    t;
                for(i = 0, num = m_oMesh.NumVertices; i < num; i++)
                {
                	t = verts[i];
                    if(OnResetTransform != null) t = (tPoint3D)OnResetTransform(t);
                    fs.WriteLine(string.Format("{0} {1} {2} {3}", (i + 1).ToString(),
                                                                Convert.ToString(t.x, ClassHelper.EngCultureInfo),
                                                                Convert.ToString(t.y, ClassHelper.EngCultureInfo),
                                                                Convert.ToString(t.z, ClassHelper.EngCultureInfo)));
                }

            	fs.WriteLine(string.Empty);
            	
                //Indices
            	fs.WriteLine("# Conjunto de índices de segmentos:");
				fs.WriteLine(string.Format("{0} 0", m_oMesh.NumSegments));
                int[] faces = this.m_oMesh.Indexes;
                for(i = 0, num = m_oMesh.NumSegments, j = 0; i < num; i++)
                {
                    // Endpoints are read pairwise from the flat index array; j advances by two per
                    // segment.
                    fs.WriteLine(string.Format("{0} {1} {2}", (i + 1).ToString(), (faces[j++] + 1).ToString(), (faces[j++] + 1).ToString()));
                }

            	fs.WriteLine(string.Empty);
            	fs.WriteLine("# Conjunto de islas:");
                // The island and region counts are written as "0", single-character lines that the
                // readers skip.
                fs.WriteLine("0");
            	fs.WriteLine("# Conjunto de regiones:");
                fs.WriteLine("0");
            }

            return true;
        }
        
        /// <summary>
        /// Writes the layout ReadFromMESH reads, with every face written as a triangle line "3 a b
        /// c" using 1-based indices.
        /// </summary>
        private bool SaveAsMESH(string sOutputSourceName, tPoint3D.ApplyTransformEventHandler OnResetTransform)
        {
            using(StreamWriter fs = new StreamWriter(sOutputSourceName))
            {
            	fs.WriteLine("# Malla de triángulos de tipo MESH");
            	fs.WriteLine(string.Empty);
            	
            	//Vertices
            	fs.WriteLine("# Conjunto de vértices:");
				fs.WriteLine(string.Format("{0} 3 0 0", m_oMesh.NumVertices));
				int i, num, j;
                tPoint3D[]  verts = this.m_oMesh.Vertices;
                tPoint3D    t;
                for(i = 0, num = m_oMesh.NumVertices; i < num; i++)
                {
                	t = verts[i];
                    if(OnResetTransform != null) t = (tPoint3D)OnResetTransform(t);
                    fs.WriteLine(string.Format("{0} {1} {2} {3}", (i + 1).ToString(),
                                                                Convert.ToString(t.x, ClassHelper.EngCultureInfo),
                                                                Convert.ToString(t.y, ClassHelper.EngCultureInfo),
                                                                Convert.ToString(t.z, ClassHelper.EngCultureInfo)));
                }

            	fs.WriteLine(string.Empty);
            	
                //Caras
            	fs.WriteLine("# Conjunto de índices de caras:");
				fs.WriteLine(string.Format("{0} 0", this.m_oMesh.NumTriangles));
                int[] faces = this.m_oMesh.Indexes;
                for(i = 0, num = m_oMesh.NumTriangles, j = 0; i < num; i++)
                {
                    // Each line consumes three consecutive indices; reading them back keeps the
                    // order, because the stored indices are written in the same order.
                    fs.WriteLine(string.Format("3 {0} {1} {2}", (faces[j++] + 1).ToString(), (faces[j++] + 1).ToString(), (faces[j++] + 1).ToString()));
                }

            	fs.WriteLine(string.Empty);
            	fs.WriteLine("# Conjunto de islas:");
                fs.WriteLine("0");
            	fs.WriteLine("# Conjunto de regiones:");
                fs.WriteLine("0");
            }

            return true;
        }
        /// <summary>
        /// The transform delegate is passed through to cMdtFileIO, which does the writing.
        /// </summary>
        private bool SaveAsMDTD(string sOutputSourceName, tPoint3D.ApplyTransformEventHandler OnResetTransform)
        {
            return cMdtFileIO.SaveAs(sOutputSourceName, this.m_oMesh, OnResetTransform);
        }
        #endregion

        #region Métodos de utilidades
        /// <summary>
        /// Splits only on single spaces and drops empty pieces, so "1  2.5 3" gives three tokens; a
        /// tab between values is not a separator and stays inside one token.
        /// </summary>
        private static string[] ParseNoNullItems(string sTextLine)
		{
			string[] aStrings = sTextLine.Split(' ');
			
			int i, num = aStrings.GetLength(0);
			string sValue;
			ArrayList aArrayList = new ArrayList(num);
			for(i = 0; i < num; i++)
			{
				sValue = aStrings[i].Trim();
				if(sValue.Length > 0) aArrayList.Add(sValue);
			}
			
			return (string[])aArrayList.ToArray(typeof(string));
		}
        #endregion

        #region Cambios de proyección cartográfica
        /// <summary>
        /// Forwarded to the mesh; does nothing when no mesh is held.
        /// </summary>
        public void ApplyGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
        {
            if (this.m_oMesh!= null) this.m_oMesh.ApplyGorgTransform(eInputSRS, eOutputSRS, oOrgWorld);
        }

        public void ResetGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
        {
            if (m_oMesh != null) m_oMesh.ResetGorgTransform(eInputSRS, eOutputSRS, oOrgWorld);
        }

        /// <summary>
        /// Traslate geometry to other postion, translate vector (dx,dy,dz)
        /// </summary>
        /// <param name="dx"> Translation over axis X</param>
        /// <param name="dy"> Translation over axis Y</param>
        /// <param name="dz"> Translation over axis Z</param>
        public void Translate(double dx, double dy, double dz)
        {
            if (m_oMesh != null) m_oMesh.Translate(dx, dy, dz);
        }

        /// <summary>
        /// An instance without a mesh reports false rather than throwing.
        /// </summary>
        public bool Is3D()
        {
            if (m_oMesh == null) return false;
            return m_oMesh.Is3D();
        }
        #endregion
	}
}
