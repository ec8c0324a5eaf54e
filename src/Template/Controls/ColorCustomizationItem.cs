/*
 * Shows a color picker panel: a background rectangle, a 480 × 60 gradient drawn by the ColorPick
 * shader, and two 32 × 64 markers. DoUpdate moves the markers each frame to the primary and
 * secondary color coordinates read from the ColorCustomization. The whole item is offset by −200
 * on Y.
 */
using Barrage.Global;
using Barrage.Meshes;
using Barrage.Shaders;
using Barrage.Textures;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using static MotorHeat.Logic.CarColors;
using Barrage.GameUtils.Meshes;


namespace MotorHeat.Template.Controls
{
    class ColorCustomizationItem : Barrage.Item
    {
        const float SIZE_X = 480;
        const float SIZE_Y = 60;

        ColorCustomization customization;
        Sized2DRectangleMesh primaryColor, secondaryColor;

        public ColorCustomizationItem(ColorCustomization customization)
        {
            this.customization = customization;
            // The background is 40 larger than the gradient on each axis, giving 520 × 100.
            HUDRectangle rectangle = new HUDRectangle(new Microsoft.Xna.Framework.Vector2(SIZE_X + 40, SIZE_Y + 40));
            addMesh(rectangle);

            Sized2DRectangleMesh mesh = new Sized2DRectangleMesh(new Microsoft.Xna.Framework.Vector2(SIZE_X, SIZE_Y), Microsoft.Xna.Framework.Graphics.Color.White);
            mesh.Shader = ShaderManager.Shaders["ColorPick"];
            addMesh(mesh);

            primaryColor = new Sized2DRectangleMesh(new Microsoft.Xna.Framework.Vector2(32, 64), TextureManager.Textures["GUI/ColorPickPrimary"]);
            addMesh(primaryColor);
            secondaryColor = new Sized2DRectangleMesh(new Microsoft.Xna.Framework.Vector2(32, 64), TextureManager.Textures["GUI/ColorPickSecondary"]);
            addMesh(secondaryColor);

            Motion.Translation = new Microsoft.Xna.Framework.Vector3(0, -200, 0);
        }

        protected override void DoUpdate()
        {
            Microsoft.Xna.Framework.Vector2 primary = customization.PrimaryColor;
            Microsoft.Xna.Framework.Vector2 secondary = customization.SecondaryColor;
            // X is wrapped with GameMath.Mod(…, 1) and scaled by SIZE_X from −240, half the width;
            // Y is scaled by SIZE_Y from −21. Example: coordinates (0.5, 0.5) give offset (0, 9).
            primaryColor.Offset = new Microsoft.Xna.Framework.Vector2(-240 + GameMath.Mod(primary.X, 1) * SIZE_X, -21 + primary.Y * SIZE_Y);
            secondaryColor.Offset = new Microsoft.Xna.Framework.Vector2(-240 + GameMath.Mod(secondary.X, 1) * SIZE_X, -21 + secondary.Y * SIZE_Y);

            base.DoUpdate();
        }
    }
}
