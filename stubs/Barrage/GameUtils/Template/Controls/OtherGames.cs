// Stand-in for the Barrage engine: Barrage.GameUtils.Template.Controls.OtherGames (real: the games with
// name, description, box art and screenshot, one at a time; A shows the next one, B raises OnCancel).
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Barrage.GUI;

namespace Barrage.GameUtils.Template.Controls
{
    public class OtherGames : PagedControl<OtherGames.OtherGamesItem>
    {
        public const string Type = "OtherGames";
        public override string ControlType { get { return Type; } }

        public class OtherGamesItem
        {
            public string Name, Description;
            public Texture BoxArt, Screenshot;
        }

        public OtherGames(Layout layout) : base(1, layout) { }

        public void AddItem(string name, string description, Texture boxArt, Texture screenshot)
        {
            items.Add(new OtherGamesItem { Name = name, Description = description, BoxArt = boxArt, Screenshot = screenshot });
        }

        internal override void DescribeScreen(List<string> lines)
        {
            foreach (OtherGamesItem g in PageItems)
            {
                lines.Add(g.Name);
                foreach (string l in g.Description.Split('\n')) lines.Add("  " + l.TrimEnd('\r'));
            }
            DescribePage(lines);
        }
    }
}
