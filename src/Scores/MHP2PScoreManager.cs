/*
 * Game-specific peer-to-peer score table. It wraps results in MHHighscore entries, gives the base
 * that type through CreateEmptyHighScore, builds the notify text and unlocks an award when scores
 * are shared.
 */
using System;
using Microsoft.Xna.Framework.Net;
using MotorHeat.Template;
using MotorHeat.Logic.Mode.Sprint;
using Microsoft.Xna.Framework;
using Barrage.Language;
using Barrage.Global;
using Barrage.GameUtils.Scores;
using Barrage.GameUtils.Awards;
using Barrage.GameUtils.Player;

namespace MotorHeat.Scores
{
    public class MHP2PScoreManager : SimpleP2PScoreManager
    {
        private static MHP2PScoreManager instance = null;
        /// <summary>
        /// Created lazily on first access with a null session identifier; the new modifier hides
        /// the base class's Instance.
        /// </summary>
        public static new MHP2PScoreManager Instance
        {
            get
            {
                if (instance == null) instance = new MHP2PScoreManager(null);
                return instance;
            }
        }

        protected MHP2PScoreManager(NetworkSessionProperties identifier)
            : base(identifier)
        {
        }

        public void SetNewScore(PlayerIndex player, long score, uint maxLevel, Vector2 primaryColor, Vector2 secondaryColor)
        {
            // The entry's name comes from the player index, and its time is the local clock.
            base.SetNewScore(new MHHighscore(Barrage.GameUtils.Player.Player.GetPlayerName(player), score, DateTime.Now, maxLevel, true, primaryColor, secondaryColor));
        }

        public override string NotifyMessage(SimpleHighscore highScore, uint worldPosition)
        {
            MHHighscore mhhs = highScore as MHHighscore;
            // Entries of any other type produce an empty message; worldPosition is shown plus one,
            // so 0 appears as 1.
            if (mhhs == null) return "";
            else return string.Format(LanguageManager.Texts["SCORE_NOTIFY_{0}_{1}_{2}"],
                GameMath.LongToString(mhhs.Score, "#,0"), GameMath.UIntToString(mhhs.MaxLevel), GameMath.UIntToString(worldPosition + 1, "#,0"));
        }

        public override void NotifyScores(PlayerIndex who)
        {
            AwardManager.Instance.UnlockAward(who, MotorHeatAwards.BragRights);
            base.NotifyScores(who);
        }

        protected override Highscore CreateEmptyHighScore()
        {
            return new MHHighscore();
        }
    }
}
