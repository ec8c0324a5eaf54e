/*
 * Splash screen section that shows one texture through the base class and then sends the game to
 * the main menu.
 */
using Barrage.Global;
using Barrage.Sections;
using Barrage.Meshes;

using Microsoft.Xna.Framework.Graphics; // Texture2D

using Barrage;
using Barrage.Audios;
using Barrage.Elements;
using Barrage.Shaders;
using Barrage.Textures;
using Barrage.GameUtils;
using Barrage.GameUtils.Game;
using Barrage.Elements.Cameras;
using Barrage.Meshes.Text;
using Barrage.Input;
using Barrage.Items;



namespace MotorHeat.Sections
{
    class MotorHeatSplashSection : SplashScreenSection
    {
        public override int Id { get { return GameSectionsId.Splash; } }

        const string SPLASH_TEXTURE = "GUI/MH_Splash";

        /// <summary>
        /// The texture is fetched from the TextureManager cache by key before the base constructor
        /// runs.
        /// </summary>
        public MotorHeatSplashSection()
            : base(TextureManager.Textures[SPLASH_TEXTURE])
        {
        }

        public override void MainLoop()
        {
            base.MainLoop();
        }

        protected override void GoToNextSection()
        {
            ((BaseGame)Barrage.Global.Engine.Game).GoToMainMenu();
        }

        public override void Dispose()
        {
            // Unloads by a path with a "Textures/" prefix, while the constructor looked the
            // texture up by key without it.
            TextureManager.UnloadTexture("Textures/" + SPLASH_TEXTURE);

            base.Dispose();
        }
    }
}
