/*
 * Screen that lists other titles using a titled layout, two entries with a translated description,
 * box art and a screenshot, and a button-hint bar. Cancelling from either the layout or the list
 * control goes back to the extras section. Each frame it sets every signed-in gamer's presence to
 * moving through menus.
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
using Barrage.GameUtils.Template.Controls;

namespace MotorHeat.Sections
{
    class OtherGamesSection : BGSection
    {
        public override int Id
        {
            get
            {
                return GameSectionsId.OtherGames;
            }
        }

        public OtherGamesSection()
            : base( new Layout( LanguageManager.Texts[ "OTHER_GAMES_TITLE" ], MotorHeatTemplate.Template ) )
        {
            // The layout's cancel and the list control's cancel both route to Back.
            Layout.OnCancel += LayoutCancel;

            OtherGames og = new OtherGames( Layout );
            og.OnCancel += OtherGamesCancel;

            // Each entry takes a title, a translated description key, a box-art texture and a
            // screenshot texture.
            og.AddItem( "Little Racers", "LITTLE_RACERS_DESCRIPTION".Translate(), 
                TextureManager.Textures[ "OtherGames/LRBoxArt" ], 
                TextureManager.Textures[ "OtherGames/LRScreenshot" ] );

            og.AddItem( "Wool", "WOOL_DESCRIPTION".Translate(),
                TextureManager.Textures[ "OtherGames/WoolBoxArt" ],
                TextureManager.Textures[ "OtherGames/WoolScreenshot" ] );

            Layout.AddControl( og );

            var buttons = new ButtonInstructions( Layout );
            // These are only on-screen hints. B and A are handled by the layout and the list
            // control.
            buttons.Instructions.Add( new KeyValuePair<ButtonInstructions.InstructionsButtons, string>( ButtonInstructions.InstructionsButtons.B, "BACK".Translate() ) );
            buttons.Instructions.Add( new KeyValuePair<ButtonInstructions.InstructionsButtons, string>( ButtonInstructions.InstructionsButtons.A, "NEXT_GAME".Translate() ) );
            Layout.AddControl( buttons );
        }


        bool OtherGamesCancel()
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
            // Always returns to the extras section by id.
            Engine.Game.NextGameSectionId = GameSectionsId.Extras;
        }

        public override void MainLoop()
        {
            // Presence is set again on every frame for all signed-in gamers.
            foreach ( var gamer in Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers )
            {
                gamer.Presence.PresenceMode = GamerPresenceMode.GoingSomewhereInMenus;
            }

            base.MainLoop();
        }
    }
}
