// Stand-in for the Barrage engine: Barrage.GameUtils.Template.Controls.Credits (real: the people with
// name, nick, picture and roles, N to a page; A shows the next page, B raises OnCancel; the roles' text
// comes from the text keys named after the roles: DESIGN_AND_GAMEPLAY, PROGRAMMING, ART, MUSIC, SOUND_FX).
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Barrage.GUI;

namespace Barrage.GameUtils.Template.Controls
{
    [Flags]
    public enum CreditsFunctions
    {
        None = 0,
        DesignAndGameplay = 1,
        Programming = 2,
        Art = 4,
        Music = 8,
        SoundFx = 16,
    }

    public class Credits : PagedControl<Credits.CreditsItem>
    {
        public const string Type = "Credits";
        public override string ControlType { get { return Type; } }

        public class CreditsItem
        {
            public string Name, Nick;
            public Texture Texture;
            public CreditsFunctions Functions;
        }

        public Credits(int itemsPerPage, Layout layout) : base(itemsPerPage, layout) { }

        public void AddItem(string name, string nick, Texture texture, CreditsFunctions functions)
        {
            items.Add(new CreditsItem { Name = name, Nick = nick, Texture = texture, Functions = functions });
        }

        /// <summary>The text key of a role: its name in capitals, words split by '_' (SoundFx: SOUND_FX).</summary>
        public static string FunctionKey(CreditsFunctions function)
        {
            string name = function.ToString();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                if (i > 0 && char.IsUpper(name[i])) sb.Append('_');
                sb.Append(char.ToUpperInvariant(name[i]));
            }
            return sb.ToString();
        }

        /// <summary>The roles' texts, joined by commas.</summary>
        public static string FunctionsText(CreditsFunctions functions)
        {
            List<string> roles = new List<string>();
            foreach (CreditsFunctions f in Enum.GetValues(typeof(CreditsFunctions)))
                if (f != CreditsFunctions.None && (functions & f) == f) roles.Add(Translate(FunctionKey(f)));
            return string.Join(", ", roles);
        }

        internal override void DescribeScreen(List<string> lines)
        {
            foreach (CreditsItem c in PageItems)
            {
                lines.Add(c.Name + " \"" + c.Nick + "\"");
                lines.Add("  " + FunctionsText(c.Functions));
            }
            DescribePage(lines);
        }
    }
}
