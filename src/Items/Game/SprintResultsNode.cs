/*
 * Builds and runs the results screen shown when a sprint ends. The constructor lays out a title
 * banner, a finishing-place splat and a hidden score chart, and loads two sounds. Show records the
 * start time, starts the sounds and fills every text from the current game's score manager and the
 * stage. DoUpdate then uses the time since Show to run two phases. First it shows the world place
 * with a pop-in scale animation. After HUDScene.GameEndLingerTime it shows the score chart and the
 * game-over title. Only in that second phase are the A, X and Y buttons read and reported through
 * OnConfirm.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Barrage.Elements;
using Barrage.Meshes.Text;
using MotorHeat.Logic.Mode;
using Barrage;
using Barrage.GameUtils.Template;
using Barrage.GUI;
using Barrage.GUI.Controls;
using Barrage.Global;
using Global = Barrage.Global;
using MotorHeat.Logic.Mode.Sprint;
using MotorHeat.Logic.Stage;
using Barrage.Language;
using Barrage.Meshes;
using Barrage.Textures;
using Barrage.GameUtils.Meshes;
using Barrage.Audios;
using Barrage.Input;
using MotorHeat.Config;
using GameConfig = MotorHeat.Config.GameConfig;
using MotorHeat.Scenes;
using MotorHeat.Scores;

namespace MotorHeat.Items.Game
{
    class SprintResultsNode : Node
    {
        /// <summary>
        /// Listeners receive the end action the player chose; the node itself only reports it.
        /// </summary>
        public delegate void FinishConfirmation(HUDScene.EFinishAction action);

        TextMesh score;
        TextMesh advancedDistance;
        TextMesh maxLevel;
        TextMesh worldRanking;
        TextMesh crashes;
        TextMesh passedCars;
        TextMesh stageFinished;
        TextMesh buttonsText;

        SimpleAudio gameOverAudio;
        SimpleAudio gameOverLoopAudio;
        Stage stage;

        /// <summary>
        /// Holds the timer's TotalTime at the last Show call; every phase and animation in DoUpdate
        /// is measured from it.
        /// </summary>
        long showTime = 0;
        Node gameOverNode;

        Item splatItem;

        Node finishPlaceNode;
        Item finishSplatItem;
        
        Item scoreChartItem;

        TextMesh finishPlace;

        public event FinishConfirmation OnConfirm;

        public SprintResultsNode(Stage stage)
        {
            this.stage = stage;
            this.gameOverNode = new Node();
            // The splat behind the title gets a random tilt of up to 0.1 radians either way, so
            // each results screen looks slightly different.
            this.splatItem = new Item(new Sized2DRectangleMesh(new Vector2(275, 64), TextureManager.Textures["GUI/Menu_SelectedItem"]));
            this.splatItem.Motion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, GameMath.Random.NextFloat(-0.1f, 0.1f));
            this.gameOverNode.addElement(this.splatItem);
            this.stageFinished = new TextMesh(GameTemplate.TitleFont, new TextDrawProperties(1, Vector2.Zero, HorizontalAlignment.Center), 40);
            this.stageFinished.Diffuse = GameTemplate.TitleColor;
            this.stageFinished.Text = LanguageExtender.Translate("WORLD_RANKING_TITLE");
            // The title group sits 250 units up. Its first text is the ranking title, which
            // DoUpdate swaps for the game-over title in the second phase.
            this.gameOverNode.Motion.Translation = new Vector3(0, 250, 0);
            this.gameOverNode.addElement(new Item(this.stageFinished));
            this.addElement(this.gameOverNode);

            this.finishPlaceNode = new Node();
            this.finishSplatItem = new Item(new Sized2DRectangleMesh(new Vector2(96, 96), TextureManager.Textures["HUD/Countdown_Splat"]));
            this.finishSplatItem.Motion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, GameMath.RandomAngle());
            this.finishPlaceNode.addElement(this.finishSplatItem);
            this.finishPlace = new TextMesh(GameTemplate.TitleFont, new TextDrawProperties(1, Vector2.Zero, HorizontalAlignment.Center), 40);
            this.finishPlace.Diffuse = GameTemplate.TitleColor;
            // The place splat and text stay at the node's origin and are shown only in the first
            // phase.
            this.finishPlaceNode.Motion.Translation = new Vector3(0, 0, 0);
            this.finishPlaceNode.addElement(new Item(this.finishPlace));
            this.addElement(this.finishPlaceNode);

            this.scoreChartItem = new Item();

            HUDRectangle hudRectangle = new HUDRectangle(new Vector2(600, 400));

            this.scoreChartItem.addMesh(hudRectangle);

            // Labels sit left-aligned at x -275 and values right-aligned at x 275, in rows every
            // 50 units from 165 down to -85. Each label lines up with the value mesh created below
            // at the same y.
            TextMesh scoreMesh;
            scoreMesh = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(-275, 165), HorizontalAlignment.Left), 40);
            scoreMesh.Text = LanguageExtender.Translate("DISTANCE");
            this.scoreChartItem.addMesh(scoreMesh);

            scoreMesh = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(-275, 115), HorizontalAlignment.Left), 40);
            scoreMesh.Text = LanguageExtender.Translate("MAX_LEVEL");
            this.scoreChartItem.addMesh(scoreMesh);

            scoreMesh = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(-275, 65), HorizontalAlignment.Left), 40);
            scoreMesh.Text = LanguageExtender.Translate("CARS_PASSED");
            this.scoreChartItem.addMesh(scoreMesh);

            scoreMesh = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(-275, 15), HorizontalAlignment.Left), 40);
            scoreMesh.Text = LanguageExtender.Translate("CRASHES");
            this.scoreChartItem.addMesh(scoreMesh);

            scoreMesh = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(-275, -35), HorizontalAlignment.Left), 40);
            scoreMesh.Text = LanguageExtender.Translate("WORLD_RANKING");
            this.scoreChartItem.addMesh(scoreMesh);

            scoreMesh = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(-275, -85), HorizontalAlignment.Left), 40);
            scoreMesh.Text = LanguageExtender.Translate("SCORE");
            scoreMesh.Diffuse = GameTemplate.DialogTitleColor;
            this.scoreChartItem.addMesh(scoreMesh);

            this.advancedDistance = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(275, 165), HorizontalAlignment.Right), 40);
            this.scoreChartItem.addMesh(this.advancedDistance);

            this.maxLevel = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(275, 115), HorizontalAlignment.Right), 40);
            this.scoreChartItem.addMesh(this.maxLevel);

            this.passedCars = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(275, 65), HorizontalAlignment.Right), 40);
            this.scoreChartItem.addMesh(this.passedCars);

            this.crashes = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(275, 15), HorizontalAlignment.Right), 40);
            this.scoreChartItem.addMesh(this.crashes);

            this.worldRanking = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(275, -35), HorizontalAlignment.Right), 40);
            this.scoreChartItem.addMesh(this.worldRanking);

            // The score value uses size 50 instead of 40 and the dialog title color, matching its
            // label, so it stands out from the other rows.
            this.score = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(275, -85), HorizontalAlignment.Right), 50);
            this.score.Diffuse = GameTemplate.DialogTitleColor;
            this.scoreChartItem.addMesh(this.score);

            // The button hints sit below the last row; DoUpdate keeps them transparent until input
            // is accepted.
            this.buttonsText = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(275, -150), HorizontalAlignment.Right), 40);
            this.scoreChartItem.addMesh(this.buttonsText);

            this.scoreChartItem.Motion.Translation = new Vector3(0, -50, 0);
            this.addElement(this.scoreChartItem);
            // The chart stays hidden until the second phase of DoUpdate turns it on.
            this.scoreChartItem.Visible = false;

            gameOverAudio = new SimpleAudio(Global.Engine.ContentManager.Load<SoundEffect>("Sounds/GameOver"));
            gameOverLoopAudio = new SimpleAudio(Global.Engine.ContentManager.Load<SoundEffect>("Sounds/GameOverMusicLoop"));
            gameOverLoopAudio.Loop = true;
            // The loop starts silent so that DoUpdate can raise its volume gradually over the
            // following frames.
            gameOverLoopAudio.Volume = 0;
        }
        /// <summary>
        /// DoUpdate does its work only while Visible is set, and Show sets it together with the
        /// time origin that every phase is measured from.
        /// </summary>
        public void Show()
        {
            this.Visible = true;
            showTime = Global.Timer.DefaultTimer.TotalTime;

            gameOverAudio.Start();
            gameOverLoopAudio.Start();

            // The cast requires the current game to be a SprintGameData; any other game type
            // throws InvalidCastException here.
            SprintGameData game = (SprintGameData)GameManager.CurrentGame;
            SprintScoreManager scoreManager = game.SprintScoreManager;

            // In trial mode no place is looked up, and the trial message is shown instead.
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
                finishPlace.Text = LanguageExtender.Translate("TRIAL_MODE");
            else
            {
                // One is added to the value PositionForScore returns, so a result of 0 displays as
                // place 1. The same lookup is repeated below for the chart's ranking row, which
                // leaves out the space and keeps the ordinal's case.
                int position = MHP2PScoreManager.Instance.PositionForScore(scoreManager.CurrentScore) + 1;
                finishPlace.Text = Barrage.Global.GameMath.IntToString(position, "#,0") + " " + Global.GameMath.OrdinalFor(position).ToUpper();
            }

            score.Text = Barrage.Global.GameMath.LongToString(scoreManager.CurrentScore, "#,0");

            // Distance is the road position Y, multiplied by METER_TO_MILE for imperial units or
            // divided by 1000 for metric. With the '#,0.0' format, a Y of 12345 shows as '12.3
            // Km'.
            if(!GameConfig.MetricalUnits)
                advancedDistance.Text = String.Format("{0} mi", Barrage.Global.GameMath.FloatToString(stage.PlayerCar.RoadPosition.Y * GameConfig.METER_TO_MILE, "#,0.0"));
            else
                advancedDistance.Text = String.Format("{0} Km", Barrage.Global.GameMath.FloatToString(stage.PlayerCar.RoadPosition.Y / 1000, "#,0.0"));
            
            
            maxLevel.Text = Barrage.Global.GameMath.UIntToString(stage.TrafficManager.CurrentLevel);
            crashes.Text = Barrage.Global.GameMath.UIntToString(stage.PlayerCar.Crashes, "#,0");
            passedCars.Text = Barrage.Global.GameMath.UIntToString(stage.PlayerCar.TrafficPassedCount, "#,0");

            if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
                worldRanking.Text = LanguageExtender.Translate("TRIAL_MODE");
            else
            {
                int position = MHP2PScoreManager.Instance.PositionForScore(scoreManager.CurrentScore) + 1;
                worldRanking.Text = Barrage.Global.GameMath.IntToString(position, "#,0") + Global.GameMath.OrdinalFor(position);
            }
            // Three pairs of button glyph and label, separated by three blanks: A for exit, X for
            // retry and Y for notify. These match the buttons DoUpdate reads.
            buttonsText.Text = String.Format("{0} {1}   {2} {3}   {4} {5}", ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.A), LanguageExtender.Translate("EXIT"),
                                                                                        ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.X), LanguageExtender.Translate("RETRY"),
                                                                                        ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.Y), LanguageExtender.Translate("NOTIFY_FRIENDS_SHORT"));
        }

        protected override void DoUpdate()
        {

            if (this.Visible)
            {
                // Each frame moves the loop volume toward 0.4 times a blend of the music volume
                // setting and 1, so the loop rises from silence instead of starting at full level.
                gameOverLoopAudio.Volume = GameMath.Damping(gameOverLoopAudio.Volume, 0.4f * GameMath.Interpolate(GameConfig.MusicVolume, 1, 0.5f), 0.1f);

                long now = Barrage.Global.Timer.DefaultTimer.TotalTime;
                // The linger time splits the screen into two phases, and every comparison below
                // uses the time since Show.
                uint firstPause = HUDScene.GameEndLingerTime;

                if (now - showTime > firstPause)
                {
                    stageFinished.Text = LanguageExtender.Translate("GAME_OVER_TITLE");
                    scoreChartItem.Visible = true;
                    finishPlaceNode.Visible = false;
                    // For 125 time units after the phase change, the title splat shrinks from 3 to
                    // 2 and the title group from 1.25 to 1. After that both are held at their
                    // final size.
                    if (now - showTime > firstPause + 125)
                    {
                        splatItem.Motion.Scale = new Vector3(2);
                        gameOverNode.Motion.Scale = Vector3.One;
                    }
                    else
                    {
                        // The fraction (now - showTime - firstPause) / 125 runs from 0 to 1 across
                        // the window; for example, 50 units in gives 0.4.
                        splatItem.Motion.Scale = new Vector3(GameMath.Interpolate(3, 2, (now - (showTime + firstPause)) / 125.0f));
                        gameOverNode.Motion.Scale = new Vector3(GameMath.Interpolate(1.25f, 1, (now - (showTime + firstPause)) / 125.0f));
                    }
                }
                else
                {
                    stageFinished.Text = LanguageExtender.Translate("WORLD_RANKING_TITLE");
                    scoreChartItem.Visible = false;
                    finishPlaceNode.Visible = true;
                    // The first phase opens with the same kind of pop-in over the first 125 units
                    // after Show: place splat from 3 to 1, place group from 2 to 1, title splat
                    // from 3 to 2 and title group from 1.25 to 1.
                    if (now - showTime > 125)
                    {
                        finishSplatItem.Motion.Scale = new Vector3(1);
                        finishPlaceNode.Motion.Scale = Vector3.One;

                        splatItem.Motion.Scale = new Vector3(2);
                        gameOverNode.Motion.Scale = Vector3.One;
                    }
                    else
                    {
                        finishSplatItem.Motion.Scale = new Vector3(GameMath.Interpolate(3, 1, (now - showTime) / 125.0f));
                        finishPlaceNode.Motion.Scale = new Vector3(GameMath.Interpolate(2, 1, (now - showTime) / 125.0f));

                        splatItem.Motion.Scale = new Vector3(GameMath.Interpolate(3, 2, (now - showTime) / 125.0f));
                        gameOverNode.Motion.Scale = new Vector3(GameMath.Interpolate(1.25f, 1, (now - showTime) / 125.0f));
                    }
                }
                // Input is read only after the linger time. Before that the hints are drawn fully
                // transparent and no button has any effect.
                if (Barrage.Global.Timer.DefaultTimer.TotalTime > showTime + firstPause)
                {
                    buttonsText.Diffuse = Microsoft.Xna.Framework.Graphics.Color.White;
                    // With no subscriber, A, X and Y are all ignored, since the three checks sit
                    // inside this test.
                    if (OnConfirm != null)
                    {
                        if (Controls.ButtonX())
                            this.OnConfirm(HUDScene.EFinishAction.Retry);
                        if (Controls.ButtonA())
                            this.OnConfirm(HUDScene.EFinishAction.Continue);
                        // ButtonY takes this by ref, and the value it leaves there is passed to
                        // NotifyScores; PlayerIndex.One is only its starting value.
                        PlayerIndex whoPressed = PlayerIndex.One;
                        if (Controls.ButtonY(ref whoPressed))
                            MHP2PScoreManager.Instance.NotifyScores(whoPressed);
                    }
                }
                else
                    buttonsText.Diffuse = Microsoft.Xna.Framework.Graphics.Color.TransparentWhite;
            }

            base.DoUpdate();
        }

        /// <summary>
        /// Both sounds are disposed and their fields cleared, so a second Dispose call skips them
        /// instead of disposing them again.
        /// </summary>
        public override void Dispose()
        {
            if (gameOverAudio != null)
                gameOverAudio.Dispose();
            gameOverAudio = null;

            if (gameOverLoopAudio != null)
                gameOverLoopAudio.Dispose();
            gameOverLoopAudio = null;

            base.Dispose();
        }
    }
}
