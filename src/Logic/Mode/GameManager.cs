/*
 * Holds the game configuration and the game data built from it as process-wide static state.
 * SetConfig is the only place that builds the game data, so it must run before CurrentGame is
 * used. Clear drops both, and GameMode then falls back to Sprint.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

using Barrage;
using Barrage.Global;
using Barrage.Meshes;
using Barrage.Items;
using Barrage.Elements.Cameras;
using Barrage.GameUtils.Scores;
using Barrage.Textures;
using Barrage.Meshes.Text;
using Barrage.Input;
using Barrage.Language;
using Barrage.Audios;

using MotorHeat.Logic.Entities;
using MotorHeat.Items.Game;
using MotorHeat.Items.Menu;
using MotorHeat.Logic.Stage;
using MotorHeat.Logic.Mode;

namespace MotorHeat.Logic.Mode {
    internal static class GameManager {

        public const int TRIAL_MAX_LEVEL = 9;
        
        private static GameConfig currentConfig = null;
        public static GameConfig CurrentConfig {
            get { return currentConfig; }
        }

        public static GameMode GameMode {
            get {
                if (currentConfig == null)
                    return GameMode.Sprint;
                return CurrentConfig.GameMode;
            }
        }

        private static GameData currentGame = null;
        public static GameData CurrentGame {
            get { return currentGame; }
        }

        /// <summary>
        /// Replaces any previous game with a new one built by SetupGame. A null config throws when
        /// SetupGame is called on it.
        /// </summary>
        public static void SetConfig(GameConfig config) {
            currentConfig = config;
            currentGame = currentConfig.SetupGame();
        }

        public static void Clear() {
            currentConfig = null;
            currentGame = null;
        }

    }
}
