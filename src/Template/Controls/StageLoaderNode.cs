using Barrage;
using Barrage.Global;
using Barrage.Elements;
using Microsoft.Xna.Framework;
using Barrage.Meshes.Text;
using Microsoft.Xna.Framework.Input;
using Barrage.Input;
using Barrage.GameUtils.Template;
using Barrage.GameUtils.Template.Controls;
using Barrage.GUI.Controls;
using Barrage.Language;
using Barrage.Render;
using MotorHeat.Logic.Mode;
using MotorHeat.Scores;
using Microsoft.Xna.Framework.Graphics;

namespace MotorHeat.Template.Controls {
    class StageLoaderNode : Node {
        private StageLoader loader;
        private TextMesh loadingText;

        public StageLoaderNode(StageLoader loader) {
            this.loader = loader;
            Item background = new Item();
            Barrage.GameUtils.Meshes.HUDRectangle bg = new Barrage.GameUtils.Meshes.HUDRectangle(new Vector2(420, 250));
            background.addMesh(bg);

            TextMesh title = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, Vector2.UnitY *100, HorizontalAlignment.Center), 40);
            title.FirstMaterial.Diffuse = GameTemplate.DialogTitleColor;
            background.addMesh(title);

            Barrage.Meshes.Text.TextBoxMesh text = new Barrage.Meshes.Text.TextBoxMesh(GameTemplate.StandardFont, new TextBoxDrawProperties(HorizontalAlignment.Left, new Vector2(380, 165), 1, VerticalAlignment.Center, -Vector2.UnitY * 10));

            uint ranking;
            // BestEntry fills ranking; the cast yields null when there is no entry or it isn't an
            // MHHighscore, and null selects the game-goal text.
            MHHighscore previousBest = MHP2PScoreManager.Instance.BestEntry(GameManager.CurrentConfig.PlayerIndex, out ranking) as MHHighscore;

            if (previousBest != null) {
                title.Text = LanguageManager.Texts["YOUR_BEST_SCORE"];
                // The ranking is shown plus one with thousands separators, so 1233 becomes
                // "1,234"; in trial mode the translated trial text replaces it.
                string rankingText = Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode ? LanguageExtender.Translate("TRIAL_MODE") : GameMath.UIntToString(ranking + 1, "#,0");
                text.Text = string.Format(LanguageExtender.Translate("BEST_SCORE: {0}"), GameMath.LongToString(previousBest.Score, "#,0")) + "\n"
                            + string.Format(LanguageExtender.Translate("LEVEL: {0}"), previousBest.MaxLevel) + "\n"
                            + string.Format(LanguageExtender.Translate("WORLD_RANKING: {0}"), rankingText);
            } else {
                title.Text = LanguageManager.Texts["GAME_GOAL"];
                text.Text = LanguageManager.Texts["GAME_GOAL_DESCRIPTION"];
            }
            
            background.addMesh(text);

            addElement(background);

            Item loadingItem = new Item();
            loadingText = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, Vector2.Zero, HorizontalAlignment.Center), 40);
            loadingItem.addMesh(loadingText);
            loadingItem.Motion.Translation = -Vector3.UnitY * 150;

            addElement(loadingItem);
        }

        /// <summary>
        /// lastState starts at None, so the first update writes the loading text; only NotStarted
        /// and Ready change it, and any other state keeps the previous text.
        /// </summary>
        private ELoadState lastState = ELoadState.None;

        protected override void DoUpdate() {
            ELoadState state = loader.LoadState;
            if(state != lastState) {
                switch(loader.LoadState) {
                    case ELoadState.NotStarted: {
                       loadingText.Text = LanguageExtender.Translate("LOADING_PLEASE_WAIT");
                       break;
                    }
                    case ELoadState.Ready: {
                        loadingText.Text = string.Format(LanguageExtender.Translate("PRESS_{0}_TO_CONTINUE"), Barrage.GUI.Controls.ButtonInstructions.ButtonToCharacter(Barrage.GUI.Controls.ButtonInstructions.InstructionsButtons.A));
                        break;
                    }
                }
            }
            lastState = state;
            // The text blinks by hiding during one of every three 500-unit windows of TotalTime;
            // for example, 0 to 499 is hidden and 500 to 1499 is shown.
            loadingText.FirstMaterial.Diffuse = (int)(Timer.DefaultTimer.TotalTime/500) % 3 == 0 ? Color.TransparentWhite : Color.White;
            base.DoUpdate();
        }

    }
}
