/*
 * Shows a short on-screen banner, a randomly tilted splat image behind a line of title-font text,
 * whenever the stage reports a level pass, a hurry-up or a bonus. The constructor subscribes to
 * those three stage events. Each handler sets the text, plays its sound, tilts the splat and
 * stamps the event time. DoUpdate compares that timestamp with the stage timer to run a brief
 * shrinking pop and to hide the banner after 2000 timer units. Dispose detaches the handlers from
 * the stage and releases the audio objects.
 */
using System;
using Barrage;
using Barrage.Elements;
using Barrage.Meshes.Text;
using Barrage.Global;
using Barrage.Meshes;
using Barrage.Elements.Cameras;
using Barrage.Items;
using Barrage.GameUtils.Template;
using Barrage.Audios;
using Barrage.Language;
using Barrage.Textures;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

using MotorHeat.Logic.Stage;
using MotorHeat.Logic.Entities;

namespace MotorHeat.Items.Game {
    internal class LevelUpNode : Node {

        private Logic.Stage.Stage stage;
        private TextMesh text;
        private Item textItem;
        private Item splatItem;

        private SimpleAudio levelPassedAudio;
        private SimpleAudio hurryUpAudio;
        private GroupedAudio bonusAudio;

        private long lastEventTime = 0;
        private bool isVisible = false;

        public LevelUpNode(Logic.Stage.Stage stage)
            : base() {

            // Added before the text as the node's first element; DoUpdate scales it separately
            // from the whole node.
            splatItem = new Item(new Sized2DRectangleMesh(new Vector2(275, 64), TextureManager.Textures["GUI/Menu_SelectedItem"]));
            addElement(splatItem);

            this.stage = stage;

            // Centered text at size 40. Each event handler replaces the initial string before the
            // banner is shown.
            text = new TextMesh(GameTemplate.TitleFont, new TextDrawProperties(1, Vector2.Zero, HorizontalAlignment.Center), 40);
            text.Text = LanguageManager.Texts["LEVEL_UP"];
            text.Diffuse = GameTemplate.TitleColor;
            textItem = new Item(text);
            addElement(textItem);

            levelPassedAudio = new SimpleAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/LevelUp"));
            hurryUpAudio = new SimpleAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/HurryUp"));

            // These subscriptions keep the stage referring to this node until Dispose removes
            // them.
            stage.OnLevelPassed += OnLevelPassed;
            stage.OnHurryUp += OnHurryUp;
            stage.OnBonus += OnBonus;

            // Places the banner 29% of the pseudo back-buffer height along Y. For example, a
            // height of 720 gives about 209.
            Motion.Translation = new Vector3(0, Barrage.Elements.Cameras.Camera2D.PseudoBackBufferHeight * 0.29f, 0);

            // AutoRandom is off, and OnBonus picks each clip explicitly through SetNextAudio.
            // Clips are added in the order score, time, boost, invulnerability, multiplier.
            bonusAudio = new GroupedAudio();
            bonusAudio.AutoRandom = false;
            bonusAudio.AddAudio(new SimpleAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/ExtraScore")));
            bonusAudio.AddAudio(new SimpleAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/ExtraTime")));
            bonusAudio.AddAudio(new SimpleAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/ExtraBoost")));
            bonusAudio.AddAudio(new SimpleAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/Invulnerability")));
            bonusAudio.AddAudio(new SimpleAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/ExtraMultiplier")));

            isVisible = false;

        }

        /// <summary>
        /// Takes the timestamp from the stage captured in the constructor, not from the sender
        /// argument. A bonus type outside the five listed cases still shows the banner, but the
        /// text keeps whatever it last showed.
        /// </summary>
        private void OnBonus(Logic.Stage.Stage s, Bonus b) {
            isVisible = true;
            lastEventTime = stage.Timer.TotalTime;
            // The clip index is the bonus type's integer value, so the enum order and the AddAudio
            // order in the constructor must stay in step.
            bonusAudio.SetNextAudio((int)b.BonusType);
            bonusAudio.Start();
            // Gives each banner a slightly different tilt about Z, up to 0.1 radians either way.
            splatItem.Motion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, GameMath.Random.NextFloat(-0.1f, 0.1f));
            switch(b.BonusType) {
                case BonusType.Score:
                    text.Text = LanguageManager.Texts["BONUS_EXTRA_SCORE"];
                    break;
                case BonusType.Time:
                    text.Text = LanguageManager.Texts["BONUS_EXTRA_TIME"];
                    break;
                case BonusType.Boost:
                    text.Text = LanguageManager.Texts["BONUS_EXTRA_BOOST"];
                    break;
                case BonusType.Invulnerability:
                    text.Text = LanguageManager.Texts["BONUS_INVULNERABILITY"];
                    break;
                case BonusType.Multiplier:
                    text.Text = LanguageManager.Texts["BONUS_EXTRA_MULTIPLIER"];
                    break;
            }
        }

        /// <summary>
        /// Follows the same steps as OnLevelPassed with the hurry-up sound and text. An event that
        /// arrives while a banner is visible restarts its timer and its pop.
        /// </summary>
        private void OnHurryUp(Logic.Stage.Stage stage) {
            isVisible = true;
            lastEventTime = stage.Timer.TotalTime;
            hurryUpAudio.Start();
            splatItem.Motion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, GameMath.Random.NextFloat(-0.1f, 0.1f));
            text.Text = LanguageManager.Texts["HURRY_UP"];
        }

        private void OnLevelPassed(Logic.Stage.Stage stage) {
            isVisible = true;
            lastEventTime = stage.Timer.TotalTime;
            levelPassedAudio.Start();
            splatItem.Motion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, GameMath.Random.NextFloat(-0.1f, 0.1f));
            text.Text = LanguageManager.Texts["LEVEL_UP"];
        }

        /// <summary>
        /// Timings count stage timer units since the last event. Over the first 125 units the
        /// fraction elapsed/125 runs from 0 to 1, taking the splat's scale from 3 toward 2 and the
        /// node's from 1.25 toward 1. For example, 62.5 units gives a fraction of 0.5. After 125
        /// units both stay at their resting values.
        /// </summary>
        protected override void DoUpdate() {
            if (isVisible) {
                if (stage.Timer.TotalTime - lastEventTime > 125) {
                    splatItem.Motion.Scale = new Vector3(2);
                    Motion.Scale = Vector3.One;
                } else {
                    splatItem.Motion.Scale = new Vector3(GameMath.Interpolate(3, 2, (stage.Timer.TotalTime - lastEventTime) / 125.0f));
                    Motion.Scale = new Vector3(GameMath.Interpolate(1.25f, 1, (stage.Timer.TotalTime - lastEventTime) / 125.0f));
                }

                // After 2000 units the banner ends, and isVisible stays false until the next event
                // handler sets it.
                if (stage.Timer.TotalTime - lastEventTime > 2000) {
                    isVisible = false;
                }
            }

            // Visibility is recomputed each update from both conditions. A banner still within its
            // 2000 units is hidden whenever the stage is not in a playable state.
            Visible = isVisible && stage.IsInPlayableState;
            base.DoUpdate();
        }

        /// <summary>
        /// The null checks and the nulling of each field let Dispose run more than once without
        /// repeating an unsubscribe or a release. The stage's handlers are removed first, so no
        /// event reaches the node after its audio is gone.
        /// </summary>
        public override void Dispose() {
            if (stage != null) {
                stage.OnLevelPassed -= OnLevelPassed;
                stage.OnHurryUp -= OnHurryUp;
                stage.OnBonus -= OnBonus;
                stage = null;
            }

            if (hurryUpAudio != null) {
                hurryUpAudio.Dispose();
                hurryUpAudio = null;
            }

            if (levelPassedAudio != null) {
                levelPassedAudio.Dispose();
                levelPassedAudio = null;
            }

            if (bonusAudio != null) {
                bonusAudio.Dispose();
                bonusAudio = null;
            }

            base.Dispose();
        }

    }
}
