/*
 * Builds the sloped ground on both sides of the road as one indexed triangle mesh that follows the
 * road, and rebuilds it in place whenever the stage raises OnRoadRecreated. updateMesh samples 136
 * road points and writes ten vertices per row. It joins neighbouring rows with quads and uploads
 * both buffers. It then splits the index list into draw chunks of up to PART_SIZE indices, each
 * with a bounding sphere. Render draws those chunks with the Scenario shader and skips any chunk
 * the camera culls; drawParts and boundingSpheres are parallel lists matched by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Barrage;
using Barrage.Global;
using Barrage.Global.Vertex;
using Barrage.Shaders;
using Barrage.Textures;
using MotorHeat.Logic.Stage;
using static MotorHeat.Logic.Stage.Road;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Global = Barrage.Global;

namespace MotorHeat.Meshes
{
    class ScenarioMesh : Mesh
    {
        /// <summary>
        /// Rows per road strip: row i sits i / 8 strips past the road's advanced offset.
        /// </summary>
        const int STRIP_SUBDIVISIONS = 8;

        /// <summary>
        /// Each side has LATERAL_LANES + 1 = 5 vertices per row and 4 quads across.
        /// </summary>
        public const int LATERAL_LANES = 4;
        public const float LANE_WIDTH = 5f;

        struct DrawPart
        {
            public int Begin;
            public int Count;
        }

        List<DrawPart> drawParts = new List<DrawPart>();
        List<BoundingSphere> boundingSpheres = new List<BoundingSphere>();

        /// <summary>
        /// Indices per draw chunk, which is 640 triangles. It is a multiple of 48, the number of
        /// indices per row pair, so every chunk starts and ends on a row-pair boundary. updateMesh
        /// relies on this to read a chunk's vertex range from its first and last index.
        /// </summary>
        const int PART_SIZE = 1920;

        /// <summary>
        /// Height added to the outer vertices; the slopes rise from 0 beside the road up to this
        /// value.
        /// </summary>
        public const float MAX_HEIGHT = 12f;

        private Stage stage;

        private VertexBuffer vertices;
        private IndexBuffer indices;

        /// <summary>
        /// Arrays that updateMesh fills and uploads; they are reused on every rebuild.
        /// </summary>
        private VertexNormalMap[] verticesBuffer;
        private short[] indicesBuffer;

        private Vector3[] vertexPositions = null;
        /// <summary>
        /// Scratch array of 1280 points for one chunk's sphere. A chunk here spans at most 410
        /// vertices.
        /// </summary>
        private Vector3[] boundingSphereVertices = null;

        public ScenarioMesh(Stage stage)
        {
            this.stage = stage;
            // Subscribed so the mesh follows a recreated road. initMesh then builds the first
            // version.
            this.stage.OnRoadRecreated += this.OnRoadRecreated;

            this.initMesh();

            Material mat = new Material();
            mat.Ambient = Color.Gray;
            mat.Diffuse = Color.White;
            mat.Specular = Color.Gray;
            mat.Shininess = 10f;
            mat.Textures.Add(TextureManager.Textures["GroundTex"]);
            mat.Textures.Add(TextureManager.Textures["GroundTex_Normal"]);
            mat.Textures.Add(TextureManager.Textures["Road_Dirt"]);

            this.Materials.Add(mat);
            this.shader = ShaderManager.Shaders["Scenario"];
        }

        private void initMesh()
        {
            // There are 136 rows (i from 8 to 143), and each row has 5 left vertices and 5 right
            // vertices: 136 * 10 = 1360. updateMesh fills only the first 1360 of these 2720
            // slots, and the rest stay default vertices.
            int verticesCount = 2720;
            this.vertices = new VertexBuffer(Global.Engine.Device, VertexNormalMap.SizeBytes * verticesCount, BufferUsage.WriteOnly);
            this.verticesBuffer = new VertexNormalMap[verticesCount];

            // 48 indices per row pair (2 sides × 4 quads × 6) times 135 row pairs gives 6480.
            // Sixteen-bit indices of 2 bytes each are enough because the highest index used is
            // 1359.
            int indicesCount = (LATERAL_LANES * 6 * 2) * 135;
            this.indices = new IndexBuffer(Global.Engine.Device, 2 * indicesCount, BufferUsage.WriteOnly, IndexElementSize.SixteenBits);
            this.indicesBuffer = new short[indicesCount];

            this.vertexPositions = new Vector3[verticesCount];
            this.boundingSphereVertices = new Vector3[1280];

            this.updateMesh();
        }

        public void OnRoadRecreated(Stage stage)
        {
            // Rewrites the existing buffers, whose sizes stay as initMesh set them.
            this.updateMesh();
        }

        public void updateMesh()
        {
            this.drawParts.Clear();
            this.boundingSpheres.Clear();

            int verticesIndex = 0;
            int indicesIndex = 0;

            // i runs from 8 to 143, so the ground starts one strip ahead of the advanced offset
            // and spans 17 strips.
            for (int i = STRIP_SUBDIVISIONS; i < 18 * STRIP_SUBDIVISIONS; i++)
            {
                RoadPoint p = this.stage.Road.GetPoint(this.stage.Road.AdvancedOffset + i * StripLength / STRIP_SUBDIVISIONS);

                // Slope direction across the bank, pulled down by 6 in Y. Its cross with the road
                // forward gives the left normal, and the right normal is that vector with X and Z
                // negated.
                Vector3 forward = p.LeftSide(1) - p.LeftSide(0) - 6*Vector3.UnitY;
                Vector3 leftNormal = Vector3.Cross(forward, p.forward);
                leftNormal.Normalize();
                Vector3 rightNormal = leftNormal * new Vector3(-1, 1, -1);
                rightNormal.Normalize();

                // Each row has 10 vertices. Slot 0 is at RightSide(-20) raised by 12, and slots 1
                // to 3 are at RightSide(-16), (-11) and (-6) with height weights 0, 0.5 and 1.
                // Slot 4 is at RightSide(-1). Slots 5 to 9 are at LeftSide(5), (10), (15), (20)
                // and (25), rising toward the pad. U is the column from 0 to 4 and V is the row i.
                Vector3 from;
                //Left pad

                from = p.RightSide(-LANE_WIDTH * 4);
                from.Y += MAX_HEIGHT;
                verticesBuffer[verticesIndex++] = new VertexNormalMap(from, new Vector2(0, i), leftNormal, forward, p.forward);

                //Left side
                for (int j = 0; j < 3; j++)
                {
                    from = p.RightSide((-3 + j) * LANE_WIDTH - 1f);
                    from.Y += Global.GameMath.Interpolate(MAX_HEIGHT, 0f, j / 2f);
                    verticesBuffer[verticesIndex++] = new VertexNormalMap(from, new Vector2(j + 1, i), leftNormal, forward, p.forward);
                }

                from = p.RightSide(-1);
                // The two road-edge vertices take Vector3.UnitY as normal and p.right as tangent
                // instead of the slope vectors.
                verticesBuffer[verticesIndex++] = new VertexNormalMap(from, new Vector2(LATERAL_LANES, i), Vector3.UnitY, p.right, p.forward);

                //Right
                verticesBuffer[verticesIndex++] = new VertexNormalMap(p.LeftSide(LANE_WIDTH), new Vector2(0, i), Vector3.UnitY, p.right, p.forward);

                //Right side
                for (int j = 0; j < 3; j++)
                {
                    from = p.LeftSide(LANE_WIDTH + (j + 1) * LANE_WIDTH);
                    from.Y += Global.GameMath.Interpolate(0f, MAX_HEIGHT, j / 2f);
                    verticesBuffer[verticesIndex++] = new VertexNormalMap(from, new Vector2(j + 1, i), rightNormal, forward, p.forward);
                }

                //Right pad
                from = p.LeftSide(LANE_WIDTH * (LATERAL_LANES+1));
                from.Y += MAX_HEIGHT;
                verticesBuffer[verticesIndex++] = new VertexNormalMap(from, new Vector2(LATERAL_LANES, i), rightNormal, forward, p.forward);
            }

            // Joins row i to row i + 1 for i from 0 to 134. The row stride is 10, so quad l of row
            // 0 on the left is triangles (l, l + 10, l + 1) and (l + 1, l + 10, l + 11). The right
            // strip uses the same pattern starting at slot 5.
            for (int i = 0; i < 17 * STRIP_SUBDIVISIONS - 1; i++)
            {
                //For each line.
                int off = i * 2 * (LATERAL_LANES + 1);
                //Left side strip.
                for (int l = 0; l < LATERAL_LANES; l++)
                {
                    this.indicesBuffer[indicesIndex] = (short)(off + l);
                    this.indicesBuffer[indicesIndex + 1] = (short)(off + l + (LATERAL_LANES + 1) * 2);
                    this.indicesBuffer[indicesIndex + 2] = (short)(off + l + 1);
                    this.indicesBuffer[indicesIndex + 3] = (short)(off + l + 1);
                    this.indicesBuffer[indicesIndex + 4] = (short)(off + l + (LATERAL_LANES + 1) * 2);
                    this.indicesBuffer[indicesIndex + 5] = (short)(off + (l + 1) + (LATERAL_LANES + 1) * 2);

                    indicesIndex += 6;
                }

                //Right side strip.
                off = i * 2 * (LATERAL_LANES + 1) + LATERAL_LANES + 1;
                for (int l = 0; l < LATERAL_LANES; l++)
                {
                    this.indicesBuffer[indicesIndex] = (short)(off + l);
                    this.indicesBuffer[indicesIndex + 1] = (short)(off + l + (LATERAL_LANES + 1) * 2);
                    this.indicesBuffer[indicesIndex + 2] = (short)(off + l + 1);
                    this.indicesBuffer[indicesIndex + 3] = (short)(off + l + 1);
                    this.indicesBuffer[indicesIndex + 4] = (short)(off + l + (LATERAL_LANES + 1) * 2);
                    this.indicesBuffer[indicesIndex + 5] = (short)(off + (l + 1) + (LATERAL_LANES + 1) * 2);

                    indicesIndex += 6;
                }
            }

            // Copies all 2720 positions, including the unused default ones, so chunk ranges can
            // index this array directly.
            for (int i = 0; i < this.verticesBuffer.Length; i++)
            {
                this.vertexPositions[i] = this.verticesBuffer[i].Position;
            }
            
            this.vertices.SetData<VertexNormalMap>(this.verticesBuffer);
            this.indices.SetData<short>(this.indicesBuffer);

            //Create bounding spheres.
            {
                // With 6480 indices this makes four chunks: three of 1920 and one of 720.
                int indicesDone = 0;
                int indicesLeft = this.indicesBuffer.Length;
                while (indicesLeft > 0)
                {
                    DrawPart dp;
                    dp.Begin = indicesDone;
                    dp.Count = Math.Min(indicesLeft, PART_SIZE);
                    this.drawParts.Add(dp);

                    // The first and last index values bound a chunk's vertices because indices
                    // grow with the row. Chunk 0 runs from vertex 0 to 409, so count is 410. The
                    // last chunk runs from 1200 to 1359, so count is 160.
                    int begin = this.indicesBuffer[dp.Begin];
                    int end = this.indicesBuffer[dp.Begin + dp.Count-1];
                    int count = end - begin + 1;

                    Array.Copy(this.vertexPositions, begin, this.boundingSphereVertices, 0, count);
                    // The remaining slots up to 1280 repeat the chunk's last vertex, so points
                    // left from an earlier chunk do not enlarge this sphere.
                    for (int i = count; i < 1280; i++)
                    {
                        this.boundingSphereVertices[i] = this.vertexPositions[begin + count - 1];
                    }
                    this.boundingSpheres.Add(BoundingSphere.CreateFromPoints(this.boundingSphereVertices));

                    indicesDone += dp.Count;
                    indicesLeft -= dp.Count;
                }
            }
        }

        public override void Render(Motion motion)
        {
            // The shader, vertex declaration, vertex source and indices are set once and reused
            // for every pass and chunk.
            this.shader.BeginRender(motion, this.materials[0]);
            Global.Engine.Device.VertexDeclaration = VertexNormalMap.Declaration;
            Global.Engine.Device.Vertices[0].SetSource(this.vertices, 0, VertexNormalMap.SizeBytes);
            Global.Engine.Device.Indices = this.indices;

            int passes = this.shader.PassNumber(this.materials[0]);
            for (int i = 0; i < passes; i++)
            {
                this.shader.BeginPass(i);
                for (int p = 0; p < this.drawParts.Count; p++)
                {
                    // A true result from CheckCull skips the chunk. Otherwise it is drawn as Count
                    // / 3 triangles from its Begin index: 640 for a full chunk and 240 for the
                    // last.
                    if (Scene.CurrentInstance.Camera.CheckCull(this.boundingSpheres[p]))
                    {
                    }
                    else
                        Global.Engine.Device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, this.verticesBuffer.Length, 
                            drawParts[p].Begin, drawParts[p].Count / 3);
                }
                this.shader.EndPass(i);
            }

            this.shader.EndRender();
        }
    }
}
