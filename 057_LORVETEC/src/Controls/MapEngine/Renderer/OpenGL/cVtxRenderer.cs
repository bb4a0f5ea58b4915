using System;

namespace LORVETEC.Controls.MapEngine.Renderer.OpenGL
{
    using Gl = Bindings.Graphics.OpenGL.Gl;

    /// <summary>
    /// Clase Base para renderizadores de tipo IVertexRenderer
    /// </summary>
    class cVtxRenderer : IVertexRenderer
    {
        /// <summary>
        /// m_ixv and m_ixt count floats, not vertices. They are the next write positions in
        /// m_pVtxCoords and m_pTexCoords. m_iVtxSize is the vertex capacity set by the last Begin
        /// that had to reallocate.
        /// </summary>
        protected int m_ixv,m_ixt;
        protected int m_iVtxSize;
        protected bool m_bVtxBuffered;
        protected float [] m_pVtxCoords;
        /// <summary>
        /// Holds either s,t pairs or normal triplets, as chosen by m_bTexCoordsAsNmrCoords.
        /// SendTexPosition and SendNmrPosition both write here through m_ixt, so one Begin/End
        /// batch must use only one of them.
        /// </summary>
        protected float [] m_pTexCoords;
        protected bool  m_bTexCoordsAsNmrCoords;

        /// <summary>
        /// Virtual de la clase base para configurar los factores
        /// de escalado en espacio de textura.
        /// </summary>
        /// <param name="bWireframe">Indicador de renderizado en modo wireframe.</param>
        public override void DefineTexFactorScales( bool bWireframe, float txFactor, int xTextureSize, 
                                                                     float tyFactor, int yTextureSize )
        {
            Gl.glMatrixMode( Gl.GL_TEXTURE );
            // The identity is loaded first so the scale replaces any earlier scale instead of
            // multiplying it.
            Gl.glLoadIdentity();
            Gl.glScalef( txFactor, tyFactor, 1.0f );
            // The matrix mode goes back to modelview so later transforms apply to geometry, not
            // texture coordinates.
            Gl.glMatrixMode( Gl.GL_MODELVIEW );
        }

        /// <summary>
        /// Virtual de la clase base para reseteat los factores de escalado en espacio
        /// de textura al estado inicial por defecto de escalado 1
        /// </summary>
        public override void ResetTexFactorScales()
        {
        }

        /// <summary>
        /// Comienza la definición de un nuevo trazado de polygon/points/lines/etc.
        /// </summary>
        /// <param name="ePrimitiveType">El tipo de primitiva usado:Points,Triangles,etc</param>
        public override void Begin(IVertexRenderer.ePrimitiveTypes ePrimitiveType,int iVtxCount,bool bTexCoordsAsNmrCoords)
        {
            m_bTexCoordsAsNmrCoords = bTexCoordsAsNmrCoords;
            m_eCurrPrimitiveType = ePrimitiveType;
            // A positive count or -1 (unknown) selects the buffered vertex-array path. Zero or any
            // other negative count draws in immediate mode.
            m_bVtxBuffered = iVtxCount > 0 || iVtxCount == -1/*-1 significa que es desconocido*/;
            // The arrays are reused between batches, and only the write positions restart.
            m_ixv = m_ixt = 0;

            if ( iVtxCount > 0 ) 
            {
                // vectors not big enough => create
                if ( iVtxCount > m_iVtxSize || bTexCoordsAsNmrCoords && m_pTexCoords != null && m_pTexCoords.GetLength(0) < iVtxCount * 3  ) 
                {
                    m_iVtxSize     = iVtxCount;
                    // The new arrays replace the old ones without copying, which is harmless
                    // because both indices were just reset.
                    m_pVtxCoords = new float[m_iVtxSize*3];
                    m_pTexCoords = new float[bTexCoordsAsNmrCoords ? m_iVtxSize*3 : m_iVtxSize*2];
                }
            }

            if ( !m_bVtxBuffered )
            {
                // In immediate mode this glBegin must be closed by the glEnd in End.
                Gl.glBegin( (int)ePrimitiveType );
            }
        }

        /// <summary>
        /// Envía vértice3D
        /// </summary>
        /// <param name="x">x coord</param>
        /// <param name="y">y coord</param>
        /// <param name="z">z coord</param>
        public override void SendVertex(float x,float y,float z)
        {
            if ( m_bVtxBuffered )
            {
                // Grows the array when more vertices arrive than Begin declared, or when the count
                // was -1 and no array exists yet.
                m_pVtxCoords = GrowBuffer( m_pVtxCoords, m_ixv + 3 );
                m_pVtxCoords[ m_ixv++ ] = x;
                m_pVtxCoords[ m_ixv++ ] = y;
                m_pVtxCoords[ m_ixv++ ] = z;
            }
            else
            {
                Gl.glVertex3f( x, y, z );
            }
        }

        /// <summary>
        /// Envia coordenadas de textura
        /// </summary>
        /// <param name="tx">s texture coord </param>
        /// <param name="ty">t texture coord </param>
        public override void SendTexPosition(float tx,float ty)
        {
            if ( m_bVtxBuffered )
            {
                m_pTexCoords = GrowBuffer( m_pTexCoords, m_ixt + 2 );
                m_pTexCoords[ m_ixt++ ] = tx;
                m_pTexCoords[ m_ixt++ ] = ty;
            }
            else
            {
                // Nota: Hay que habilitar el uso de Multitextures para poder usar la extensión correspondiente
                if( Gx.glActiveTextureARB != null )
                    Gx.glMultiTexCoord2fARB( Gl.GL_TEXTURE0_ARB, tx, ty );
                else
                     Gl.glTexCoord2f( tx, ty );
            }
        }

        /// <summary>
        /// Envia coordenadas de normal
        /// </summary>
        /// <param name="nx">x normal coord </param>
        /// <param name="ny">y normal coord </param>
        /// <param name="nz">z normal coord </param>
        public override void SendNmrPosition(float nx,float ny,float nz)
        {
            if ( m_bVtxBuffered )
            {
                m_pTexCoords = GrowBuffer( m_pTexCoords, m_ixt + 3 );
                m_pTexCoords[ m_ixt++ ] = nx;
                m_pTexCoords[ m_ixt++ ] = ny;
                m_pTexCoords[ m_ixt++ ] = nz;
            }
            else
            {
                Gl.glNormal3f( nx, ny, nz );
            }
        }

        /// <summary>
        /// Returns the same array when it already has room for iNeeded floats. Otherwise it
        /// allocates max(iNeeded, twice the length) and copies the old contents. For example, 6
        /// floats needing 9 becomes 12, and null needing 3 becomes 3.
        /// </summary>
        private static float[] GrowBuffer( float[] pBuffer, int iNeeded )
        {
            if ( pBuffer != null && pBuffer.Length >= iNeeded )
                return pBuffer;
            float[] pNew = new float[Math.Max( iNeeded, pBuffer == null ? 0 : pBuffer.Length * 2 )];
            if ( pBuffer != null )
                Array.Copy( pBuffer, pNew, pBuffer.Length );
            return pNew;
        }

        /// <summary>
        /// End Define vertex
        /// </summary>
        protected override void End(IVertexRenderer.ePrimitiveTypes ePrimitiveType)
        {
            if ( !m_bVtxBuffered )
            {
                Gl.glEnd();
            }
            else
            {
                // There are four buffered paths, chosen by EXT vertex-array support and by whether
                // the second array holds normals. Vertex count is m_ixv/3. For example, 9 floats
                // give 3 vertices.
                if( m_bTexCoordsAsNmrCoords && Gx.m_bVertexArrayEXT)
                {
                    // The normal array is enabled only around this draw and disabled afterwards,
                    // so later draws do not read this pointer.
                    if ( m_ixt > 0)
                        Gl.glEnableClientState( Gl.GL_NORMAL_ARRAY );

                    if ( m_ixt > 0 )
                        Gx.glNormalPointerEXT( Gl.GL_FLOAT, 0, m_ixt/3, m_pTexCoords );

                        Gx.glVertexPointerEXT(  3, Gl.GL_FLOAT, 0, m_ixv/3, m_pVtxCoords );
                        Gx.glDrawArraysEXT(  (int)ePrimitiveType, 0, m_ixv / 3 );
                    
                    if(m_ixt>0)
                        Gl.glDisableClientState( Gl.GL_NORMAL_ARRAY );
                }
                else if(Gx.m_bVertexArrayEXT)
                {
                    // Texture pairs give m_ixt/2 coordinates.
                    if ( m_ixt > 0 )
                            Gx.glTexCoordPointerEXT( 2, Gl.GL_FLOAT, 0, m_ixt/2, m_pTexCoords );
                            Gx.glVertexPointerEXT( 3, Gl.GL_FLOAT,0, m_ixv / 3, m_pVtxCoords );
                            Gx.glDrawArraysEXT(  (int)ePrimitiveType, 0, m_ixv / 3 );

                }else if(m_bTexCoordsAsNmrCoords)
                {
                    if ( m_ixt > 0)
                        Gl.glEnableClientState( Gl.GL_NORMAL_ARRAY );

                        if ( m_ixt > 0 )
                            Gx.glNormalPointer( Gl.GL_FLOAT, 0, m_pTexCoords );

                            Gl.glVertexPointer( 3, Gl.GL_FLOAT, 0, m_pVtxCoords );
                            Gl.glDrawArrays( (int)ePrimitiveType, 0, m_ixv / 3 );
 
                     if(m_ixt>0)
                        Gl.glDisableClientState( Gl.GL_NORMAL_ARRAY );

                }else{
                        if ( m_ixt > 0 )
                            Gx.glTexCoordPointer( 2, Gl.GL_FLOAT, 0, m_pTexCoords );

                            Gl.glVertexPointer( 3, Gl.GL_FLOAT, 0, m_pVtxCoords );
                            Gl.glDrawArrays( (int)ePrimitiveType, 0, m_ixv / 3 );
                }   
            }
        }

        public override Object BeginCompile(IVertexRenderer.ePrimitiveTypes ePrimitiveType)
        {
            // The returned id is boxed and handed back to the caller, who must pass it to
            // EndCompile.
            int iResourceId = Gl.glGenLists(1);
            if(iResourceId != -1)
            {
                // Compilation
                Gl.glNewList(iResourceId,Gl.GL_COMPILE);
                // Return ResourceId
                return iResourceId;
            }
            return null;
        }

        public override void RenderCompile(IVertexRenderer.ePrimitiveTypes ePrimitiveType,Object oResource)
        {
            if(oResource != null && oResource is int)
            {
                int iResourceid = (int)oResource;
                Gl.glCallList(iResourceid);
            }
        }

        public override void EndCompile(IVertexRenderer.ePrimitiveTypes ePrimitiveType,Object oResource)
        {
            if(oResource != null && oResource is int)
            {
                // GL_COMPILE records without drawing, so the list is closed and then called once
                // here to render it on this first pass.
                Gl.glEndList();
                int iResourceid = (int)oResource;
                Gl.glCallList(iResourceid);
            }
        }
    }
}
