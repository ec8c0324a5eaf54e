/*
 * Keeps the game's user settings in static fields and stores them as config.xml in a storage
 * container. LoadConfig resets every field to its default, reads the file through StorageManager
 * when a storage device is connected, and then pushes volume and language into Audio and
 * LanguageManager. SaveConfig first pulls those live values back, then posts a write that rebuilds
 * the whole XML document. The document has a DATA root with SETTINGS, COLOR and GRAPHICS children,
 * each read and written by a matching pair of methods, and car colors are handed to CarColors.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using Microsoft.Xna.Framework.Storage;
using Barrage;
using Barrage.Global;
using Barrage.GUI;
using Barrage.Language;
using Barrage.GameUtils.Storage;
using Barrage.GameUtils.Scores;
using Barrage.GameUtils.Awards;
using Barrage.Input;
using MotorHeat.Logic;

namespace MotorHeat.Config
{
	/// <summary>
	/// A config file for the game configuration
	/// Uses XML to serialize and deserialize the data
	/// </summary>
    internal static class GameConfig
    {
        #region XML constants

        /// <summary>
        /// Element and attribute names in config.xml; loading and saving both use these, so
        /// renaming one means entries in existing files no longer match it.
        /// </summary>
        const string DATA = "DATA";
        const string SETTINGS = "SETTINGS";
        const string COLOR = "COLOR";
        const string LANGUAGE = "language";
        const string SOUND_VOLUME = "sound_volume";
        const string MUSIC_VOLUME = "music_volume";
        const string HIGHSCORES_WARNING_SHOWN = "high_scores_warning";
        const string METRICAL_UNITS = "metrical_units";
        const string VIBRATION_ENABLED = "vibration_enabled";
        const string GRAPHICS = "GRAPHICS";

        /// <summary>
        /// Multiplying a distance in meters by this gives miles, e.g. 1609.344 m × 0.0006213712 ≈
        /// 1.0 mile.
        /// </summary>
        public const float METER_TO_MILE = 0.0006213712f;

        #endregion

        #region Variables

        private static float musicVolume;
        private static float soundVolume;
        private static string language;

        private static bool highScoresWarningShown;
        private static bool metricalUnits;
        private static bool vibrationEnabled;

        /// <summary>
        /// Screen settings; the defaults are those of the engine that Program builds.
        /// </summary>
        public class GraphicsSettings
        {
            public int ScreenWidth = 1280;
            public int ScreenHeight = 720;
            public bool Fullscreen = true;
            public bool VSync = true;
            public bool Antialiasing = false;
        }

        /// <summary>
        /// LoadDefaults replaces this with a new instance, so any reference kept to an earlier
        /// GraphicsSettings will not see values loaded afterwards.
        /// </summary>
        public static GraphicsSettings Graphics = new GraphicsSettings();

        #endregion

        #region Getters and Setters
        public static float MusicVolume
        {
            get { return GameConfig.musicVolume; }
            set { GameConfig.musicVolume = value; }
        }
        public static float SoundVolume
        {
            get { return GameConfig.soundVolume; }
            set { GameConfig.soundVolume = value; }
        }
        public static string Language
        {
            get { return GameConfig.language; }
            set { GameConfig.language = value; }
        }

        public static bool HighScoresWarningShown
        {
            get { return GameConfig.highScoresWarningShown; }
            set { GameConfig.highScoresWarningShown = value; }
        }

        public static bool MetricalUnits
        {
            get { return GameConfig.metricalUnits; }
            set { GameConfig.metricalUnits = value; }
        }

        public static bool VibrationEnabled
        {
            get { return GameConfig.vibrationEnabled; }
            set { GameConfig.vibrationEnabled = value; }
        }

        #endregion

        /// <summary>
        /// Sets the flag and saves at once, so the high-scores warning stays dismissed in later
        /// sessions; SaveConfig also gathers the current audio and language values, so those get
        /// written too.
        /// </summary>
        public static void HighScoresWarningIsShown()
        {
            GameConfig.highScoresWarningShown = true;
            GameConfig.SaveConfig();
        }

        #region Adquiring data

        /// <summary>
        /// Resets every field, the graphics settings and the car colors; LoadConfig calls this
        /// before reading the file, so any entry missing from the file keeps these values. Metric
        /// units default to on only for an English culture: en-US gives "en", then "EN", so true,
        /// while es-ES gives false.
        /// </summary>
        private static void LoadDefaults()
        {
            GameConfig.musicVolume = .6f;
            GameConfig.soundVolume = 1f;
            GameConfig.highScoresWarningShown = false;
            GameConfig.language = LanguageManager.Language;
            // The ISO name is lower case, so it is upper-cased before the comparison with "EN".
            GameConfig.metricalUnits = CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpperInvariant() == "EN";
            GameConfig.vibrationEnabled = true;
            GameConfig.Graphics = new GraphicsSettings();
            // All the default values that can be loaded run here
            CarColors.LoadDefaults();
        }

        /// <summary>
        /// Copies the live audio volumes and language back into the fields before a save, so
        /// changes made directly on Audio or LanguageManager are written; the other settings are
        /// saved from the fields as they stand.
        /// </summary>
        private static void GatherConfig()
        {
            GameConfig.musicVolume = Audio.MusicVolume;
            GameConfig.soundVolume = Audio.SoundVolume;
            GameConfig.language = LanguageManager.Language;
        }

        private static void ApplyConfig()
        {
			Audio.MusicVolume = GameConfig.musicVolume;
			Audio.SoundVolume = GameConfig.soundVolume;
            LanguageManager.Language = GameConfig.language;
        }

        #endregion
        #region Loading and saving data

        /// <summary>
        /// Storage callback for loading. A null container or a missing config.xml leaves the
        /// defaults untouched.
        /// </summary>
        private static void loadData(StorageContainer container, object parameters)
        {
            if (container == null) 
                return;
            // Get the path of the save game.
            string fullpath = Path.Combine(container.Path, "config.xml");

            // Open the file.
            if (File.Exists(fullpath))
            {
                // An exception while parsing ends loading without reporting it; fields assigned
                // before the failure keep the loaded values and the rest keep their defaults.
                try
                {
                    XmlDocument xdoc = new XmlDocument();
                    xdoc.Load(fullpath);
                    // Only top-level nodes named DATA are read; the XML declaration and any other
                    // top-level node are skipped.
                    foreach (XmlNode xn in xdoc.ChildNodes)
                    {
                        switch (xn.Name)
                        {
                            case DATA:
                                GameConfig.LoadConfig(xn);
                                break;
                            default:
                                break;
                        }
                    }

                }
                catch (Exception)
                {
                }
            }
        }

		public static void LoadConfig()
		{
			// The default values are set up for the first time the config will be saved
            GameConfig.LoadDefaults();
            // Amounts to "no device, or device not connected": the defaults are applied and no
            // read is attempted.
            if (Barrage.Global.Engine.GlobalStorageDevice == null || (Barrage.Global.Engine.GlobalStorageDevice != null && !Barrage.Global.Engine.GlobalStorageDevice.IsConnected))
            {
                ApplyConfig();
                return;
            }

            // The read goes through Exec with CRITICAL type, and ApplyConfig is called once Exec
            // returns.
            StorageManager.Instance.Exec(loadData, null, StorageManager.IOType.CRITICAL);
            ApplyConfig();
		}

        /// <summary>
        /// Storage callback for saving: builds a fresh XmlDocument from the current fields and
        /// overwrites config.xml. Exceptions are caught here, so a failed save is not reported to
        /// the caller.
        /// </summary>
        private static void saveData(StorageContainer container, object parameters)
        {
			// Open the file, creating it if necessary
            if (container == null)
                return;

			try
			{
                // Get the path of the save game.
				string fullpath = Path.Combine(container.Path, "config.xml");
                // create the xml with the defined algorithm
                XmlDocument xdoc = new XmlDocument();
				SaveConfig(xdoc);
				// save thefile
				xdoc.Save(fullpath);
			}
			catch
			{
			}

        }
        
		public static void SaveConfig()
		{
			GatherConfig();
			// Unlike LoadConfig's Exec, the write is posted to StorageManager with NORMAL type and
			// LOW priority.
			StorageManager.Instance.Post(saveData, null, StorageManager.IOType.NORMAL, StorageManager.IOPriority.LOW);
		}
		#endregion
		#region XML config management

		/// <summary>
		/// Dispatches each child of DATA by element name. Unknown names are ignored and file order
		/// does not matter. A repeated element is loaded again, and the later one wins.
		/// </summary>
		private static void LoadConfig(XmlNode xn)
        {
            // Loading each subtag

            foreach (XmlNode node in xn)
            {
				switch (node.Name)
				{
					case SETTINGS:
						LoadSettings(node);
						break;
					case COLOR:
						LoadColor(node);
						break;
					case GRAPHICS:
						LoadGraphics(node);
						break;
				}
            }
        }

		/// <summary>
		/// The document must be empty: XmlDocument accepts only one root element, and DATA is
		/// appended as that root.
		/// </summary>
		private static void SaveConfig(XmlDocument xd)
		{
			// Add the root main element, called data
			XmlNode xn = xd.CreateElement(DATA);
			xd.AppendChild(xn);
			SaveSettings(xd, xn);
			SaveColorSettings(xd, xn);
			SaveGraphics(xd, xn);
		}

		#endregion

		#region Field-specific methods

		/// <summary>
		/// Each value is parsed with the field's current value passed as the fallback argument;
		/// after LoadDefaults that value is the default.
		/// </summary>
		private static void LoadSettings(XmlNode xn)
        {
			soundVolume = XmlHelper.ParseXMLFloatAttribute(xn, SOUND_VOLUME, soundVolume);
			musicVolume = XmlHelper.ParseXMLFloatAttribute(xn, MUSIC_VOLUME, musicVolume);
			language = XmlHelper.GetXMLAttribute(xn, LANGUAGE, language);
			highScoresWarningShown = XmlHelper.ParseXMLBoolAttribute(xn, HIGHSCORES_WARNING_SHOWN, highScoresWarningShown);
            metricalUnits = XmlHelper.ParseXMLBoolAttribute(xn, METRICAL_UNITS, metricalUnits);
            vibrationEnabled = XmlHelper.ParseXMLBoolAttribute(xn, VIBRATION_ENABLED, vibrationEnabled);
		}


		private static void LoadGraphics(XmlNode xn)
		{
			// Width and height are parsed as floats and truncated by the cast, so 1280.9 becomes
			// 1280.
			Graphics.ScreenWidth = (int)XmlHelper.ParseXMLFloatAttribute(xn, "width", Graphics.ScreenWidth);
			Graphics.ScreenHeight = (int)XmlHelper.ParseXMLFloatAttribute(xn, "height", Graphics.ScreenHeight);
			Graphics.Fullscreen = XmlHelper.ParseXMLBoolAttribute(xn, "fullscreen", Graphics.Fullscreen);
			Graphics.VSync = XmlHelper.ParseXMLBoolAttribute(xn, "vsync", Graphics.VSync);
			Graphics.Antialiasing = XmlHelper.ParseXMLBoolAttribute(xn, "antialiasing", Graphics.Antialiasing);
		}

		private static void SaveGraphics(XmlDocument xd, XmlNode xn)
		{
			XmlNode child = xd.CreateElement(GRAPHICS);
			XmlHelper.SetXMLAttribute(child, "width", Graphics.ScreenWidth.ToString(CultureInfo.InvariantCulture), xd);
			XmlHelper.SetXMLAttribute(child, "height", Graphics.ScreenHeight.ToString(CultureInfo.InvariantCulture), xd);
			XmlHelper.SetXMLAttribute(child, "fullscreen", XmlHelper.GetBoolValue(Graphics.Fullscreen), xd);
			XmlHelper.SetXMLAttribute(child, "vsync", XmlHelper.GetBoolValue(Graphics.VSync), xd);
			XmlHelper.SetXMLAttribute(child, "antialiasing", XmlHelper.GetBoolValue(Graphics.Antialiasing), xd);
			xn.AppendChild(child);
		}

		/// <summary>
		/// FromXml gives a missing secondaryColor a random vector and a missing pattern a random
		/// index below CarPatterns.Count; SetColor then replaces the whole configuration.
		/// </summary>
		private static void LoadColor(XmlNode xn)
		{
            // Create a color configuration from the tag inside the xml
            ColorConfiguration cc = ColorConfiguration.FromXml(xn);
            // And write it
            CarColors.SetColor(cc);
        }

		private static void SaveSettings(XmlDocument xd, XmlNode xn)
        {
            XmlNode child = xd.CreateElement(SETTINGS);
			// The invariant format writes 0.6 as "0.6" even where the culture uses a decimal
			// comma, which keeps the file readable across cultures.
			XmlHelper.SetXMLAttribute(child, SOUND_VOLUME, soundVolume.ToString(CultureInfo.InvariantCulture.NumberFormat), xd);
			XmlHelper.SetXMLAttribute(child, MUSIC_VOLUME, musicVolume.ToString(CultureInfo.InvariantCulture.NumberFormat), xd);
			XmlHelper.SetXMLAttribute(child, LANGUAGE, language, xd);
			XmlHelper.SetXMLAttribute(child, HIGHSCORES_WARNING_SHOWN, XmlHelper.GetBoolValue(highScoresWarningShown), xd);
            XmlHelper.SetXMLAttribute(child, METRICAL_UNITS, XmlHelper.GetBoolValue(metricalUnits), xd);
            XmlHelper.SetXMLAttribute(child, VIBRATION_ENABLED, XmlHelper.GetBoolValue(vibrationEnabled), xd);
            xn.AppendChild(child);
        }

        /// <summary>
        /// Writes the configuration CarColors holds right now, so colors set through
        /// CarColors.SetColor are saved without passing through GatherConfig.
        /// </summary>
        private static void SaveColorSettings(XmlDocument xd, XmlNode xn)
        {
            // Add the color configuration node
            XmlNode colorNode = xd.CreateElement(COLOR);
            // and write its values
            CarColors.ColorConfig.ToXml(colorNode, xd);
            // append it
            xn.AppendChild(colorNode);
        }


        #endregion
    }
}
