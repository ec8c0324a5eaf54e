using System.IO;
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

        static string[] Script(params string[][] parts)
        {
            var lines = new System.Collections.Generic.List<string>();
            foreach (string[] p in parts) lines.AddRange(p);
            return lines.ToArray();
        }

        [Fact]
        public void MainMenuNavigatesNotifiesStaysATrialAndExitsThroughItsDialog()
        {
            var run = new GameRun();
            string output = run.Play(Script(new[] { "wait 3500", "screen", "B" },
                new[] { "DPadDown", "screen", "Y", "DPadDown", "DPadDown", "DPadDown", "A", "screen", "B", "B", "screen", "B", "A" }));
            Assert.Contains("== MotorHeatSplashSection\n== MainMenuSection\n[message] Trial Version", output);
            Assert.Contains("    Sprint\n  > Customize", output);
            Assert.Contains("[award] Player1: Award unlocked: Brag Rights", output);
            Assert.Contains("[marketplace] nothing was sold", output);
            Assert.Contains("  > Unlock Full Game", output.Substring(output.IndexOf("[marketplace]")));
            Assert.Contains("[dialog] Exit\n  Do you really want to exit the game?", output);
            Assert.Equal(0, run.ExitCode);
            Assert.True(File.Exists(run.SaveFile("Awards_Player1.xml")));
        }

        [Fact]
        public void SprintRaceRunsFromTheLoaderToTheResultsAndRetries()
        {
            var run = new GameRun();
            string output = run.Play(Script(ToMainMenu, ToRace,
                new[] { "wait 1500", "screen", "wait 2000", "RightTrigger LeftThumbstickLeft 2000", "screen", "wait 70000", "screen", "X" }));
            Assert.Contains("== LoadingSection\n== StageSection", output);
            Assert.Contains("-- screen: StageSection\n  2\n", output);
            Assert.Contains("  Time left\n  00:4", output);
            Assert.Contains("  Game Over\n  Distance ", output);
            Assert.Contains("(X) Retry", output);
            Assert.EndsWith("== LoadingSection\n", output);
            Assert.Contains(";", File.ReadAllText(run.SaveFile("Highscores.txt")));
        }

        [Fact]
        public void StartPausesTheRaceWhichResumesOrExitsToTheMainMenu()
        {
            var run = new GameRun();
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
            lines.AddRange(new[] { "A", "screen", "B" });
            string output = new GameRun().Play(lines.ToArray());
            int stop = output.IndexOf("[dialog] Trial Over");
            Assert.True(stop > 0, output);
            string after = output.Substring(stop);
            Assert.Contains("[marketplace] nothing was sold", after);
            Assert.Contains("  Paused\n  > Resume\n    Exit\n  [dialog] Trial Over", after.Substring(after.IndexOf("[marketplace]")));
            Assert.EndsWith("== MainMenuSection\n", output);
        }
    }
}
