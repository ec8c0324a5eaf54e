// Stand-in for the Barrage engine: Barrage.GameUtils.Awards.AwardsScene, the scene that shows the
// "award unlocked" pop-ups over any screen (real: one pop-up per unlock, printed to the console when it
// appears and shown on the console screen for PopupMilliseconds of game time; plain: drawing).
using System;
using System.Collections.Generic;
using Barrage.Global;
using Barrage.Language;
using Barrage.Scenes;

namespace Barrage.GameUtils.Awards
{
    public class AwardsScene : Scene2D
    {
        /// <summary>How long a pop-up stays, in milliseconds of game time.</summary>
        public const long PopupMilliseconds = 4000;

        static readonly AwardsScene instance = new AwardsScene();
        /// <summary>The one scene; sections add it to their scenes or render processes.</summary>
        public static AwardsScene Instance { get { return instance; } }

        /// <summary>The pop-ups on screen, each with the text it shows and the time it goes.</summary>
        class PopupNode : Node
        {
            public readonly List<KeyValuePair<string, long>> Popups = new List<KeyValuePair<string, long>>();

            internal override void DescribeScreen(List<string> lines)
            {
                foreach (var p in Popups) lines.Add(p.Key);
            }
        }

        readonly PopupNode popups = new PopupNode();

        AwardsScene()
        {
            Add(popups);
        }

        /// <summary>Shows the pop-up of an award just unlocked, and prints it.</summary>
        internal void Show(string gamertag, Award award)
        {
            string text = string.Format(LanguageManager.Texts["AWARD_UNLOCKED_{0}"], award.Name);
            popups.Popups.Add(new KeyValuePair<string, long>(text, Timer.DefaultTimer.TotalTime + PopupMilliseconds));
            Console.WriteLine("[award] " + gamertag + ": " + text);
        }

        /// <summary>Removes the pop-ups whose time is over (called every frame by the award manager).</summary>
        internal void Expire()
        {
            long now = Timer.DefaultTimer.TotalTime;
            popups.Popups.RemoveAll(p => p.Value <= now);
        }

        public override void Update()
        {
            Expire();
            base.Update();
        }

        /// <summary>The scene outlives the sections that show it: disposing only clears the pop-ups.</summary>
        public override void Dispose()
        {
            popups.Popups.Clear();
        }
    }
}
