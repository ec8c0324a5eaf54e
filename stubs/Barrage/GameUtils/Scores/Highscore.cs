// Stand-in for the Barrage engine: Barrage.GameUtils.Scores.Highscore, SimpleHighscore and Gamertag, one
// entry of a score table (real: text form "gamer;score;when ticks" for the save file, binary form for a
// network packet, equality). The gamer's name is a Gamertag, which converts to and from string and has a
// hash code computed from its characters, so a checksum built on it is the same in every run (.NET
// randomizes string hash codes per process).
using System;
using System.Globalization;
using Microsoft.Xna.Framework.Net;

namespace Barrage.GameUtils.Scores
{
    /// <summary>A gamer's name: reads and compares like a string, with a hash code stable across runs.</summary>
    public sealed class Gamertag : IEquatable<Gamertag>
    {
        readonly string tag;

        public Gamertag(string tag)
        {
            if (tag == null) throw new ArgumentNullException(nameof(tag));
            this.tag = tag;
        }

        public static implicit operator string(Gamertag gamertag) { return ReferenceEquals(gamertag, null) ? null : gamertag.tag; }
        public static implicit operator Gamertag(string tag) { return tag == null ? null : new Gamertag(tag); }

        public static bool operator ==(Gamertag a, Gamertag b) { return string.Equals((string)a, (string)b, StringComparison.Ordinal); }
        public static bool operator !=(Gamertag a, Gamertag b) { return !(a == b); }
        public static bool operator ==(Gamertag a, string b) { return string.Equals((string)a, b, StringComparison.Ordinal); }
        public static bool operator !=(Gamertag a, string b) { return !(a == b); }

        public bool Equals(Gamertag other) { return !ReferenceEquals(other, null) && other.tag == tag; }

        public override bool Equals(object obj)
        {
            if (obj is Gamertag) return Equals((Gamertag)obj);
            string s = obj as string;
            return s != null && s == tag;
        }

        /// <summary>The same number for the same characters, in every run.</summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in tag) hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        public override string ToString() { return tag; }
    }

    /// <summary>One entry of a score table.</summary>
    public abstract class Highscore
    {
        /// <summary>The gamertag of whoever made the score.</summary>
        public Gamertag Gamer { get; set; }
        public long Score { get; set; }
        public DateTime When { get; set; }
        /// <summary>True when made on this console (entries read from a packet are not).</summary>
        public bool IsLocal { get; set; }

        protected Highscore() { }

        protected Highscore(string gamertag, long score, DateTime when, bool isLocal)
        {
            Gamer = gamertag;
            Score = score;
            When = when;
            IsLocal = isLocal;
        }

        /// <summary>The entry as one line of text (';'-separated fields).</summary>
        public abstract string Encode();

        /// <summary>Reads the fields Encode wrote (split at ';'); false when they are not a valid entry.</summary>
        protected abstract bool Decode(string[] data);

        /// <summary>Reads a line written by Encode; false (and the entry unusable) when it is not valid.</summary>
        public bool Decode(string encoded)
        {
            if (encoded == null) return false;
            try { return Decode(encoded.Split(';')); }
            catch (Exception) { return false; }
        }

        /// <summary>Writes gamer, score and time to a packet.</summary>
        public virtual bool Write(PacketWriter wr)
        {
            try
            {
                wr.Write((string)Gamer ?? "");
                wr.Write(Score);
                wr.Write(When.Ticks);
            }
            catch (Exception) { return false; }
            return true;
        }

        /// <summary>Reads what Write wrote; the entry then came from elsewhere (not local).</summary>
        public virtual bool Read(PacketReader rd)
        {
            try
            {
                Gamer = rd.ReadString();
                Score = rd.ReadInt64();
                When = new DateTime(rd.ReadInt64());
                IsLocal = false;
            }
            catch (Exception) { return false; }
            return true;
        }

        /// <summary>Same gamer, score and time.</summary>
        public virtual bool Equals(Highscore other)
        {
            if (ReferenceEquals(other, null)) return false;
            return other.Gamer == Gamer && other.Score == Score && other.When.Ticks == When.Ticks;
        }

        public override bool Equals(object obj) { return Equals(obj as Highscore); }

        public override int GetHashCode()
        {
            return (ReferenceEquals(Gamer, null) ? 0 : Gamer.GetHashCode()) ^ Score.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}: {1}", Gamer, Score);
        }
    }

    /// <summary>A score entry with the base fields only.</summary>
    public class SimpleHighscore : Highscore
    {
        public SimpleHighscore() { }

        public SimpleHighscore(string gamertag, long score, DateTime when, bool isLocal)
            : base(gamertag, score, when, isLocal) { }

        /// <summary>"gamer;score;when ticks" (exactly three fields; derived types append theirs).</summary>
        public override string Encode()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0};{1};{2}", Gamer, Score, When.Ticks);
        }

        protected override bool Decode(string[] data)
        {
            if (data == null || data.Length < 3 || data[0].Length == 0) return false;
            long score, ticks;
            if (!long.TryParse(data[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out score)) return false;
            if (!long.TryParse(data[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks)
                || ticks < DateTime.MinValue.Ticks || ticks > DateTime.MaxValue.Ticks) return false;
            Gamer = data[0];
            Score = score;
            When = new DateTime(ticks);
            return true;
        }
    }
}
