/*
 * Shows the car on a menu screen with the current colour settings: each update copies the primary
 * and secondary colours into every mesh's material, mirrors diffuse into specular, and reloads the
 * pattern texture only when the selected pattern changes.
 */
using Barrage.Elements;
using MotorHeat.Logic;
using Barrage;
using Barrage.Textures;

namespace MotorHeat.Items.Menu
{
    class ShowCarNode : CarNode
    {
        /// <summary>
        /// Starts at -1 so the first update always loads a pattern texture.
        /// </summary>
        int lastPattern = -1;

        public ShowCarNode()
            : base()
        {
        }

        protected override void DoUpdate()
        {
            foreach (Mesh mesh in playerCarItem.Meshes)
            {
                mesh.FirstMaterial.Vector4Parameters[0] = CarColors.ColorConfig.Primary.ToVector4();
                mesh.FirstMaterial.Vector4Parameters[1] = CarColors.ColorConfig.Secondary.ToVector4();
                mesh.FirstMaterial.Specular = mesh.FirstMaterial.Diffuse;

                int currentPattern = CarColors.ColorConfig.pattern;

                // The comparison is made per mesh, and lastPattern is updated only after the loop,
                // so every mesh gets the new texture in the same update.
                if (lastPattern != currentPattern)
                {
                    mesh.FirstMaterial.Textures[3] = TextureManager.Textures[CarPatterns.PATTERNS_DIR + CarPatterns.GetPattern(currentPattern)];
                }
            }
            lastPattern = CarColors.ColorConfig.pattern;

            base.DoUpdate();
        }
    }
}
