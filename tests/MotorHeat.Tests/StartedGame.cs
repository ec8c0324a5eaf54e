using System;
using System.IO;
using Barrage;
using Barrage.Global;
using Barrage.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace MotorHeat.Tests
{
    /// <summary>
    /// The game started by the engine in this process (config, template and main menu loaded), for
    /// screens that no route reaches from the console; input is pressed frame by frame.
    /// </summary>
    static class StartedGame
    {
        public static string Storage { get; private set; }

        public static MotorHeatGame Start()
        {
            Storage = GameRun.NewStorageDir();
            Environment.SetEnvironmentVariable("XNA_STORAGE_DIR", Storage);
            var game = new MotorHeatGame();
            new Engine(1280, 720, true, true, false).Run(game, new ConsoleController(new StringReader("wait 100\n"), false));
            game.NextGameSectionId = -1;
            return game;
        }

        /// <summary>Deletes the save data of the last start.</summary>
        public static void RemoveStorage()
        {
            GameRun.RemoveStorageDir(Storage);
        }

        /// <summary>One frame with the buttons held, then one released.</summary>
        public static void Press(GameSection section, Buttons buttons)
        {
            GamePad.SetState(PlayerIndex.One, buttons);
            Controls.Update();
            section.MainLoop();
            GamePad.SetState(PlayerIndex.One, 0);
            Controls.Update();
            section.MainLoop();
        }
    }
}
