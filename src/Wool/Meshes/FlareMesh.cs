/*
 * Draws up to 128 camera-facing flare quads in one indexed draw call. Callers fill FlaresData and
 * then call UpdateData, which turns each entry into four transformed, coloured, textured vertices.
 * Render then draws exactly the quads built by the last UpdateData, using a fixed index buffer
 * prepared at construction. The flare texture and shader are looked up once by name in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Barrage;
using Barrage.Global;
using Barrage.Textures;
using Barrage.Shaders;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Global.Vertex;
using Microsoft.Xna.Framework;
using Barrage.Render;

namespace Wool.Meshes
{
    /// <summary>
    /// One flare entry. The matrix places and orients the quad, and size scales it before the
    /// shared base size is applied.
    /// </summary>
    struct FlareData
    {
        public Matrix position;
        public Color color;
        public float size;

        public FlareData( Matrix m, Color color, float size )
        {
            position = m;
            this.color = color;
            this.size = size;
        }
    }

    class FlareMesh : Barrage.Mesh
    {
        /// <summary>
        /// The capacity for vertices and indices. Entries in the list beyond this count are
        /// ignored.
        /// </summary>
        const int MAX_FLARES = 128;
        const float BASE_SIZE = 1.5f;

        VertexPositionColorUV[] vertexData;
        int[] indices = null;
        int flareCount;

        List<FlareData> flares;
        public List<FlareData> FlaresData
        {
            get
            {
                return flares;
            }
        }

        #region Initialization

        public FlareMesh()
        {
            // The list is created with capacity for MAX_FLARES entries but is not limited to it.
            // UpdateData applies the cap.
            flares = new List<FlareData>( MAX_FLARES );
            initializeBuffer();
            Barrage.Material material = new Material();
            material.Texture = TextureManager.Textures[ "Flare" ];
            this.shader = ShaderManager.Shaders[ "Flare" ];
            this.materials.Add( material );
        }

        private void initializeBuffer()
        {
            // Four vertices per flare, so 128 flares give 512 vertices.
            vertexData = new VertexPositionColorUV[ MAX_FLARES * 4 ];
            flareCount = 0;

            // Two triangles of three indices per flare, so 128 flares give 768 indices. These
            // never change after this point.
            indices = new int[ MAX_FLARES * 2 * 3 ];

            for ( int i = 0; i < MAX_FLARES; ++i )
            {
                int iBaseIndex = i * 6;
                int iBaseVertexIndex = i * 4;

                // Each quad is split into triangles (0,1,2) and (2,1,3), which share the edge from
                // corner 1 to corner 2. For example, flare 1 uses vertices 4 to 7 at index offsets
                // 6 to 11.
                indices[ iBaseIndex ] = iBaseVertexIndex;
                indices[ iBaseIndex + 1 ] = iBaseVertexIndex + 1;
                indices[ iBaseIndex + 2 ] = iBaseVertexIndex + 2;
                indices[ iBaseIndex + 3 ] = iBaseVertexIndex + 2;
                indices[ iBaseIndex + 4 ] = iBaseVertexIndex + 1;
                indices[ iBaseIndex + 5 ] = iBaseVertexIndex + 3;
            }
        }
        #endregion

        public void UpdateData()
        {
            this.flareCount = 0;
            // The draw count is capped at capacity. For example, 200 entries draw only the first
            // 128.
            int numToDraw = Math.Min( this.flares.Count, FlareMesh.MAX_FLARES );
            for ( int i = 0; i < numToDraw; ++i )
            {
                FlareData dat = this.flares[ i ];

                int iBaseVertexIndex = this.flareCount * 4;

                // This is the half-extent of the quad. For example, a size of 2 gives 1.5, so the
                // quad spans 3 units before the matrix is applied.
                float size = FlareMesh.BASE_SIZE * dat.size * 0.5f;
                // The corners are built in the local XY plane and moved by the flare's matrix, so
                // that matrix alone sets position and facing.
                this.vertexData[ iBaseVertexIndex ].Position = Vector3.Transform( new Vector3( -size, -size, 0 ), dat.position );
                this.vertexData[ iBaseVertexIndex + 1 ].Position = Vector3.Transform( new Vector3( -size, size, 0 ), dat.position );
                this.vertexData[ iBaseVertexIndex + 2 ].Position = Vector3.Transform( new Vector3( size, -size, 0 ), dat.position );
                this.vertexData[ iBaseVertexIndex + 3 ].Position = Vector3.Transform( new Vector3( size, size, 0 ), dat.position );

                // The V coordinate is 1 at the lower corners and 0 at the upper ones, so the
                // texture appears upright across the quad.
                this.vertexData[ iBaseVertexIndex ].UV = new Vector2( 0, 1 );
                this.vertexData[ iBaseVertexIndex + 1 ].UV = new Vector2( 0, 0 );
                this.vertexData[ iBaseVertexIndex + 2 ].UV = new Vector2( 1, 1 );
                this.vertexData[ iBaseVertexIndex + 3 ].UV = new Vector2( 1, 0 );

                this.vertexData[ iBaseVertexIndex ].Color = dat.color;
                this.vertexData[ iBaseVertexIndex + 1 ].Color = dat.color;
                this.vertexData[ iBaseVertexIndex + 2 ].Color = dat.color;
                this.vertexData[ iBaseVertexIndex + 3 ].Color = dat.color;


                ++this.flareCount;
            }
        }

        public override void Render( Barrage.Motion motion )
        {
            // The vertex declaration is set even when nothing is drawn.
            Engine.Device.VertexDeclaration = VertexPositionColorUV.Declaration;

            // flareCount comes from the last UpdateData. If UpdateData was never called, nothing
            // is drawn.
            if ( this.flareCount == 0 )
                return;

            this.shader.BeginRender( motion, this.materials[ 0 ] );
            for ( int iPass = 0; iPass < this.shader.PassNumber( this.materials[ 0 ] ); ++iPass )
            {
                this.shader.BeginPass( iPass );
                // Draws 4 times flareCount vertices and 2 times flareCount triangles from the
                // start of both arrays, so only the quads filled by UpdateData are used.
                Engine.Device.DrawUserIndexedPrimitives< VertexPositionColorUV >(
                    PrimitiveType.TriangleList,
                    this.vertexData, 0, 4 * this.flareCount,
                    this.indices, 0, 2 * this.flareCount );
                this.shader.EndPass( iPass );
            }
            this.shader.EndRender();

            // Reset the bias because of the damn shadows...
            Engine.Device.RenderState.DepthBias = 0;
        }

        public override void Dispose()
        {
            indices = null;

            base.Dispose();
        }
    }
}
