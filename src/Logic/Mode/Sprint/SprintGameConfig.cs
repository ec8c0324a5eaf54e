/*
 * Configuration for sprint mode that stores a single player index and builds sprint game data from
 * itself.
 */
using Microsoft.Xna.Framework;
using System.Diagnostics.Contracts;

namespace MotorHeat.Logic.Mode.Sprint
{
    class SprintGameConfig : GameConfig
    {
        public override GameMode GameMode
        {
            get { return GameMode.Sprint; }
        }

        /// <summary>
        /// This defaults to player one, but the constructor always overwrites it through SetPlayer.
        /// </summary>
        PlayerIndex index = PlayerIndex.One;

        public override PlayerIndex PlayerIndex
        {
            get { return index; }
        }
                
        public SprintGameConfig( PlayerIndex player )
        {
            SetPlayer( player );
        }

        public override GameData SetupGame()
        {
            // A new data object is built on each call, with this config handed in.
            return new SprintGameData( this );
        }

        public void SetPlayer( PlayerIndex index )
        {
            this.index = index;
        }
    }
}
