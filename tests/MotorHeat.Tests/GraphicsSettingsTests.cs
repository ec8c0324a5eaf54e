using System;
using System.IO;
using Barrage.Global;
using Barrage.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MotorHeat.Sections;
using Xunit;

namespace MotorHeat.Tests
{
    /// <summary>
    /// The graphics screen has no route in the game, so it is built here as its code builds it, in
    /// a game that the engine has started.
    /// </summary>
    public class GraphicsSettingsTests
    {
        static void Press(GraphicsSettingsSection section, Buttons buttons)
        {
            GamePad.SetState(PlayerIndex.One, buttons);
            Controls.Update();
            section.MainLoop();
            GamePad.SetState(PlayerIndex.One, 0);
            Controls.Update();
            section.MainLoop();
        }

        [Fact]
        public void ChangedValuesAreSavedWithARestartNoticeAndUnchangedOnesReturnToTheMainMenu()
        {
            string storage = Path.Combine(Path.GetTempPath(), "motorheat-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XNA_STORAGE_DIR", storage);
            var game = new MotorHeatGame();
            new Engine(1280, 720, true, true, false).Run(game, new ConsoleController(new StringReader("wait 100\n"), false));

            var unchanged = new GraphicsSettingsSection();
            Press(unchanged, Buttons.B);
            Assert.False(unchanged.Layout.IsDialogShown);
            Assert.Equal(GameSectionsId.MainMenu, game.NextGameSectionId);

            game.NextGameSectionId = -1;
            var changed = new GraphicsSettingsSection();
            Press(changed, Buttons.DPadDown);
            Press(changed, Buttons.DPadLeft);
            Press(changed, Buttons.B);
            Assert.True(changed.Layout.IsDialogShown);
            Assert.Equal(-1, game.NextGameSectionId);
            Assert.Contains("vsync=\"false\"", File.ReadAllText(Path.Combine(storage, MotorHeatGame.ContainerName, "config.xml")));
            Press(changed, Buttons.A);
            Assert.Equal(GameSectionsId.MainMenu, game.NextGameSectionId);
        }
    }
}
