/*
 * Builds and animates the menu background: a skybox, road and scenery meshes, a fixed set of
 * parked traffic cars, and a showcase car framed by its own camera. Lighting follows a level
 * number derived from the wall-clock time. Each Update asks StageScene for that level's light
 * position, color and cubemap and eases the scene toward them. Light and cubemap state live in
 * static fields, so a later instance continues from the last one. Instance creates one shared
 * scene lazily, and GetSubScene reuses its background items in another scene.
 */
using System;
using System.Collections.Generic;

using Barrage;
using Barrage.Global;
using Barrage.Elements;
using Barrage.Elements.Cameras;
using Barrage.Meshes;
using Barrage.Items;
using Barrage.Shaders;
using Barrage.Language;
using Barrage.Input;
using Barrage.Textures;
using Barrage.Audios;
using Barrage.Meshes.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using MotorHeat.Items.Menu;
using MotorHeat.Logic;
using MotorHeat.Logic.Mode;
using MotorHeat.Items;

namespace MotorHeat.Scenes {
    internal class BGScene : Scene {

        /// <summary>
        /// Created on first access and reused afterwards. The constructor is protected, so code
        /// outside subclasses goes through Instance.
        /// </summary>
        private static BGScene instance = null;
        public static BGScene Instance {
            get {
                if (instance == null)
                    instance = new BGScene();
                return instance;
            }
        }

        /// <summary>
        /// Zero means no override; any other value becomes CurrentLevel.
        /// </summary>
        private static uint fixedLevel = 0;
        public static uint FixedLevel {
            set { fixedLevel = value; }
        }

        private TextureCube[] cubeMaps;
        private static int previousCubemap = 0;
        private static int currentCubemap = 0;
        /// <summary>
        /// Blend weight from the previous cubemap to the current one. It starts at 0 after a switch
        /// and rises toward 1.
        /// </summary>
        private static float cubemapProgress = 0;

        public Vector3 CurrentLightColor {
            get {
                return currentLightColor;
            }
        }

        /// <summary>
        /// Applies the cubemap to the showcase car only; the skybox keeps its own.
        /// </summary>
        public TextureCube CubeMap {
            set {
                showCar.CubeMap = value;
            }
        }

        private MotorHeat.Items.Menu.ShowCamera showCamera;
        private CarNode showCar;

        private Item bgItem;
        private Item tfItem;

        private Light light;
        private static Vector3 currentLightColor;
        private static Vector3 lightTranslation;

        private Skybox skybox;

        private MotorHeat.Items.Game.TrafficMesh tfMesh;

        /// <summary>
        /// firstTime makes the lighting snap to its target only on the first construction.
        /// baseMinutes anchors CurrentLevel to the clock.
        /// </summary>
        private static bool firstTime = true;
        private static float baseMinutes = -1;

        /// <summary>
        /// The new scene shares the skybox, background and traffic items and the default lights,
        /// but not the showcase car or its camera.
        /// </summary>
        public Scene GetSubScene() {
            Scene s = new Scene();

            foreach (Light l in defaultLights)
                s.addLight(l);

            s.Add(skybox);
            s.Add(bgItem);
            s.Add(tfItem);

            return s;
        }

        protected BGScene()
            : base() {

            //Light
            this.cubeMaps = new TextureCube[3];

            // Clock time when game time began; CurrentLevel adds elapsed game time to it.
            baseMinutes = (float)DateTime.Now.TimeOfDay.TotalMinutes - Timer.DefaultTimer.TotalTimeSeconds / 60.0f;

            // Attenuation (1, 0, 0) keeps only the constant term, so distance does not weaken the
            // light. The constructor's end overwrites these starting colors with the current light
            // color.
            this.light = new Light(new Color(20, 20, 80));
            this.light.Motion.Translation = new Vector3(-300000, 200000, 300000);
            light.Attenuation = new Vector3(1, 0, 0);
            light.Ambient = light.Diffuse = light.Specular = new Color(160, 160, 160);
            this.addLight(light);
            this.Add(light);

            // Order matters: the cubemap index returned by GetLightingConditions selects from this
            // array.
            cubeMaps[0] = CubeTextureManager.Textures["Cubemap_Day"];
            cubeMaps[1] = CubeTextureManager.Textures["Cubemap_Night"];
            cubeMaps[2] = CubeTextureManager.Textures["Cubemap_Midday"];

            skybox = new Skybox(cubeMaps[0]);
            skybox.Mesh.Shader = ShaderManager.Shaders["MHSkybox"];
            // Creates float parameter 0, which Update overwrites with the blend progress while the
            // Interpolate technique is active.
            skybox.Mesh.FirstMaterial.FloatParameters.Add(1);
            skybox.Mesh.FirstMaterial.Textures.Add(cubeMaps[0]);

            this.Add(skybox);

            bgItem = new Item();

            // The road meshes use the road shader with a normal map. The scenery meshes below use
            // a separate shader and plain white material.
            List<Mesh> bgBodyMesh = Barrage.Meshes.XMesh.LoadMeshes("MenuBG/body");
            foreach (Mesh m in bgBodyMesh) {
                m.Shader = ShaderManager.Shaders["BGRoad"];
                m.FirstMaterial.Diffuse = Color.Gray;
                m.FirstMaterial.Specular = Color.White;
                m.FirstMaterial.Ambient = Color.Gray;
                m.FirstMaterial.Shininess = 40;
                m.FirstMaterial.Textures.Add(TextureManager.Textures["Road_Normal"]);
                bgItem.addMesh(m);
            }

            bgBodyMesh = Barrage.Meshes.XMesh.LoadMeshes("MenuBG/body2");
            foreach (Mesh m in bgBodyMesh) {
                m.Shader = ShaderManager.Shaders["BGScenario"];
                m.FirstMaterial.Diffuse = Color.White;
                m.FirstMaterial.Specular = Color.White;
                m.FirstMaterial.Ambient = Color.White;
                bgItem.addMesh(m);
            }

            this.Add(bgItem);

            tfMesh = new MotorHeat.Items.Game.TrafficMesh();

            // Each call takes a hue, a world position, a yaw in quarter turns and a model index.
            // The cars are grouped by their X coordinate.
            AddCar(0f, new Vector3(33.3f, 0, -36.2f), 1, 0);
            AddCar(1f, new Vector3(33.3f, 0, -27.1f), 3, 1);
            AddCar(3.5f, new Vector3(33.3f, 0, -24.2f), 1, 2);
            AddCar(0.25f, new Vector3(33.3f, 0, -7.14f), 1, 0);
            AddCar(4f, new Vector3(33.3f, 0, 6.74f), 3, 1);
            AddCar(4.5f, new Vector3(33.3f, 0, 15.8f), 1, 0);
            AddCar(3.75f, new Vector3(33.3f, 0, 26.8f), 1, 2);
            AddCar(0.5f, new Vector3(33.3f, 0, 32.8f), 3, 1);
            

            AddCar(1.5f, new Vector3(26.8f, 0, 35.7f), 1, 1);
            AddCar(2f, new Vector3(26.8f, 0, 9.97f), 1, 0);
            AddCar(2.75f, new Vector3(26.8f, 0, -10.38f), 3, 2);


            AddCar(3.25f, new Vector3(-6.54f, 0, 32.74f), 1, 2);


            AddCar(0.75f, new Vector3(-26.72f, 0, 35.68f), 3, 0);
            AddCar(1.25f, new Vector3(-26.72f, 0, 32.87f), 3, 1);
            AddCar(2.4f, new Vector3(-26.72f, 0, 24.06f), 3, 2);
            AddCar(4.75f, new Vector3(-26.72f, 0, -7.27f), 1, 1);
            AddCar(3f, new Vector3(-26.72f, 0, -24.09f), 3, 2);
            AddCar(3.75f, new Vector3(-26.72f, 0, -30.26f), 1, 0);


            AddCar(2.5f, new Vector3(-33.05f, 0, -24.28f), 3, 1);
            AddCar(4.5f, new Vector3(-33.05f, 0, -4.41f), 3, 0);
            AddCar(1f, new Vector3(-33.05f, 0, 9.67f), 1, 2);
            AddCar(4.25f, new Vector3(-33.05f, 0, 12.98f), 1, 0);

            tfItem = new Item(tfMesh);

            this.Add(tfItem);

            showCar = new ShowCarNode();
            Add(showCar);
            showCamera = new MotorHeat.Items.Menu.ShowCamera(showCar);


            showCamera.Offset = new Vector3(-1f, 0.2f, 0);
            this.Camera = showCamera;
            this.Add(showCamera);


            // Only on the first construction do the light and cubemap jump straight to the current
            // level's values with no blend. Later instances reuse the static values left by the
            // last Update.
            if (firstTime) {
                StageScene.GetLightingConditions(CurrentLevel, out lightTranslation, out currentLightColor, out _, out _, out _, out _, out int cubemap, null);
                previousCubemap = cubemap;
                currentCubemap = cubemap;
                cubemapProgress = 0;
                firstTime = false;
            }

            light.Motion.Translation = lightTranslation;
            light.Ambient = light.Diffuse = light.Specular = new Color(currentLightColor);

            skybox.Diffuse = new Color(currentLightColor);

            // Starts on the single-cubemap technique; Update switches to blending when the cubemap
            // changes.
            skybox.Mesh.FirstMaterial.Technique = "Single";
            skybox.Mesh.FirstMaterial.Texture = cubeMaps[currentCubemap];

        }

        /// <summary>
        /// Yaw is rotation × π/2, so 1 is a quarter turn and 3 three quarters. The color is built
        /// from the hue with both other arguments at 0.5.
        /// </summary>
        private void AddCar(float hue, Vector3 position, int rotation, int modelIndex) {
            MotorHeat.Items.Game.TrafficMesh.TrafficData data = new MotorHeat.Items.Game.TrafficMesh.TrafficData();

            data.color = MotorHeat.Logic.CarColors.GetColor(hue, 0.5f, 0.5f);
            data.modelIndex = modelIndex;

            Matrix m = Matrix.CreateFromYawPitchRoll((rotation) * MathHelper.PiOver2, 0, 0);
            m.Translation = position;

            data.matrix = m;

            tfMesh.TrafficDataList.Add(data);

        }

        /// <summary>
        /// Takes the clock minutes when game time began plus the elapsed game minutes, truncates
        /// the sum, divides it by 5 and adds 1, so the level rises every five minutes of the day.
        /// Example: 10:00 is 600 minutes, giving 600 / 5 + 1 = 121. At 10:04 the level is still
        /// 121, and at 10:05 it becomes 122.
        /// </summary>
        private uint CurrentLevel {
            get {
                if (fixedLevel != 0)
                    return fixedLevel;

                return ((((uint)(baseMinutes + Timer.DefaultTimer.TotalTimeSeconds / 60.0f) / 5) + 1));
            }
        }

        public override void Update() {

            StageScene.GetLightingConditions(CurrentLevel, out Vector3 newLightTranslation, out Vector3 newLightColor, out _, out _, out _, out _, out int cubemap, null);

            // A new cubemap restarts the blend from the one shown until now.
            if (currentCubemap != cubemap) {
                previousCubemap = currentCubemap;
                currentCubemap = cubemap;
                cubemapProgress = 0;
            }

            // Progress moves a small step toward 1 on each update. The 0.99 threshold below ends
            // the blend.
            cubemapProgress = GameMath.Interpolate(cubemapProgress, 1, 0.01f);

            // Each update closes 1% of the gap for the light position and 0.5% for its color, so a
            // level change fades in over many frames instead of jumping.
            lightTranslation = Vector3.Lerp(lightTranslation, newLightTranslation, 0.01f);
            light.Motion.Translation = lightTranslation;
            currentLightColor = Vector3.Lerp(currentLightColor, newLightColor, 0.005f);
            light.Ambient = light.Diffuse = light.Specular = new Color(currentLightColor);

            skybox.Diffuse = new Color(currentLightColor);
            skybox.Update();

            skybox.Mesh.FirstMaterial.Texture = cubeMaps[currentCubemap];

            // Above 0.99 progress only the current cubemap is drawn. Otherwise the shader blends
            // it with the previous cubemap, taking progress as parameter 0 and the previous
            // cubemap as texture 1.
            if (cubemapProgress > 0.99f)
                skybox.Mesh.FirstMaterial.Technique = "Single";
            else {
                skybox.Mesh.FirstMaterial.Technique = "Interpolate";
                skybox.Mesh.FirstMaterial.FloatParameters[0] = cubemapProgress;
                skybox.Mesh.FirstMaterial.Textures[1] = cubeMaps[previousCubemap];
            }

            base.Update();
        }

        public override void Dispose() {
            base.Dispose();
        }
    }
}
