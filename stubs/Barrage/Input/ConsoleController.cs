// Stand-in for the console's controller: each line of standard input presses controller One.
// A line holds XNA Buttons names held together for one frame, or for the milliseconds given last
// (`RightTrigger LeftThumbstickLeft 800`); `wait 3000` lets game time pass; `screen` prints the
// screen. Lines run one after another in game time; a press is followed by one released frame.
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Barrage.Input
{
    internal class ConsoleController
    {
        readonly TextReader input;
        readonly System.Collections.Concurrent.BlockingCollection<string> lines;
        Buttons held;
        int framesLeft;

        /// <summary>True when the loop keeps to the clock (input is a terminal).</summary>
        public bool RealTime { get; private set; }

        public ConsoleController(TextReader input, bool realTime)
        {
            this.input = input;
            RealTime = realTime;
            if (realTime)
            {
                // A terminal is read on its own thread so frames go on while nobody types.
                lines = new System.Collections.Concurrent.BlockingCollection<string>();
                var reader = new System.Threading.Thread(() =>
                {
                    string l;
                    while ((l = input.ReadLine()) != null) lines.Add(l);
                    lines.CompleteAdding();
                }) { IsBackground = true };
                reader.Start();
            }
        }

        /// <summary>Sets controller One for the next frame; false at the end of input.</summary>
        public bool NextFrame(Action printScreen)
        {
            while (framesLeft == 0)
            {
                string line;
                if (RealTime)
                {
                    if (lines.IsCompleted) return false;
                    if (!lines.TryTake(out line)) { held = 0; GamePad.SetState(PlayerIndex.One, 0); return true; }
                }
                else if ((line = input.ReadLine()) == null) return false;
                Parse(line.Trim(), printScreen);
            }
            framesLeft--;
            // The last frame of a press releases the buttons.
            GamePad.SetState(PlayerIndex.One, framesLeft == 0 ? 0 : held);
            return true;
        }

        void Parse(string line, Action printScreen)
        {
            if (line.Length == 0 || line.StartsWith("#")) return;
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words[0] == "screen") { printScreen(); return; }
            int ms = -1;
            int count = words.Length;
            if (int.TryParse(words[count - 1], out int last)) { ms = last; count--; }
            Buttons buttons = 0;
            for (int i = 0; i < count; i++)
            {
                if (i == 0 && words[0] == "wait") continue;
                if (!Enum.TryParse(words[i], true, out Buttons b) || int.TryParse(words[i], out _))
                {
                    Console.WriteLine("? unknown button: " + words[i]);
                    return;
                }
                buttons |= b;
            }
            held = buttons;
            int frames = ms < 0 ? 1 : (int)Math.Round(ms / Global.Engine.FrameMilliseconds);
            // A press gets one more frame, released; a wait is only the time it names.
            framesLeft = Math.Max(1, frames) + (buttons != 0 ? 1 : 0);
        }
    }
}
