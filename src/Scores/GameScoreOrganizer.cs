/*
 * GameScoreOrganizer is a plain SimpleScoreOrganizer for GameHighscore entries.
 * GameP2PScoreManager is a single shared instance of HTTPScoreManager, created on first access
 * with leaderboard id 2 and a new GameScoreOrganizer. Its constructor turns off the local and
 * global storage flags.
 */
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Player;
using Quasar.GameUtils.Scores;
using System;


namespace MotorHeat.Scores
{
    class GameScoreOrganizer : SimpleScoreOrganizer<GameHighscore>
    {
    }


    class GameP2PScoreManager : HTTPScoreManager<MotorHeat.Scores.GameHighscore>
    {
        #region Constants
        public const int HIGHSCORE_ID = 2;
        #endregion

        #region Fields and initialization

        /// <summary>
        /// Stays null until Instance is first read. Every later read returns the same object.
        /// </summary>
        private static GameP2PScoreManager instance = null;
        public static GameP2PScoreManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new GameP2PScoreManager(HIGHSCORE_ID);

                return instance;
            }
        }

        public GameScoreOrganizer ScoreOrganizer
        {
            // The as-cast yields null if Organizer is not a GameScoreOrganizer. The constructor
            // passes one.
            get { return this.Organizer as GameScoreOrganizer; }
        }
        #endregion

        #region Logic

        public void SetNewScore(Microsoft.Xna.Framework.PlayerIndex player, long score, uint maxLevel, Vector2 primaryColor, Vector2 secondaryColor)
        {
            // The entry records the player's name from Player.GetPlayerName, the score and the
            // current local time, and is marked local. No other argument is passed on.
            this.SetNewScore(new GameHighscore(Player.GetPlayerName(player), score, DateTime.Now, true));
        }

        #endregion

        #region Constructor

        protected GameP2PScoreManager(int leaderboardId) : base(leaderboardId, new GameScoreOrganizer())
        {
            this.storeGlobalData = false;
            this.storeLocalData = false;
        }

        #endregion
    }
}
