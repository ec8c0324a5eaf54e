/*
 * A high score entry built on WebHighscore. Encoding, decoding, equality and ordering all defer to
 * the base class. CheckSum is the only logic it adds.
 */
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Scores;
using System;
using System.Text;

namespace MotorHeat.Scores
{
    class GameHighscore : WebHighscore, IEquatable<GameHighscore>, IComparable<GameHighscore>
    {
        #region Constructor

        public GameHighscore() {}
        public GameHighscore(string gamertag, long score, DateTime when, bool IsLocal)
            : base(gamertag, score, when, IsLocal)
        {}

        #endregion

        #region Online coding logic

        protected override void DoEncode(StringBuilder sb)
        {
            base.DoEncode(sb);
        }

        public override long CheckSum
        {
            get
            {
                // Each term is integer division on long values before summing. For example, Score
                // 700 adds 100 and Score 6 adds 0. The Gamer hash code divided by 4 can be
                // negative.
                return (Score/7 + When.Ticks/13687124537 + Gamer.GetHashCode()/4);
            }
        }

        protected override bool DoDecode(string[] data)
        {
            if (!base.DoDecode(data))
                return false;


            return true;
        }

        #endregion

        #region Operators overload

        public bool Equals(GameHighscore whs)
        {
            // A null argument returns false here, before the base Equals is reached.
            if (whs == null)
                return false;

            return base.Equals(whs);
        }

        public int CompareTo(GameHighscore ghs)
        {
            return base.CompareTo(ghs);
        }
        #endregion
    }
}
