using System.IO;
using Microsoft.Xna.Framework.Input;
using MotorHeat.Sections;
using Xunit;

namespace MotorHeat.Tests
{
    /// <summary>
    /// The graphics screen has no route in the game, so it is built here as its code builds it, in
    /// a game that the engine has started.
    /// </summary>
    public class GraphicsSettingsTests : System.IDisposable
    {
        public void Dispose()
        {
            StartedGame.RemoveStorage();
        }

        [Fact]
        public void ChangedValuesAreSavedWithARestartNoticeAndUnchangedOnesReturnToTheMainMenu()
        {
            MotorHeatGame game = StartedGame.Start();

            var unchanged = new GraphicsSettingsSection();
            StartedGame.Press(unchanged, Buttons.B);
            Assert.False(unchanged.Layout.IsDialogShown);
            Assert.Equal(GameSectionsId.MainMenu, game.NextGameSectionId);

            game.NextGameSectionId = -1;
            var changed = new GraphicsSettingsSection();
            StartedGame.Press(changed, Buttons.DPadDown);
            StartedGame.Press(changed, Buttons.DPadLeft);
            StartedGame.Press(changed, Buttons.B);
            Assert.True(changed.Layout.IsDialogShown);
            Assert.Equal(-1, game.NextGameSectionId);
            Assert.Contains("vsync=\"false\"", File.ReadAllText(Path.Combine(StartedGame.Storage, MotorHeatGame.ContainerName, "config.xml")));
            StartedGame.Press(changed, Buttons.A);
            Assert.Equal(GameSectionsId.MainMenu, game.NextGameSectionId);
        }
    }
}
