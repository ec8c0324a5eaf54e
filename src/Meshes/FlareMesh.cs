/*
 * Draws a batch of textured, colored quads, one per FlareData entry, each with its own matrix,
 * color and size. The constructor builds a fixed index buffer for 128 quad slots and loads the
 * "Flare" texture and shader by name. Callers edit the list behind FlaresData and then call
 * UpdateData. UpdateData writes four vertices per flare into the vertex buffer and sets
 * PrimitiveCount to two triangles per flare written.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar;
using Quasar.Global.Vertex;
using Quasar.Global;
using Quasar.Meshes.Generic;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;

namespace Motorheat.Meshes
{
    // Store information about a single flare in a struct.
    struct FlareData
    {
        public Matrix position;
        public Color color;
        public float size;

        public FlareData(Matrix m, Color color, float size)
        {
            this.position = m;
            this.color = color;
            this.size = size;
        }
    }

    // Internal class to hold data for our quad based particles.
    class FlareMesh : UserIndexVertexMesh<VertexPositionColorUV>
    {
        public List<FlareData> FlaresData
        {
            get { return this.flares; }
        }

        /// <summary>
        /// This is a fixed capacity: 128 flares need 512 vertices and 768 indices. Every vertex
        /// number fits in the short index type.
        /// </summary>
        private const int MAX_FLARES = 128;
        /// <summary>
        /// The quad side is BASE_SIZE times FlareData.size, so the half extent used in UpdateData
        /// is 0.75 times size.
        /// </summary>
        private const float BASE_SIZE = 1.5f;

        private int flareCount;
        private List<FlareData> flares;

        public FlareMesh()
        {
            flares = new List<FlareData>(MAX_FLARES);

            // The index pattern never changes, so it is filled once here and only the vertices are
            // rewritten per update.
            this.initializeBuffer();

            Material flareMat = new Material();

            flareMat.Texture = Quasar.Textures.TextureManager.Textures["Flare"];
            this.shader = Quasar.Shaders.ShaderManager.Shaders["Flare"];

            this.materials.Add(flareMat);
        }

        private void initializeBuffer()
        {
            this.initMesh(MAX_FLARES * 4, MAX_FLARES * 6);
            this.flareCount = 0;
            
            // Slot i uses vertices 4i to 4i+3 as two triangles, (0,1,2) and (2,1,3). For example,
            // i = 2 writes indices 12 to 17 as 8, 9, 10, 10, 9, 11.
            for (short i = 0; i < MAX_FLARES; i++)
            {
                int indicesStart = i * 6;
                short verticesStart = (short)(i * 4);
                this.indicesBuffer[indicesStart] = verticesStart;
                this.indicesBuffer[indicesStart + 1] = (short)(verticesStart + 1);
                this.indicesBuffer[indicesStart + 2] = (short)(verticesStart + 2);
                this.indicesBuffer[indicesStart + 3] = (short)(verticesStart + 2);
                this.indicesBuffer[indicesStart + 4] = (short)(verticesStart + 1);
                this.indicesBuffer[indicesStart + 5] = (short)(verticesStart + 3);
            }
        }

        public void UpdateData()
        {
            this.flareCount = 0;
            // Only the first 128 list entries are written, and the rest are ignored. An empty list
            // writes nothing and gives PrimitiveCount 0.
            int visible = Math.Min(this.flares.Count, FlareMesh.MAX_FLARES);
            
            for (int i = 0; i < visible; ++i)
            {
                FlareData data = this.flares[i];
                // flareCount equals i at this point, so the flare's four vertices start at 4i.
                int index = this.flareCount * 4;
                // For example, size 2 gives a half extent of 1.5 × 2 × 0.5 = 1.5. That is a square
                // of side 3 in the local XY plane, centered on the origin before the matrix moves
                // it.
                float size = FlareMesh.BASE_SIZE * data.size * 0.5f;

                this.verticesBuffer[index].Position = Vector3.Transform(new Vector3(-size, -size, 0), data.position);
                this.verticesBuffer[index + 1].Position = Vector3.Transform(new Vector3(-size, size, 0), data.position);
                this.verticesBuffer[index + 2].Position = Vector3.Transform(new Vector3(+size, -size, 0), data.position);
                this.verticesBuffer[index + 3].Position = Vector3.Transform(new Vector3(+size, size, 0), data.position);

                // The V coordinate is flipped relative to local Y: the bottom-left corner (-,-)
                // takes UV (0,1) and the top-left corner takes (0,0).
                this.verticesBuffer[index].UV = new Vector2(0, 1);
                this.verticesBuffer[index + 1].UV = new Vector2(0, 0);
                this.verticesBuffer[index + 2].UV = new Vector2(1, 1);
                this.verticesBuffer[index + 3].UV = new Vector2(1, 0);

                this.verticesBuffer[index].Color = data.color;
                this.verticesBuffer[index + 1].Color = data.color;
                this.verticesBuffer[index + 2].Color = data.color;
                this.verticesBuffer[index + 3].Color = data.color;
                
                ++this.flareCount;
            }
            
            // Two triangles per flare, matching the six indices per slot set up in
            // initializeBuffer.
            this.PrimitiveCount = visible * 2;
        }
    }
}
