/*
 * Graphics settings menu. The constructor fills four on/off and resolution selectors from
 * Config.GameConfig.Graphics and wires them, the group cancel and the layout cancel to GoBack.
 * GoBack calls Apply, which writes the selector choices into the config, saves, and reports
 * whether anything changed. On a change a restart warning is shown and the main menu follows its
 * dismissal; otherwise the main menu is set directly. Resolution options are identified by their
 * position in SupportedDisplayModes, so filling and applying depend on the same enumeration order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Barrage.GameUtils.Game;
using Barrage.GameUtils.Player;
using Barrage.GameUtils.Sections;
using Barrage.GUI.Controls;
using Barrage.GUI.Controls.GroupControls;


namespace MotorHeat.Sections
{
    class GraphicsSettingsSection : GUISection
    {
        const string MainGroup = "MainMenuGroup";
        /// <summary>
        /// Control paths are formed as the group name, a slash and the control name.
        /// </summary>
        const string ResolutionSelector = MainGroup + "/" + "ScreenSize";
        const string VSyncSelector = MainGroup + "/" + "VSync";
        const string AntialiasSelector = MainGroup + "/" + "Antialias";
        const string FullscreenSelector = MainGroup + "/" + "Fullscreen";
        public GraphicsSettingsSection() : base((int)Barrage.GameUtils.Game.GameSectionId.SETTINGS_GRAPHICS_3D_SECTION, "Graphics")
		{
            FillResolutions();
            FillFullscreen();
            FillVSync();
            FillAntialias();

            // Both cancel routes end in GoBack, so leaving the screen this way applies and saves
            // the settings.
            Layout.OnCancel += OnCancel;
            this.RegisterGroupCancelEvent(MainGroup, OnCancel);
		}

        private void FillVSync()
        {
            Selector vsyncSelector = this.Layout.GetControl(VSyncSelector) as Selector;
            // Interaction on this selector goes to the same handler as cancel, so it also applies
            // the settings and leaves the screen.
            vsyncSelector.OnInteraction += OnCancel;
            vsyncSelector.addOption(0, Barrage.Language.LanguageManager.Texts["OFF"]);
            vsyncSelector.addOption(1, Barrage.Language.LanguageManager.Texts["ON"]);

            // Option 1 means on and option 0 means off. Apply reads the choice back with the same
            // mapping.
            vsyncSelector.CurrentOption = (Config.GameConfig.Graphics.VSync ? 1 : 0);
        }

        private void FillAntialias()
        {
            Selector antialiasSelector = this.Layout.GetControl(AntialiasSelector) as Selector;
            antialiasSelector.OnInteraction += OnCancel;
            antialiasSelector.addOption(0, Barrage.Language.LanguageManager.Texts["OFF"]);
            antialiasSelector.addOption(1, Barrage.Language.LanguageManager.Texts["ON"]);

            antialiasSelector.CurrentOption = (Config.GameConfig.Graphics.Antialiasing ? 1 : 0);
        }

        private void FillFullscreen()
        {
            Selector fullscreenSelector = this.Layout.GetControl(FullscreenSelector) as Selector;
            fullscreenSelector.OnInteraction += OnCancel;
            fullscreenSelector.addOption(0, Barrage.Language.LanguageManager.Texts["OFF"]);
            fullscreenSelector.addOption(1, Barrage.Language.LanguageManager.Texts["ON"]);

            fullscreenSelector.CurrentOption = (Config.GameConfig.Graphics.Fullscreen ? 1 : 0);
        }

        private void FillResolutions()
        {
            Selector resSelector = this.Layout.GetControl(ResolutionSelector) as Selector;
            resSelector.OnInteraction += OnCancel;
            
            // The option id is the mode's position in the enumeration, which Apply later counts to
            // again.
            int index = 0;

            int w = Config.GameConfig.Graphics.ScreenWidth;
            int h = Config.GameConfig.Graphics.ScreenHeight;
            
            foreach (DisplayMode dm in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes[SurfaceFormat.Color])
            {
                resSelector.addOption(index++, string.Format("{0}x{1}", dm.Width, dm.Height));

                // If several modes share width and height, for example at different refresh rates,
                // each adds its own option and the last match is selected. If none match,
                // CurrentOption is not set here.
                if ((dm.Width == w) && (dm.Height == h))
                    resSelector.CurrentOption = index - 1;
            }
        }

        private void OnCancel(Barrage.GUI.Controls.GroupControls.Button buttonPressed, PlayerIndex whoPressed)
        {
            this.GoBack();
        }

        /// <summary>
        /// These overloads differ only so each one fits a different event's signature. All of them
        /// call GoBack.
        /// </summary>
        private bool OnCancel(Group g, PlayerIndex whoPressed)
        {
            this.GoBack();
            return true;
        }
        private bool OnCancel(Barrage.GUI.Layout layout, PlayerIndex whoPressed)
        {
            this.GoBack();
            return true;
        }

        private bool Apply()
        {
            bool changed = false;
            Selector resSelector = this.Layout.GetControl(ResolutionSelector) as Selector;
            int index = resSelector.CurrentOption;

            int res = 0;

            // Counts through the same enumeration to reach the selected option. If the index is
            // past the end, the resolution is left unchanged.
            foreach (DisplayMode dm in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes[SurfaceFormat.Color])
            {
                if (res == index)
                {
                    // If the chosen mode equals the current size, the loop stops without setting
                    // changed.
                    if ((Config.GameConfig.Graphics.ScreenWidth == dm.Width) && (Config.GameConfig.Graphics.ScreenHeight == dm.Height))
                        break;

                    changed = true;
                    Config.GameConfig.Graphics.ScreenWidth = dm.Width;
                    Config.GameConfig.Graphics.ScreenHeight = dm.Height;
                    break;
                }

                ++res;
            }
            

            var fullscreenSelector = this.Layout.GetControl(FullscreenSelector) as Selector;
            bool newFullscreen = (fullscreenSelector.CurrentOption == 1);

            if (Config.GameConfig.Graphics.Fullscreen != newFullscreen)
            {
                changed = true;
                Config.GameConfig.Graphics.Fullscreen = newFullscreen;
            }

            var vsyncSelector = this.Layout.GetControl(VSyncSelector) as Selector;
            bool newVSync = (vsyncSelector.CurrentOption == 1);
            
            if(Config.GameConfig.Graphics.VSync != newVSync)
            {
                changed = true;
                Config.GameConfig.Graphics.VSync = newVSync;
            }

            var antialiasSelector = this.Layout.GetControl(AntialiasSelector) as Selector;
            bool antialias = antialiasSelector.CurrentOption == 1;

            if (Config.GameConfig.Graphics.Antialiasing != antialias)
            {
                changed = true;
                Config.GameConfig.Graphics.Antialiasing = antialias;
            }

            // Saves even when nothing changed.
            Config.GameConfig.SaveConfig();

            return changed;
        }

        private void GoBack()
        {
            // After a change the main menu is only reached from OnGraphicsMessage, whatever the
            // dialog result.
            if (this.Apply())
                Layout.ShowDialog(Barrage.Language.LanguageExtender.Translate("WARNING"),
                    Barrage.Language.LanguageExtender.Translate("GRAPHICS_RESTART_MESSAGE"),
                    Barrage.GUI.DialogOptions.Ok, OnGraphicsMessage);
            else
                ((BaseGame)Barrage.Global.Engine.Game).NextGameSectionId = (int)GameSectionId.MAIN_MENU_3D_SECTION;
        }

        private void OnGraphicsMessage(Barrage.GUI.DialogResult result, PlayerIndex whoPressed)
        {
            ((BaseGame)Barrage.Global.Engine.Game).NextGameSectionId = (int)GameSectionId.MAIN_MENU_3D_SECTION;
        }

        public override void MainLoop()
        {
            // Presence is set on every loop, before the base loop runs.
            Player.SetPresence(GamerPresenceMode.InMotorheatMainMenu);
            base.MainLoop();
        }
    }
}
