/*
 * Draws all traffic cars in instanced batches: one batch per car model, one for shadows and one
 * for wheels. Callers fill TrafficDataList with a world matrix, tint, model index and road
 * position for each car. Each Render clears every batch and rebuilds the instances from that list,
 * then uploads and draws wheels, bodies and finally shadows. Two Motion objects are reused for
 * every car and wheel to build the transforms. Model indices follow the order of the addCar calls
 * in the constructor.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Barrage;
using Barrage.Meshes;
using Barrage.Shaders;
using Barrage.Textures;
using Barrage.Global;

namespace MotorHeat.Items.Game
{
    class TrafficMesh : Barrage.Mesh
    {
        List<InstancedMesh> trafficMeshes = new List<InstancedMesh>();
        List<TrafficData> trafficData = new List<TrafficData>(20);

        InstancedMesh shadowMesh;

        Motion temporalMotion = new Motion();

        InstancedMesh wheel;

        Motion wheelMotion = new Motion();
        /// <summary>
        /// Wheel offsets in car-local space for the three models. Indices 0 and 2 take negative X
        /// and 1 and 3 positive X; 0 and 1 share one Z, 2 and 3 the other. Any model index outside
        /// 0-2 or wheel index outside 0-3 falls through to Vector3.Zero, putting the wheel at the
        /// car origin.
        /// </summary>
        private Vector3 wheelTranslation(int wheelIndex, int modelIndex)
        {
            switch (modelIndex)
            {
                case 0:
                    switch (wheelIndex)
                    {
                        case 0: return new Vector3(-0.944f, 0.3701f, -1.763f);
                        case 1: return new Vector3(0.944f, 0.3701f, -1.763f);
                        case 2: return new Vector3(-0.944f, 0.3701f, 1.4468f);
                        case 3: return new Vector3(0.944f, 0.3701f, 1.4468f);
                    }
                    break;

                case 1:
                    switch (wheelIndex)
                    {
                        case 0: return new Vector3(-0.8986f, 0.3701f, -1.480f);
                        case 1: return new Vector3(0.8986f, 0.3701f, -1.480f);
                        case 2: return new Vector3(-0.8986f, 0.3701f, 1.43f);
                        case 3: return new Vector3(0.8986f, 0.3701f, 1.43f);
                    }
                    break;

                case 2:
                    switch (wheelIndex)
                    {
                        case 0: return new Vector3(-0.9512f, 0.3701f, -1.744f);
                        case 1: return new Vector3(0.9512f, 0.3701f, -1.744f);
                        case 2: return new Vector3(-0.9512f, 0.3701f, 1.68f);
                        case 3: return new Vector3(0.9512f, 0.3701f, 1.68f);
                    }
                    break;
            }

            return Vector3.Zero;
        }

        /// <summary>
        /// Pitch is proportional to the car's distance along the road, so the wheels spin as it
        /// advances; for example, roadPositionY 0.36 gives 0.1 * 0.36 * 250 / 0.36 = 25 radians.
        /// Odd indices, the positive-X wheels, get an extra half turn of yaw so that side is
        /// mirrored.
        /// </summary>
        private Quaternion wheelRotation(int wheelIndex, float roadPositionY)
        {
            // La rueda gira en función de la velocidad del tráfico. 

            float pitch = 0.1f * roadPositionY * 250 / 0.36f;

            if (wheelIndex % 2 == 1)
                return Quaternion.CreateFromYawPitchRoll(MathHelper.Pi, pitch, 0);

            return Quaternion.CreateFromYawPitchRoll(0, pitch, 0);
        }

        public struct TrafficData
        {
            public Matrix matrix;
            public Color color;
            public int modelIndex;
            public Vector2 roadPosition;
        }

        public List<TrafficData> TrafficDataList
        {
            get { return trafficData; }
        }

        /// <summary>
        /// Loads a body model by name and appends it to trafficMeshes, so its list position becomes
        /// its model index. It then adds the layer texture, the day cube map and a 16-entry Vector4
        /// array that holds per-instance colors.
        /// </summary>
        private void addCar(string carName)
        {
            InstancedMesh im = new InstancedMesh(carName + "/body");

            trafficMeshes.Add(im);

            im.FirstMaterial.Ambient = new Color(0, 0, 0);
            im.FirstMaterial.Shininess = 40;
            im.FirstMaterial.Textures.Add(TextureManager.LoadTexture("Models/" + carName + "/Layers", true));
            
            im.FirstMaterial.Textures.Add(CubeTextureManager.Textures["Cubemap_Day"]);
            im.FirstMaterial.Vector4ArrayParameters.Add(new Vector4[16]);

            im.Shader = ShaderManager.Shaders["Traffic"];
        }

        public TrafficMesh()
        {
            addCar("Traffic1");
            addCar("Traffic2");
            addCar("Traffic3");

            shadowMesh = new InstancedMesh("Player/shadow");
            shadowMesh.Shader = ShaderManager.Shaders["CarShadow"];

            wheel = new InstancedMesh("trafficWheel");

            wheel.FirstMaterial.Ambient = new Color(0, 0, 0);
            wheel.FirstMaterial.Diffuse = Color.White;
            wheel.FirstMaterial.Specular = Color.White;

            wheel.FirstMaterial.Shininess = 40;

            wheel.FirstMaterial.Textures.Add(CubeTextureManager.Textures["Cubemap_Day"]);

            wheel.Shader = ShaderManager.Shaders["Wheel"];
        }

        /// <summary>
        /// Swaps the environment cube map by slot index: slot 2 on each car material and slot 1 on
        /// the wheel; reordering the Textures.Add calls above would shift those slots.
        /// </summary>
        public TextureCube Cubemap
        {
            set
            {
                foreach (InstancedMesh mesh in trafficMeshes)
                    mesh.FirstMaterial.Textures[2] = value;

                wheel.FirstMaterial.Textures[1] = value;
            }
        }

        public override void Render(Motion motion)
        {
            // Every car transform is parented to the matrix passed in, so the whole traffic set
            // moves with it.
            temporalMotion.Parent = motion.Matrix;

            wheel.ClearInstances();
            shadowMesh.ClearInstances();

            foreach (InstancedMesh mesh in trafficMeshes)
                mesh.ClearInstances();

            foreach (TrafficData td in trafficData)
            {
                temporalMotion.Matrix = td.matrix;
                temporalMotion.Update();

                // Adding shadow mesh
                shadowMesh.AddInstance(temporalMotion, true);

                // Adding traffic mesh
                InstancedMesh mesh = trafficMeshes[td.modelIndex];

                // A car's tint goes into the color array at index InstanceNumber - 1 only when
                // AddInstance returns false and no more than 16 instances exist, matching the
                // array's 16 entries.
                if (!mesh.AddInstance(temporalMotion, true))
                    if (mesh.InstanceNumber <= 16)
                        mesh.FirstMaterial.Vector4ArrayParameters[0][mesh.InstanceNumber - 1] = td.color.ToVector4();

                // Adding wheel meshes
                for (int i = 0; i < 4; i++)
                {
                    // This is a one-level motion with parent temporalMotion
                    wheelMotion.Parent = temporalMotion.Matrix;

                    // The parent is reset on each pass because temporalMotion changes per car;
                    // translation and rotation then place the wheel relative to that car.
                    wheelMotion.Translation = wheelTranslation(i, td.modelIndex);
                    wheelMotion.Rotation = wheelRotation(i, td.roadPosition.Y);
                    wheelMotion.Update();

                    wheel.AddInstance(wheelMotion, true);
                }
            }

            // Rendering everything

            wheel.UpdateData();
            wheel.Render(motion);

            foreach (InstancedMesh mesh in trafficMeshes)
            {
                mesh.UpdateData();
                mesh.Render(motion);
            }

            // Rendering shadows
            shadowMesh.UpdateData();
            shadowMesh.Render(motion);
            
            Barrage.Global.Engine.Device.RenderState.DepthBias = 0;
        }
    }
}
