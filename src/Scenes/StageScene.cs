/*
 * Builds and runs the 3D scene for a race stage: cameras, a sun light, a blended skybox, the road,
 * traffic, scenery, bonus items, flares and the player's car, all fed by one Stage.
 * GetLightingConditions maps the traffic manager's current level to target light, fog, flare and
 * cubemap values. The constructor applies those targets at once, and each Update eases the live
 * values toward them and picks the camera from the stage state. GetSubScene gives a second scene
 * that shares the lights, fog and environment items but not the car, and Dispose detaches the
 * crash handler.
 */
using System;
using Barrage;
using Barrage.Global;
using Barrage.Elements;
using Barrage.Shaders;
using Barrage.Textures;
using Barrage.Elements.Cameras;
using Barrage.Input;
using Barrage.Items._2D;
using Barrage.Language;
using Barrage.Items;
using MotorHeat.Logic.Entities;
using Microsoft.Xna.Framework;
using MotorHeat.Config;
using Microsoft.Xna.Framework.Graphics;
using Barrage.GUI.Controls;
using Barrage.GameUtils.Awards;
using Microsoft.Xna.Framework.Audio;
using Barrage.GameUtils.Audio;
using MotorHeat.Logic;
using MotorHeat.Items.Game;
using Barrage.GameUtils.Render;
using MotorHeat.Logic.Stage;
using MotorHeat.Items.Menu;
using SceneryItem = MotorHeat.Items.Game.SceneryItem;

namespace MotorHeat.Scenes
{
    class StageScene : Scene
    {
        /// <summary>
        /// Source of level, car and state data for every item built here; cleared in Dispose so the
        /// scene stops referring to it.
        /// </summary>
        Stage stage;

        Jukebox jukebox;

        BasicFirstPersonCamera fps;
        /// <summary>
        /// Exposes the camera used while the stage is playable; Update switches back to it whenever
        /// the stage is neither crashed nor out of play.
        /// </summary>
        public RoadCamera RoadCamera
        {
            get
            {
                return roadCamera;
            }
        }
        RoadCamera roadCamera;
        Skybox skybox;
        CrashCamera crashCamera;

        ScenarioItem scenario;
        RoadItem road;
        PlayerCarNode playerCar;
        TrafficItem traffic;
        BonusItem bonus;
        SceneryItem scenery;

        OrbitCamera orbit;

        Light light;
        /// <summary>
        /// Smoothed sun colour that Update drifts toward the level's target; kept as a Vector3 so
        /// Vector3.Lerp can blend it before it becomes a Color.
        /// </summary>
        Vector3 currentLightColor;
        public Vector3 CurrentLightColor { get { return currentLightColor; } }
        /// <summary>
        /// Not stored here: the texture goes straight to the player car, for its reflections.
        /// </summary>
        public TextureCube CubeMap { set { playerCar.CubeMap = value; } }
        /// <summary>
        /// Smoothed fog colour, blended as a Vector3 and turned into fogColor each Update.
        /// </summary>
        Vector3 currentFogColor;

        /// <summary>
        /// Indexes into cubeMaps; the previous map stays known so the skybox can fade from it to
        /// the current one.
        /// </summary>
        int previousCubemap = 0;
        int currentCubemap = 0;
        /// <summary>
        /// Blend weight from 0, just switched, to 1, fully on the current map; at 1 the skybox
        /// draws one texture only.
        /// </summary>
        float cubemapProgress = 0f;
        /// <summary>
        /// Filled in the constructor: slot 0 "Cubemap_Day", slot 1 "Cubemap_Night", slot 2
        /// "Cubemap_Midday"; the cubeMap value from GetLightingConditions indexes this array.
        /// </summary>
        TextureCube[] cubeMaps = new TextureCube[3];

        ShowCamera showCamera;
        FlaresItem flares;

        /// <summary>
        /// Levels repeat in a cycle of 20: (level - 1) % 20 + 1 turns 21 into 1 and 40 into 20,
        /// which falls to the default branch. Because level is unsigned, level 0 wraps to
        /// 4294967295, whose remainder is 15, so it gets case 16. Static, so callers without a
        /// scene can use it; stage matters only for case 10 and may be null.
        /// </summary>
        public static void GetLightingConditions(uint level, out Vector3 desiredTranslation, out Vector3 desiredColor, out float desiredFogStart, out float desiredFogRange, out Vector3 desiredFogColor, out bool showFlares, out int cubeMap, Stage stage)
        {
            // Shared defaults that each case overrides only where it differs: fog from 3000 with
            // range 150, grey fog, no flares, cubemap slot 0.
            desiredFogStart = 3000;
            desiredFogRange = 150;
            desiredFogColor = new Vector3(0.5f, 0.5f, 0.5f);
            showFlares = false;
            cubeMap = 0;
            switch ((level - 1u) % 20 + 1u)
            {
                case 1:
                    desiredTranslation = new Vector3(400000f, 150000f, 100000f);
                    desiredColor = new Vector3(0.882f, 0.749f, 0.615f);
                    cubeMap = 2;
                    break;
                case 2:
                    desiredTranslation = new Vector3(400000f, 125000f, 100000f);
                    desiredColor = new Vector3(0.882f, 0.886f, 0.619f);
                    cubeMap = 2;
                    break;
                case 3:
                    desiredTranslation = new Vector3(400000f, 100000f, 100000f);
                    desiredColor = new Vector3(0.619f, 0.886f, 0.819f);
                    cubeMap = 2;
                    break;
                case 4:
                    desiredTranslation = new Vector3(400000f, 75000f, 100000f);
                    desiredColor = new Vector3(0.713f, 0.619f, 0.886f);
                    cubeMap = 2;
                    break;
                case 5:
                    desiredTranslation = new Vector3(-400000f, 75000f, -100000f);
                    desiredColor = new Vector3(0.698f, 0.886f, 0.619f);
                    desiredFogRange = 300;
                    // Cases 5 and 15 start the fog at -150 with a range of 300, pulling it in
                    // close to the viewer.
                    desiredFogStart = -150f;
                    showFlares = true;
                    break;
                case 6:
                    desiredTranslation = new Vector3(-400000f, 75000f, -100000f);
                    desiredColor = new Vector3(0.886f, 0.66f, 0.619f);
                    break;
                case 7:
                    desiredTranslation = new Vector3(-400000f, 50000f, -100000f);
                    desiredColor = new Vector3(0.619f, 0.619f, 0.619f);
                    break;
                case 8:
                    desiredTranslation = new Vector3(-400000f, 25000f, -100000f);
                    desiredColor = new Vector3(0.607f, 0.619f, 0.411f);
                    showFlares = true;
                    break;
                case 9:
                    desiredTranslation = new Vector3(0, 10000, -50000);
                    desiredColor = new Vector3(0.411f, 0.619f, 0.533f);
                    showFlares = true;
                    cubeMap = 1;
                    break;
                case 10:
                    // Without a stage the light sits at (0, 70000, -200000). With one it sits
                    // 200000 units behind the car's forward direction and raised, since -0.35
                    // times -200000 gives +70000 upward.
                    if (stage == null) desiredTranslation = (new Vector3(0, -0.35f, 1) * -200000);
                    else desiredTranslation = ((stage.PlayerCar.WorldMatrix.Forward + new Vector3(0, -0.35f, 0)) * -200000);
                    // Black fog starting at 0, the only case that changes the fog colour.
                    desiredFogColor = new Vector3(0f, 0f, 0f);
                    desiredFogStart = 0;
                    desiredFogRange = 150;
                    desiredColor = new Vector3(0.2f, 0.2f, 0.4f);
                    showFlares = true;
                    cubeMap = 1;
                    break;
                case 11:
                    desiredTranslation = new Vector3(0, 5000, -50000);
                    desiredColor = new Vector3(0.309f, 0.205f, 0.2605f);
                    showFlares = true;
                    cubeMap = 1;
                    break;
                case 12:
                    desiredTranslation = new Vector3(0, 2500, -50000);
                    desiredColor = new Vector3(0.462f, 0.431f, 0.666f);
                    showFlares = true;
                    cubeMap = 1;
                    break;
                case 13:
                    desiredTranslation = new Vector3(-400000f, 7500f, -100000f);
                    desiredColor = new Vector3(0.462f, 0.274f, 0.356f);
                    showFlares = true;
                    break;
                case 14:
                    desiredTranslation = new Vector3(-400000f, 12500f, -100000f);
                    desiredColor = new Vector3(0.396f, 0.274f, 0.462f);
                    showFlares = true;
                    break;
                case 15:
                    desiredTranslation = new Vector3(-400000f, 20000f, -100000f);
                    desiredColor = new Vector3(0.274f, 0.329f, 0.462f);
                    desiredFogRange = 300;
                    desiredFogStart = -150f;
                    showFlares = true;
                    break;
                case 16:
                    desiredTranslation = new Vector3(-400000f, 35000f, -100000f);
                    desiredColor = new Vector3(0.329f, 0.329f, 0.462f);
                    showFlares = true;
                    break;
                case 17:
                    desiredTranslation = new Vector3(-400000f, 50000f, -100000f);
                    desiredColor = new Vector3(0.329f, 0.462f, 0.462f);
                    showFlares = true;
                    break;
                case 18:
                    desiredTranslation = new Vector3(-400000f, 75000f, -100000f);
                    desiredColor = new Vector3(0.329f, 0.462f, 0.329f);
                    showFlares = true;
                    break;
                case 19:
                    desiredTranslation = new Vector3(400000f, 100000f, 100000f);
                    desiredColor = new Vector3(0.635f, 0.611f, 0.45f);
                    cubeMap = 2;
                    break;
                default:
                    desiredTranslation = new Vector3(400000f, 125000f, 100000f);
                    desiredColor = new Vector3(0.635f, 0.5f, 0.45f);
                    cubeMap = 2;
                    break;
            }

        }

        /// <summary>
        /// Subscribes to crash events before building anything. The road camera is the starting
        /// camera. The items are added in the order they are created.
        /// </summary>
        public StageScene(Stage stage) : base()
        {
            this.stage = stage;

            stage.OnCarCrash += OnCarCrash;

            fps = new BasicFirstPersonCamera();
            fps.Speed = 50;
            Add(fps);

            roadCamera = new RoadCamera(stage);
            Camera = roadCamera;
            Add(roadCamera);

            //  Defining the fog over the scene.
            fogRange = 700;
            fogStart = 700;
            fogColor = Color.Green;

            //  Adding some light to this scene.
            light = new Light(new Color(20, 20, 80));
            currentLightColor = Vector3.One;
            light.Motion.Translation = new Vector3(0, 300000, -200000);
            light.Attenuation = new Vector3(1, 0, 0);
            addLight(light);
            Add(light);

            // Defining which skybox will be used.
            cubeMaps[0] = CubeTextureManager.Textures["Cubemap_Day"];
            cubeMaps[1] = CubeTextureManager.Textures["Cubemap_Night"];
            cubeMaps[2] = CubeTextureManager.Textures["Cubemap_Midday"];
            skybox = new Skybox(cubeMaps[0]);
            skybox.Mesh.Shader = ShaderManager.Shaders["MHSkybox"];
            // These extra material entries are the blend weight and second-texture slots that
            // Update writes while fading between cubemaps.
            skybox.Mesh.FirstMaterial.FloatParameters.Add(1f);
            skybox.Mesh.FirstMaterial.Textures.Add(cubeMaps[0]);
            Add(skybox);

            // PLAYABLE STAGE
            scenario = new ScenarioItem(stage);
            Add(scenario);
            road = new RoadItem(stage);
            Add(road);
            traffic = new TrafficItem(stage);
            Add(traffic);
            scenery = new SceneryItem(stage);
            Add(scenery);

            bonus = new BonusItem(stage);
            Add(bonus);

            playerCar = new PlayerCarNode(stage.PlayerCar);
            // The car's headlight is registered as a scene light as well as being part of the car
            // node.
            addLight(playerCar.HeadLight);
            Add(playerCar);

            // Follows the car's motion; OnCarCrash resets it before Update switches to it.
            crashCamera = new CrashCamera(playerCar.Motion);
            Add(crashCamera);

            orbit = new BasicOrbitCamera(playerCar.Motion);
            Add(orbit);


            showCamera = new ShowCamera(playerCar);
            Add(showCamera);

            flares = new FlaresItem(stage);
            Add(flares);


            // Applies the current level's targets outright rather than easing, so the first frames
            // do not fade in from the placeholder light and fog values set above.
            Vector3 desiredTranslation, desiredColor;
            float desiredFogStart, desiredFogRange;
            Vector3 desiredFogColor;
            bool showFlares;
            int cubeMap;
            GetLightingConditions(stage.TrafficManager.CurrentLevel, out desiredTranslation, out desiredColor, out desiredFogStart, out desiredFogRange, out desiredFogColor, out showFlares, out cubeMap, stage);
            previousCubemap = cubeMap;
            currentCubemap = cubeMap;
            // Progress 1 means no fade is pending, so Update draws the skybox with the
            // single-texture technique from the start.
            cubemapProgress = 1f;

            light.Motion.Translation = desiredTranslation;
            currentLightColor = desiredColor;
            light.Diffuse = new Color(desiredColor);

            fogStart = desiredFogStart;
            fogRange = desiredFogRange;
            currentFogColor = desiredFogColor;
            fogColor = new Color(desiredFogColor);

            flares.ShowFlares = showFlares;
        }

        /// <summary>
        /// Resets the crash camera on every crash so each crash view starts fresh.
        /// </summary>
        void OnCarCrash(Stage s, Traffic t)
        {
            crashCamera.Reset();
        }

        /// <summary>
        /// The new scene shares these item instances with this one, so changes to them show in
        /// both. Fog values are copied at call time and do not follow later Updates. The player
        /// car, flares and cameras are left out.
        /// </summary>
        public Scene GetSubScene()
        {
            Scene result = new Scene();

            foreach (Light l in defaultLights) result.addLight(l);
            result.FogRange = this.fogRange;
            result.FogStart = this.fogStart;
            result.FogColor = this.fogColor;
            result.Add(skybox);
            result.Add(scenario);
            result.Add(road);
            result.Add(bonus);
            result.Add(traffic);
            result.Add(scenery);

            return result;
        }

        public override void Update()
        {
            // Camera priority: a crash wins, then playable state, and otherwise the show camera.
            if (stage.StageState == StageState.Crashed)
                Camera = crashCamera;
            else if (stage.IsInPlayableState)
                Camera = roadCamera;
            else Camera = showCamera;
            
            Vector3 desiredTranslation, desiredColor;
            float desiredFogStart, desiredFogRange;
            Vector3 desiredFogColor;
            bool showFlares;
            int cubeMap;
            GetLightingConditions(stage.TrafficManager.CurrentLevel, out desiredTranslation, out desiredColor, out desiredFogStart, out desiredFogRange, out desiredFogColor, out showFlares, out cubeMap, stage);

            // A level change that switches cubemap keeps the old one as the fade source, restarts
            // the fade at 0 and hands the new map to traffic at once.
            if (currentCubemap != cubeMap)
            {
                previousCubemap = currentCubemap;
                currentCubemap = cubeMap;

                traffic.Cubemap = cubeMaps[cubeMap];
                cubemapProgress = 0f;
            }
            // Progress eases toward 1; once it passes 0.99 the skybox stops blending.
            cubemapProgress = GameMath.Interpolate(cubemapProgress, 1f, 0.01f);

            flares.ShowFlares = showFlares;
            playerCar.ShowFlares = showFlares;

            fogRange = GameMath.Interpolate(fogRange, desiredFogRange, 0.01f);
            // Fog start is damped by frame time and moves with factor 0.6 when closing in but 0.2
            // when receding, so the two directions change at different speeds.
            if (desiredFogStart < fogStart) fogStart = GameMath.Damping(fogStart, desiredFogStart, 0.6f, Timer.DefaultTimer.LastIntervalSeconds);
            else fogStart = GameMath.Damping(fogStart, desiredFogStart, 0.2f, Timer.DefaultTimer.LastIntervalSeconds);
            // Each Lerp here closes 1% of the remaining gap per Update, so after 100 Updates about
            // 63% of a change is done (1 - 0.99^100). The rate is per frame, not per second.
            currentFogColor = Vector3.Lerp(currentFogColor, desiredFogColor, 0.01f);
            fogColor = new Color(currentFogColor);
            light.Motion.Translation = Vector3.Lerp(light.Motion.Translation, desiredTranslation, 0.01f);
            currentLightColor = Vector3.Lerp(currentLightColor, desiredColor, 0.01f);
            // Ambient, diffuse and specular all take the same smoothed colour.
            light.Ambient = light.Diffuse = light.Specular = new Color(currentLightColor);
            
            skybox.Diffuse = new Color(currentLightColor);
            // During a fade, Texture holds the new map, Textures[1] the old one and
            // FloatParameters[0] the weight read by the "Interpolate" technique.
            skybox.Mesh.FirstMaterial.Texture = cubeMaps[currentCubemap];
            if (cubemapProgress > 0.99f) skybox.Mesh.FirstMaterial.Technique = "Single";
            else
            {
                skybox.Mesh.FirstMaterial.Technique = "Interpolate";
                skybox.Mesh.FirstMaterial.FloatParameters[0] = cubemapProgress;
                skybox.Mesh.FirstMaterial.Textures[1] = cubeMaps[previousCubemap];
            }
            // Runs after the camera and lighting are set, so the items update with this frame's
            // values.
            base.Update();
        }

        public override void Dispose()
        {
            if (jukebox != null) jukebox.Stop();
            jukebox = null;

            // Unsubscribing stops the stage from calling into a disposed scene; because stage is
            // then null, a second Dispose skips this.
            if (stage != null) stage.OnCarCrash -= OnCarCrash;
            stage = null;

            base.Dispose();
        }
    }
}
