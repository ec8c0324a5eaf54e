/*
 * Game entry point built on the engine's base game, using a fixed storage container name. It loads
 * settings, then keeps the award and score managers updated on every frame after the first-time
 * load. It maps section ids to concrete sections and preloads models, textures, sounds, music,
 * layouts and shaders. It also exposes four render resources as lazily created statics that are
 * shared by every caller for the life of the process.
 */
using Microsoft.Xna.Framework.GamerServices;
using Barrage.GameUtils.Game;
using Barrage.Scenes;
using Barrage.GUI;
using Barrage.GameUtils.Awards;
using Barrage.Render;
using MotorHeat.Sections;
using Barrage.Shaders;
using Barrage.Global;
using Barrage.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework;
using MotorHeat.Template;
using MotorHeat.Scores;
using MotorHeat.Config;

namespace MotorHeat
{
    class MotorHeatGame : BaseGame
    {
        /// <summary>
        /// Passed to the base constructor as the container name for this game.
        /// </summary>
        public const string ContainerName = "MotorHeat";

        public MotorHeatGame()
            : base(ContainerName)
        {
        }

        public override void LoadConfig()
        {
            // The config is loaded before the managers update, so their first update already runs
            // with saved settings in place.
            GameConfig.LoadConfig();

            AwardManager.Instance.Update();
            MHP2PScoreManager.Instance.Update();
        }

        public override void MainLoop()
        {
            base.MainLoop();

            // Manager updates are skipped while the first-time load state is active and resume on
            // every frame after it.
            if ( this.state != GameStates.FirstTimeLoadState )
            {
                AwardManager.Instance.Update();
                MHP2PScoreManager.Instance.Update();
            }
        }

        #region Templates

        protected override void LoadTemplate()
        {
            // Registers the game's GUI template under its static key, so that layouts naming that
            // template resolve to it.
            TemplateManager.Templates.AddTemplate(MotorHeatTemplate.Template, new MotorHeatTemplate());
        }

        #endregion

        /// <summary>
        /// Sign-in is reported unsafe only while controls are being assigned or the help screen is
        /// showing, and every other state allows it.
        /// </summary>
        protected override bool IsSignInSafe(int state)
        {
            return state != GameStates.SetControlState && state != GameStates.HelpScreenState;
        }

        protected override bool IsMenuState(int state)
        {
            // Control setup and both loading states are excluded, so any other state counts as a
            // menu state.
            return state != GameStates.SetControlState && state != GameStates.FirstTimeLoadState && state != GameStates.LoadState;
        }

        public override void FinishGame()
        {
            // Awards are saved before the base shutdown so that unlocks from this session are
            // written out.
            Barrage.GameUtils.Awards.AwardManager.Instance.Save();
            base.FinishGame();
        }

        /// <summary>
        /// Builds a fresh section object on every call. Ids not listed here fall through to the
        /// base game's own sections.
        /// </summary>
        public override Barrage.GameSection GetSection(int sectionId)
        {
            switch ( sectionId )
            {
                case GameSectionsId.MainMenu:
                {
                    return new MainMenuSection();
                }
                case GameSectionsId.LoadSection:
                {
                    return new LoadingSection();
                }
                case GameSectionsId.Settings:
                {
                    return new SettingsSection();
                }
                case GameSectionsId.Splash:
                {
                    return new MotorHeatSplashSection();
                }
                case GameSectionsId.HighScores:
                {
                    return new HighScoresSection();
                }
                case GameSectionsId.Extras:
                {
                    return new ExtrasSection();
                }
                case GameSectionsId.GameInstructions:
                {
                    return new GameInstructionsSection();
                }
                case GameSectionsId.Credits:
                {
                    return new CreditsSection();
                }
                case GameSectionsId.OtherGames:
                {
                    return new OtherGamesSection();
                }
                default:
                {
                    return base.GetSection(sectionId);
                }
            };
        }

        #region Preload Configuration

        /// <summary>
        /// Loads assets up front so that sections request them from the content manager after they
        /// are already loaded, not in the middle of play.
        /// </summary>
        protected override void PreloadThings()
        {
            #region Models

            // These models are loaded one by one by path, and the directory calls below cover the
            // other asset types.
            Engine.ContentManager.Load<Model>("Models/MenuBG/body");
            Engine.ContentManager.Load<Model>("Models/MenuBG/body2");
            Engine.ContentManager.Load<Model>("Models/trafficWheel");
            Engine.ContentManager.Load<Model>("Models/Player/body");
            Engine.ContentManager.Load<Model>("Models/Player/shadow");
            Engine.ContentManager.Load<Model>("Models/Player/wheel");
            Engine.ContentManager.Load<Model>("Models/Traffic1/body");
            Engine.ContentManager.Load<Model>("Models/Traffic2/body");
            Engine.ContentManager.Load<Model>("Models/Traffic3/body");

            #endregion

            #region Content

            // Each call loads every asset in the given folder as the stated type, and the trailing
            // slash is part of the path as passed.
            preloadAssetDir<Texture>("Textures/");
            preloadAssetDir<Texture>("Textures/Credits/");
            preloadAssetDir<Texture>("Textures/GUI/");
            preloadAssetDir<Texture>("Textures/HowToPlay/");
            preloadAssetDir<Texture>("Textures/HUD/");
            preloadAssetDir<Texture>("Textures/OtherGames/");
            preloadAssetDir<Texture>("Textures/Patterns/");
            preloadAssetDir<Texture>("Textures/Awards/");
            preloadAssetDir<SoundEffect>("Sounds/");
            preloadAssetDir<Song>("Music/");
            preloadAssetDir<Song>("MenuMusic/");
            preloadAssetDir<Barrage.ContentPipeline.XmlSource>("Layouts/");
            preloadAssetDir<Effect>("Shaders/");

            // Scenery and bonus models are loaded last, before the base preload runs.
            Barrage.Global.Engine.ContentManager.Load<Model>("Models/bonusShadow");
            Barrage.Global.Engine.ContentManager.Load<Model>("Models/BigSign/body");
            Barrage.Global.Engine.ContentManager.Load<Model>("Models/Billboard/body");
            Barrage.Global.Engine.ContentManager.Load<Model>("Models/Billboard2/body");
            Barrage.Global.Engine.ContentManager.Load<Model>("Models/BonusBoost/body");
            Barrage.Global.Engine.ContentManager.Load<Model>("Models/BonusInvulnerability/body");
            Barrage.Global.Engine.ContentManager.Load<Model>("Models/BonusMultiplier/body");
            Barrage.Global.Engine.ContentManager.Load<Model>("Models/BonusScore/body");
            Barrage.Global.Engine.ContentManager.Load<Model>("Models/BonusTime/body");
            Barrage.Global.Engine.ContentManager.Load<Model>("Models/PalmTree/body");
            Barrage.Global.Engine.ContentManager.Load<Model>("Models/Stones/body");

            #endregion

            // The base preload runs after this game's assets.
            base.PreloadThings();
        }

        #endregion

        /// <summary>
        /// Created on first access using the back-buffer size at that moment, with four-sample
        /// multisampling. Later resolution changes do not rebuild it.
        /// </summary>
        private static RenderPass2D aaPass;
        public static RenderPass2D AntialiasPass
        {
            get
            {
                if ( aaPass == null )
                {
                    aaPass = new Barrage.Render.Passes.AntialiasRenderPass(Engine.BackBufferSize, MultiSampleType.FourSamples);
                }
                return aaPass;
            }
        }

        private static Barrage.GameUtils.Render.BloomRenderProcess bloomProcess;
        public static Barrage.GameUtils.Render.BloomRenderProcess BloomProcess
        {
            get
            {
                if ( bloomProcess == null )
                {
                    bloomProcess = new Barrage.GameUtils.Render.BloomRenderProcess(null);
                    // The bloom process gets its own render target on first creation, and the same
                    // instance is returned from then on.
                    bloomProcess.SetRenderTarget(Barrage.Render.RenderPass2D.CreateRenderTarget(), true);
                }
                return bloomProcess;
            }
        }

        private static RenderTarget2D blurRT;
        public static RenderTarget2D BlurRT
        {
            get
            {
                if ( blurRT == null )
                {
                    // Shared by all callers once created, so separate users of this target draw
                    // into the same surface.
                    blurRT = Barrage.Render.RenderPass2D.CreateRenderTarget();
                }
                return blurRT;
            }
        }

        private static Barrage.GameUtils.Render.CubeMapRenderProcess cubemapRP;
        public static Barrage.GameUtils.Render.CubeMapRenderProcess CubeMapRP
        {
            get
            {
                if ( cubemapRP == null )
                {
                    // Created once with size argument 256 and reused for every later access.
                    cubemapRP = new Barrage.GameUtils.Render.CubeMapRenderProcess( 256 );
                }
                return cubemapRP;
            }
        }
    }
}
