using LORVETEC.Graphics.GeomEngine;


namespace LORVETEC.Controls.MapEngine.Renderer
{
	/// <summary>
	/// Despite the interface-style name, this is an abstract class. Callers bracket vertex calls
	/// between Begin and End, and subclasses do the drawing.
	/// </summary>
	public abstract class IVertexRenderer
	{
		public enum ePrimitiveTypes
		{
			None					= -1,
			Points				= 0,			// Points
			Lines					= 1,			// Separated linear lines
			/// <summary>
			/// The value 2 is skipped, so these values are not contiguous.
			/// </summary>
			LineStrip			= 3,			// Connected linear lines
			Triangles			= 4,			// Separated triangles
			TriangleStrip	= 5,			// Connected triangles
			TriangleFan		= 6				// Triangles around first vertex
		};

		protected ePrimitiveTypes m_eCurrPrimitiveType = ePrimitiveTypes.None;

		#region Function members

		public abstract void DefineTexFactorScales(bool bWireframe, float txFactor, int xTextureSize, float tyFactor, int yTextureSize);
		public abstract void ResetTexFactorScales();

		public void Begin(ePrimitiveTypes ePrimitiveType, int iVtxCount)
		{
			this.Begin(ePrimitiveType, iVtxCount, false);
		}

		public abstract void Begin(ePrimitiveTypes ePrimitiveType, int iVtxCount, bool bTexCoordsAsNmrCoords);

		// x, y, z
		public abstract void SendVertex(float x, float y, float z);

		public virtual void SendVertex(double x, double y, double z)
		{
			// Doubles are narrowed to float, so precision beyond about seven significant digits is
			// lost.
			SendVertex((float) x, (float)y, (float)z);
		}

		public virtual void SendVertex(tPoint3D vertex)
		{
			SendVertex((float)vertex.x, (float)vertex.y, (float)vertex.z);
		}

		public virtual void SendVertex2D(tPoint3D vertex)
		{
			// Drops z and draws the point flat at z = 0.
			SendVertex((float)vertex.x, (float)vertex.y, 0.0f);
		}

		// tx, ty
		public abstract void SendTexPosition(float tx, float ty);

		// x, y, z, tx, ty
		public virtual void SendTexVertex(float x, float y, float z, float tx, float ty)
		{
			// The texture position goes before the vertex so it applies to that vertex. Sending it
			// after would attach it to the next vertex instead.
			SendTexPosition(tx, ty);
			SendVertex(x, y, z);
		}

		// nx, ny, nz
		public abstract void SendNmrPosition(float nx, float ny, float nz);

		// x, y, z, nx, ny, nz
		public virtual void SendNmrVertex(double x, double y, double z, double nx, double ny, double nz)
		{
			// As with the texture position in SendTexVertex, the normal goes before the vertex
			// so it applies to that vertex.
			SendNmrPosition((float)nx, (float)ny, (float)nz);
			SendVertex((float)x, (float)y, (float)z);
		}

		public virtual void SendNmrVertex(float x, float y, float z, float nx, float ny, float nz)
		{
			SendNmrPosition(nx, ny, nz);
			SendVertex(x, y, z);
		}

		public void End()
		{
			this.End(m_eCurrPrimitiveType);
			m_eCurrPrimitiveType = ePrimitiveTypes.None;
		}

	   	/// <summary>
	   	/// Receives the type stored in m_eCurrPrimitiveType, so subclasses must set that field in
	   	/// Begin. The public End resets it to None afterwards.
	   	/// </summary>
	   	protected abstract void End(ePrimitiveTypes ePrimitiveType);

		#endregion

		#region Call list functions
		public abstract object BeginCompile(ePrimitiveTypes ePrimitiveType);
		public abstract void EndCompile(ePrimitiveTypes ePrimitiveType, object oResource);
		public abstract void RenderCompile(ePrimitiveTypes ePrimitiveType, object oResource);
		#endregion

	}

}
