/*
 * Shows the player's awards inside a titled layout. Cancelling from either the layout or the
 * awards control returns to the Extras section. Each frame the presence of every signed-in gamer
 * is set to reviewing achievements.
 */
using System.Collections.Generic;
using Barrage.GUI;
using Barrage.Input;
using Barrage.GameUtils.Awards;
using Barrage.Language;
using Barrage.GameUtils.Template.Controls;
using MotorHeat.Template;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Barrage.GUI.Controls;
using Barrage.Global;

namespace MotorHeat.Sections
{
    internal class AwardsSection : BGSection
    {
        private const string MainGroup = "MainGroup";


        #region Properties
        /// <summary>
        /// Returning goes to the Extras section.
        /// </summary>
        public override int Id { get { return GameSectionsId.Awards; } }
        #endregion

        public AwardsSection(PlayerIndex playerIndex) :
            base(new Layout(LanguageManager.Texts["AWARDS_TITLE"], MotorHeatTemplate.Template))
        {
            // Both cancel paths call Back and return true.
            Layout.OnCancel += LayoutCancel;

            Awards awards = new Awards(3, Layout, playerIndex);
            awards.OnCancel += AwardsCancel;

            Layout.AddControl(awards);

            ButtonInstructions instructions = new ButtonInstructions(Layout);
            instructions.Instructions.Add(new KeyValuePair<ButtonInstructions.InstructionsButtons, string>(ButtonInstructions.InstructionsButtons.B, LanguageExtender.Translate("BACK")));
            instructions.Instructions.Add(new KeyValuePair<ButtonInstructions.InstructionsButtons, string>(ButtonInstructions.InstructionsButtons.X, LanguageExtender.Translate("NEXT_PAGE")));
            Layout.AddControl(instructions);
        }

        private bool AwardsCancel()
        {
            Back();
            return true;
        }

        public bool LayoutCancel(Layout layout, PlayerIndex whoPressed)
        {
            Back();
            return true;
        }

        /// <summary>
        /// Chooses the next section by id, through NextGameSectionId.
        /// </summary>
        private void Back()
        {
            Engine.Game.NextGameSectionId = GameSectionsId.Extras;
        }


        public override void MainLoop()
        {
            // Set on every frame for every signed-in gamer, not only the player who opened the
            // section.
            foreach (var sg in Gamer.SignedInGamers)
                sg.Presence.PresenceMode = GamerPresenceMode.ReviewingAchievements;
            
            base.MainLoop();
        }
    }
}
