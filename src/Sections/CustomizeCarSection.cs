/*
 * Car colour customisation screen for one player. Each frame, the movement stick shifts the
 * primary colour and the aim stick shifts the secondary colour. The X button cycles the paint
 * pattern, and the result is pushed to the car colours. The constructor freezes the background
 * camera and level, and leaving through either cancel path or the A button undoes that. Leaving
 * also saves the config, opens the main menu and unlocks an award for the player.
 */
using Microsoft.Xna.Framework;
using Barrage.Scenes;
using Barrage.GUI.Controls;
using Barrage.GUI;
using Barrage.Global;
using MotorHeat.Config;
using MotorHeat.Scores;
using Barrage.Textures;
using Barrage.GameUtils.Awards;
using Barrage.Input;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Barrage.Language;
using MotorHeat.Template;
using MotorHeat.Template.Controls;
using MotorHeat.Sections;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using MotorHeat.Scenes;
using MotorHeat.Logic;
using MotorHeat.Items.Menu;
using Barrage.Audios;
using Microsoft.Xna.Framework.Audio;
using Barrage;

namespace MotorHeat.Sections
{
    class CustomizeCarSection : BGSection
    {
        private const string MainGroup = "MainGroup";
        public override int Id
        {
            get
            {
                return GameSectionsId.CustomizeCar;
            }
        }

        private SimpleAudio spraySound;
        private SimpleAudio tickerSound;
        /// <summary>
        /// The player whose sticks and buttons drive the customisation and who receives the award
        /// on exit.
        /// </summary>
        private PlayerIndex who;

        public CustomizeCarSection( PlayerIndex who )
            : base( "CustomizeCar" )
        {
            this.who = who;
            Layout.AddControl( new ColorCustomization( who, Layout ) );
            Layout.OnCancel += OnCancel;
            // Cancel from both the layout and the main group goes to GoBack, so each exit restores
            // the camera and background.
            base.RegisterGroupCancelEvent( MainGroup, OnCancel );
            SetValues();

            // The automatic camera is turned off and the background is pinned to level 1. GoBack
            // reverses both settings.
            ShowCamera.Auto = false;
            BGScene.FixedLevel = 1U;

            spraySound = new SimpleAudio( Engine.ContentManager.Load< SoundEffect >( "Sounds/Spray" ) );
            tickerSound = new SimpleAudio( Engine.ContentManager.Load< SoundEffect >( "Sounds/Ticker" ) );
            // The ticker sound plays at half speed.
            tickerSound.Speed = 0.5f;
        }

        private void SetValues()
        {
        }

        private bool OnCancel( Group g, PlayerIndex whoPressed )
        {
            GoBack();
            return true;
        }

        private bool OnCancel( Layout layout, PlayerIndex whoPressed )
        {
            GoBack();
            return true;
        }

        private void GoBack()
        {
            // Config is saved before the section switches, so colour and pattern choices persist.
            GameConfig.SaveConfig();
            Barrage.Global.Engine.Game.NextGameSection = new MainMenuSection();
            ShowCamera.Auto = true;
            BGScene.FixedLevel = 0U;
            AwardManager.Instance.UnlockAward( who, MotorHeatAwards.ThatsMyRide );
        }

        public override void MainLoop()
        {
            var movement = Controls.Movement( who );
            var aim = Controls.Aim( who );

            // A stick counts only above length 0.25, which ignores small resting drift. Either
            // stick past that point starts the ticker.
            if ( movement.Length() > 0.25f || aim.Length() > 0.25f )
                tickerSound.Start();

            var config = CarColors.ColorConfig;
            // The X component changes by 0.4 per second at full deflection with no clamp. For
            // example, full right for 0.5 s adds 0.2.
            config.primaryColor.X += movement.X * 0.4f * Timer.DefaultTimer.LastIntervalSeconds;
            // The Y component changes by up to 1 per second and is clamped to the range 0 to 1.
            // For example, 0.9 plus 0.5 is held at 1.
            config.primaryColor.Y = GameMath.Clamp( 0f, 1f, config.primaryColor.Y + movement.Y * Timer.DefaultTimer.LastIntervalSeconds );            
            
            config.secondaryColor.X += aim.X * 0.4f * Timer.DefaultTimer.LastIntervalSeconds;
            config.secondaryColor.Y = GameMath.Clamp( 0f, 1f, config.secondaryColor.Y + aim.Y * Timer.DefaultTimer.LastIntervalSeconds );

            if ( Controls.ButtonX( who ) )
            {
                // Wraps back to the first pattern. For example, with 4 patterns, index 3 becomes
                // 0.
                config.pattern = ( config.pattern + 1 ) % CarPatterns.Count;

                spraySound.Start();
            }

            // The modified config is applied back every frame, because changes to the local copy
            // are not seen until this call.
            CarColors.SetColor( config );

            if ( Controls.ButtonA() )
                GoBack();

            foreach ( var gamer in Gamer.SignedInGamers )
            {
                gamer.Presence.PresenceMode = GamerPresenceMode.AtMenu;
            }

            base.MainLoop();
        }

        public override void Dispose()
        {
            // Each sound is disposed and then set to null, so a later Dispose call skips it.
            if ( spraySound != null )
            {
                spraySound.Dispose();
                spraySound = null;
            }

            if ( tickerSound != null )
            {
                tickerSound.Dispose();
                tickerSound = null;
            }

            base.Dispose();
        }
    }
}
