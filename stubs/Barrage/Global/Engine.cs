// Stand-in for the Barrage engine: Barrage.Global.Engine, the window and the frame loop. The window
// is the console: standard input drives controller One (ConsoleController), `screen` prints what a
// player would read. Every frame is 1/60 s of game time; the loop keeps to the clock only when input
// is a terminal, and piped input plays with a fixed random seed. Drawing is plain.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Barrage.GameUtils.Game;
using Barrage.Input;

namespace Barrage.Global
{
    public class Engine
    {
        public const double FrameMilliseconds = 1000.0 / 60.0;

        static Engine instance;
        static BaseGame game;
        static ContentManager contentManager = new ContentManager(null) { RootDirectory = System.IO.Path.Combine(AppContext.BaseDirectory, "Content") };
        static GraphicsDevice device = new GraphicsDevice();
        static Physics.PhysicsWorld physics = new Physics.PhysicsWorld();
        static StorageDevice storageDevice = new StorageDevice();

        readonly int width, height;
        long elapsedFrames;
        bool exitRequested;

        public static Engine Instance { get { return instance; } }
        public static BaseGame Game { get { return game; } }
        public static ContentManager ContentManager { get { return contentManager; } }
        public static GraphicsDevice Device { get { return device; } }
        public static Physics.PhysicsWorld Physics { get { return physics; } }
        /// <summary>The device that holds the save data: always connected.</summary>
        public static StorageDevice GlobalStorageDevice { get { return storageDevice; } }
        public static Vector2 BackBufferSize { get { return new Vector2(instance.width, instance.height); } }
        public static float AspectRatio { get { return (float)instance.width / instance.height; } }

        public long ElapsedFrames { get { return elapsedFrames; } }

        /// <summary>Back buffer size, then the window flags (kept; there is no window).</summary>
        public Engine(int width, int height, bool fullscreen, bool vsync, bool antialias)
        {
            this.width = width;
            this.height = height;
            instance = this;
        }

        /// <summary>Runs the game until its exit or the end of the console input.</summary>
        public void Run(BaseGame baseGame)
        {
            Run(baseGame, new ConsoleController(Console.In, !Console.IsInputRedirected));
        }

        internal void Run(BaseGame baseGame, ConsoleController controller)
        {
            game = baseGame;
            exitRequested = false;
            // Piped input is a script: the same script plays the same game.
            if (!controller.RealTime) GameMath.Random = new GameRandom(0);
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!exitRequested)
            {
                if (!controller.NextFrame(PrintScreen))
                {
                    // End of input closes the window: the game finishes as through its own exit.
                    baseGame.FinishGame();
                    break;
                }
                Frame();
                if (controller.RealTime)
                {
                    long due = (long)(elapsedFrames * FrameMilliseconds);
                    long wait = due - clock.ElapsedMilliseconds;
                    if (wait > 0) System.Threading.Thread.Sleep((int)wait);
                }
            }
        }

        /// <summary>Runs one frame of game time.</summary>
        internal void Frame()
        {
            elapsedFrames++;
            Timer.DefaultTimer.Clock();
            Controls.Update();
            game.MainLoop();
        }

        /// <summary>Ends the frame loop after the current frame.</summary>
        public void Exit() { exitRequested = true; }

        /// <summary>Prints what a player would read on the screen now.</summary>
        public void PrintScreen()
        {
            Console.WriteLine("-- screen: " + (game.CurrentSection == null ? "(none)" : game.CurrentSection.GetType().Name));
            foreach (string line in ScreenLines()) Console.WriteLine("  " + line);
            Console.WriteLine("--");
        }

        internal static List<string> ScreenLines()
        {
            // The section's scenes, then the other scenes its render processes draw.
            var lines = new List<string>();
            GameSection section = game.CurrentSection;
            if (section == null) return lines;
            var scenes = new List<Scene>(section.Scenes);
            foreach (var process in section.RenderProcesses)
                foreach (Scene s in process.FinalRenderPass.Sources)
                    if (!scenes.Contains(s)) scenes.Add(s);
            foreach (Scene s in scenes)
                if (s.Enabled) s.DescribeScreen(lines);
            return lines;
        }
    }
}
