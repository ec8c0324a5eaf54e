/*
 * Base for menu sections that draw their controls over a shared 3D background scene. initScenes
 * adds the shared BGScene and a 2D backdrop strip. initRenderProcesses chains the render steps: a
 * cube map of a sub-scene fed to the background scene, an antialiased pass of that scene, bloom
 * over it, then a tinted final pass that also draws the GUI and awards. MainLoop keeps the tint on
 * the scene's light colour and re-renders the cube map only now and then.
 */
using System;

using Barrage.GUI;
using Barrage.Global;
using Barrage.GameUtils.Game;
using Barrage.GameUtils.Sections;
using Barrage.Input;
using Barrage.GUI.Controls;
using Barrage.GUI.Controls.GroupControls;
using Barrage.GameUtils.Awards;
using Barrage.Render;
using Barrage;
using Barrage.Elements;
using Barrage.Elements.Cameras;
using Barrage.Shaders;
using Barrage.Textures;
using Barrage.Items._2D;
using MotorHeat.Config;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Barrage.GameUtils.Audio;
using Barrage.GameUtils.Render;
using MotorHeat.Scenes;
using Barrage.Language;
using MotorHeat.Logic.Mode;

namespace MotorHeat.Sections
{
    abstract class BGSection : Barrage.GameUtils.Sections.GUISection
    {
        BGScene bgScene;
        CubeMapRenderProcess cubeMap;
        MHFinalPass finalPass;
        /// <summary>
        /// True only until the first MainLoop, so the cube map is rendered once straight away.
        /// </summary>
        bool firstFrame = true;

        public BGSection(Layout layout) : base(layout) { }
        protected BGScene BGScene { get { return bgScene; } }
        public BGSection(String layout) : base(layout) { }

        protected override void initScenes()
        {
            base.initScenes();
            bgScene = BGScene.Instance;
            AddScene(bgScene);

            // Backdrop 616 wide and the full pseudo back-buffer height, shifted 332 to the left
            // and inserted at index 0 so it comes before every other item in the default scene.
            Item item = new Barrage.Items._2D.Rectangle(TextureManager.Textures["GUI/MainMenuBackground"], new Vector2(616f, Camera2D.PseudoBackBufferHeight));
            item.Mesh.Shader = ShaderManager.Shaders["PointGUI"];
            item.Motion.Translation = new Vector3(-332f, 0, 0);
            DefaultScene.Insert(0, item);

        }

        protected override void initRenderProcesses()
        {
            // Needs bgScene, which initScenes sets.
            Scene subScene = bgScene.GetSubScene();
            cubeMap = MotorHeatGame.CubeMapRP;
            cubeMap.RenderOrigin = Vector3.UnitY;
            // The cube-map, antialias and bloom processes are shared game-wide objects, so they
            // are cleared or re-sourced here to drop what earlier sections attached.
            cubeMap.Clear();
            cubeMap.addSource(subScene);
            AddRenderProcess(cubeMap);
            // Hands the cube render target's texture to the background scene for reflections.
            bgScene.CubeMap = cubeMap.CubeMap.GetTexture();

            RenderPass2D predeferred = MotorHeatGame.AntialiasPass;
            predeferred.Clear();
            predeferred.BackgroundColor = new Color(80, 80, 80);
            predeferred.MustClearColor = true;
            predeferred.MustClearDepth = true;
            predeferred.addSource(bgScene);

            RenderProcess predeferredProcess = new RenderProcess(predeferred);
            AddRenderProcess(predeferredProcess);

            BloomRenderProcess bloom = MotorHeatGame.BloomProcess;
            bloom.SetSource(predeferred.RenderTarget.GetTexture());
            AddRenderProcess(bloom);

            // The final pass reads the bloomed image; its yellow tint is replaced by the light
            // colour on the first MainLoop.
            finalPass = new MHFinalPass(bloom.RenderTarget.GetTexture());
            finalPass.Color = Color.Yellow;


            RenderProcess finalRP = new RenderProcess();
            finalRP.FinalRenderPass.MustClearColor = false; //Don't clear, because it will clear the previous (FirstRenderPass)
            finalRP.FinalRenderPass.MustClearDepth = false; //Don't clear, because it will clear the previous (FirstRenderPass)

            finalRP.addIntermediatePass(finalPass);
            // The GUI scene and awards are drawn in the final process, over the bloomed
            // background.
            finalRP.addSource(DefaultScene);
            finalRP.addSource(AwardsScene.Instance);
            renderProcesses.Add(finalRP);

        }

        public override void MainLoop()
        {
            // Tints the final image with the background's smoothed sun colour every frame.
            finalPass.Color = new Color(bgScene.CurrentLightColor);
            // Cube map rendering is costly, so it runs on the first frame and then only on frames
            // whose count is a multiple of 600.
            cubeMap.Enabled = (firstFrame || Engine.Instance.ElapsedFrames % 600 == 0);
            firstFrame = false;
            base.MainLoop();
        }

    }
}
