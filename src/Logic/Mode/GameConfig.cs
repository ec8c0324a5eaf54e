/*
 * Abstract description of a game session: its mode, its controlling player and a factory that
 * builds the session's game data.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace MotorHeat.Logic.Mode
{    
    abstract class GameConfig
    {
        public abstract GameMode GameMode
        {
            get;
        }

        public abstract PlayerIndex PlayerIndex
        {
            get;
        }

        public abstract GameData SetupGame();

        /// <summary>
        /// Subclasses may override this to hold the session back, and it defaults to ready.
        /// </summary>
        public virtual bool Ready
        {
            get { return true; }
        }
    }
}
