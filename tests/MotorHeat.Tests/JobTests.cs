/*
 * Drives the whole game end to end. Each test builds a controller script from lines such as button
 * names, "wait" with milliseconds, "screen", and held inputs with durations, then hands it to a
 * GameRun. It checks the text that Play returns and the files reached through SaveFile. Script
 * joins the shared prefixes ToMainMenu and ToRace with a test's own steps, so a change to the menu
 * path is made in one place. Several tests call Play twice on the same GameRun to check what the
 * second start reads back from the first one's saves.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace MotorHeat.Tests
{
    /// <summary>
    /// One test a job, each playing the game from Program on a controller script.
    /// </summary>
    public class JobTests
    {
        // From the start of the program to the first frame of the main menu, the trial notice closed.
        static readonly string[] ToMainMenu = { "wait 3500", "B" };
        // Main menu to the 3-2-1 countdown of a sprint race.
        static readonly string[] ToRace = { "A", "A" };

        /// <summary>
        /// Concatenates the parts in their given order into one flat script; empty parts add
        /// nothing, and no parts give an empty script.
        /// </summary>
        static string[] Script(params string[][] parts)
        {
            var lines = new System.Collections.Generic.List<string>();
            foreach (string[] p in parts) lines.AddRange(p);
            return lines.ToArray();
        }

        [Fact]
        public void MainMenuNavigatesNotifiesStaysATrialAndExitsThroughItsDialog()
        {
            using var run = new GameRun();
            // The first "screen" comes before B closes the trial notice, so the notice message
            // follows the menu header in the output. The later steps move down the menu, open the
            // marketplace from the unlock entry and then the exit dialog, answered with B (No) and
            // finally A (Yes).
            string output = run.Play(Script(new[] { "wait 3500", "screen", "B" },
                new[] { "DPadDown", "screen", "Y", "DPadDown", "DPadDown", "DPadDown", "A", "screen", "B", "B", "screen", "B", "A", "screen" }));
            Assert.Contains("== MotorHeatSplashSection\n== MainMenuSection\n[message] Trial Version", output);
            Assert.Contains("    Sprint\n  > Customize", output);
            Assert.Contains("[award] Player1: Award unlocked: Brag Rights", output);
            Assert.Contains("[marketplace] nothing was sold", output);
            // Searching only from the marketplace line on checks that the cursor is still on
            // Unlock Full Game after the marketplace closes, not on some earlier screen.
            Assert.Contains("  > Unlock Full Game", output.Substring(output.IndexOf("[marketplace]")));
            // No keeps the menu answering; Yes ends the game, so the last screen is not printed.
            string exit = "[dialog] Exit\n  Do you really want to exit the game?\n  (A) Yes   (B) No\n";
            // The dialog text followed at once by a main menu screen shows that the menu kept
            // running after No.
            Assert.Contains(exit + "-- screen: MainMenuSection\n  Main Menu\n", output);
            // EndsWith holds only if nothing is printed after the dialog, and exit code 0 shows
            // the run ended normally.
            Assert.EndsWith(exit, output);
            Assert.Equal(0, run.ExitCode);
            // The award unlocked during the run is written to a per-player file in the save
            // folder.
            Assert.True(File.Exists(run.SaveFile("Awards_Player1.xml")));
        }

        [Fact]
        public void SprintRaceRunsFromTheLoaderToTheResultsAndRetries()
        {
            using var run = new GameRun();
            // The script prints the countdown, holds RightTrigger and the left stick for 2000 ms,
            // prints the race, and then waits 70000 ms, longer than a first level's 45000 ms, so
            // the results are up.
            string[] race = Script(ToMainMenu, ToRace,
                new[] { "wait 1500", "screen", "wait 2000", "RightTrigger LeftThumbstickLeft 2000", "screen", "wait 70000", "screen" });
            // X on the results screen retries, so the output ends with a fresh load.
            string output = run.Play(Script(race, new[] { "X" }));
            Assert.Contains("== LoadingSection\n== StageSection", output);
            Assert.Contains("-- screen: StageSection\n  2\n", output);
            // Only the tens digit of the seconds is fixed, so any time from 40 to 49 seconds left
            // passes.
            Assert.Contains("  Time left\n  00:4", output);
            Assert.Contains("  Game Over\n  Distance ", output);
            Assert.Contains("(X) Retry", output);
            Assert.EndsWith("== LoadingSection\n", output);
            // The score on the results has its thousands commas removed; for example "12,345"
            // becomes "12345" and must equal the second semicolon-separated field of the saved
            // highscores.
            string score = Regex.Match(output, @"\n  Score ([0-9,]+)\n").Groups[1].Value.Replace(",", "");
            Assert.Equal(score, File.ReadAllText(run.SaveFile("Highscores.txt")).Split(';')[1]);

            // The same race, left with the button that the results name for Exit.
            string leave = Regex.Match(output, @"\((\w+)\) Exit").Groups[1].Value;
            // The button is read from the results text instead of being named, so the test follows
            // whichever button the results label Exit. The second Play replays the race from the
            // start.
            Assert.EndsWith("== MainMenuSection\n", run.Play(Script(race, new[] { leave })));
        }

        [Fact]
        public void StartPausesTheRaceWhichResumesOrExitsToTheMainMenu()
        {
            using var run = new GameRun();
            // Start at 4000 ms pauses the race, and B resumes it, as the second screen shows. A
            // second Start, then DPadDown to Exit and A, goes back to the main menu.
            string output = run.Play(Script(ToMainMenu, ToRace,
                new[] { "wait 4000", "Start", "screen", "B", "screen", "Start", "DPadDown", "A" }));
            Assert.Contains("  Paused\n  > Resume\n    Exit\n", output);
            Assert.Contains("--\n-- screen: StageSection\n  Level\n", output);
            Assert.EndsWith("== MainMenuSection\n", output);
        }

        [Fact]
        public void TheTrialStopsTheRaceAtLevelNineUntilBoughtOrEnded()
        {
            // A race driven without a crash to level 9 (piped input plays with a fixed seed).
            var lines = new System.Collections.Generic.List<string>(File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "Data", "level9.script")));
            // A answers the Trial Over dialog into the marketplace. Once that closes unsold, the
            // screen shows the dialog again over the paused race, and B ends the race to the main
            // menu.
            lines.AddRange(new[] { "A", "screen", "B" });
            using var run = new GameRun();
            string output = run.Play(lines.ToArray());
            int stop = output.IndexOf("[dialog] Trial Over");
            // Passing the output as the message prints the whole run if the stop never came.
            Assert.True(stop > 0, output);
            string after = output.Substring(stop);
            Assert.Contains("[marketplace] nothing was sold", after);
            Assert.Contains("  Paused\n  > Resume\n    Exit\n  [dialog] Trial Over", after.Substring(after.IndexOf("[marketplace]")));
            Assert.EndsWith("== MainMenuSection\n", output);
            // The race ended at the stop is recorded with its level: 9.
            Assert.Equal("9", File.ReadAllText(run.SaveFile("Highscores.txt")).Split(';')[3]);
        }

        [Fact]
        public void SettingsAreKeptForTheNextStartAndUsedByTheRace()
        {
            using var run = new GameRun();
            // The first start opens Settings, two entries below Sprint, and changes each entry
            // with left or right before B leaves. The second start reopens Settings and then
            // races, so both checks read values kept from the first start.
            run.Play(Script(ToMainMenu, new[] { "DPadDown", "DPadDown", "A", "DPadLeft", "DPadDown", "DPadRight", "DPadDown", "DPadRight", "DPadDown", "DPadLeft", "B" }));
            string output = run.Play(Script(ToMainMenu, new[] { "DPadDown", "DPadDown", "A", "screen", "B" }, ToRace, new[] { "wait 3000", "screen" }));
            Assert.Contains("  > Sound: < 90%  >\n    Music: < 70%  >\n    Units: < Meters   \n    Vibration:   Off  >", output);
            // The next-level distance is shown in meters, which shows that the race reads the
            // saved units setting.
            Assert.Contains("  Next level\n  2,998 M\n", output);
        }

        [Fact]
        public void CustomizeSavesTheColoursAndPatternAndUnlocksItsAward()
        {
            using var run = new GameRun();
            // The stick holds change the car's look before X and A, and the checks then read the
            // saved config file.
            string output = run.Play(Script(ToMainMenu, new[] { "DPadDown", "A", "LeftThumbstickRight 500", "RightThumbstickDown 250", "X", "A" }));
            Assert.Contains("== CustomizeCarSection", output);
            Assert.Contains("[award] Player1: Award unlocked: That's My Ride", output);
            var color = new System.Xml.XmlDocument();
            color.Load(run.SaveFile("config.xml"));
            // Pattern 1 and colours that differ from a fresh ColorConfiguration(0) show that every
            // edit reached the COLOR node.
            var node = color.SelectSingleNode("/DATA/COLOR");
            Assert.Equal("1", node.Attributes["pattern"].Value);
            Assert.NotEqual(new Logic.ColorConfiguration(0).primaryColor, Barrage.Global.GameMath.ParseVector2(node.Attributes["primaryColor"].Value));
            Assert.NotEqual(new Logic.ColorConfiguration(0).secondaryColor, Barrage.Global.GameMath.ParseVector2(node.Attributes["secondaryColor"].Value));
        }

        [Fact]
        public void ExtrasPageThroughHowToPlayCreditsAndOtherGames()
        {
            using var run = new GameRun();
            // Three LeftThumbstickRight presses page How to Play from page 1 to page 4 of 15. The
            // rest opens Credits and then Other Games, and returns with B.
            string output = run.Play(Script(ToMainMenu, new[] { "DPadDown", "DPadDown", "DPadDown", "A",
                "A", "LeftThumbstickRight", "LeftThumbstickRight", "LeftThumbstickRight", "screen", "A",
                "DPadDown", "DPadDown", "DPadDown", "A", "DPadDown", "DPadDown", "A", "screen", "B",
                "DPadDown", "DPadDown", "DPadDown", "A", "A", "screen", "B", "screen" }));
            Assert.Contains("Your car has no brakes: pressing (LT) will not slow you down. Keep your foot down!\n  (4/15)", output);
            Assert.Contains("  Pablo Serrano \"NorriTor\"\n    Design and gameplay, Programming\n  Javier Molina \"LanvoNex\"\n    Art, Music, Sound effects", output);
            Assert.Contains("  Wool\n", output);
            Assert.Contains("  (2/2)\n", output);
            // The output ends on the Extras menu with the cursor back on How to Play.
            Assert.EndsWith("-- screen: ExtrasSection\n  Extras\n  > How to Play\n    High Scores\n    Credits\n    Other Games\n    Awards\n--\n", output);
        }

        [Fact]
        public void FinishedRacesAreRecordedAndListedInHighScores()
        {
            using var run = new GameRun();
            // The first run holds RightTrigger and waits long enough for the race to end and be
            // recorded. The second race just waits, then A leaves the results, and the remaining
            // steps open High Scores, switch its list with DPadLeft and print it.
            run.Play(Script(ToMainMenu, ToRace, new[] { "wait 3000", "RightTrigger 40000", "wait 40000" }));
            string output = run.Play(Script(ToMainMenu, ToRace, new[] { "wait 3000", "wait 60000", "A",
                "DPadDown", "DPadDown", "DPadDown", "A", "DPadDown", "A", "screen", "B", "DPadLeft", "screen", "B" }));
            Assert.Contains("[message] High Scores", output);
            Assert.Matches(@"  > List: < World  >\n    Name Score Level\n    1\. Player1 [0-9,]+ [0-9]+\n    2\. Player1 [0-9,]+ [0-9]+\n    Page:   1 / 1", output);
            // The file holds one line per finished race, one from each start.
            Assert.Equal(2, File.ReadAllLines(run.SaveFile("Highscores.txt")).Length);
        }

        [Fact]
        public void AwardsAreKeptAcrossStartsAndListed()
        {
            using var run = new GameRun();
            // The customizing unlocks an award; the crash of the race counts towards another.
            run.Play(Script(ToMainMenu, new[] { "DPadDown", "A", "A" }, ToRace, new[] { "wait 3000", "RightTrigger 8000" }));
            // The second start opens Awards from Extras and pages with X, showing progress read
            // back from the first start.
            string output = run.Play(Script(ToMainMenu, new[] { "DPadDown", "DPadDown", "DPadDown", "A",
                "DPadDown", "DPadDown", "DPadDown", "DPadDown", "A", "X", "X", "X", "X", "screen", "X", "screen", "B" }));
            Assert.Contains("  Crash 100 times.\n    Progress: 1 / 100\n", output);
            Assert.Contains("  That's My Ride  [Unlocked]\n", output);
            Assert.Contains("  Booring  [Locked]\n", output);
            Assert.Contains("  (6/9)\n", output);
            // B leaves Awards back to Extras, which is where the output ends.
            Assert.EndsWith("== ExtrasSection\n", output);
        }
    }
}
