namespace LORVETEC.Controls.MapEngine
{
	using Graphics.GeomEngine;

	/// <summary>
	/// Binary triangle tree terrain over a square height grid of 2^n+1 vertices per side. The roots
	/// are nums 2 and 3, split along the sw-ne diagonal. Node num has children 2*num and 2*num+1,
	/// so level L holds nums 2^(L-1) to 2^L-1. The tree is rebuilt from the pool every frame.
	/// </summary>
	internal class cDynSeumasTerrain : cDynTerrainGeom
	{
		private const int	DEFAULT_POLYGON_TARGET = 20000;
		private const float ADAPTION_SPEED = 0.000030f;
		private const float QUALITYCONSTANT_MIN = 0.002f;
		private const float	PACK_SCALE = 4.0f;

		private int		fan_start;
		private int		fan_last;
		private int		fan_count;

		private int				m_iPolygonTarget;
		private float			m_fDiagonalLength;	// size of the diagonal of the clip rect

		private byte[]			m_pVariance;			// The variance tree
		private float[]			m_HypoLength;			// A list of the length of the hypotenuse at each level of
															// subdivision. Used when computing size of a triangle
		private int				m_iTPatchDim	= 1;
		private int				m_sw, m_nw, m_ne, m_se;	// indices of the 4 corners
		private int				m_iDim;					// number of verts across the square terrain map
		private int				m_n;					// the "n" from the size of the map (2^n by 2^n)
		private int				m_iLevels;				// The total number of levels in a tri-tree (2*n + 2)
		private int				m_iNodes;				// The number of nodes in the variance trees (level 0 being a single node)
		private int				m_iUsedNodes;			// What used in the tree because SplitIfNeeded always stops at this number
		private int				m_iSplitCutoff;			// what level the SplitIfNeeded routine stops splitting at
		private float			m_fQualityConstant;
		private int				m_iDrawnTriangles = -1;	// How many triangles are actually rendered after culling


		private class BinTri
		{
			public BinTri	LeftChild	= null;
			public BinTri	RightChild	= null;
			public BinTri	LeftNeighbor= null;
			public BinTri	RightNeighbor=null;
			public BinTri	BottomNeighbor=null;
		};
		private class Block
		{
			public BinTri[] root  = new BinTri[2];
			public int[] num = new int[2];
			public int[] v0	 = new int[2];
			public int[] v1	 = new int[2];
			public int[] va	 = new int[2];
		};

		int				m_iBlockN;					// the block dimensions in verts: 2^m_iBlockN by 2^m_iBlockN
		int				m_iBlockLevel;				// the corresponding tri-tree level
		int				m_iBlockCutoff;				// the number of tris to be in a block
		int				m_iBlockArrayDim;			// number of blocks across the map in each dimension
		Block[]			m_pBlockArray;				// The blocks that fit on the heightfield

		private int								m_iTriPoolSize;		// The number of BinTris to allocate for handling of LOD
		private	BinTri[]						m_TriPool;				// Preallocated BinTris
		private int								m_NextBinTriPool;		// Used to point to all the next free bin tri.
		private BinTri							m_pNWTri;				// These are used to set up block terrains
		private BinTri							m_pSETri;

		public cDynSeumasTerrain(cExtent oVwExtent, cHeightFile oHgtFile, Renderer.cTextures oTextures) : base(oVwExtent, oHgtFile, oTextures)
		{
			m_fDiagonalLength = (float) tPoint3D.Length2D(oVwExtent.GetWidth(), oVwExtent.GetHeight());

			if (oTextures!=null && oTextures.pTextures!=null)
			{
				int iMin = (oTextures.xImageCount < oTextures.yImageCount) ? oTextures.xImageCount : oTextures.yImageCount;
				// Stored negated so Init can tell an image count from the default of 1.
				m_iTPatchDim = iMin > 1 ? -System.Math.Abs(iMin) : 1;
			}
			else
			{
				m_iTPatchDim = 1;
			}

			// Init2 needs the sizes from Init and m_fDiagonalLength set above.
			Init();
			Init2();
		}
		public override void Dispose()
		{
			base.Dispose();

			m_pNWTri = m_pSETri = null;
			m_TriPool = null;
			m_pVariance = null;
			m_HypoLength = null;
			m_pBlockArray = null;
		}
		protected override void PushDrawingState(Renderer.IRenderer oRenderer)
		{
			base.PushDrawingState (oRenderer);
			// Culling and the LOD rebuild run here, once per frame, before DoRender walks the
			// blocks.
			DoCulling();
		}
		public override void DoRender()
		{
			fan_last = fan_count = 0;
			m_iDrawnTriangles = 0;
			int xBlock, yBlock;
			Block pBlockInput;
			for (xBlock=0; xBlock < m_iBlockArrayDim; xBlock++)
				for (yBlock=0; yBlock < m_iBlockArrayDim; yBlock++)
				{
					pBlockInput = m_pBlockArray[xBlock*m_iBlockArrayDim + yBlock];
					if (BlockIsVisible(pBlockInput))
					{
						if (!m_bHasTextures || m_oTextures.GetTextureByXYblock(xBlock, yBlock, m_iBlockArrayDim, m_iBlockArrayDim, true)!=null)
						{
							RenderBlock (pBlockInput);
						}
					}
				}
		}
		/// <summary>
		/// Row-major index over m_iDim = 2^n+1 columns. For n = 3, offset(2, 5) = 16 + 2 + 5 = 23 =
		/// 2*9 + 5. MAKE_XYZ and SendTexVertex invert it with / and % m_iDim.
		/// </summary>
		private int offset(int x, int y)
		{
			return (x<<m_n) +  x + y; 
		}
		private tPoint3D MAKE_XYZ(int index)
		{
			return new tPoint3D(m_oVwExtent.xLow + m_fXstep * (index / m_iDim), m_oVwExtent.yLow + m_fYstep * (index % m_iDim), m_pZCoords[index]);
		}
		private bool Init()
		{
			int	i, j, dim;		// i and j are general purpose variables

			dim = m_oHgtFile.zRows;
			m_iDim = m_oHgtFile.zCols;
			m_n = vt_log2(m_iDim-1);

			// log2 will round down the number, so this ensures that its a power of two
			i = 1<<m_n;
			i++;
			if (m_iDim != i || dim != i)
			{
				throw new System.Exception("HeightFile no potencia de 2");
			}

			// initialize all the class values based on data read from file
			m_iLevels = 2*m_n+2;

			// A negative value is the texture image count stored by the constructor. Blocks are
			// sized to give one block per image across: 8 images on n = 8 give m_iBlockN = 5.
			if (m_iTPatchDim < 0)
			{
				i = System.Math.Abs(m_iTPatchDim);
				m_iTPatchDim = 1;
				int iLog2TPatchDim=0;
				for (; iLog2TPatchDim < 20; iLog2TPatchDim++)
				{
					m_iBlockN = m_n - iLog2TPatchDim;
					if (i == (1<<(m_n - m_iBlockN)))
						break;
				}
			}
			else if (m_iTPatchDim != 1)
			{
				// Set up the blocks that make up the terrain.
				// the blocks are 2^iBlockN by 2^iBlockN verts.
				m_iBlockN = m_n - vt_log2(m_iTPatchDim);
			}
			else
			{
				m_iBlockN = m_n - 3;
				if (m_iBlockN < 0)
					m_iBlockN = 0;
			}

			// With n = 8 and m_iBlockN = 5 this gives 8 x 8 blocks and a cutoff of 64.
			m_iBlockLevel = 2*(m_n-m_iBlockN)+1;		// corresponding tri-tree level
			m_iBlockCutoff = 1<<(2*(m_n-m_iBlockN));	// number of triangles is this level
			m_iBlockArrayDim = 1<<(m_n-m_iBlockN);
			m_pBlockArray = new Block[m_iBlockArrayDim * m_iBlockArrayDim];
			for (i=0; i < m_iBlockArrayDim; i++)
				for (j=0; j < m_iBlockArrayDim; j++)
					m_pBlockArray[i*m_iBlockArrayDim +j] = new Block();

			m_iNodes = (1<<m_iLevels) - 1;		// This is just 2^m_iLevels - 1.

			// Nums below this lie at level m_iLevels-2 or coarser, the ones with a stored
			// variance.
			m_iSplitCutoff = 1 << (m_iLevels-2);
			m_iUsedNodes   = 1 << (m_iLevels-2);

			// to reduce future calculations
			int lastcoord = dim - 1;
			m_sw = offset(0, 0);
			m_nw = offset(0, lastcoord);
			m_ne = offset(lastcoord, lastcoord);
			m_se = offset(lastcoord, 0);

			m_iPolygonTarget = DEFAULT_POLYGON_TARGET;
			m_fQualityConstant = 0.1f;
			m_iDrawnTriangles = -1;
			return true;
		}
		private void Init2()
		{
			m_pVariance = new byte [m_iUsedNodes];
			ComputeVariances();

			m_TriPool = null;
			AllocatePool();

			// calculate what hypotenuse length is at each level in the tree
			m_HypoLength = new float [m_iLevels];
			// Level 2 holds the roots, whose hypotenuse is the extent diagonal. Each level down
			// divides it by the square root of two. Entries 0 and 1 stay unused.
			m_HypoLength[2] = m_fDiagonalLength;
			for (int i=3; i < m_iLevels; i++)
				m_HypoLength[i] = (float) (m_HypoLength[i-1] / System.Math.Sqrt(2f));
		}
		private void AllocatePool()
		{
			if (m_TriPool!=null)
			{
				m_TriPool=null;
			}

			// Pool size is based on spliting roughly 2/3 of the triangles in the mesh.
			// This ensures enough triangles will be allocated, but not allocate too many
			m_iTriPoolSize = m_iPolygonTarget*3;

			m_TriPool		= new BinTri[m_iTriPoolSize];
			for (int i=0; i < m_iTriPoolSize; i++)
				m_TriPool[i] = new BinTri();
		}
		private void ComputeVariances()
		{
		    ComputeTriangleVariance(2, m_sw, m_ne, m_nw, 2);
		    ComputeTriangleVariance(3, m_ne, m_sw, m_se, 2);
		}
		/// <summary>
		/// Variance is the gap between the real midpoint height and the average of the hypotenuse
		/// ends, times PACK_SCALE. It is maximised over the subtree, so a parent never reports less
		/// than its descendants. Levels down to m_iLevels-2 are stored, which fills m_pVariance
		/// exactly: for n = 8 that is 65536 bytes.
		/// </summary>
		private int ComputeTriangleVariance(int num, int v0, int v1, int va, int level)
		{
		    // The index is linear in x and y, so averaging two corner indices gives the grid point
		    // halfway along the hypotenuse.
		    int mid = (v0+v1) >> 1;
		    float midZ = m_pZCoords[mid];
		    float midFakeZ = ( m_pZCoords[v0] + m_pZCoords[v1] ) * 0.5f;
		    int var = System.Math.Abs((int)((midFakeZ - midZ) * PACK_SCALE));
		    // Child vertex order (va, v0, mid) and (v1, va, mid) must match SplitToBlocks,
		    // SplitIfNeeded and render_triangle_as_fan, which give the same num to the same
		    // triangle.
		    if (level < m_iLevels - 2)
		    {
		        // In this case, num is the index of the left child
		        int varLeft = ComputeTriangleVariance(num * 2, va, v0, mid, level + 1);
		        if (varLeft > var) var = varLeft;
		        int varRight = ComputeTriangleVariance(num * 2 + 1, v1, va, mid, level + 1);
		        if (varRight > var) var = varRight;
		    }
		    m_pVariance[num] = EncodeFP8(var);
		    return var;
		}
		/// <summary>
		/// Example: 300 encodes to 128 + 44/8 = 133, and DecodeFP8 gives (5+32)&lt;&lt;3 = 296.
		/// Everything from 4032 up encodes to 255 and decodes as 4032.
		/// </summary>
		private byte EncodeFP8(int nVal)
		{
		    if (nVal < 64)
		        return (byte) nVal;
		    if (nVal < 128)
		        return (byte) (64 + (nVal - 64) / 2);
		    if (nVal < 256)
		        return (byte) (96 + (nVal - 128) / 4);
		    if (nVal < 512)
		        return (byte) (128 + (nVal - 256) / 8);
		    if (nVal < 1024)
		        return (byte) (160 + (nVal - 512) / 16);
		    if (nVal < 2048)
		        return (byte) (192 + (nVal - 1024) / 32);
		    if (nVal < 4096)
		        return (byte) (224 + (nVal - 2048) / 64);
		    return (byte) 255;
		}
		private int DecodeFP8(byte nVal)
		{
		    int nRights = (nVal >> 5); // top three bits
		    int nLefts = (nVal & 0x1F); // bottom five bits
		    if (nRights >= 2)
		    {
		        return ((nLefts+32) << (nRights - 1));
		    }
		    return nVal;
		}
		private BinTri AllocateBinTri()
		{
			return m_TriPool[m_NextBinTriPool++];
		}
		/// <summary>
		/// Rewinds the pool, so every BinTri of the last frame is reused. The two roots are
		/// relinked as each other's bottom neighbours across the sw-ne diagonal.
		/// </summary>
		private void SetupBlocks()
		{
			int i, j;

			// Reset the block variables allocated
			m_NextBinTriPool = 0;

			m_pNWTri = AllocateBinTri();
			m_pSETri = AllocateBinTri();
			m_pNWTri.LeftChild = null;
			m_pNWTri.RightChild = null;
			m_pNWTri.LeftNeighbor = null;
			m_pNWTri.RightNeighbor = null;
			m_pNWTri.BottomNeighbor = m_pSETri;

			m_pSETri.LeftChild = null;
			m_pSETri.RightChild = null;
			m_pSETri.LeftNeighbor = null;
			m_pSETri.RightNeighbor = null;
			m_pSETri.BottomNeighbor = m_pNWTri;

			for(i=0; i < m_iBlockArrayDim; i++)
				for(j=0; j<m_iBlockArrayDim; j++)
				{
					int  nCurrBlock = i*m_iBlockArrayDim+j;
					m_pBlockArray[nCurrBlock].root[0] = null;
					m_pBlockArray[nCurrBlock].root[1] = null;
				}


			//Add the nodes to their appropriate blocks
		    SplitToBlocks(2, m_pNWTri, m_sw, m_ne, m_nw);
		    SplitToBlocks(3, m_pSETri, m_ne, m_sw, m_se);
		}
		/// <summary>
		/// Splits from the roots down to the block roots, whose nums start at 2*m_iBlockCutoff. At
		/// that level each hypotenuse is a block diagonal, so its midpoint is the block centre and
		/// the two triangles on it become root[0] and root[1] of that block.
		/// </summary>
		private void SplitToBlocks(int num, BinTri tri, int v0, int v1, int va)
		{
		    int mid = (v0+v1) >> 1;
			int xblock, yblock, index;
			if (num >= m_iBlockCutoff << 1)
			{
				// Find out what block is being referenced
				xblock = mid / m_iDim;
				yblock = mid % m_iDim;
				xblock = xblock >> m_iBlockN;
				yblock = yblock >> m_iBlockN;

				// Put the node in the map
				index = xblock*m_iBlockArrayDim + yblock;
			    int nIndexOfRootWanted = (m_pBlockArray[index].root[0] == null) ? 0 : 1;
				m_pBlockArray[index].root[nIndexOfRootWanted]  = tri;
				m_pBlockArray[index].num[nIndexOfRootWanted]	= num;
				m_pBlockArray[index].v0[nIndexOfRootWanted]		= v0;
				m_pBlockArray[index].v1[nIndexOfRootWanted]		= v1;
				m_pBlockArray[index].va[nIndexOfRootWanted]		= va;
			}
			else
			{
				// A forced diamond split from a neighbour may already have split this triangle.
				if (tri.LeftChild == null)
				{
					Split(tri);
				}

				// recurse
				if (num < m_iBlockCutoff << 1)
				{
					SplitToBlocks(num << 1, tri.LeftChild,  va, v0, mid);
					SplitToBlocks((num << 1) + 1, tri.RightChild, v1, va, mid);
				}
			}
		}
		private void AdjustQualityConstant()
		{
			// Reassure a minimum amount of up-allocated triangles
			if (m_iPolygonTarget*3 > m_iTriPoolSize)
			{
				AllocatePool();
			}

			// check how close we are to target
			// adjust accordingly

			int diff = m_NextBinTriPool/2 - m_iPolygonTarget;
			int absdiff = m_iPolygonTarget / 20;
			float adapted = 1.0f;

			if (diff < -absdiff)
			{
				//we're under
				adapted = 1.0f + ((diff+absdiff) * ADAPTION_SPEED);
			}
			if (diff > absdiff)
			{
				//we're over 
				adapted = 1.0f + ((diff-absdiff) * ADAPTION_SPEED);
			}
			m_fQualityConstant *= adapted;
			
			// preventing-from-0-moving-to-0
			if ( m_fQualityConstant < QUALITYCONSTANT_MIN )
			{
				m_fQualityConstant = QUALITYCONSTANT_MIN;
			}
		}
		/// <summary>
		/// Forces a diamond split so no T-junction is left on the shared hypotenuse. If the bottom
		/// neighbour does not point back, it is coarser and is split first. That split repoints
		/// tri.BottomNeighbor to one of its children, which does point back. Both halves of the
		/// diamond are then split and their children cross-linked.
		/// </summary>
		private void Split(BinTri tri)
		{
			if (tri.BottomNeighbor != null)
			{
				if (tri.BottomNeighbor.BottomNeighbor != tri) Split(tri.BottomNeighbor);  // Ensures diamond split
				Split2(tri);
				Split2(tri.BottomNeighbor);
				tri.LeftChild.RightNeighbor = tri.BottomNeighbor.RightChild;
				tri.RightChild.LeftNeighbor = tri.BottomNeighbor.LeftChild;
				tri.BottomNeighbor.LeftChild.RightNeighbor = tri.RightChild;
				tri.BottomNeighbor.RightChild.LeftNeighbor = tri.LeftChild;
			}
			else
			{
				Split2(tri);
				tri.LeftChild.RightNeighbor = null;
				tri.RightChild.LeftNeighbor = null;
			}
		}
		/// <summary>
		/// Pool slots are reused without clearing, so every link of the two new children is
		/// assigned here or in Split. Outer neighbours that pointed at tri are repointed to the
		/// child now on that edge. Takes two pool slots, and callers must leave room for them.
		/// </summary>
		private void Split2(BinTri tri)
		{
			 tri.LeftChild = AllocateBinTri();
			tri.RightChild = AllocateBinTri();
			tri.LeftChild.LeftNeighbor = tri.RightChild;
			tri.RightChild.RightNeighbor = tri.LeftChild;

			tri.LeftChild.BottomNeighbor = tri.LeftNeighbor;
			if (tri.LeftNeighbor != null)
			{
				if (tri.LeftNeighbor.BottomNeighbor == tri)
					tri.LeftNeighbor.BottomNeighbor = tri.LeftChild;
				else
					tri.LeftNeighbor.RightNeighbor = tri.LeftChild;
			}
			tri.RightChild.BottomNeighbor = tri.RightNeighbor;
			if (tri.RightNeighbor != null)
			{
				if (tri.RightNeighbor.BottomNeighbor == tri)
					tri.RightNeighbor.BottomNeighbor = tri.RightChild;
				else
					tri.RightNeighbor.LeftNeighbor = tri.RightChild;
			}

			tri.LeftChild.LeftChild = null;
			tri.LeftChild.RightChild = null;
			tri.RightChild.LeftChild = null;
			tri.RightChild.RightChild = null;
		}

		// Culling
		private void DoCulling()
		{
			//  do this here so that the triangle demand is a frame behind.
		    if (m_iDrawnTriangles != -1)
		    {
		        // Must run before SetupBlocks, which rewinds m_NextBinTriPool and would lose last
		        // frame's count. m_iDrawnTriangles stays -1 until the first DoRender, so the first
		        // frame keeps the initial constant.
		        AdjustQualityConstant();
		    }
		    
		    // Setup the blocks that have made it through the culling process
		    SetupBlocks();

		    // split big triangles 
		    SplitIfNeeded(2, m_pNWTri, m_sw, m_ne, m_nw, false, 2 );
		    SplitIfNeeded(3, m_pSETri, m_ne, m_sw, m_se, false, 2 );
		}
		private void SplitIfNeeded(int num, BinTri tri, int v0, int v1, int va, bool bEntirelyInFrustum, int level)
		{
		    int mid = (v0+v1) >> 1;
		    if (!bEntirelyInFrustum) // don't need to check until we get one fully outside / intersecting
		    {
		        tPoint3D midXYZ = MAKE_XYZ(mid);
		        // In plan, half the hypotenuse is the distance from its midpoint to each corner,
		        // so this sphere covers the triangle's footprint.
		        int nOutcode = IsVisible(midXYZ, m_HypoLength[level] * 0.5f);
		        if (nOutcode == 2) // entirely within frustum
		        {
		            bEntirelyInFrustum = true;
		        }
		        else if (nOutcode == 1) // some part of triangle is within frustum
		        {
		            // no effect.
		        }
		        else if (nOutcode == 0) // entirely not within frustum
		        {
					return; // don't bother with this triangle at all!
		        }
		    }

			// Split can recursively split coarser neighbours, so splitting stops while fewer than
			// 50 pool slots remain free.
			if (tri.LeftChild == null && m_NextBinTriPool < m_iTriPoolSize - 50)
			{
		        // if this node is less than used nodes it means it hasn't been computed
		        if (num >= m_iUsedNodes)
		        {
					// stop splitting
					if ( m_NextBinTriPool < m_iTriPoolSize - 50 )
						Split (tri);
					return;
		        }

				// Example: variance 2.0 with the initial constant 0.1 splits whenever the eye is
				// within 20 plus the hypotenuse of the midpoint.
				float fDistToTriangle = DistanceToTriangle(mid); // midpoint to focus distance to triangle
				float fVariance = DecodeFP8(m_pVariance[num]) /PACK_SCALE;
			
				// if variance dictates, split
				if (fVariance / m_fQualityConstant > fDistToTriangle - m_HypoLength[level])
				{
					Split (tri);
				}
			}

		    if (tri.LeftChild != null && num < m_iSplitCutoff) // same as (num*2 < 1<<(m_iLevels-2)) i.e. <splitcutoff
		    {
		        // if this triangle has been split
		        SplitIfNeeded(num << 1, tri.LeftChild, va, v0, mid, bEntirelyInFrustum, level+1);
		        SplitIfNeeded((num << 1) + 1, tri.RightChild, v1, va, mid, bEntirelyInFrustum, level+1);
		    }
		}
		private float DistanceToTriangle(int index) // index is an index into the m_pHMap vertex array
		{
			tPoint3D pXYZ = MAKE_XYZ(index);

			float x = (float) (m_oEyePos.x - pXYZ.x);
			float y = (float) (m_oEyePos.y - pXYZ.y);
			float z = (float) (m_oEyePos.z - pXYZ.z);

			return (float) System.Math.Sqrt(x*x+y*y+z*z);
		}
		/// <summary>
		/// Both roots share the block diagonal, so its midpoint is the block centre.
		/// </summary>
		private bool BlockIsVisible(Block block)
		{
			int mid = (block.v0[0]+block.v1[0]) >> 1; 
			tPoint3D midXYZ = MAKE_XYZ(mid);

			int nOutcode = IsVisible(midXYZ, m_HypoLength[m_iBlockLevel] * 0.5f);

			return nOutcode > 0;
		}
		private void RenderBlock(Block block)
		{
			// -1 matches no vertex index, so the first leaf opens a fan without ending one.
			fan_start = -1;

			//draw the triangles in counterclockwise order:
			render_triangle_as_fan((block.root[0]), block.v0[0], block.v1[0], block.va[0], true, false);
			render_triangle_as_fan((block.root[1]), block.v0[1], block.v1[1], block.va[1], true, false);

			// Closes the last fan, so no fan runs across blocks.
			m_oVtxRenderer.End();
			fan_count++;
		}
		/// <summary>
		/// Leaves are visited so that consecutive ones tend to share the fan centre (fan_start) and
		/// the last vertex sent (fan_last); even flips the child order per level. A leaf holding
		/// both costs one extra vertex. Otherwise the open fan is ended and a new one begun.
		/// </summary>
		private void render_triangle_as_fan(BinTri tri, int v0, int v1, int va, bool even, bool right)
		{
			if (tri.LeftChild != null)
			{
				int mid = (v0+v1) >> 1;
			    if (even)
			    {
			        render_triangle_as_fan(tri.RightChild, v1, va, mid, !even, true);
			        render_triangle_as_fan(tri.LeftChild, va, v0, mid, !even, false);
			    }
			    else
			    {
			        render_triangle_as_fan(tri.LeftChild, va, v0, mid, !even, false);
			        render_triangle_as_fan(tri.RightChild, v1, va, mid, !even, true);
			    }
				return;
			}

			// we reuse higher-level verts by draw_triangle_as_fan to reduce vertex overhead

			if (va == fan_start && v0 == fan_last)
			{
				// contiguous
				SendTexVertex(v1);
				m_iDrawnTriangles++;
				fan_last = v1;
				return;
			}

			if (v0 == fan_start && v1 == fan_last)
			{
				// contiguous
				SendTexVertex(va);
				m_iDrawnTriangles++;
				fan_last = va;
				return;
			}

			if (v1 == fan_start && va == fan_last)
			{
				// contiguous
				SendTexVertex(v0);
				m_iDrawnTriangles++;
				fan_last = v0;
				return;
			}

			// discontiguous

			if (fan_start != -1)
			{
				m_oVtxRenderer.End();
				fan_count++;
			}

			m_oVtxRenderer.Begin(Renderer.IVertexRenderer.ePrimitiveTypes.TriangleFan, 0);
			
			// The start order depends on which child the leaf is, keeping the winding
			// counterclockwise.
			if (!right)
			{
				SendTexVertex(v1);
				SendTexVertex(v0);
				SendTexVertex(va);
				fan_start = v1;
				fan_last = va;
			}
			else
			{
				SendTexVertex(va);
				SendTexVertex(v1);
				SendTexVertex(v0);
				fan_start = va;
				fan_last = v0;
			}

			m_iDrawnTriangles++;
		}
		private void SendTexVertex(int index)
		{
			int x = index / m_iDim;
			int y = index % m_iDim;

			SendTexVertex (x, y);
		}
	}
}
