/*
 * Credits screen built on the background section with a titled layout. It holds a credits control
 * with two contributor entries and a button-hint bar. Cancelling from either the layout or the
 * credits control returns to the extras section. Each frame it marks every signed-in gamer's
 * presence as watching credits.
 */
using System.Collections.Generic;
using Barrage.Scenes;
using Barrage.GUI.Controls;
using Barrage.GUI;
using Microsoft.Xna.Framework.Input;
using Barrage.GameUtils;
using Barrage.Textures;
using Barrage.Language;
using Barrage.Global;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using MotorHeat.Template;

namespace MotorHeat.Sections
{
    class CreditsSection : BGSection
    {
        private const string MainGroup = "MainGroup";
        public override int Id
        {
            get
            {
                return GameSectionsId.Credits;
            }
        }

        public CreditsSection()
            : base( new Layout( LanguageManager.Texts[ "CREDITS_TITLE" ], MotorHeatTemplate.Template ) )
        {
            // Layout-level cancel and the control's own cancel both end in Back, so there is one
            // exit path.
            Layout.OnCancel += LayoutCancel;

            // Each entry gives a display name, a handle, a portrait texture and a flag set of
            // roles combined with bitwise OR.
            var credits = new Barrage.GameUtils.Template.Controls.Credits( 3, Layout );
            credits.OnCancel += CreditsCancel;

            credits.AddItem( "Pablo Serrano", "NorriTor", TextureManager.Textures[ "Credits/norritor" ], Barrage.GameUtils.Template.Controls.CreditsFunctions.DesignAndGameplay | Barrage.GameUtils.Template.Controls.CreditsFunctions.Programming );
            credits.AddItem( "Javier Molina", "LanvoNex", TextureManager.Textures[ "Credits/lanvonex" ], Barrage.GameUtils.Template.Controls.CreditsFunctions.Art | Barrage.GameUtils.Template.Controls.CreditsFunctions.Music | Barrage.GameUtils.Template.Controls.CreditsFunctions.SoundFx );

            Layout.AddControl( credits );

            var buttons = new ButtonInstructions( Layout );
            // Only hints are listed here. The B and A actions themselves are handled by the layout
            // and the credits control.
            buttons.Instructions.Add( new KeyValuePair<ButtonInstructions.InstructionsButtons, string>( ButtonInstructions.InstructionsButtons.B, "BACK".Translate() ) );
            buttons.Instructions.Add( new KeyValuePair<ButtonInstructions.InstructionsButtons, string>( ButtonInstructions.InstructionsButtons.A, "NEXT_PAGE".Translate() ) );
            Layout.AddControl( buttons );
        }

        bool CreditsCancel()
        {
            Back();
            return true;
        }

        public bool LayoutCancel( Layout layout, PlayerIndex whoPressed )
        {
            Back();
            return true;
        }

        void Back()
        {
            // Setting the next section id asks the game to switch sections, always to extras.
            Engine.Game.NextGameSectionId = GameSectionsId.Extras;
        }

        public override void MainLoop()
        {
            // Presence is reassigned on every frame for every signed-in gamer, so gamers who sign
            // in while this screen is open are covered too.
            foreach ( var gamer in Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers )
            {
                gamer.Presence.PresenceMode = GamerPresenceMode.WatchingCredits;
            }

            base.MainLoop();
        }
    }
}
