/*
 * Shows the race countdown on the HUD: a number over a splat image while the stage is starting,
 * then the GO text for the first second of play, with a sound for each step. The constructor
 * builds the splat and text items, loads four sounds and subscribes to the stage's start event.
 * DoUpdate polls the stage's state and timers each frame to pick the text, the visibility and a
 * scale pulse. Dispose removes the event handler and frees the sounds.
 */
using Microsoft.Xna.Framework;
using Barrage.Audios;
using Barrage;
using Barrage.Elements;
using Barrage.GameUtils.Template;
using Barrage.Global;
using Barrage.Language;
using Barrage.Meshes;
using Barrage.Meshes.Text;
using Barrage.Textures;
using MotorHeat.Logic.Stage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Global = Barrage.Global;

namespace MotorHeat.Items.Game
{
    class CountdownNode : Node
    {
        private Stage stage;

        private TextMesh text;
        private Item textItem;

        private Item splatItem;

        /// <summary>
        /// Indexed by the number shown: slot 0 plays from the stage start event, and slots 1 to 3
        /// play when the shown number changes to that value.
        /// </summary>
        private SimpleAudio[] countdownAudios;

        public CountdownNode(Stage stage)
        {
            // A 96-unit square drawn behind the number. DoUpdate gives it a new random Z rotation
            // for each new number and pulses its scale.
            Sized2DRectangleMesh r = new Sized2DRectangleMesh(new Vector2(96), TextureManager.Textures["HUD/Countdown_Splat"]);
            this.splatItem = new Item(r);
            this.addElement(this.splatItem);

            this.stage = stage;

            this.text = new TextMesh(GameTemplate.TitleFont, new TextDrawProperties(1, Vector2.Zero, 
                HorizontalAlignment.Center), 5);
            this.text.Diffuse = GameTemplate.TitleColor;
            this.text.Offset = new Vector2(0, 10);
            this.textItem = new Item(this.text);
            this.addElement(this.textItem);

            this.countdownAudios = new SimpleAudio[4];
            this.countdownAudios[0] = new SimpleAudio(Global.Engine.ContentManager.Load<SoundEffect>("Sounds/Countdown0"));
            this.countdownAudios[1] = new SimpleAudio(Global.Engine.ContentManager.Load<SoundEffect>("Sounds/Countdown1"));
            this.countdownAudios[2] = new SimpleAudio(Global.Engine.ContentManager.Load<SoundEffect>("Sounds/Countdown2"));
            this.countdownAudios[3] = new SimpleAudio(Global.Engine.ContentManager.Load<SoundEffect>("Sounds/Countdown3"));

            // Subscribed here and removed in Dispose, so the stage stops calling this node once it
            // is disposed.
            this.stage.OnStageStart += this.OnStageStart;
        }

        private void OnStageStart(Stage stage)
        {
            this.countdownAudios[0].Start();
        }

        /// <summary>
        /// Starts at -2, which no non-negative time left can produce (secondsLeft is at least 1
        /// then), so the first Starting frame sets the text.
        /// </summary>
        private int lastSecondsLeft = -2;

        protected override void DoUpdate()
        {
            if (this.stage.StageState == StageState.Starting)
            {
                this.Visible = true;
                long millisecondsLeft = this.stage.CountdownTimeLeft;
                // Rounds up to the number shown: 2500 ms gives 3, 999 ms gives 1 and 3000 ms gives
                // 4.
                int secondsLeft = (int)(millisecondsLeft / 1000) + 1;
                if (secondsLeft != this.lastSecondsLeft)
                {
                    this.text.Text = secondsLeft.ToString();
                    this.lastSecondsLeft = secondsLeft;

                    // Values of 4 and above have no sound, so at 3500 ms left the 4 appears
                    // silently.
                    if (this.lastSecondsLeft < this.countdownAudios.Length)
                    {
                        this.countdownAudios[this.lastSecondsLeft].Start();
                    }
                    this.splatItem.Motion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, Global.GameMath.RandomAngle());
                }

                // w is the part of the current second still left. Because the time counts down, w
                // from 999 to 750 is the first 250 ms after a number appears. During that span the
                // factor (1000 - w) / 250 runs from 0.004 to 1 and scales the splat between 3 and
                // 1 and the node between 2 and 1. After it, both are held at 1.
                uint w = (uint)(millisecondsLeft % 1000);
                if (w < 750)
                {
                    this.splatItem.Motion.Scale = new Vector3(1);
                    this.Motion.Scale = Vector3.One;
                }
                else
                {
                    this.splatItem.Motion.Scale = new Vector3(Global.GameMath.Interpolate(3, 1, (1000 - w) / 250f));
                    this.Motion.Scale = new Vector3(Global.GameMath.Interpolate(2, 1, (1000 - w) / 250f));
                }
            }
            else if (stage.IsInPlayableState && stage.Timer.TotalTime <= 1000L)
            {
                long t = stage.Timer.TotalTime;
                if (t > 250L)
                {
                    this.splatItem.Motion.Scale = new Vector3(1);
                    this.Motion.Scale = Vector3.One;
                }
                else
                {
                    this.splatItem.Motion.Scale = new Vector3(Global.GameMath.Interpolate(3, 1, t / 250f));
                    this.Motion.Scale = new Vector3(Global.GameMath.Interpolate(2, 1, t / 250f));
                }

                this.text.Text = LanguageManager.Texts["GO"];
                this.Visible = true;
            }
            else
            {
                this.Visible = false;
            }

            base.DoUpdate();
        }

        public override void Dispose()
        {
            // Nulling the stage and the sound array makes a second Dispose call skip these steps.
            if (this.stage != null)
            {
                this.stage.OnStageStart -= this.OnStageStart;
                this.stage = null;
            }

            if (this.countdownAudios != null)
            {
                for (int i = 0; i < this.countdownAudios.Length; i++)
                {
                    this.countdownAudios[i].Dispose();
                }
                this.countdownAudios = null;
            }
            
            base.Dispose();
        }
    }
}
