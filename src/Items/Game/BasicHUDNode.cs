/*
 * Draws the in-race heads-up display. Three anchor items (top left, bottom left and top right)
 * carry title and value text meshes and a 20-icon boost bar, all built once in the constructor.
 * Each DoUpdate reads the stage, the score manager, the peer score table and the timer. A value's
 * text is rewritten only when it differs from its cached last* field; the text then flashes in the
 * changed colour and is eased back toward the normal colour. The same pass shows or hides the HUD
 * by stage state, ticks a clock sound in the final seconds, tilts the anchors with the car's road
 * position and a slow sine sway, and shakes them during a crash.
 */
using System;
using Microsoft.Xna.Framework;
using Barrage.Global;
using Barrage.Meshes.Text;
using Barrage.Elements;
using Barrage.Elements.Cameras;
using Barrage.Language;
using Barrage.Audios;
using Barrage.Textures;
using Barrage.Meshes;
using Barrage.Shaders;
using Microsoft.Xna.Framework.Graphics;
using Barrage;
using Microsoft.Xna.Framework.GamerServices;
using MotorHeat.Config;
using GameConfig = MotorHeat.Config.GameConfig;
using MotorHeat.Template;
using Microsoft.Xna.Framework.Audio;
using MotorHeat.Logic.Mode;
using MotorHeat.Scores;

namespace MotorHeat.Items.Game
{
    class BasicHUDNode : Node
    {
        #region Constants

        /// <summary>
        /// Vertical gap between a title line and the value under it, used for the level, score and
        /// next-position rows; the other rows use literal offsets.
        /// </summary>
        private const float HEIGHT = 35f;

        #endregion

        private MotorHeat.Logic.Stage.Stage stage;
        private TextMesh currentLevel, nextLevel, timeLeft;
        private TextMesh currentScore, multiplier;
        private TextMesh globalPosition, nextGlobal, nextGlobalTitle;
        /// <summary>
        /// One icon per step of the boost bar; the count 20 must agree with the constructor loop,
        /// the DoUpdate loops and the scaling of BoostGauge by 20.
        /// </summary>
        private Barrage.Meshes.BorderedRectangle[] boostIcons = new BorderedRectangle[20];
        /// <summary>
        /// The last* fields cache what each text currently shows, so DoUpdate rewrites and flashes
        /// only on change. Where a start value matches the placeholder text (level 0, score 0,
        /// multiplier 10 for "X 1.0"), nothing is rewritten until the value moves; the -1 values
        /// force a write on the first frame.
        /// </summary>
        private uint lastLevel = 0;
        private long lastNextUpdate = 0;
        private uint lastTimeLeft = 0;
        private long lastScore = 0;
        private int lastMultiplier = 10;
        private int lastGlobalPosition = -1;
        private long lastNextGlobal = -1;
        private int lastBoost = -1;
        private int lastBoostStage = -1;

        private BorderedRectangle boostBG;
        /// <summary>
        /// Anchor items that hold the panels' meshes; DoUpdate rotates and shakes these three
        /// rather than the individual meshes.
        /// </summary>
        private Item topLeft, bottomLeft, topRight;
        private SimpleAudio hurryUpClockAudio;

        public BasicHUDNode(MotorHeat.Logic.Stage.Stage stage)
        {
            this.stage = stage;

            // Positions are fractions of the pseudo back buffer size: the Small values place the
            // anchors and the Big values place text within each panel. For a width of 1280,
            // leftSmallX is -448 and leftBigX is -64.
            float leftSmallX = -0.35f * Camera2D.PseudoBackBufferWidth;
            float leftBigX = -0.05f * Camera2D.PseudoBackBufferWidth;
            float rightSmallX = 0.35f * Camera2D.PseudoBackBufferWidth;
            float rightBigX = 0.05f * Camera2D.PseudoBackBufferWidth;
            float topY = 0.25f * Camera2D.PseudoBackBufferHeight;
            float topYBig = 0.1f * Camera2D.PseudoBackBufferHeight;
            float bottomY = -0.25f * Camera2D.PseudoBackBufferHeight;
            float bottomYBig = -0.1f * Camera2D.PseudoBackBufferHeight;

            topLeft = new Item();
            topLeft.Motion.Translation = new Vector3(leftSmallX, topY, 0);
            addElement(topLeft);

            bottomLeft = new Item();
            bottomLeft.Motion.Translation = new Vector3(leftSmallX, bottomY, 0);
            addElement(bottomLeft);

            topRight = new Item();
            topRight.Motion.Translation = new Vector3(rightSmallX, topY, 0);
            addElement(topRight);
            
            // Loaded once here and restarted by DoUpdate on each new whole second below 10.
            hurryUpClockAudio = new SimpleAudio(Engine.ContentManager.Load<SoundEffect>("Sounds/ClockTick"));

            // Title labels are fixed translated text in the title colour; only the value meshes
            // are kept in fields for DoUpdate to rewrite.
            TextMesh tmp = new TextMesh(MotorHeatTemplate.HUDTitleFont, new TextDrawProperties(new Vector2(leftBigX, topYBig), HorizontalAlignment.Left), 40);
            tmp.Text = "HUD_LEVEL".Translate();
            tmp.Shader = ShaderManager.Shaders["HUD_Text"];
            tmp.Diffuse = MotorHeatTemplate.HUDTitleColor;
            topLeft.addMesh(tmp);

            tmp = new TextMesh(MotorHeatTemplate.HUDTitleFont, new TextDrawProperties(new Vector2(leftBigX, topYBig - 70), HorizontalAlignment.Left), 40);
            tmp.Text = "HUD_TIMELEFT".Translate();
            tmp.Shader = ShaderManager.Shaders["HUD_Text"];
            tmp.Diffuse = MotorHeatTemplate.HUDTitleColor;
            topLeft.addMesh(tmp);

            tmp = new TextMesh(MotorHeatTemplate.HUDTitleFont, new TextDrawProperties(new Vector2(leftBigX, topYBig - 140), HorizontalAlignment.Left), 40);
            tmp.Text = "HUD_NEXT".Translate();
            tmp.Shader = ShaderManager.Shaders["HUD_Text"];
            tmp.Diffuse = MotorHeatTemplate.HUDTitleColor;
            topLeft.addMesh(tmp);

            tmp = new TextMesh(MotorHeatTemplate.HUDTitleFont, new TextDrawProperties(new Vector2(rightBigX, topYBig), HorizontalAlignment.Right), 40);
            tmp.Text = "HUD_SCORE".Translate();
            tmp.Shader = ShaderManager.Shaders["HUD_Text"];
            tmp.Diffuse = MotorHeatTemplate.HUDTitleColor;
            topRight.addMesh(tmp);

            tmp = new TextMesh(MotorHeatTemplate.HUDTitleFont, new TextDrawProperties(new Vector2(rightBigX, topYBig - 70), HorizontalAlignment.Right), 40);
            tmp.Text = "HUD_MULTIPLIER".Translate();
            tmp.Shader = ShaderManager.Shaders["HUD_Text"];
            tmp.Diffuse = MotorHeatTemplate.HUDTitleColor;
            topRight.addMesh(tmp);

            tmp = new TextMesh(MotorHeatTemplate.HUDTitleFont, new TextDrawProperties(new Vector2(rightBigX, topYBig - 175), HorizontalAlignment.Right), 40);
            tmp.Text = "HUD_BOOST".Translate();
            tmp.Shader = ShaderManager.Shaders["HUD_Text"];
            tmp.Diffuse = MotorHeatTemplate.HUDTitleColor;
            topRight.addMesh(tmp);
            
            // Value meshes start with placeholder text that DoUpdate overwrites; those given no
            // Diffuse here take their colour from DoUpdate's flash-and-damp steps.
            TextDrawProperties tdp = new TextDrawProperties(new Vector2(leftBigX, topYBig - HEIGHT), HorizontalAlignment.Left);
            currentLevel = new TextMesh(MotorHeatTemplate.HUDNumberFont, tdp, 40);
            currentLevel.Text = "0";
            currentLevel.Shader = ShaderManager.Shaders["HUD_Text"];
            topLeft.addMesh(currentLevel);

            tdp = new TextDrawProperties(new Vector2(leftBigX, topYBig - 105), HorizontalAlignment.Left);
            timeLeft = new TextMesh(MotorHeatTemplate.HUDNumberFont, tdp, 40);
            timeLeft.Text = "1:59";
            timeLeft.Shader = ShaderManager.Shaders["HUD_Text"];
            timeLeft.Diffuse = MotorHeatTemplate.HUDColor;
            topLeft.addMesh(timeLeft);

            tdp = new TextDrawProperties(new Vector2(leftBigX, topYBig - 175), HorizontalAlignment.Left);
            nextLevel = new TextMesh(MotorHeatTemplate.HUDNumberFont, tdp, 40);
            nextLevel.Text = "3";
            nextLevel.Shader = ShaderManager.Shaders["HUD_Text"];
            nextLevel.Diffuse = MotorHeatTemplate.HUDColor;
            topLeft.addMesh(nextLevel);

            tmp = new TextMesh(MotorHeatTemplate.HUDTitleFont, new TextDrawProperties(new Vector2(leftBigX, bottomYBig + 105), HorizontalAlignment.Left), 40);
            tmp.Text = "HUD_WORLDPOS".Translate();
            tmp.Shader = ShaderManager.Shaders["HUD_Text"];
            tmp.Diffuse = MotorHeatTemplate.HUDTitleColor;
            bottomLeft.addMesh(tmp);

            tdp = new TextDrawProperties(new Vector2(leftBigX, bottomYBig + 70), HorizontalAlignment.Left);
            globalPosition = new TextMesh(MotorHeatTemplate.HUDNumberFont, tdp, 40);
            globalPosition.Text = "19,654 TH";
            globalPosition.Shader = ShaderManager.Shaders["HUD_Text"];
            bottomLeft.addMesh(globalPosition);

            // Kept in a field so DoUpdate can hide it with a transparent colour when there is no
            // higher entry to chase.
            nextGlobalTitle = new TextMesh(MotorHeatTemplate.HUDTitleFont, new TextDrawProperties(new Vector2(leftBigX, bottomYBig + HEIGHT), HorizontalAlignment.Left), 40);
            nextGlobalTitle.Text = "HUD_NEXTPOS".Translate();
            nextGlobalTitle.Shader = ShaderManager.Shaders["HUD_Text"];
            nextGlobalTitle.Diffuse = MotorHeatTemplate.HUDTitleColor;
            bottomLeft.addMesh(nextGlobalTitle);

            tdp = new TextDrawProperties(new Vector2(leftBigX, bottomYBig), HorizontalAlignment.Left);
            nextGlobal = new TextMesh(MotorHeatTemplate.HUDNumberFont, tdp, 40);
            nextGlobal.Text = "0";
            nextGlobal.Shader = ShaderManager.Shaders["HUD_Text"];
            bottomLeft.addMesh(nextGlobal);

            tdp = new TextDrawProperties(new Vector2(rightBigX, topYBig - HEIGHT), HorizontalAlignment.Right);
            currentScore = new TextMesh(MotorHeatTemplate.HUDNumberFont, tdp, 40);
            currentScore.Text = "0";
            currentScore.Shader = ShaderManager.Shaders["HUD_Text"];
            topRight.addMesh(currentScore);

            tdp = new TextDrawProperties(new Vector2(rightBigX, topYBig - 105), HorizontalAlignment.Right);
            multiplier = new TextMesh(MotorHeatTemplate.HUDNumberFont, tdp, 40);
            multiplier.Text = "X 1.0";
            multiplier.Shader = ShaderManager.Shaders["HUD_Text"];
            topRight.addMesh(multiplier);

            // Icons are 28 by 14 and stacked 14 apart with index 0 lowest: i=0 sits at topYBig-493
            // and i=19 at topYBig-227, within the 300-high background placed at topYBig-360.
            for (byte i = 0; i < 20; i++)
            {
                boostIcons[i] = new BorderedRectangle(TextureManager.Textures["HUD/HUD_Boost_Icon"], new Vector2(28, 14), 10, 10, 10, 10);
                boostIcons[i].Offset = new Vector2(rightBigX - 24, topYBig - 210 - 290 + 7 + 14 * i);
                boostIcons[i].Shader = ShaderManager.Shaders["HUD_Boost"];
                topRight.addMesh(boostIcons[i]);
            }

            boostBG = new BorderedRectangle(TextureManager.Textures["HUD/HUD_Boost"], new Vector2(48, 300), 10, 10, 10, 10);
            boostBG.Offset = new Vector2(rightBigX - 24, topYBig - 210 - 150);
            boostBG.Shader = ShaderManager.Shaders["HUD_Boost"];
            topRight.addMesh(boostBG);
        }

        /// <summary>
        /// Runs every frame. The score is read once near the top and reused further down for the
        /// world-position lookup and for the gap to the next entry.
        /// </summary>
        protected override void DoUpdate()
        {
            // Hidden while the stage is starting or finished. The values below are still tracked
            // while hidden, except the next-level distance, which waits for Visible.
            if (stage.StageState == MotorHeat.Logic.Stage.StageState.Finished || stage.StageState == MotorHeat.Logic.Stage.StageState.Starting)
            {
                Visible = false;
            }
            else Visible = true;

            if (stage.TrafficManager.CurrentLevel != lastLevel)
            {
                lastLevel = stage.TrafficManager.CurrentLevel;
                currentLevel.Text = GameMath.UIntToString(lastLevel);
                currentLevel.Diffuse = MotorHeatTemplate.HUDChangedColor;
            }
            // Runs every frame rather than only on a change, so a flash set above fades over the
            // following frames toward HUDColor, at a rate set by 0.2 and the frame's interval.
            currentLevel.Diffuse = GameMath.Damping(currentLevel.Diffuse, MotorHeatTemplate.HUDColor, 0.2f, Timer.DefaultTimer.LastIntervalSeconds);

            long score = GameManager.CurrentGame.ScoreManager.CurrentScore;
            if (score != lastScore)
            {
                lastScore = score;
                currentScore.Text = GameMath.LongToString(score, "#,#");
                currentScore.Diffuse = MotorHeatTemplate.HUDChangedColor;
            }
            currentScore.Diffuse = GameMath.Damping(currentScore.Diffuse, MotorHeatTemplate.HUDColor, 0.2f, Timer.DefaultTimer.LastIntervalSeconds);

            if (GameManager.GameMode == GameMode.Sprint)
            {
                // Only Sprint mode updates the multiplier; in other modes the text keeps its
                // starting value.
                var sm = GameManager.CurrentGame.ScoreManager as Logic.Mode.Sprint.SprintScoreManager;

                // Compared in tenths to match the one-decimal display: 1.25 and 1.29 both give 12,
                // so nothing is rewritten, while 1.35 gives 13 and triggers a rewrite.
                if ((int)(sm.Multiplier * 10) != lastMultiplier)
                {
                    lastMultiplier = (int)(sm.Multiplier * 10);
                    multiplier.Text = "X " + GameMath.FloatToString(sm.Multiplier, "#.0");
                    multiplier.Diffuse = MotorHeatTemplate.HUDChangedColor;
                }
            }
            // Damped outside the mode check, so a flash fades in every mode.
            multiplier.Diffuse = GameMath.Damping(multiplier.Diffuse, MotorHeatTemplate.HUDColor, 0.2f, Timer.DefaultTimer.LastIntervalSeconds);


            float dl = stage.TrafficManager.DistanceForNextLevel;
            long total = Timer.DefaultTimer.TotalTime;
            // Throttled: the distance text changes at most once per 50 units of TotalTime, and
            // only while the HUD is visible.
            if (Visible && (lastNextUpdate + 50 < total))
            {
                lastNextUpdate = total;
                // The distance is in metres; without metric units it is converted with
                // METER_TO_MILE and shown to three decimals.
                if (!GameConfig.MetricalUnits) nextLevel.Text = GameMath.FloatToString(dl * GameConfig.METER_TO_MILE, "#,0.000") + " MI";
                else nextLevel.Text = GameMath.FloatToString(dl, "#,0") + " M";
            }

            // PositionForScore is zero-based, so adding 1 gives the rank as shown; for example, 0
            // becomes 1.
            int pos = MHP2PScoreManager.Instance.PositionForScore(score) + 1;
            // In trial mode both lines show the trial text, and the cached position and gap are
            // left as they were.
            if (Guide.IsTrialMode)
            {
                globalPosition.Text = "TRIAL_MODE".Translate();
                nextGlobal.Text = globalPosition.Text;
            }
            else
            {
                if (lastGlobalPosition != pos)
                {
                    lastGlobalPosition = pos;
                    globalPosition.Text = string.Format("{0} {1}", GameMath.IntToString(pos, "#,0"), GameMath.OrdinalFor(pos).ToUpper());
                    globalPosition.Diffuse = MotorHeatTemplate.HUDChangedColor;
                }
                globalPosition.Diffuse = GameMath.Damping(globalPosition.Diffuse, MotorHeatTemplate.HUDColor, 0.2f, Timer.DefaultTimer.LastIntervalSeconds);

                // With the one-based pos, index pos-2 is the entry ranked one above the player:
                // pos 5 reads index 3, which is 4th place. At pos 1 there is no entry above, so
                // the gap is 0.
                long nextGlobalGap = pos > 1 ? MHP2PScoreManager.Instance.AggregateHighscores[pos - 2].Score - score : 0;
                if (lastNextGlobal != nextGlobalGap)
                {
                    // The title shows only while there is a positive gap to close; otherwise a
                    // transparent colour hides it.
                    if (nextGlobalGap > 0) nextGlobalTitle.Diffuse = MotorHeatTemplate.HUDTitleColor;
                    else nextGlobalTitle.Diffuse = Color.TransparentWhite;

                    lastNextGlobal = nextGlobalGap;
                    nextGlobal.Text = GameMath.LongToString(nextGlobalGap, "#,#");
                    nextGlobal.Diffuse = MotorHeatTemplate.HUDChangedColor;
                }
                nextGlobal.Diffuse = GameMath.Damping(nextGlobal.Diffuse, MotorHeatTemplate.HUDColor, 0.2f, Timer.DefaultTimer.LastIntervalSeconds);
            }

            // Rounds TimeLeft up to whole units of 1000, so the display reaches 0 only once the
            // time is fully gone: 1500 becomes 2, 1000 stays 1 and 0 stays 0.
            uint tl = (uint)((stage.TrafficManager.TimeLeft + 999) / 1000);
            if (lastTimeLeft != tl)
            {
                lastTimeLeft = tl;
                // Shown as minutes and seconds; for example, 75 gives 01:15.
                timeLeft.Text = String.Format("{0:D2}:{1:D2}", (tl / 60), (tl % 60));
                // The tick starts once per new value, so once per second over the last ten values,
                // 9 down to 0.
                if (tl < 10)
                {
                    hurryUpClockAudio.Start();
                }
            }

            // Each whole unit of BoostGauge fills all 20 icons and then moves up a stage. The -1
            // shift makes an exact multiple show a full bar rather than an empty next stage: gauge
            // 1.0 gives 20, stage 0 and 20 icons; 1.5 gives 30, stage 1 and 10 icons; 0 gives
            // stage 0 and 0 icons, because C# integer division and remainder of -1 truncate toward
            // zero.
            int boostDispl = (int)(stage.PlayerCar.BoostGauge * 20);
            int boostStage = (boostDispl - 1) / 20;
            boostDispl = (boostDispl - 1) % 20 + 1;
            Color bColor;
            // Stages 1 to 3 each use one fixed colour. Stage 0 blends between two colours by the
            // gauge value itself, so that colour shifts continuously.
            switch (boostStage)
            {
                case 3: bColor = new Color(255, 255, 255); break;
                case 2: bColor = new Color(151, 247, 255); break;
                case 1: bColor = new Color(76, 173, 213); break;
                default: bColor = Color.Lerp(new Color(255, 50, 50), new Color(126, 255, 70), stage.PlayerCar.BoostGauge); break;
            }

            // Icon colours are rewritten only when the count or the stage changes. The background
            // is recoloured every frame because the stage 0 blend can move without the icon count
            // changing.
            if (boostDispl != lastBoost || boostStage != lastBoostStage)
            {
                lastBoostStage = boostStage;
                lastBoost = boostDispl;

                int i;
                // Icons up to the count take the stage colour; the remaining icons are made
                // transparent.
                for (i = 0; i < boostDispl; i++) boostIcons[i].FirstMaterial.Diffuse = bColor;
                for (; i < 20; i++) boostIcons[i].FirstMaterial.Diffuse = Color.TransparentWhite;
            }
            boostBG.FirstMaterial.Diffuse = bColor;

            // The car's sideways road position, offset by 2, feeds the panels' yaw after
            // Interpolate and a division by 15, so the panels turn as the car moves across the
            // road.
            float lrMove = stage.PlayerCar.RoadPosition.X - 2f;
            lrMove = GameMath.Interpolate(lrMove, 0, 0.35f);
            // A slow sine sway of at most 0.075 radians, added to both yaw and pitch.
            float pitchMove = (float)Math.Sin(Timer.DefaultTimer.TotalTimeSeconds * 0.25f) * 0.075f;
            // Each anchor moves 5% of the way toward its target rotation per frame, which smooths
            // changes over many frames; the right panel's base yaw of -0.2 turns it opposite to
            // the left panels.
            topLeft.Motion.Rotation = Quaternion.Lerp(topLeft.Motion.Rotation, Quaternion.CreateFromYawPitchRoll(0.2f + pitchMove + lrMove / 15f, 0.1f + pitchMove, 0), 0.05f);
            bottomLeft.Motion.Rotation = Quaternion.Lerp(bottomLeft.Motion.Rotation, Quaternion.CreateFromYawPitchRoll(0.2f + pitchMove + lrMove / 15f, -0.1f + pitchMove, 0), 0.05f);
            topRight.Motion.Rotation = Quaternion.Lerp(topRight.Motion.Rotation, Quaternion.CreateFromYawPitchRoll(-0.2f + pitchMove + lrMove / 15f, 0.05f + pitchMove, 0), 0.05f);

            // The shake is rebuilt each frame and added to base positions recomputed from the
            // buffer size, so the offsets never build up and stop as soon as the crash state ends.
            Vector3 screenShake = Vector3.Zero;
            if (stage.StageState == MotorHeat.Logic.Stage.StageState.Crashed)
                screenShake = GameMath.RandomVector3() * new Vector3(2, 2, 1);

            float leftSmallX = -0.35f * Camera2D.PseudoBackBufferWidth;
            float rightSmallX = 0.35f * Camera2D.PseudoBackBufferWidth;
            float topY = 0.25f * Camera2D.PseudoBackBufferHeight;
            float bottomY = -0.25f * Camera2D.PseudoBackBufferHeight;
            topLeft.Motion.Translation = new Vector3(leftSmallX, topY, 0) + screenShake;
            bottomLeft.Motion.Translation = new Vector3(leftSmallX, bottomY, 0) + screenShake;
            topRight.Motion.Translation = new Vector3(rightSmallX, topY, 0) + screenShake;

            base.DoUpdate();
        }
    }
}
