// Stand-in for the Barrage engine: Barrage.GameUtils.Template.Controls.GameInstructions, the how-to-play
// pages (real: one text with an optional picture a page, in the order added; left and right (pad,
// left stick or shoulders) turn the pages, round at the ends; A or B raises OnCancel).
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Barrage.GUI;

namespace Barrage.GameUtils.Template.Controls
{
    public class GameInstructions : PagedControl<GameInstructions.InstructionsItem>
    {
        public const string Type = "GameInstructions";
        public override string ControlType { get { return Type; } }

        public class InstructionsItem
        {
            public string Text;
            public Texture Texture;
        }

        /// <summary>textLines: the lines a page's text box holds (drawing is plain, so it is not used).</summary>
        public GameInstructions(int textLines, Layout layout) : base(1, layout) { }

        public void AddItem(string text) { AddItem(text, null); }

        public void AddItem(string text, Texture texture)
        {
            items.Add(new InstructionsItem { Text = text ?? "", Texture = texture });
        }

        public override bool HandleInput()
        {
            PlayerIndex who = PlayerIndex.One;
            if (Pressed(ref who, Buttons.DPadRight, Buttons.LeftThumbstickRight, Buttons.RightShoulder)) { Turn(1); return true; }
            if (Pressed(ref who, Buttons.DPadLeft, Buttons.LeftThumbstickLeft, Buttons.LeftShoulder)) { Turn(-1); return true; }
            if (Pressed(ref who, Buttons.A, Buttons.B)) return Cancel();
            return false;
        }

        internal override void DescribeScreen(List<string> lines)
        {
            foreach (InstructionsItem i in PageItems)
                foreach (string l in i.Text.Split('\n')) lines.Add(l.TrimEnd('\r'));
            DescribePage(lines);
        }
    }
}
