/*
 * Builds and draws the road surface as one indexed triangle mesh sampled from the stage's road.
 * Construction allocates fixed-size GPU and CPU buffers once; every road recreation event refills
 * those same buffers through updateMesh instead of allocating new ones. updateMesh also splits the
 * index list into parts, each with its own bounding sphere. Render then draws, once per shader
 * pass, only the parts whose sphere the camera does not cull.
 */
using System;
using System.Collections.Generic;
using Barrage.Global;
using Microsoft.Xna.Framework;
using Barrage.Global.Vertex;
using Barrage.Textures;
using Barrage.Shaders;
using Microsoft.Xna.Framework.Graphics;
using static MotorHeat.Logic.Stage.Road;
using Barrage;
using MotorHeat.Logic.Stage;

namespace MotorHeat.Meshes {
    class RoadMesh : Mesh {
        const int STRIP_SUBDIVISIONS = 8;
        /// <summary>
        /// 1200 indices are 400 triangles and a multiple of 6, so no quad is split across two
        /// parts.
        /// </summary>
        const int PART_SIZE = 1200; // indices drawn per part
        Logic.Stage.Stage stage;
        List<DrawPart> drawParts = new List<DrawPart> ();
        List<BoundingSphere> boundingSpheres = new List<BoundingSphere> ();
        VertexBuffer vertices;
        IndexBuffer indices;
        /// <summary>
        /// CPU copies of the buffers, refilled on each rebuild and uploaded with SetData; they also
        /// supply positions for the bounding spheres.
        /// </summary>
        VertexNormalMap[] verticesBuffer;
        short[] indicesBuffer;
        Vector3[] vertexPositions = null;
        Vector3[] boundingSphereVertices = null;

        public RoadMesh ( Logic.Stage.Stage stage ) {
            this.stage = stage;
            // The mesh is rebuilt in place whenever the stage recreates its road.
            stage.OnRoadRecreated += new Logic.Stage.Stage.StageHandler ( OnRoadRecreated );

            // Must follow the stage assignment, since updateMesh reads stage.Road.
            initMesh ();

            Material mat = new Material ();
            mat.Ambient = Color.Gray;
            mat.Diffuse = Color.White;
            mat.Specular = Color.Gray;
            mat.Shininess = 40;
            mat.Textures.Add ( TextureManager.Textures["Road"] );
            mat.Textures.Add ( TextureManager.Textures["Road_Normal"] );
            mat.Textures.Add ( TextureManager.Textures["Road_Dirt"] );
            this.Materials.Add ( mat );

            this.shader = ShaderManager.Shaders["Road"];
        }

        private void initMesh () {
            // Twice the 816 vertices the row loop writes (136 rows of 6); the entries past those
            // keep default values.
            int numVertices = 1632;
            vertices = new VertexBuffer ( Engine.Device, VertexNormalMap.SizeBytes * numVertices, BufferUsage.WriteOnly );
            verticesBuffer = new VertexNormalMap[numVertices];

            int numIndices = 4050;
            indices = new IndexBuffer ( Engine.Device, sizeof ( short ) * (numIndices), BufferUsage.WriteOnly, IndexElementSize.SixteenBits );
            indicesBuffer = new short[numIndices];

            vertexPositions = new Vector3[numVertices];
            // Scratch array for fitting spheres; each part must span at most 800 vertices or
            // Array.Copy throws.
            boundingSphereVertices = new Vector3[800];

            updateMesh ();
        }

        public void OnRoadRecreated ( Logic.Stage.Stage stage ) {
            updateMesh ();
        }

        public void updateMesh () {
            drawParts.Clear ();
            boundingSpheres.Clear ();

            int verticesCount = 0;
            int indicesCount = 0;

            // Rows start one full strip past AdvancedOffset (8 × StripLength / 8) and each lies
            // StripLength / 8 further along; v equals sub, so the texture repeats once per row.
            for ( int sub = STRIP_SUBDIVISIONS; sub < 144; sub++ ) {
                RoadPoint roadPoint = stage.Road.GetPoint ( stage.Road.AdvancedOffset + sub * StripLength / STRIP_SUBDIVISIONS );

                // Each row is the left edge plus RightSide(0..4), six vertices whose u runs 0,
                // 0.333, 0.667, 0.333, 0.667, 1.
                verticesBuffer[verticesCount++] = new VertexNormalMap ( roadPoint.LeftSide ( 0 ), new Vector2 ( 0, sub ), roadPoint.Normal, roadPoint.right, roadPoint.forward );
                for ( int i = 0; i < 4; i++ ) {
                    bool horCenter = i % 2 == 1;
                    verticesBuffer[verticesCount++] = new VertexNormalMap ( roadPoint.RightSide ( i ), new Vector2 ( horCenter ? 0.66666f : 0.3333f, sub ), roadPoint.Normal, roadPoint.right, roadPoint.forward );
                }
                verticesBuffer[verticesCount++] = new VertexNormalMap ( roadPoint.RightSide ( 4 ), new Vector2 ( 1, sub ), roadPoint.Normal, roadPoint.right, roadPoint.forward );
            }

            // 135 gaps between the 136 rows; a row's vertices start at sy * 6.
            for ( int sy = 0; sy < 135; sy++ ) {
                int current = sy * 6;

                for ( int sx = 0; sx < Lanes; sx++ ) {
                    // A quad joins vertex current+sx, its right neighbour and the same two one row
                    // ahead (+6); sy=0, sx=0 gives triangles (0,6,1) and (1,6,7).
                    indicesBuffer[indicesCount + 0] = ( short ) ( current + sx + 0 );
                    indicesBuffer[indicesCount + 1] = ( short ) ( current + sx + 6 );
                    indicesBuffer[indicesCount + 2] = ( short ) ( current + sx + 1 );
                    indicesBuffer[indicesCount + 3] = ( short ) ( current + sx + 1 );
                    indicesBuffer[indicesCount + 4] = ( short ) ( current + sx + 6 + 0 );
                    indicesBuffer[indicesCount + 5] = ( short ) ( current + sx + 6 + 1 );
                    indicesCount += 6;
                }
            }

            for ( int i = 0; i < verticesBuffer.Length; i++ ) {
                vertexPositions[i] = verticesBuffer[i].Position;
            }

            vertices.SetData ( verticesBuffer );
            indices.SetData ( indicesBuffer );

            int offset = 0;
            int count = indicesBuffer.Length;

            // For example, 4050 indices split into parts of 1200, 1200, 1200 and 450.
            while ( count > 0 ) {
                DrawPart part = new DrawPart ();
                part.Begin = offset;
                part.Count = Math.Min ( count, PART_SIZE );

                drawParts.Add ( part );

                int beginVertex = indicesBuffer[part.Begin];
                // In this index pattern a part's first index is its lowest vertex and its last
                // index its highest, so their difference plus one is the vertex span.
                int vertexCount = indicesBuffer[part.Begin + part.Count - 1] - indicesBuffer[part.Begin] + 1;
                Array.Copy ( vertexPositions, beginVertex, boundingSphereVertices, 0, vertexCount );

                // Pads with the last copied vertex so CreateFromPoints, which reads all 800
                // entries, sees no positions left over from an earlier part.
                for ( int i = vertexCount; i < 800; i++ ) {
                    boundingSphereVertices[i] = vertexPositions[beginVertex + vertexCount - 1];
                }

                boundingSpheres.Add ( BoundingSphere.CreateFromPoints ( boundingSphereVertices ) );

                offset += part.Count;
                count -= part.Count;
            }
        }

        private struct DrawPart {
            public int Begin;
            public int Count;
        }

        public override void Render ( Motion motion ) {
            shader.BeginRender ( motion, this.materials[0] );
            Engine.Device.VertexDeclaration = VertexNormalMap.Declaration;
            Engine.Device.Vertices[0].SetSource ( vertices, 0, VertexNormalMap.SizeBytes );
            Engine.Device.Indices = indices;

            int passNumber = shader.PassNumber ( materials[0] );
            for ( int pass = 0; pass < passNumber; pass++ ) {
                shader.BeginPass ( pass );

                for ( int i = 0; i < drawParts.Count; i++ ) {
                    DrawPart part = drawParts[i];

                    // Parts whose sphere CheckCull reports true are skipped for this pass.
                    if ( (Scene.CurrentInstance.Camera.CheckCull ( boundingSpheres[i] ) ) )
                        continue;
                    // Indices are absolute, so the vertex range is the whole buffer; Count / 3
                    // converts indices to triangles.
                    Engine.Device.DrawIndexedPrimitives ( PrimitiveType.TriangleList, 0, 0, verticesBuffer.Length, part.Begin, part.Count / 3 );
                }
                shader.EndPass ( pass );
            }
            shader.EndRender ();
        }
    }
}
