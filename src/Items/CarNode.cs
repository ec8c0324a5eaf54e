/*
 * Builds a car scene node from three child items: an instanced shadow mesh, the body meshes set up
 * for the car shader with environment and pattern textures, and one instanced wheel mesh drawn
 * four times. The shadow instance and the wheel instances are tied to the node's own Motion, and
 * DoUpdate rewrites their instance data on every update so they follow the car. The CubeMap setter
 * swaps the environment texture on the body and wheel materials after construction.
 */
using System.Collections.Generic;
using XNAColor = Microsoft.Xna.Framework.Graphics.Color;
using TextureCube = Microsoft.Xna.Framework.Graphics.TextureCube;
using Barrage.Elements;
using Microsoft.Xna.Framework;
using Barrage.Shaders;
using Barrage.Meshes;
using Barrage;
using Barrage.Textures;
using Barrage.Global;
using MotorHeat.Logic;

namespace MotorHeat.Items
{
    class CarNode : Node
    {
        protected Item playerCarItem;
        protected Item shadowItem;
        protected InstancedMesh shadowMesh;

        protected Item wheels;
        protected InstancedMesh wheelMesh;

        /// <summary>
        /// Fixed offsets of the four wheels in the car's local space; indices 0 and 1 and indices 2
        /// and 3 are mirror pairs across X, and any other index gives the origin.
        /// </summary>
        Vector3 wheelTranslation(int wheelIndex)
        {
            switch (wheelIndex)
            {
                case 0:
                    return new Vector3(-0.8078f, 0.3548f, -1.3981f);
                case 1:
                    return new Vector3(0.8078f, 0.3548f, -1.3981f);
                case 2:
                    return new Vector3(-0.9385f, 0.3548f, 1.7004f);
                case 3:
                    return new Vector3(0.9385f, 0.3548f, 1.7004f);
                default:
                    return Vector3.Zero;
            }
        }

        /// <summary>
        /// Odd indices, the wheels on the positive X side, are turned half a turn about the
        /// vertical axis so one wheel mesh serves both sides; even indices keep the identity
        /// rotation.
        /// </summary>
        protected virtual Quaternion wheelRotation(int wheelIndex)
        {
            if (wheelIndex % 2 == 1)
            {
                return Quaternion.CreateFromYawPitchRoll(MathHelper.Pi, 0f, 0f);
            }
            else
                return Quaternion.CreateFromYawPitchRoll(0f, 0f, 0f);
        }

        /// <summary>
        /// Body meshes take the cube map in texture slot 2 and the wheel material in slot 1.
        /// </summary>
        public TextureCube CubeMap
        {
            set
            {
                foreach (Mesh m in playerCarItem.Meshes)
                    m.FirstMaterial.Textures[2] = value;
                wheelMesh.FirstMaterial.Textures[1] = value;
            }
        }

        /// <summary>
        /// Scratch motion reused for all four wheel instances, both when they are added and on each
        /// update.
        /// </summary>
        protected Motion tempWheelMotion = new Motion();

        public CarNode()
        {
            shadowItem = new Item();

            shadowMesh = new InstancedMesh("Player/shadow");
            shadowMesh.Shader = ShaderManager.Shaders["CarShadow"];

            // The shadow's single instance is the node's Motion, so index 0 is the one DoUpdate
            // refreshes.
            shadowMesh.AddInstance(Motion, false);

            shadowItem.addMesh(shadowMesh);

            addElement(shadowItem);

            playerCarItem = new Item();

            List<Barrage.Mesh> meshes = Barrage.Meshes.XMesh.LoadMeshes("Player/body");

            foreach (Mesh mesh in meshes)
            {
                mesh.FirstMaterial.Shininess = 40f;
                mesh.FirstMaterial.Vector4Parameters.Add(Vector4.One);   //texture factor
                mesh.FirstMaterial.Vector4Parameters.Add(Vector4.One);   //rgb terms  (texture and material)

                // Pads the texture list to four entries so slots 2 and 3 can be assigned below.
                for (int i = mesh.FirstMaterial.Textures.Count; i < 4; i++)
                {//at least 4 textures, for the pattern
                    mesh.FirstMaterial.Textures.Add(TextureManager.Textures["Car_Layers"]);
                }
                mesh.FirstMaterial.Textures[2] = TextureManager.Textures["Car_Layers"];
                mesh.FirstMaterial.Textures[2] = CubeTextureManager.Textures["Cubemap_Day"];
                // The pattern name comes from CarPatterns at the index stored in
                // CarColors.ColorConfig.pattern and is looked up under the Patterns/ folder
                // prefix.
                mesh.FirstMaterial.Textures[3] = TextureManager.Textures[CarPatterns.PATTERNS_DIR + CarPatterns.GetPattern(CarColors.ColorConfig.pattern)];

                mesh.Shader = ShaderManager.Shaders["Car"];

                playerCarItem.addMesh(mesh);
            }

            addElement(playerCarItem);

            wheelMesh = new InstancedMesh("Player/wheel");
            wheelMesh.FirstMaterial.Ambient = new XNAColor(0, 0, 0, 255);
            wheelMesh.FirstMaterial.Diffuse = XNAColor.White;
            wheelMesh.FirstMaterial.Specular = XNAColor.White;
            wheelMesh.FirstMaterial.Shininess = 40f;

            wheelMesh.FirstMaterial.Textures.Add(CubeTextureManager.Textures["Cubemap_Day"]);

            wheelMesh.Shader = ShaderManager.Shaders["Wheel"];

            tempWheelMotion = new Motion();
            // Parenting to the node's Motion makes the wheel offsets relative to the car.
            tempWheelMotion.Parent = Motion;

            for (int i = 0; i < 4; i++)
            {
                tempWheelMotion.Translation = wheelTranslation(i);
                tempWheelMotion.Rotation = wheelRotation(i);

                wheelMesh.AddInstance(tempWheelMotion, false);
            }

            wheelMesh.UpdateData();

            wheels = new Item(wheelMesh);

            addElement(wheels);
        }

        #region Element Methods


        protected override void DoUpdate()
        {
            shadowMesh.InstanceData[0] = Motion;
            shadowMesh.UpdateData();

            // The parent is set again each update before the four instances are rewritten in the
            // same 0 to 3 order they were added.
            tempWheelMotion.Parent = Motion;
            for (int i = 0; i < 4; i++)
            {
                tempWheelMotion.Translation = wheelTranslation(i);
                tempWheelMotion.Rotation = wheelRotation(i);

                wheelMesh.InstanceData[i] = tempWheelMotion;
            }
            wheelMesh.UpdateData();

            base.DoUpdate();
        }

        protected override void DoRender()
        {
            base.DoRender();
            // Resets the device depth bias to 0 after the children render so later draws start
            // without a bias.
            Engine.Device.RenderState.DepthBias = 0;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        #endregion
    }
}
