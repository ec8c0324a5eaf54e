/*
 * Builds the how-to-play screen: a titled Layout holding a GameInstructions control with fifteen
 * translated entries, most paired with an illustration, and a button-hint bar. Both the layout's
 * cancel event and the instructions' cancel event lead to Back, which asks the engine to switch to
 * the main menu section. Every MainLoop pass sets each signed-in gamer's presence to the
 * how-to-play mode before running the base loop.
 */
using System;
using System.Collections.Generic;
using Barrage;
using Barrage.Global;
using Global = Barrage.Global;
using Barrage.GUI;
using Barrage.GUI.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Barrage.GUI.Controls.GroupControls;
using Barrage.Textures;
using Barrage.Language;
using Barrage.GameUtils.Template.Controls;

namespace MotorHeat.Sections
{
    class GameInstructionsSection : BGSection
    {
        private const string MainGroup = "MainGroup";

        public override int Id
        {
            get { return GameSectionsId.GameInstructions; }
        }

        public GameInstructionsSection()
            : base(new Layout(LanguageManager.Texts["HOW_TO_PLAY_TITLE"], Template.MotorHeatTemplate.Template))
        {
            // Cancel on the layout and cancel on the instructions control both end in Back.
            Layout.OnCancel += LayoutCancel;

            // Entries are added in order and are shown in that order.
            GameInstructions instructions = new GameInstructions(3, Layout);
            instructions.OnCancel += GameInstructionsCancel;
            instructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_1"), TextureManager.Textures["HowToPlay/Car"]);
            instructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_2"));
            instructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_3"), TextureManager.Textures["HowToPlay/TimeLeft"]);
            // Some texts take a placeholder filled with the glyph for a controller button, so the
            // text matches the current button mapping.
            instructions.AddItem(string.Format(LanguageExtender.Translate("HOW_TO_PLAY_4_{0}"), ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.ExtraAction)));
            instructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_5"), TextureManager.Textures["HowToPlay/Pass"]);
            instructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_6"));
            instructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_7"));
            instructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_8"), TextureManager.Textures["HowToPlay/Multiplier"]);
            instructions.AddItem(string.Format(LanguageExtender.Translate("HOW_TO_PLAY_9_{0}"), ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.Action)), TextureManager.Textures["HowToPlay/Boost"]);
            instructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_10"), TextureManager.Textures["HowToPlay/NearPass"]);
            instructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_11"));
            // The number is passed through GameMath.UIntToString and inserted into the translated
            // text.
            instructions.AddItem(string.Format(LanguageExtender.Translate("HOW_TO_PLAY_12_{0}"), Global.GameMath.UIntToString(10u)), TextureManager.Textures["HowToPlay/Crash"]);
            instructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_13"), TextureManager.Textures["HowToPlay/Night"]);
            instructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_14"), TextureManager.Textures["HowToPlay/WhiteTraffic"]);
            instructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_15"), TextureManager.Textures["HowToPlay/Bonus"]);

            // The control must be added to the Layout to be part of the screen.
            Layout.AddControl(instructions);

            ButtonInstructions buttonInstructions = new ButtonInstructions(Layout);
            // Hint bar entries: the A glyph is labelled BACK and the Left glyph NEXT_PAGE.
            buttonInstructions.Instructions.Add(new KeyValuePair<ButtonInstructions.InstructionsButtons, string>(ButtonInstructions.InstructionsButtons.A, LanguageExtender.Translate("BACK")));
            buttonInstructions.Instructions.Add(new KeyValuePair<ButtonInstructions.InstructionsButtons, string>(ButtonInstructions.InstructionsButtons.Left, LanguageExtender.Translate("NEXT_PAGE")));

            Layout.AddControl(buttonInstructions);
        }

        private bool GameInstructionsCancel()
        {
            Back();
            return true;
        }

        public bool LayoutCancel(Layout layout, PlayerIndex whoPressed)
        {
            Back();

            return true;
        }

        private void Back()
        {
            // Setting the next section id is all Back does; the engine performs the switch.
            Engine.Game.NextGameSectionId = GameSectionsId.MainMenu;
        }

        public override void MainLoop()
        {
            // Presence is set again on every loop, so gamers who sign in while the screen is open
            // also get it.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                gamer.Presence.PresenceMode = GamerPresenceMode.HowToPlay;
            }

            base.MainLoop();
        }
    }
}
