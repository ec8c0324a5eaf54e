/*
 * Renders the stage into a first pass and draws that image through a full-screen blur shader. On
 * each Render the blur strength and blur center are worked out from the stage state and the player
 * car, written into the post-process material, and the base class then runs the passes. addSource
 * sends scenes into the first pass, not the final one.
 */
using System;
using Barrage.Render;
using Barrage.Scenes;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using MotorHeat.Logic.Stage;
using Barrage.Shaders;
using Barrage.Global;
using Barrage;
using Barrage.Input;
using Barrage.Elements;

namespace MotorHeat.Scenes
{
    class MHBlurRenderProcess : RenderProcess
    {

        #region Fields
        RenderPass2D scenePass;
        PostprocessScene ppScene;
        Stage stage;
        Camera camera;
        private float blurAmount = 0.0f;
        private float desaturate = 45f;
        /// <summary>
        /// Smoothed forward direction of the car, kept from frame to frame.
        /// </summary>
        private Vector3 forward = Vector3.UnitZ;
        #endregion

        #region Getters
        public float Blur
        {
            get { return blurAmount; }
            set { blurAmount = value; }
        }

        public float Desaturate
        {
            set { desaturate = value; }
            get { return desaturate; }
        }

        #endregion

        public MHBlurRenderProcess( Stage stage, Camera camera, RenderPass2D firstPass )
        {
            this.stage = stage;
            this.camera = camera;
            initTargets(firstPass);
        }

        private void initTargets( RenderPass2D firstPass )
        {
            scenePass = firstPass;
            addIntermediatePass(scenePass);

            ppScene = new PostprocessScene(scenePass.RenderTarget.GetTexture(), ShaderManager.Shaders["MHBlur"]);
            // These Adds create the slots that UpdateBlur and Render later overwrite by index;
            // Vector4 slot 0, the blur center, starts at (0.5, 0.7) until the first update.
            ppScene.PostProcess.Mesh.FirstMaterial.Vector4Parameters.Add(new Vector4(0.5f, 0.7f, 0, 0));
            ppScene.PostProcess.Mesh.FirstMaterial.FloatParameters.Add(0f);
            ppScene.PostProcess.Mesh.FirstMaterial.FloatParameters.Add(25f);
            ppScene.PostProcess.Mesh.FirstMaterial.FloatParameters.Add(0.5f);


            finalRenderPass.addSource(ppScene);
            // The final pass only draws the post-processed image, so it clears nothing and skips z
            // culling.
            finalRenderPass.MustClearColor = false;
            finalRenderPass.MustClearDepth = false;
            finalRenderPass.ZCull = false;
        }
          public override void addSource(Scene scene)
        {
            scenePass.addSource(scene);
        }

        public override  void Render()
        {
            UpdateBlur();
            finalRenderPass.Enabled = true;



            // Configuracion de las variables del postprocess
            ppScene.PostProcess.Material.FloatParameters[0] = blurAmount;
            ppScene.PostProcess.Material.FloatParameters[1] = desaturate;

            base.Render();
        }

        protected void UpdateBlur()
        {
            // The target is 0.095 while crashed, otherwise 0.035 per boost level: boost level 2
            // gives 0.07. Damping's result is stored and passed back in next frame, so the blur
            // changes over several frames.
            float targetBlur = 0f;
            if (stage.StageState == StageState.Crashed)
                targetBlur = 0.095f;
            else
                targetBlur = stage.PlayerCar.BoostLevel * 0.035f;
            blurAmount = GameMath.Damping(blurAmount, targetBlur, 0.9f);

            if (stage.StageState == StageState.Crashed)
            {
                ppScene.PostProcess.Mesh.FirstMaterial.Vector4Parameters[0] = new Vector4(0.5f, 0.5f, 0, 0);
            }
            else
            {
                // Project the car's forward direction onto the screen to get the blur center
                Quaternion cameraRotation = camera.Motion.Rotation;
                // Moves 95% of the way toward the car's current forward direction on each frame.
                forward = Vector3.Lerp(forward, stage.PlayerCar.WorldMatrix.Forward, 0.95f);
                Vector4 blurCenter = Vector4.Transform(forward, cameraRotation);
                blurCenter = Vector4.Transform(blurCenter, camera.Projection);
                // A negative W means the direction is behind the camera, and then X is mirrored;
                // otherwise Y is negated.
                if (blurCenter.W < 0)
                    blurCenter.X = -blurCenter.X;
                else
                    blurCenter.Y = -blurCenter.Y;
                blurCenter = GameMath.UnprojectVector(blurCenter);
                blurCenter.Normalize();
                // The normalized direction is offset from (0.5, 0.5), the same center used while
                // crashed.
                blurCenter += new Vector4(0.5f, 0.5f, 0, 0);
                ppScene.PostProcess.Mesh.FirstMaterial.Vector4Parameters[0] = blurCenter;
            }
        }
    }
}
