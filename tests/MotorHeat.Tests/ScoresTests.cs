/*
 * Tests the high-score entries and the high-score list screens against the one score manager that
 * the whole process shares. Each test instance gets its own storage directory through an
 * environment variable and builds a game before any test runs. Tests that add entries first copy
 * the manager's tables and player indices and put them back in finally blocks. The other tests in
 * this collection therefore see the tables unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Barrage.GameUtils.Scores;
using Barrage.GUI;
using Barrage.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using MotorHeat.Scores;
using MotorHeat.Template.Controls;
using Xunit;

namespace MotorHeat.Tests
{
    /// <summary>Score entries and the high-score list. The score manager is one per process, so the
    /// list tests work relative to what is already in its tables.</summary>
    [Collection("Game statics")]
    public class ScoresTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets a fresh directory, so save data never carries over from one test
        /// to the next.
        /// </summary>
        readonly string storage = GameRun.NewStorageDir();
        /// <summary>
        /// The earlier value is kept so that Dispose can put it back, even when it was unset.
        /// </summary>
        readonly string oldStorage = Environment.GetEnvironmentVariable("XNA_STORAGE_DIR");
        static readonly DateTime When = new DateTime(2009, 11, 20, 18, 30, 0);

        public ScoresTests()
        {
            Environment.SetEnvironmentVariable("XNA_STORAGE_DIR", storage);
            // The game is built only for its side effects, and the instance itself is discarded.
            new MotorHeatGame();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XNA_STORAGE_DIR", oldStorage);
            GameRun.RemoveStorageDir(storage);
        }

        /// <summary>
        /// Time and both colour vectors are fixed, so entries built here differ only in gamer,
        /// score and level.
        /// </summary>
        static MHHighscore Entry(string gamer, long score, uint level)
        {
            return new MHHighscore(gamer, score, When, level, true, new Vector2(.25f, .5f), new Vector2(1.125f, .375f));
        }

        /// <summary>
        /// Splits an encoded entry on ';', replaces one field and decodes the result into a new
        /// entry, returning whether decoding succeeded. The field index must exist in the line, or
        /// the assignment throws.
        /// </summary>
        static bool DecodeEdited(string line, int field, string value)
        {
            string[] fields = line.Split(';');
            fields[field] = value;
            return new MHHighscore().Decode(string.Join(";", fields));
        }

        [Fact]
        public void EncodedEntryDecodesOnlyWhileItsChecksumMatches()
        {
            MHHighscore saved = Entry("Ace", 1000, 14);
            string line = saved.Encode();
            var read = new MHHighscore();
            Assert.True(read.Decode(line));
            Assert.Equal("Ace", (string)read.Gamer);
            Assert.Equal(1000, read.Score);
            Assert.Equal(When, read.When);
            Assert.Equal(14u, read.MaxLevel);
            Assert.Equal(saved.primaryColor, read.primaryColor);
            Assert.Equal(saved.secondaryColor, read.secondaryColor);

            // Changing any single field shown here, including field 6, must make decoding fail.
            Assert.False(DecodeEdited(line, 0, "Acf"));
            Assert.False(DecodeEdited(line, 1, "9000"));
            Assert.False(DecodeEdited(line, 2, When.AddDays(1).Ticks.ToString()));
            Assert.False(DecodeEdited(line, 3, "15"));
            Assert.False(DecodeEdited(line, 6, "12345"));
            // A line with only three fields is rejected as well.
            Assert.False(new MHHighscore().Decode("Ace;1000;" + When.Ticks));
        }

        [Fact]
        public void EqualEntriesIgnoreColoursButCountMaxLevel()
        {
            MHHighscore entry = Entry("Ace", 1000, 14);
            MHHighscore otherColours = Entry("Ace", 1000, 14);
            otherColours.primaryColor = otherColours.secondaryColor = new Vector2(1f, 1f);
            Assert.True(entry.Equals(otherColours));
            Assert.False(entry.Equals(Entry("Ace", 1000, 15)));
            Assert.False(entry.Equals(Entry("Ace", 1001, 14)));
            // A SimpleHighscore with the same gamer, score and time still does not count as equal.
            Assert.False(entry.Equals(new SimpleHighscore("Ace", 1000, When, true)));
        }

        [Fact]
        public void HighScoresPagesRoundUpAndFirstResultFindsThePlayersPage()
        {
            MHP2PScoreManager scores = MHP2PScoreManager.Instance;
            // The player indices and both tables are copied so the finally block can restore them.
            List<PlayerIndex> oldIndices = new List<PlayerIndex>(Controls.PlayerIndices);
            var oldLocal = new List<Highscore>(scores.LocalAggregateHighscores);
            var oldWorld = new List<Highscore>(scores.AggregateHighscores);
            try
            {
                // No player to list friends for: an empty list still has one page.
                Controls.SetIndex(PlayerIndex.Two);
                Assert.Equal(1, new HighScores(new Layout("", null)).PageCount);
                Controls.SetIndex(PlayerIndex.One);

                long top = 0;
                foreach (Highscore hs in scores.LocalAggregateHighscores) top = Math.Max(top, hs.Score);
                // The player's entry goes first, then 5 to 9 other gamers' ahead of it, so that the
                // local table fills whole pages and the player's entry is on the second page.
                scores.SetNewScore(PlayerIndex.One, top + 100, 2, Vector2.Zero, new Vector2(1f, 1f));
                int count = scores.LocalAggregateHighscores.Count;
                // This works out to ceil(count / EntriesPerPage) + 1 pages. For example, with 5
                // entries per page and count 3: (3 + 9) / 5 = 2 pages, so 7 rivals are added.
                int pages = (count + 2 * HighScores.EntriesPerPage - 1) / HighScores.EntriesPerPage;
                // Each rival scores top + 100 + i, above the player's top + 100, and the loop
                // stops when the table exactly fills the pages.
                for (int i = 1; count < pages * HighScores.EntriesPerPage; i++, count++)
                    scores.SetNewScore(Entry("Rival" + i, top + 100 + i, 1));

                var list = new HighScores(new Layout("", null));
                // The test expects the list to read the local table while option 0 is selected.
                list.CurrentOption = 0;
                Assert.Equal(pages, list.PageCount);
                Assert.Equal(HighScores.EntriesPerPage, list.GetEntries().Count);
                list.goToFirstResult(PlayerIndex.One);
                Assert.Equal(1, list.CurrentPage);
                // Player Two has no entry, so the test expects the list to stay on the first page.
                list.goToFirstResult(PlayerIndex.Two);
                Assert.Equal(0, list.CurrentPage);

                // One more entry than whole pages hold, so the page count should grow by one.
                scores.SetNewScore(Entry("Rival0", top + 10000, 1));
                // Switching away from option 0 and back is what the test relies on to make the
                // list count the new entry.
                list.CurrentOption = 1;
                list.CurrentOption = 0;
                Assert.Equal(pages + 1, list.PageCount);
            }
            finally
            {
                Controls.ClearIndices();
                foreach (PlayerIndex p in oldIndices) Controls.PlayerIndices.Add(p);
                // The tables are the manager's own lists: later tests see them without these entries.
                scores.LocalAggregateHighscores.Clear();
                scores.LocalAggregateHighscores.AddRange(oldLocal);
                scores.AggregateHighscores.Clear();
                scores.AggregateHighscores.AddRange(oldWorld);
            }
        }

        [Fact]
        public void MainMenuRankComesBackAfterATrialSpell()
        {
            var world = MHP2PScoreManager.Instance.AggregateHighscores;
            var oldWorld = new List<Highscore>(world);
            var notifier = new ScoreNotifierItem(new ScoreNotifier(new Layout("", null)));
            // Updates the notifier and joins the lines it would draw with '|', so the whole screen
            // can be compared as one string.
            Func<string> shown = () =>
            {
                notifier.Update();
                var lines = new List<string>();
                notifier.DescribeScreen(lines);
                return string.Join("|", lines);
            };
            try
            {
                world.Clear();
                world.Add(Entry("Player1", 1000, 3));
                // The rank text must be replaced in trial mode and come back once trial mode is
                // switched off again.
                Guide.SimulateTrialMode = false;
                Assert.Equal("You are number 1|out of 1", shown());
                Guide.SimulateTrialMode = true;
                Assert.Equal("Trial version|out of 1", shown());
                Guide.SimulateTrialMode = false;
                Assert.Equal("You are number 1|out of 1", shown());
            }
            finally
            {
                // Trial mode is left switched on after this test.
                Guide.SimulateTrialMode = true;
                world.Clear();
                world.AddRange(oldWorld);
            }
        }

        [Fact]
        public void NotifyMessageShowsScoreLevelAndOneBasedPlace()
        {
            // The place argument counts from zero, so 0 is shown as number 1, and 1234 is shown as
            // number 1,235 with a group separator.
            Assert.Equal("I just scored 1,234,500 points and reached level 12 in MotorHeat. I'm number 1 in the world ranking. Can you beat that?",
                MHP2PScoreManager.Instance.NotifyMessage(Entry("Ace", 1234500, 12), 0));
            Assert.Contains("number 1,235 in", MHP2PScoreManager.Instance.NotifyMessage(Entry("Ace", 700, 1), 1234));
            // An entry that is not an MHHighscore gives an empty message.
            Assert.Equal("", MHP2PScoreManager.Instance.NotifyMessage(new SimpleHighscore("Ace", 700, When, true), 0));
        }
    }
}
