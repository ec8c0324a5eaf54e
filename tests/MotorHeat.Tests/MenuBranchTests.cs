/*
 * Calls menu sections directly on a game from StartedGame, without a script, to reach branches
 * that a scripted run does not take. Dispose removes the storage after each test.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using MotorHeat.Logic.Mode;
using MotorHeat.Logic.Mode.Sprint;
using MotorHeat.Sections;
using Xunit;

namespace MotorHeat.Tests
{
    /// <summary>The branches of the menu jobs that a console run never takes: a failed load, an unsigned
    /// controller, a paid game.</summary>
    public class MenuBranchTests : System.IDisposable
    {
        public void Dispose()
        {
            StartedGame.RemoveStorage();
        }

        [Fact]
        public void AFailedStageLoadReturnsToTheMainMenu()
        {
            MotorHeatGame game = StartedGame.Start();
            GameManager.SetConfig(new SprintGameConfig(PlayerIndex.One));
            var loading = new LoadingSection();
            // The game is gone by the time the loader runs: loading the stage throws.
            GameManager.Clear();
            loading.InitSection();
            // With the stage unloadable, the press sends the game back to the main menu by its id,
            // with no section object queued.
            StartedGame.Press(loading, 0);
            Assert.Equal(GameSectionsId.MainMenu, game.NextGameSectionId);
            Assert.Null(game.NextGameSection);
        }

        [Fact]
        public void AwardsNeedASignedInProfileOnThePressingController()
        {
            MotorHeatGame game = StartedGame.Start();
            var extras = new ExtrasSection();
            // Controller Two has no signed-in profile here, so a dialog is shown and no section is
            // queued. The same click from controller One opens Awards.
            extras.AwardsButtonClick(null, PlayerIndex.Two);
            Assert.True(extras.Layout.IsDialogShown);
            Assert.Null(game.NextGameSection);
            extras.AwardsButtonClick(null, PlayerIndex.One);
            Assert.IsType<AwardsSection>(game.NextGameSection);
        }

        [Fact]
        public void APaidGameHasNoUnlockEntry()
        {
            StartedGame.Start();
            Assert.NotNull(new MainMenuSection().Layout.GetControl("MainMenuGroup/Unlock"));
            // SimulateTrialMode is global, so the finally restores trial mode for the later tests
            // even when the assert fails.
            Guide.SimulateTrialMode = false;
            try
            {
                Assert.Null(new MainMenuSection().Layout.GetControl("MainMenuGroup/Unlock"));
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }
    }
}
