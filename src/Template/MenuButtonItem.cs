/*
 * The visual part of a menu button: a 275×64 highlight rectangle and a text mesh, both added as
 * child render items. Each update shows the highlight only while the button is focused. On gaining
 * focus it tilts the highlight by a small random angle and shrinks the highlight and the whole
 * item from an enlarged scale back to 1 over 125 time units. Button interaction plays a sound, and
 * button removal detaches this element from its parent. Dispose drops both subscriptions.
 */
using Microsoft.Xna.Framework;
using Quasar;
using Quasar.GameUtils.Template;
using Quasar.Global;
using Quasar.GUI;
using Quasar.GUI.Controls.GroupControls;
using Quasar.GUI.Elements;
using Quasar.Meshes;
using Quasar.Meshes.Text;
using ButtonControl = Quasar.GUI.Controls.GroupControls.Button;

namespace MotorHeat.Template
{
    public class MenuButtonItem : GroupControlElement
    {
        private ButtonControl button;
        protected TextMesh text;
        protected Sized2DRectangleMesh bRectangle;

        private RenderItem buttonItem;
        private RenderItem textItem;
        #region Vars for "jello" effect on focused

        /// <summary>
        /// Focus as seen on the previous update, used to detect the moment focus is gained.
        /// </summary>
        private bool wasFocused = false;
        /// <summary>
        /// The time of the last focus gain, in Timer.DefaultTimer.TotalTime units.
        /// </summary>
        private long lastFocusChange = 0;

        #endregion


        public MenuButtonItem(ButtonControl button) : base(button)
        {
            this.bRectangle = new Sized2DRectangleMesh(new Vector2(275, 64),
                                                       Quasar.Textures.TextureManager.Textures["GUI/Menu_SelectedItem"]);

            this.buttonItem = new RenderItem(this.bRectangle);
            base.addChild(this.buttonItem);
            this.buttonItem.Transform.Translation = new Vector3(-37.5f, -10, 0);

            this.text = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1.0f, new Vector2(-140, 0), HorizontalAlignment.LEFT),
                                     30, false);
            // The label is copied once here. DoUpdate does not refresh it.
            this.text.Text = button.Text;
            this.textItem = new RenderItem(this.text);
            base.addChild(this.textItem);
            this.button = button;

            button.OnInteraction += OnInteraction;
            // Both handlers are removed in Dispose.
            button.OnRemoved += OnRemoved;
        }

        void OnRemoved(Quasar.GUI.Control c)
        {
            // If there is no parent, nothing happens.
            if (this.Parent != null)
                this.Parent.removeChild(this);
        }

        protected virtual void OnInteraction(ButtonControl buttonPressed, PlayerIndex whoPressed)
        {
            GameTemplate.InteractionAudio.Start();
        }

        protected override void DoUpdate()
        {
            // Full alpha while focused and zero otherwise, so only the focused button shows its
            // highlight.
            this.bRectangle.FirstMaterial.Alpha = (button.Focused ? 1 : 0);

            // Apply "jello" effect
            if(button.Focused && !wasFocused)
            {
                this.lastFocusChange = Timer.DefaultTimer.TotalTime;
                // The angle is between -0.1 and 0.1 radians about Z. It stays until the next focus
                // gain, because nothing else resets Rotation.
                this.buttonItem.Transform.Rotation = Microsoft.Xna.Framework.Quaternion.CreateFromAxisAngle(Vector3.UnitZ,
                                                                                                             GameMath.Random.NextFloat(-0.1f, 0.1f));
            }

            // Check accummulated time till scale resets to 1
            if (button.Focused)
            {
                // The fraction elapsed/125 goes from 0 to 1 as Interpolate's third argument,
                // starting from 1.5 for the highlight and 1.25 for the item. For example, 50 units
                // after focus gives 0.4. Past 125 the scale is fixed at 1.
                if (Timer.DefaultTimer.TotalTime - lastFocusChange > 125)
                {
                    this.buttonItem.Transform.Scale = Vector3.One;
                    this.Transform.Scale = Vector3.One;
                }
                else
                {
                    this.buttonItem.Transform.Scale = new Vector3(GameMath.Interpolate(1.5f, 1f, (Timer.DefaultTimer.TotalTime - lastFocusChange) / 125f));
                    this.Transform.Scale = new Vector3(GameMath.Interpolate(1.25f, 1f, (Timer.DefaultTimer.TotalTime - lastFocusChange) / 125f));
                }
            }
            else
            {
                this.buttonItem.Transform.Scale = Vector3.One;
                this.Transform.Scale = Vector3.One;
            }

            // Stored after the checks so the next update sees this update's focus as the previous
            // state.
            this.wasFocused = button.Focused;

            // The text is reset to white on every update.
            this.text.FirstMaterial.Diffuse = Vector3.One;

            // And finally update base stuff
            base.DoUpdate();
        }

        public Element Element
        {
            get
            {
                return this;
            }
        }

        public float Height
        {
            get
            {
                return 64;
            }
        }

        public override void Dispose()
        {
            // The null check lets Dispose run more than once, since button is cleared afterwards.
            if (button != null)
            {
                button.OnInteraction -= OnInteraction;
                button.OnRemoved -= OnRemoved;
            }

            button = null;
            base.Dispose();
        }
    }
}
