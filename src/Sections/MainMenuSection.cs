/*
 * The main menu. The constructor adds the title logo, clears GameManager and the control indices,
 * and registers a handler for each named button; in trial mode it shows a trial notice once per
 * run. Button handlers bind controls to the pressing player and choose the next section through
 * Engine.Game. Sprint stores a sprint config first, while Exit and Back both open a yes/no dialog
 * whose Yes finishes the game. Each MainLoop sets gamer presence, lets any pad's Y button send
 * scores, and rechecks whether the unlock button should go.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

using Barrage;
using Barrage.Global;
using Barrage.Textures;
using Barrage.Input;
using Barrage.GUI;
using Barrage.GUI.Controls.GroupControls;
using Barrage.Elements.Cameras;
using Barrage.Language;
using Barrage.GameUtils.Template.Controls;
using Barrage.GameUtils.Template;

using MotorHeat.Logic.Mode;
using MotorHeat.Logic.Mode.Sprint;
using MotorHeat.Logic;
using Barrage.GameUtils.Game;

namespace MotorHeat.Sections
{
    class MainMenuSection : BGSection
    {
        /// <summary>
        /// Control paths in the layout; handlers are registered, and the unlock button is looked up
        /// and removed, by these names.
        /// </summary>
        private const string SprintButton = "MainMenuGroup/Sprint";
        private const string CustomizeButton = "MainMenuGroup/Customize";
        private const string SettingsButton = "MainMenuGroup/Settings";
        private const string ExtrasButton = "MainMenuGroup/Extras";
        private const string UnlockButton = "MainMenuGroup/Unlock";
        private const string ExitButton = "MainMenuGroup/Exit";

        public override int Id { get { return GameSectionsId.MainMenu; } }
        private bool purchaseButtonRemoved = false;


        public MainMenuSection()
            : base("MainMenu")
        {
            // add the logo
            Barrage.GameUtils.Template.Controls.Image logo = new Barrage.GameUtils.Template.Controls.Image(
                TextureManager.Textures["GUI/MH_Title"],
                this.Layout);
            logo.Position = new Vector2(
                -Camera2D.PseudoBackBufferWidth * 0.3f,
                Camera2D.PseudoBackBufferHeight * 0.35f);
            logo.Size = new Vector2(300, 85);
            Layout.AddControl(logo);

            GameManager.Clear();
            Controls.ClearIndices();

            this.RegisterButtonEvent(ExitButton, ExitButtonClick);
            this.RegisterButtonEvent(SprintButton, SprintButtonClick);
            this.RegisterButtonEvent(CustomizeButton, CustomizeButtonClick);
            this.RegisterButtonEvent(SettingsButton, SettingsButtonClick);
            this.RegisterButtonEvent(ExtrasButton, ExtrasButtonClick);
            this.RegisterButtonEvent(UnlockButton, PurchaseButtonClick);
            // Runs once here so a full version never shows the unlock button, and again in each
            // MainLoop so the button goes once trial mode ends while the menu is open.
            CheckPurchaseButton();
            // Back opens the same exit prompt as the Exit button, and OnCancel returns true after
            // prompting.
            Layout.OnCancel += new LayoutInteractionHandler(OnCancel);
            this.startTime = Barrage.Global.Timer.DefaultTimer.TotalTime;

            if (Guide.IsTrialMode && !shownTrialMessage)
            {
                Layout.ShowMessage(LanguageExtender.Translate("TRIAL_MODE_TITLE"),
                    String.Format(LanguageExtender.Translate("TRIAL_MODE_INFO_{0}"), 8));
                // The flag is static, so the trial notice appears only the first time a menu
                // section is built in a run, not on every return to the menu.
                shownTrialMessage = true;
            }
        }
        private static bool shownTrialMessage = false;

        private bool OnCancel(Barrage.GUI.Layout layout, PlayerIndex whoPressed)
        {
            this.PromptExit(whoPressed);
            return true;
        }
        private void ExitButtonClick(Barrage.GUI.Controls.GroupControls.Button button, PlayerIndex whoPressed)
        {
            this.PromptExit(whoPressed);
        }
        private void PromptExit(PlayerIndex whoPressed)
        {
            this.Layout.ShowDialog(LanguageManager.Texts["EXIT"],
                LanguageManager.Texts["EXIT_PROMPT"],
                DialogOptions.YesNo, OnExitDialog);
        }

        private void SettingsButtonClick(Barrage.GUI.Controls.GroupControls.Button button, PlayerIndex whoPressed)
        {
            Controls.SetIndex(whoPressed);
            Engine.Game.NextGameSectionId = GameSectionsId.Settings;
        }
        private void ExtrasButtonClick(Barrage.GUI.Controls.GroupControls.Button button, PlayerIndex whoPressed)
        {
            Controls.SetIndex(whoPressed);
            Engine.Game.NextGameSectionId = GameSectionsId.Extras;
        }
        private void OnExitDialog(DialogResult result, PlayerIndex whoPressed)
        {
            // Only Yes ends the game; any other result leaves the menu open.
            if (result == DialogResult.Yes)
                ((MotorHeatGame)Engine.Game).FinishGame();
        }

        private void SprintButtonClick(Barrage.GUI.Controls.GroupControls.Button button, PlayerIndex whoPressed)
        {
            // The config is stored first because SetIndex reads the player index back from
            // GameManager.CurrentConfig; the race itself is reached through the load section.
            SprintGameConfig config = new SprintGameConfig(whoPressed);
            GameManager.SetConfig(config);
            Controls.SetIndex(MotorHeat.Logic.Mode.GameManager.CurrentConfig.PlayerIndex);
            Engine.Game.NextGameSectionId = GameSectionsId.LoadSection;
        }
        private void CustomizeButtonClick(Barrage.GUI.Controls.GroupControls.Button button, PlayerIndex whoPressed)
        {
            Controls.SetIndex(whoPressed);
            // Unlike the other buttons, this one hands over a section instance built for the
            // pressing player rather than a section id.
            Engine.Game.NextGameSection = new CustomizeCarSection(whoPressed);
        }

        public override void InitSection()
        {
            base.InitSection();
        }

        private void CheckPurchaseButton()
        {
            if (!Guide.IsTrialMode)
                if (!purchaseButtonRemoved)
                {
                    Control c = Layout.GetControl(UnlockButton);
                    if (c != null)
                    {
                        UnRegisterButtonEvent(UnlockButton, PurchaseButtonClick);
                        Layout.Remove(UnlockButton);
                    }
                    // Set even when the control is missing, so after trial mode ends the lookup
                    // happens only once.
                    purchaseButtonRemoved = true;
                }
        }

        public void PurchaseButtonClick(Barrage.GUI.Controls.GroupControls.Button button, PlayerIndex whoPressed)
        {
            GameUtils.TryBuy(whoPressed, this.Layout);
        }

        protected override void initScenes()
        {
            base.initScenes();
        }

        protected override void initRenderProcesses()
        {
            base.initRenderProcesses();
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override void MainLoop()
        {
            // Presence is set every frame for every signed-in gamer, so gamers who sign in while
            // the menu is open get it too.
            foreach (SignedInGamer g in Gamer.SignedInGamers)
                g.Presence.PresenceMode = (GamerPresenceMode)46;

            PlayerIndex index = PlayerIndex.One;
            // Y is checked for all controllers; index comes back set to the one that pressed it.
            if (Controls.ButtonY(ref index))
            {
                Scores.MHP2PScoreManager.Instance.NotifyScores(index);
            }
            // Check purchases
            CheckPurchaseButton();

            base.MainLoop();
        }
        private const long ATTRACT_MODE_TIME = 45000; // 45 seconds
        private long startTime;
    }
}
