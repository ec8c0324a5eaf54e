// Stand-in for the Barrage engine: Barrage.Sections.SplashScreenSection (real: shows the splash picture,
// then after SplashTime of game time, or on A or Start, calls GoToNextSection once).
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Barrage.Global;

namespace Barrage.Sections
{
    public abstract class SplashScreenSection : GameSection
    {
        /// <summary>Milliseconds of game time the splash stays.</summary>
        public const long SplashTime = 3000;

        readonly Scenes.Scene2D scene = new Scenes.Scene2D();
        long startTime = -1;
        bool done;

        protected SplashScreenSection(Texture texture)
        {
            scene.Add(new SplashNode());
        }


        public override void InitSection()
        {
            startTime = Timer.DefaultTimer.TotalTime;
            base.InitSection();
        }

        protected override void initScenes()
        {
            AddScene(scene);
        }

        public override void MainLoop()
        {
            if (startTime < 0) startTime = Timer.DefaultTimer.TotalTime;
            PlayerIndex who = PlayerIndex.One;
            if (!done && (Timer.DefaultTimer.TotalTime - startTime >= SplashTime
                || Input.Controls.Pressed(Buttons.A, ref who) || Input.Controls.Pressed(Buttons.Start, ref who)))
            {
                done = true;
                GoToNextSection();
            }
            base.MainLoop();
        }

        /// <summary>Called once when the splash ends.</summary>
        protected virtual void GoToNextSection()
        {
            Engine.Game.GoToMainMenu();
        }

        public override void Dispose()
        {
            scene.Dispose();
            base.Dispose();
        }

        class SplashNode : Node
        {
            internal override void DescribeScreen(List<string> lines) { lines.Add("[splash]"); }
        }
    }
}
