using Xunit;

namespace MotorHeat.Tests
{
    public class MainMenuTests
    {
        [Fact]
        public void SplashLeadsToTheMainMenuWhoseExitDialogEndsTheGame()
        {
            var run = new GameRun();
            string output = run.Play("wait 4000", "B", "screen", "DPadDown", "screen", "B", "B", "screen", "B", "A");
            Assert.Contains("== MotorHeatSplashSection\n== MainMenuSection", output);
            Assert.Contains("  > Sprint\n    Customize", output);
            Assert.Contains("    Sprint\n  > Customize", output);
            Assert.Contains("[dialog] Exit", output);
            Assert.Equal(0, run.ExitCode);
        }
    }
}
