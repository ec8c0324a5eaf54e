/*
 * A loading screen that hosts a StageLoader control, starts it when scenes initialize and reacts
 * to its three events. When loading finishes it retitles the layout and may vibrate the pad. When
 * the player interacts it starts music and hands the loaded section to the engine as the next
 * section. On a load error it returns to the main menu.
 */
using System;
using MotorHeat.Sections;
using Barrage.GUI;
using Barrage.Language;
using MotorHeat.Template.Controls;
using Barrage.GameUtils.Template.Controls;
using Barrage.Global;
using Microsoft.Xna.Framework.GamerServices;
using Barrage.GameUtils.Game;
using Barrage.Input;
using MotorHeat.Config;
using GameConfig = MotorHeat.Config.GameConfig;
using MotorHeat.Logic.Mode;
using Barrage.GameUtils.Audio;

namespace MotorHeat.Sections
{
    class LoadingSection : BGSection
    {
        private StageLoader loader;
        /// <summary>
        /// Set only by OnInteraction and read by Dispose to tell whether the loaded section was
        /// passed to the engine.
        /// </summary>
        private bool accepted = false;

        public LoadingSection()
            : base(new Layout(LanguageManager.Texts["LOADING_TITLE"],MotorHeat.Template.MotorHeatTemplate.Template))
        {
            loader = new StageLoader(this.Layout);
            loader.LoadFinished += OnFinishLoad;
            loader.OnInteraction += OnInteraction;
            loader.LoadError += OnLoadError;

            this.Layout.AddControl(loader);
        }

        public override int Id             
        {
	        get { return GameSectionsId.LoadSection; }
	    }

        private void OnInteraction()
        {
            accepted = true;
            Jukebox.Instance.Start();
            Barrage.Global.Engine.Game.NextGameSection = loader.LoadedSection;
        }

        private void OnLoadError()
        {
            ((BaseGame)Barrage.Global.Engine.Game).GoToMainMenu();
        }

        private void OnFinishLoad()
        {
            this.Layout.Title = LanguageExtender.Translate("LOAD_COMPLETE_TITLE");

            if (GameConfig.VibrationEnabled)
                Gamepad.Instance(GameManager.CurrentConfig.PlayerIndex).vibrateFor(.4f, .4f, 333);
        }

        protected override void initScenes()
        {
 	         base.initScenes();
             // Loading starts only once the base scenes have been set up.
             loader.startLoading();             
        }

        public override void MainLoop()
        {
            // Runs every frame for each signed-in gamer, so a gamer who signs in during loading
            // also gets the presence.
            foreach (var item in SignedInGamer.SignedInGamers)
            {
                item.Presence.PresenceMode = GamerPresenceMode.TimeAttack;
            }

 	         base.MainLoop();
        }

        public override void Dispose()
        {
            // If the player never accepted, the loaded section was never handed on, so it is
            // disposed here. Any exception from that disposal is swallowed so base.Dispose still
            // runs.
            if (!accepted)
            {
                try
                {
                    if(loader.LoadedSection !=null)
                        loader.LoadedSection.Dispose();
                }
                catch (Exception)
                {
                }
            }

            base.Dispose();
        }
    }
}
