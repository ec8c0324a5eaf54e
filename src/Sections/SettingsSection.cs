/*
 * Settings menu drawn over the shared background. The constructor fills the volume, unit and
 * vibration selectors from the layout and sets each to the current config or audio value. Volume
 * changes take effect at once, while units and vibration are read back only when leaving. Every
 * way out, cancelling the layout or group or an interaction event on any selector, goes through
 * GoBack, which saves the config and queues the main menu.
 */
using System;

using Barrage.GUI;
using Barrage.Global;
using Barrage.GameUtils.Game;
using Barrage.Input;
using Barrage.GUI.Controls;
using Barrage.GUI.Controls.GroupControls;
using Barrage.GameUtils.Awards;
using Barrage.Render;
using Barrage;
using Barrage.Elements;
using Barrage.Elements.Cameras;
using Barrage.Shaders;
using Barrage.Textures;
using Barrage.Items._2D;
using MotorHeat.Config;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Barrage.GameUtils.Audio;
using Barrage.GameUtils.Render;
using MotorHeat.Scenes;
using Barrage.Language;
using Microsoft.Xna.Framework.GamerServices;

namespace MotorHeat.Sections
{
    class SettingsSection : BGSection
    {
        /// <summary>
        /// Control paths looked up in the "Settings" layout; a missing or non-Selector control
        /// makes the lookups below null.
        /// </summary>
        const String MainGroup = "MainMenuGroup";
        const String MetricalUnitsSelector = "MainMenuGroup/MetricalUnits";
        const String AudioVolumeSelector = "MainMenuGroup/Audio";
        const String MusicVolumeSelector = "MainMenuGroup/Music";
        const String VibrationSelector = "MainMenuGroup/Vibration";

        public override int Id
        {
            get
            {
                return 0;
            }
        }

        public SettingsSection() : base("Settings")
        {
            FillVolumes();
            FillMetricalUnits();
            FillVibration();

            Layout.OnCancel += OnCancel;
            RegisterGroupCancelEvent(MainGroup, OnCancel);
        }

        private void FillVibration()
        { 
            Selector vibration = Layout.GetControl(VibrationSelector) as Selector;
            vibration.OnInteraction += OnCancel;

            vibration.addOption(0, LanguageManager.Texts["OFF"]);
            vibration.addOption(1, LanguageManager.Texts["ON"]);
            vibration.CurrentOption = GameConfig.VibrationEnabled ? 1 : 0;
            // Attached after the initial option, so opening the screen gives no test rumble.
            vibration.OnChange += OnVibrationChange;
        }

        void OnVibrationChange(Selector selectorChanged, int selection, string value)
        {
            // Gives a test rumble only when switched to ON and exactly one player index is
            // registered.
            if (selection == 1 && Barrage.Input.Controls.PlayerIndices.Count == 1)
                Barrage.Input.Gamepad.Instance(Barrage.Input.Controls.PlayerIndices[0]).vibrateFor(0.4f,0.4f,333);
        }

        void FillMetricalUnits()
        {
            Selector units = Layout.GetControl(MetricalUnitsSelector) as Selector;
            units.OnInteraction += OnCancel;

            units.addOption(0, LanguageManager.Texts["UNITS_MILES"]);
            units.addOption(1, LanguageManager.Texts["UNITS_METERS"]);
            // Option 1 means metric units.
            units.CurrentOption = GameConfig.MetricalUnits ? 1 : 0;
        }

        void FillVolumes()
        {
            Selector audio = (Layout.GetControl(AudioVolumeSelector) as Selector);
            audio.OnInteraction += OnCancel; if (audio == null) return;
            Selector music = (Layout.GetControl(MusicVolumeSelector) as Selector);
            music.OnInteraction += OnCancel; if (music == null) return;

            // Eleven options, 0 to 10, labelled 0% to 100% in steps of 10.
            for (int i = 0; i <= 10; i++)
            {
                audio.addOption(i, (i * 10).ToString()+"%");
                music.addOption(i, (i * 10).ToString()+"%");
            }

            // The stored volume times 10 is truncated, so 0.7 selects option 7, but a value just
            // below a step, such as 0.69, drops to option 6.
            audio.CurrentOption = (int)(Audio.SoundVolume * 10f);
            music.CurrentOption = (int)(Audio.MusicVolume * 10f);

            // Change handlers are attached after the starting option is set, so filling the screen
            // does not write the volumes back.
            audio.OnChange += SetAudioVolume;
            music.OnChange += SetMusicVolume;
        }

        void OnCancel(Barrage.GUI.Controls.GroupControls.Button buttonPressed, Microsoft.Xna.Framework.PlayerIndex whoPressed)
        {
            GoBack();
        }

        void SetAudioVolume(Selector selectorChanged, int selection, string value)
        {
            // Option 4 gives volume 0.4; the sound volume applies without waiting for GoBack.
            Audio.SoundVolume = selection * 0.1f;
        }

        void SetMusicVolume(Selector selectorChanged, int selection, string value)
        {
            Audio.MusicVolume = selection * 0.1f;
            // Only pushed to the media player while the game controls it, so music the user is
            // playing keeps its own volume.
            if (MediaPlayer.GameHasControl)
                MediaPlayer.Volume = Audio.MusicVolume;
        }

        /// <summary>
        /// Same exit as the button handler, in the signatures required by the group and layout
        /// cancel events.
        /// </summary>
        bool OnCancel(Barrage.GUI.Controls.Group g, Microsoft.Xna.Framework.PlayerIndex whoPressed)
        {
            GoBack();
            return true;
        }

        bool OnCancel(Layout layout, PlayerIndex whoPressed)
        {
            GoBack();
            return true;
        }

        /// <summary>
        /// Units and vibration are committed only here, from the selectors' current options, then
        /// saved before the main menu section is queued.
        /// </summary>
        private void GoBack()
        {
            Selector units = Layout.GetControl(MetricalUnitsSelector) as Selector;
            GameConfig.MetricalUnits = units.CurrentOption == 1;
            Selector vibration = Layout.GetControl( VibrationSelector) as Selector;
            GameConfig.VibrationEnabled = vibration.CurrentOption == 1;
            GameConfig.SaveConfig();
            Engine.Game.NextGameSection = new MainMenuSection();
        }

        /// <summary>
        /// Sets every signed-in gamer's presence to configuring settings on each frame the section
        /// runs.
        /// </summary>
        public override void MainLoop()
        {
            foreach (SignedInGamer g in Gamer.SignedInGamers)
            {
                g.Presence.PresenceMode = GamerPresenceMode.ConfiguringSettings;
            }
            base.MainLoop();
        }

    }
}
