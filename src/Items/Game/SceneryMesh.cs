/*
 * Draws all roadside scenery with one instanced mesh per model type. Each SceneryData entry pairs
 * a local transform with an index into those meshes. Every Render clears the instances, rebuilds
 * them from the list relative to the given motion, and draws each mesh once.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Barrage;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Global;
using Barrage.Shaders;
using Barrage.Meshes;
using MotorHeat.Logic.Stage;

namespace MotorHeat.Items.Game
{
    class SceneryMesh : Mesh
    {

        public struct SceneryData
        {
            public Matrix matrix;
            public int modelIndex;
        }


        #region Members

        /// <summary>
        /// Indexes follow the constructor's addScenery calls: 0 BigSign, 1 PalmTree, 2 Stones, 3
        /// Billboard, 4 Billboard2.
        /// </summary>
        private List<InstancedMesh> sceneryMeshes = new List<InstancedMesh>();
        private List<SceneryData> sceneryData = new List<SceneryData>(20);

        private Motion temporalMotion = new Motion();
        #endregion

        #region Properties
        /// <summary>
        /// Returns the live list, so entries that callers add or remove take effect on the next
        /// Render.
        /// </summary>
        public List<SceneryData> SceneryDataList { get { return sceneryData; } }

        #endregion



       

        

        public SceneryMesh()
        {

            addScenery("BigSign");
            addScenery("PalmTree");
            addScenery("Stones");
            addScenery("Billboard");
            addScenery("Billboard2");


        }

        private void addScenery( string modelName )
        {
            InstancedMesh mesh = new InstancedMesh(modelName + "/body");

            // Load the scenery in the mesh single instance
            mesh.FirstMaterial.Ambient = new Color(0, 0, 0, 255);
            mesh.FirstMaterial.Shininess = 40;
            mesh.Shader = ShaderManager.Shaders["Scenery"];
            sceneryMeshes.Add(mesh);
        }


        /// <summary>
        /// Renders the scenery
        /// </summary>
        /// <param name="motion"></param>
        public override void Render(Motion motion)
        {
            temporalMotion.Parent = (Matrix)motion;

            // Clear the mesh instances previously to the draw tick
            foreach (InstancedMesh mesh in sceneryMeshes )
                mesh.ClearInstances();


            // Prepare instances
            foreach (SceneryData data in sceneryData)
            {
                // Calculate the motion
                temporalMotion.Matrix = data.matrix;
                // Update must follow setting Matrix so WorldMatrix combines this entry with the
                // parent. Matrix is a struct, so reusing temporalMotion leaves earlier instances
                // unchanged.
                temporalMotion.Update();

                InstancedMesh mesh = sceneryMeshes[data.modelIndex];

                mesh.AddInstance(temporalMotion.WorldMatrix, true);
            }


            // draw all the instances with instanced drawing
            foreach (InstancedMesh mesh in sceneryMeshes)
            {
                mesh.UpdateData();
                mesh.Render(motion);
            }


        }





    }
}
