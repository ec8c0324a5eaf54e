// Stand-in for the Barrage engine: Barrage.GameUtils.Scores.SimpleP2PScoreManager, the score tables that
// consoles swap over the network (real: the local and aggregate tables, best first, saved in the storage
// container as one Encode()d entry a line and read back at the first Update, best entry, position for a
// score, friends' list, notify). No other console is ever found, so nothing is exchanged: the aggregate
// table holds this console's entries, and a message to friends is printed instead of being sent.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Barrage.GameUtils.Storage;

namespace Barrage.GameUtils.Scores
{
    public class SimpleP2PScoreManager
    {
        /// <summary>The file in the storage container that holds the local table.</summary>
        public const string ScoresFile = "Highscores.txt";
        /// <summary>Entries kept in each table.</summary>
        public const int MaxEntries = 100;

        readonly List<Highscore> localScores = new List<Highscore>();
        readonly List<Highscore> aggregateScores = new List<Highscore>();
        bool loaded;

        protected SimpleP2PScoreManager(NetworkSessionProperties identifier) { }

        /// <summary>All known entries, best first (here: this console's).</summary>
        public List<Highscore> AggregateHighscores { get { return aggregateScores; } }
        /// <summary>The entries made on this console, best first.</summary>
        public List<Highscore> LocalAggregateHighscores { get { return localScores; } }

        /// <summary>The first call reads the saved table; there is no network to serve afterwards.</summary>
        public void Update()
        {
            if (loaded) return;
            loaded = true;
            StorageManager.Instance.Exec(Load, null, StorageManager.IOType.CRITICAL);
        }

        /// <summary>Records a new entry in the local (and aggregate) table and saves the table. An entry of
        /// no profile (no gamertag: nobody signed in on that controller) is not recorded.</summary>
        public void SetNewScore(Highscore highscore)
        {
            if (highscore == null || (string)highscore.Gamer == null) return;
            Update();
            Insert(localScores, highscore);
            Insert(aggregateScores, highscore);
            Save();
        }

        /// <summary>The player's best entry in the aggregate table and its zero-based position (0 when
        /// none); null when the player has none.</summary>
        public Highscore BestEntry(PlayerIndex player, out uint position)
        {
            position = 0;
            string gamertag = Player.Player.GetPlayerName(player);
            if (gamertag != null)
                for (int i = 0; i < aggregateScores.Count; i++)
                    if (aggregateScores[i].Gamer == gamertag)
                    {
                        position = (uint)i;
                        return aggregateScores[i];
                    }
            return null;
        }

        /// <summary>Zero-based place a score would take in the aggregate table: the number of better entries.</summary>
        public int PositionForScore(long score)
        {
            int position = 0;
            foreach (Highscore hs in aggregateScores)
                if (hs.Score > score) position++;
            return position;
        }

        /// <summary>Fills the list with the world (aggregate) or local table, best first; returns the count.</summary>
        public int GetHighscores<T>(List<T> list, bool global) where T : Highscore
        {
            list.Clear();
            foreach (Highscore hs in global ? aggregateScores : localScores)
                if (hs is T) list.Add((T)hs);
            return list.Count;
        }

        /// <summary>Fills the list with the entries of the player and the player's friends, best first. The
        /// signed-in profile has no friends: its own entries.</summary>
        public int GetFriendHighScores<T>(List<T> list, PlayerIndex player) where T : Highscore
        {
            list.Clear();
            string gamertag = Player.Player.GetPlayerName(player);
            if (gamertag == null) return 0;
            foreach (Highscore hs in aggregateScores)
                if (hs is T && hs.Gamer == gamertag) list.Add((T)hs);
            return list.Count;
        }

        /// <summary>The message friends get about an entry at a zero-based world position.</summary>
        public virtual string NotifyMessage(SimpleHighscore highScore, uint worldPosition)
        {
            return string.Format("{0}: {1} (#{2})", highScore.Gamer, highScore.Score, worldPosition + 1);
        }

        /// <summary>Sends the player's best entry to the player's friends: printed, as there is no network.</summary>
        public virtual void NotifyScores(PlayerIndex who)
        {
            uint position;
            SimpleHighscore best = BestEntry(who, out position) as SimpleHighscore;
            if (best == null)
                Console.WriteLine("[notify friends] no score to send");
            else
                Console.WriteLine("[notify friends] " + NotifyMessage(best, position));
        }

        /// <summary>A blank entry of the table's type, to decode a saved line into.</summary>
        protected virtual Highscore CreateEmptyHighScore()
        {
            return new SimpleHighscore();
        }

        static void Insert(List<Highscore> table, Highscore highscore)
        {
            foreach (Highscore hs in table)
                if (hs.Equals(highscore)) return;
            // After the entries as good or better, so an older equal score stays ahead.
            int i = 0;
            while (i < table.Count && table[i].Score >= highscore.Score) i++;
            table.Insert(i, highscore);
            if (table.Count > MaxEntries) table.RemoveRange(MaxEntries, table.Count - MaxEntries);
        }

        void Load(StorageContainer container, object parameters)
        {
            if (container == null) return;
            string path = Path.Combine(container.Path, ScoresFile);
            if (!File.Exists(path)) return;
            string[] lines;
            try { lines = File.ReadAllLines(path); }
            catch (IOException e) { Console.Error.WriteLine("(scores not read: " + e.Message + ")"); return; }
            foreach (string line in lines)
            {
                if (line.Trim().Length == 0) continue;
                Highscore hs = CreateEmptyHighScore();
                // An entry that does not decode (a checksum that does not match) is dropped.
                if (!hs.Decode(line.Trim())) continue;
                hs.IsLocal = true;
                Insert(localScores, hs);
                Insert(aggregateScores, hs);
            }
        }

        /// <summary>Writes the local table to the storage container.</summary>
        void Save()
        {
            var lines = new List<string>();
            foreach (Highscore hs in localScores) lines.Add(hs.Encode());
            StorageManager.Instance.Post(SaveLines, lines, StorageManager.IOType.NORMAL, StorageManager.IOPriority.LOW);
        }

        static void SaveLines(StorageContainer container, object parameters)
        {
            if (container == null) return;
            try { File.WriteAllLines(Path.Combine(container.Path, ScoresFile), (List<string>)parameters); }
            catch (IOException e) { Console.Error.WriteLine("(scores not saved: " + e.Message + ")"); }
        }
    }
}
