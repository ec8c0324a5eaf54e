// Stand-in for the Barrage engine: Barrage.GUI.Controls.ButtonInstructions, the row of button hints
// under a screen (real: its list of (button, text) and the glyph text of each button, e.g. "(A)").
using System.Collections.Generic;
using System.Text;

namespace Barrage.GUI.Controls
{
    public class ButtonInstructions : Control
    {
        public const string Type = "ButtonInstructions";
        public override string ControlType { get { return Type; } }

        public enum InstructionsButtons
        {
            A, B, X, Y,
            /// <summary>The left stick or pad (left and right).</summary>
            Left,
            /// <summary>The right stick.</summary>
            Right,
            LeftShoulder, RightShoulder, Back,
            /// <summary>The game's main action: the right trigger.</summary>
            Action,
            /// <summary>The game's second action: the left trigger.</summary>
            ExtraAction,
        }

        readonly List<KeyValuePair<InstructionsButtons, string>> instructions = new List<KeyValuePair<InstructionsButtons, string>>();
        public List<KeyValuePair<InstructionsButtons, string>> Instructions { get { return instructions; } }

        public ButtonInstructions(Layout layout) : base(layout) { }

        /// <summary>The glyph of a button as the console shows it.</summary>
        public static string ButtonToCharacter(InstructionsButtons button)
        {
            switch (button)
            {
                case InstructionsButtons.Left: return "(Left stick)";
                case InstructionsButtons.Right: return "(Right stick)";
                case InstructionsButtons.LeftShoulder: return "(LB)";
                case InstructionsButtons.RightShoulder: return "(RB)";
                case InstructionsButtons.Action: return "(RT)";
                case InstructionsButtons.ExtraAction: return "(LT)";
                default: return "(" + button + ")";
            }
        }

        internal override void DescribeScreen(List<string> lines)
        {
            if (instructions.Count == 0) return;
            StringBuilder sb = new StringBuilder();
            foreach (var i in instructions)
            {
                if (sb.Length > 0) sb.Append("   ");
                sb.Append(ButtonToCharacter(i.Key)).Append(' ').Append(i.Value);
            }
            lines.Add(sb.ToString());
        }
    }
}
