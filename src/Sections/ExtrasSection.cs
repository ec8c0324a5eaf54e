/*
 * Runs the extras menu. Each button in MainMenuGroup either sets the next section id for the
 * engine or, for awards, builds an awards section for the player who pressed it. Cancelling from
 * the group or the layout returns to the main menu. Every main loop marks all signed-in gamers as
 * being at a menu.
 */
using Barrage.GUI;
using Barrage.GUI.Controls.GroupControls;
using Barrage.Global;
using Global = Barrage.Global;
using Microsoft.Xna.Framework;
using Barrage.GameUtils.Game;
using Barrage.Input;
using Barrage.GUI.Controls;
using Microsoft.Xna.Framework.GamerServices;
using Barrage.Language;
using Barrage.GameUtils.Player;

namespace MotorHeat.Sections
{
    class ExtrasSection : BGSection
    {
        public const string HowToPlayButton = "MainMenuGroup/HowToPlay";
        public const string HighScoresButton = "MainMenuGroup/HighScores";
        public const string CreditsButton = "MainMenuGroup/Credits";
        public const string OtherGamesButton = "MainMenuGroup/OtherGames";
        public const string AwardsButton = "MainMenuGroup/Awards";

        /// <summary>
        /// The buttons here switch to the How to play, Other games, High scores and Credits sections
        /// by id.
        /// </summary>
        public override int Id
        {
            get { return GameSectionsId.Extras; }
        }

        /// <summary>
        /// Handlers are bound by control path, so the constants above must match the control paths
        /// in this section's layout.
        /// </summary>
        public ExtrasSection()
            : base("Extras")
        {
            this.RegisterButtonEvent(HowToPlayButton, new ButtonHandler(     HowToPlayButtonClick));
            this.RegisterButtonEvent(HighScoresButton, new ButtonHandler(    HighScoresButtonClick));
            this.RegisterButtonEvent(CreditsButton, new ButtonHandler(       CreditsButtonClick));
            this.RegisterButtonEvent(OtherGamesButton, new ButtonHandler(    OtherGamesButtonClick));
            this.RegisterButtonEvent(AwardsButton, new ButtonHandler(        AwardsButtonClick));

            this.RegisterGroupCancelEvent("MainMenuGroup", new GroupInteractionHandler(this.GroupCancel));
            this.Layout.OnCancel += new LayoutInteractionHandler(LayoutCancel);
        }

        /// <summary>
        /// Layout cancel and group cancel both lead to Back, so cancelling anywhere in this section
        /// goes to the main menu.
        /// </summary>
        public bool LayoutCancel(Layout layout, PlayerIndex whoPressed)
        {
            Back();

            return true;
        }

        public bool GroupCancel(Group group, PlayerIndex whoPressed)
        {
            Back();
            return true;
        }

        public void BackButtonClick(Button button, PlayerIndex whoPressed)
        {
            Back();
        }

        /// <summary>
        /// The engine's game is cast to BaseGame to reach GoToMainMenu; a game of another type
        /// would throw here.
        /// </summary>
        private void Back()
        {
            ((BaseGame)Global.Engine.Game).GoToMainMenu();
        }

        /// <summary>
        /// Section switches are requested by id. The awards handler below builds its section
        /// directly instead, because it needs the pressing player's index.
        /// </summary>
        public void OtherGamesButtonClick(Button button, PlayerIndex whoPressed)
        {
            Global.Engine.Game.NextGameSectionId = GameSectionsId.OtherGames;
        }

        public void HighScoresButtonClick(Button button, PlayerIndex whoPressed)
        {
            Global.Engine.Game.NextGameSectionId = GameSectionsId.HighScores;
        }

        public void HowToPlayButtonClick(Button button, PlayerIndex whoPressed)
        {
            Global.Engine.Game.NextGameSectionId = GameSectionsId.GameInstructions;
        }

        public void CreditsButtonClick(Button button, PlayerIndex whoPressed)
        {
                Global.Engine.Game.NextGameSectionId = GameSectionsId.Credits;
        }

        public void AwardsButtonClick(Button button, PlayerIndex whoPressed)
        {
            // Awards require the pressing player to be signed in. Otherwise a message box is shown
            // and no section change is requested.
            if (!Player.IsSignedIn(whoPressed))
            {
                Layout.ShowMessage(LanguageManager.Texts["NOT_AVAILABLE"], LanguageManager.Texts["AWARDS_NEED_SIGN_IN"]);
            }
            else
                Global.Engine.Game.NextGameSection = new AwardsSection(whoPressed);
        }

        /// <summary>
        /// Presence is set on every loop rather than once, so a gamer who signs in while this menu
        /// is open is also marked as at menu.
        /// </summary>
        public override void MainLoop()
        {
            foreach (SignedInGamer gamer in Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers)
            {
                gamer.Presence.PresenceMode = GamerPresenceMode.AtMenu;
            }

            base.MainLoop();

        }

    }
}
