/*
 * Draws every bonus pickup in the list as instanced geometry. Each frame Render rebuilds the
 * instance sets from BonusDataList: it adds a shadow at each bonus's own matrix and a spinning,
 * wobbling copy of the matching model 1.75 units higher. Callers edit the list between frames.
 * Render reads it, then draws the shadow pass before the five bonus models.
 */
using Barrage.Global;
using static Barrage.Global.Timer;
using Barrage.Meshes;
using Barrage.Shaders;
using Barrage.Textures;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace MotorHeat.Items.Game
{
    class BonusMesh : Barrage.Mesh
    {
        /// <summary>
        /// Placement of one bonus. modelIndex selects an entry in bonusMeshes in the order addBonus
        /// is called (0 score, 1 time, 2 boost, 3 invulnerability, 4 multiplier), and timeOffset
        /// shifts its spin phase.
        /// </summary>
        public struct BonusData
        {
            public Matrix matrix;
            public int modelIndex;
            public float timeOffset;
        }

        void addBonus(string modelName)
        {
            InstancedMesh mesh;

            mesh = new InstancedMesh(modelName + "/body");
            bonusMeshes.Add(mesh);
            mesh.FirstMaterial.Ambient = new Microsoft.Xna.Framework.Graphics.Color(0, 0, 0, 255);
            mesh.FirstMaterial.Shininess = 40;
            mesh.Shader = ShaderManager.Shaders["Bonus"];
        }

        List<InstancedMesh> bonusMeshes = new List<InstancedMesh>();
        List<BonusData> bonusData = new List<BonusData>(20);
        InstancedMesh shadowMesh;
        Barrage.Motion temporalMotion = new Barrage.Motion();

        public List<BonusData> BonusDataList { get { return bonusData; } }

        public BonusMesh()
            : base()
        {
            addBonus("BonusScore");
            addBonus("BonusTime");
            addBonus("BonusBoost");
            addBonus("BonusInvulnerability");
            addBonus("BonusMultiplier");

            shadowMesh = new InstancedMesh("bonusShadow");
            shadowMesh.Shader = ShaderManager.Shaders["CarShadow"];
        }

        public override void Render(Barrage.Motion motion)
        {
            temporalMotion.Parent = motion;
            shadowMesh.ClearInstances();
            // Instances are cleared first, so bonuses removed from the list since the last frame
            // no longer appear.
            foreach (var mesh in bonusMeshes) mesh.ClearInstances();
            foreach (BonusData bonus in bonusData)
            {
                temporalMotion.Matrix = bonus.matrix;
                temporalMotion.Update();
                shadowMesh.AddInstance(temporalMotion, true);

                // Yaw turns 4 radians per second, a full turn in about 1.57 s. The two sine
                // wobbles run at rates 3 and 2, and timeOffset keeps bonuses out of step. Example:
                // offset 0 at t = 0 gives yaw, pitch and roll all 0.
                float rotation = bonus.timeOffset + DefaultTimer.TotalTimeSeconds * 4;
                float yrot = 0.2f * (float)Math.Sin(DefaultTimer.TotalTimeSeconds * 3 + bonus.timeOffset);
                float zrot = 0.3f * (float)Math.Sin(DefaultTimer.TotalTimeSeconds * 2 + bonus.timeOffset);
                temporalMotion.Rotation = Quaternion.CreateFromYawPitchRoll(rotation, zrot, yrot);
                temporalMotion.Translation += new Vector3(0, 1.75f, 0);

                // A modelIndex outside 0–4 throws from the list indexer.
                InstancedMesh mesh = bonusMeshes[bonus.modelIndex];
                mesh.AddInstance(temporalMotion, true);
            }

            shadowMesh.UpdateData();
            shadowMesh.Render(motion);
            foreach (var mesh in bonusMeshes)
            {
                mesh.UpdateData();
                mesh.Render(motion);
            }
            Barrage.Global.Engine.Device.RenderState.DepthBias = 0;
        }
    }
}
