/*
 * Extends the simple highscore with the maximum level reached and two colors stored as 2D vectors.
 * It carries these through both the semicolon-separated text form and network packets. Text
 * encoding appends the extra fields and a checksum after the base fields, and decoding rejects a
 * record whose checksum does not match. Packet writing and reading use the same field order, base
 * fields first.
 */
using System;

using Barrage;
using Barrage.Global;
using Barrage.GameUtils;
using Barrage.GameUtils.Scores;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;

namespace MotorHeat.Scores {
    public class MHHighscore : SimpleHighscore {

        public uint MaxLevel;
        public Vector2 primaryColor;
        public Vector2 secondaryColor;

        public MHHighscore() { }
        public override String Encode() {
            return String.Format("{0};{1};{2};{3};{4}", base.Encode(), MaxLevel, GameMath.VectorToString(ref primaryColor), GameMath.VectorToString(ref secondaryColor), CheckSum);
        }

        /// <summary>
        /// Uses integer arithmetic on the score, level, timestamp ticks and the gamer name's hash.
        /// For example, Score 7000 and MaxLevel 3 contribute 21000 / 7 = 3000 before the other two
        /// terms are added.
        /// </summary>
        protected long CheckSum {
            get {
                return Score * MaxLevel / 7 + When.Ticks / 13687124537 + Gamer.GetHashCode() / 4;
            }
        }

        /// <summary>
        /// This class's fields start at index 3, after those base.Decode reads. A six-field record
        /// carries no checksum and is accepted. A seventh field must equal CheckSum, which relies
        /// on the base values already being decoded and MaxLevel being assigned first.
        /// </summary>
        protected override bool Decode(string[] data) {
            if (!base.Decode(data))
                return false;

            if (data.Length < 6)
                return false;

            this.MaxLevel = GameMath.ParseUInt(data[3]);

            this.primaryColor = GameMath.ParseVector2(data[4]);
            this.secondaryColor = GameMath.ParseVector2(data[5]);

            if (data.Length < 7)
                return true;

            long checkSum = GameMath.ParseLong(data[6]);
            if (checkSum != CheckSum)
                return false;

            return true;
        }

        /// <summary>
        /// Field order must match Read exactly: base fields, then MaxLevel as a 32-bit unsigned
        /// value, then the primary and secondary colors. Any exception is traced and reported as
        /// false.
        /// </summary>
        public override bool Write(PacketWriter wr) {
            try {
                if (!base.Write(wr))
                    return false;

                wr.Write(this.MaxLevel);

                wr.Write(this.primaryColor);
                wr.Write(this.secondaryColor);

            } catch (Exception e) {
                System.Diagnostics.Trace.WriteLine(String.Format("{0}: {1}", "Xbox360", e.Message));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the same sequence Write produces. A failure after base.Read may leave some fields
        /// already updated before false is returned.
        /// </summary>
        public override bool Read(PacketReader rd) {
            try {
                if (!base.Read(rd))
                    return false;

                this.MaxLevel = rd.ReadUInt32();

                this.primaryColor = rd.ReadVector2();
                this.secondaryColor = rd.ReadVector2();

            } catch (Exception e) {
                System.Diagnostics.Trace.WriteLine(String.Format("{0}: {1}", "Xbox360", e.Message));
                return false;
            }
            return true;
        }

        public MHHighscore(String gamertag, long score, DateTime when, uint maxLevel, bool IsLocal, Vector2 primaryColor, Vector2 secondaryColor)
            : base(gamertag, score, when, IsLocal) {
            this.MaxLevel = maxLevel;
            this.primaryColor = primaryColor;
            this.secondaryColor = secondaryColor;
        }

        /// <summary>
        /// Colors are not compared. A null or non-MHHighscore argument counts as unequal.
        /// </summary>
        public override bool Equals(Highscore other) {
            MHHighscore mhOther = other as MHHighscore;
            if (mhOther == null)
                return false;

            return mhOther.MaxLevel == this.MaxLevel && base.Equals(other);

        }
    }
}
