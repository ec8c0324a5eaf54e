/*
 * Tests GameConfig's save and load through config.xml, and the settings screen's volume selectors.
 * Each test points XNA_STORAGE_DIR at a new folder before it constructs MotorHeatGame, so the
 * storage stub puts the container there. Dispose deletes the file and reloads, so the static
 * settings go back to their defaults for later tests. It then restores the variable and removes
 * the folder.
 */
using System;
using System.IO;
using Barrage.GUI;
using Barrage.GUI.Controls.GroupControls;
using Microsoft.Xna.Framework;
using MotorHeat.Config;
using MotorHeat.Logic;
using MotorHeat.Sections;
using MotorHeat.Template;
using Xunit;

namespace MotorHeat.Tests
{
    /// <summary>config.xml written and read back in a fresh storage folder per test, and the
    /// settings screen's volume options.</summary>
    [Collection("Game statics")]
    public class ConfigTests : IDisposable
    {
        /// <summary>
        /// A field initializer, so the path is chosen before the constructor sets the variable;
        /// NewStorageDir only builds a name and creates no folder.
        /// </summary>
        readonly string storage = GameRun.NewStorageDir();
        /// <summary>
        /// Kept so Dispose can put back whatever was there before, including no value at all.
        /// </summary>
        readonly string oldStorage = Environment.GetEnvironmentVariable("XNA_STORAGE_DIR");

        public ConfigTests()
        {
            Environment.SetEnvironmentVariable("XNA_STORAGE_DIR", storage);
            // The instance is not kept; the tests rely only on what its construction does.
            new MotorHeatGame();
        }

        public void Dispose()
        {
            // Later tests in this process start from the defaults again.
            if (File.Exists(ConfigFile)) File.Delete(ConfigFile);
            // With the file gone this resets every setting to its default, as
            // MissingFileOrUnknownElementsLeaveTheDefaults shows.
            GameConfig.LoadConfig();
            Environment.SetEnvironmentVariable("XNA_STORAGE_DIR", oldStorage);
            GameRun.RemoveStorageDir(storage);
        }

        /// <summary>
        /// The same path that StorageContainer builds: storage root, then container name, then the
        /// file.
        /// </summary>
        string ConfigFile { get { return Path.Combine(storage, MotorHeatGame.ContainerName, "config.xml"); } }

        static void AssertDefaults()
        {
            Assert.Equal(.6f, GameConfig.MusicVolume);
            Assert.Equal(1f, GameConfig.SoundVolume);
            // The audio engine's volume is checked too, because loading pushes the music volume
            // into Barrage.Audio and not only into GameConfig.
            Assert.Equal(.6f, Barrage.Audio.MusicVolume);
            Assert.False(GameConfig.HighScoresWarningShown);
            Assert.True(GameConfig.VibrationEnabled);
            Assert.Equal(1280, GameConfig.Graphics.ScreenWidth);
            Assert.Equal(720, GameConfig.Graphics.ScreenHeight);
            Assert.True(GameConfig.Graphics.Fullscreen);
            Assert.Equal(new ColorConfiguration(0), CarColors.ColorConfig);
        }

        [Fact]
        public void SavedSettingsColoursAndGraphicsComeBackOnLoad()
        {
            // There is no file yet, so this starts from the defaults.
            GameConfig.LoadConfig();
            // The volumes are set on Barrage.Audio, not on GameConfig; the checks after reloading
            // show that saving takes them from there.
            Barrage.Audio.SoundVolume = .3f;
            Barrage.Audio.MusicVolume = .8f;
            GameConfig.MetricalUnits = true;
            GameConfig.VibrationEnabled = false;
            GameConfig.Graphics = new GameConfig.GraphicsSettings { ScreenWidth = 1920, ScreenHeight = 1080, Fullscreen = false, VSync = false, Antialiasing = true };
            var colours = new ColorConfiguration(new Vector2(.125f, .75f), new Vector2(1.5f, .25f), 3);
            CarColors.SetColor(colours);
            GameConfig.SaveConfig();
            Assert.True(File.Exists(ConfigFile));

            // Zeroing the audio volumes first proves that the .3 and .8 read back come from the
            // file.
            Barrage.Audio.SoundVolume = Barrage.Audio.MusicVolume = 0f;
            GameConfig.LoadConfig();

            Assert.Equal(.3f, GameConfig.SoundVolume);
            Assert.Equal(.8f, GameConfig.MusicVolume);
            Assert.Equal(.3f, Barrage.Audio.SoundVolume);
            Assert.Equal(.8f, Barrage.Audio.MusicVolume);
            Assert.True(GameConfig.MetricalUnits);
            Assert.False(GameConfig.VibrationEnabled);
            Assert.Equal(1920, GameConfig.Graphics.ScreenWidth);
            Assert.Equal(1080, GameConfig.Graphics.ScreenHeight);
            Assert.False(GameConfig.Graphics.Fullscreen);
            Assert.False(GameConfig.Graphics.VSync);
            Assert.True(GameConfig.Graphics.Antialiasing);
            Assert.Equal(colours, CarColors.ColorConfig);

            // The high-scores warning is saved as soon as it is shown.
            GameConfig.HighScoresWarningIsShown();
            // Cleared only in memory, so a true after reloading can come only from the file.
            GameConfig.HighScoresWarningShown = false;
            GameConfig.LoadConfig();
            Assert.True(GameConfig.HighScoresWarningShown);
        }

        [Fact]
        public void MissingFileOrUnknownElementsLeaveTheDefaults()
        {
            // Settings are changed in memory first, so loading with no file must overwrite them,
            // not leave them alone.
            GameConfig.VibrationEnabled = false;
            GameConfig.Graphics.ScreenWidth = 640;
            CarColors.SetColor(new ColorConfiguration(new Vector2(1f, 1f), new Vector2(1f, 1f), 2));
            GameConfig.LoadConfig();
            AssertDefaults();

            // Makes the container folder so the file can be written; CreateDirectory does nothing
            // if the folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFile));
            // Under a CONFIG root the known SETTINGS element is ignored, and every default
            // remains.
            File.WriteAllText(ConfigFile, "<CONFIG><SETTINGS sound_volume=\"0.2\" vibration_enabled=\"false\" /></CONFIG>");
            GameConfig.LoadConfig();
            AssertDefaults();

            // Under a DATA root, SETTINGS and GRAPHICS are read and unknown attributes are
            // skipped. The SETTINGS nested in FUTURE is not read, so music stays at .6, and
            // settings that the file leaves out keep their defaults.
            File.WriteAllText(ConfigFile, "<DATA><FUTURE x=\"1\"><SETTINGS music_volume=\"0.1\" /></FUTURE>"
                + "<SETTINGS sound_volume=\"0.2\" newer=\"yes\" /><GRAPHICS height=\"1080\" /></DATA>");
            GameConfig.LoadConfig();
            Assert.Equal(.2f, GameConfig.SoundVolume);
            Assert.Equal(1080, GameConfig.Graphics.ScreenHeight);
            Assert.Equal(.6f, GameConfig.MusicVolume);
            Assert.True(GameConfig.VibrationEnabled);
            Assert.Equal(1280, GameConfig.Graphics.ScreenWidth);
            Assert.Equal(new ColorConfiguration(0), CarColors.ColorConfig);

            // Malformed XML leaves the defaults instead of ending the load with an exception.
            File.WriteAllText(ConfigFile, "not xml <DATA>");
            GameConfig.LoadConfig();
            AssertDefaults();
        }

        [Fact]
        public void SettingsVolumeOptionsTruncateVolumesAndSetThemBack()
        {
            // The template must be registered before SettingsSection can build its layout.
            TemplateManager.Templates.AddTemplate(MotorHeatTemplate.Template, new MotorHeatTemplate());
            Barrage.Audio.SoundVolume = .69f;
            Barrage.Audio.MusicVolume = 1f;
            var settings = new SettingsSection();
            var audio = (Selector)settings.Layout.GetControl("MainMenuGroup/Audio");
            var music = (Selector)settings.Layout.GetControl("MainMenuGroup/Music");
            // A volume of .69 gives option 6, shown as 60%, so the volume is truncated to tenths,
            // not rounded, which would give 7.
            Assert.Equal(6, audio.CurrentOption);
            Assert.Equal("60%", audio.CurrentOptionValue);
            Assert.Equal(10, music.CurrentOption);
            // Eleven options, 0% to 100% in steps of ten.
            Assert.Equal(11, audio.Options.Count);

            // Choosing an option writes the volume straight back, for example 3 gives .3 and 7
            // gives .7.
            audio.CurrentOption = 3;
            music.CurrentOption = 7;
            // Compared to five decimal places, because .3 is not exact as a float.
            Assert.Equal(.3f, Barrage.Audio.SoundVolume, 5);
            Assert.Equal(.7f, Barrage.Audio.MusicVolume, 5);
            // A new screen reads Barrage.Audio again, so the chosen options come back.
            var reopened = new SettingsSection();
            Assert.Equal(3, ((Selector)reopened.Layout.GetControl("MainMenuGroup/Audio")).CurrentOption);
            Assert.Equal(7, ((Selector)reopened.Layout.GetControl("MainMenuGroup/Music")).CurrentOption);
        }
    }
}
