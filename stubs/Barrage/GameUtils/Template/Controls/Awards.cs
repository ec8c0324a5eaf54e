// Stand-in for the Barrage engine: Barrage.GameUtils.Template.Controls.Awards, the list of a profile's
// awards (real: every award of the AwardManager with its name, description, locked or unlocked, and its
// progress when it is counted, N to a page; X shows the next page, B raises OnCancel). The template's
// plain ControlNode shows it: its DescribeScreen gives the page's texts.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Barrage.GUI;
using Barrage.Global;
using Barrage.GameUtils.Awards;

namespace Barrage.GameUtils.Template.Controls
{
    public class Awards : PagedControl<Award>
    {
        public const string Type = "Awards";
        public override string ControlType { get { return Type; } }

        readonly PlayerIndex player;

        public Awards(int itemsPerPage, Layout layout, PlayerIndex player) : base(itemsPerPage, layout)
        {
            this.player = player;
            items.AddRange(AwardManager.Instance.Awards);
        }

        public override bool HandleInput()
        {
            PlayerIndex who = player;
            if (Pressed(ref who, Buttons.X)) { Turn(1); return true; }
            if (Pressed(ref who, Buttons.B)) return Cancel();
            return false;
        }

        /// <summary>Name and state, the description, and the progress of a counted award that is still locked.</summary>
        internal override void DescribeScreen(List<string> lines)
        {
            AwardManager manager = AwardManager.Instance;
            foreach (Award a in PageItems)
            {
                bool unlocked = manager.IsUnlocked(player, a.Key);
                lines.Add(a.Name + "  [" + Translate(unlocked ? "AWARD_UNLOCKED" : "AWARD_LOCKED") + "]");
                lines.Add("  " + a.Description);
                if (a.Counted && !unlocked)
                    lines.Add("  " + string.Format(Translate("AWARD_PROGRESS_{0}_{1}"),
                        GameMath.LongToString(manager.GetProgress(player, a.Key), "#,0"), GameMath.LongToString(a.Target, "#,0")));
            }
            DescribePage(lines);
        }
    }
}
