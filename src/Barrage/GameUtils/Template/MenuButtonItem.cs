/*
 * A focusable menu entry that pairs a highlight rectangle with a text label and animates them from
 * the focus state of the GroupControls Button it wraps. The constructor builds both child Items
 * and subscribes to the button's interaction and removal events. Each update reads button.Focused:
 * it shows or hides the highlight, detects the frame focus is gained to start a short scale "pop"
 * with a random tilt, and resets the scales once the pop is over. Dispose detaches the event
 * handlers so the button no longer holds this node.
 */
using Barrage.Elements;
using Barrage.GUI.Controls.GroupControls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Meshes.Text;
using Barrage.GUI.Elements;
using Barrage.Meshes;
using Barrage.Textures;
using Barrage.Global;
using Microsoft.Xna.Framework.Input;
using Barrage.GUI;

namespace Barrage.GameUtils.Template
{
    public class MenuButtonItem : Node, GroupControlElement
    {
        private Barrage.GUI.Controls.GroupControls.Button button;
        protected TextMesh text;
        protected Sized2DRectangleMesh bRectangle;
        private Item buttonItem, textItem;

        /// <summary>
        /// Focus state from the previous update and the timer reading when focus was last gained;
        /// together they detect the focus-gained edge and time the pop animation.
        /// </summary>
        private bool wasFocused = false;
        private long lastFocusChange = 0;

        public MenuButtonItem(Barrage.GUI.Controls.GroupControls.Button button)
            :base()
        {
            bRectangle = new Sized2DRectangleMesh(
                new Vector2(275, 64),
                TextureManager.Textures["GUI/Menu_SelectedItem"]);

            buttonItem = new Item(bRectangle);
            this.addElement(buttonItem);
            // Shifts the 275x64 highlight behind the text, which is left-aligned from x = -140 by
            // its draw properties.
            buttonItem.Motion.Translation = new Vector3(-37.5f, -10, 0);

            text = new TextMesh(
                GameTemplate.StandardFont,
                new TextDrawProperties(1.0f, new Vector2(-140.0f, 0.0f), HorizontalAlignment.Left),
                30);

            // The label is copied from the button once; later changes to button.Text do not show
            // up unless a subclass rewrites text.
            text.Text = button.Text;

            textItem = new Item(text);

            this.addElement(textItem);

            this.button = button;
            // Both handlers are removed again in Dispose.
            button.OnInteraction += OnInteraction;
            button.OnRemoved += OnRemoved;
        }

        private void OnRemoved(Barrage.GUI.Control c)
        {
            // Removing the button from its group also takes this node out of the scene tree, if it
            // has been attached.
            if (this.Parent != null)
                Parent.removeElement(this);
        }

        protected virtual void OnInteraction(Barrage.GUI.Controls.GroupControls.Button buttonPressed, Microsoft.Xna.Framework.PlayerIndex whoPressed)
        {
            GameTemplate.InteractionAudio.Start();
        }

        protected override void DoUpdate()
        {
            // Transparent black hides the highlight texture whenever the button is not focused.
            bRectangle.FirstMaterial.Diffuse = (button.Focused ? Color.White : Color.TransparentBlack);

            // True only on the first update after focus is gained, because wasFocused still holds
            // the previous update's state.
            if (button.Focused && !wasFocused)
            {
                lastFocusChange = Timer.DefaultTimer.TotalTime;
                // CreateFromAxisAngle takes radians, so the tilt is at most about 5.7 degrees
                // either way.
                buttonItem.Motion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, GameMath.Random.NextFloat(-0.1f, 0.1f));
            }

            if (button.Focused)
            {
                // The pop lasts 125 units of the default timer; after that both scales are held at
                // one.
                if (Timer.DefaultTimer.TotalTime - lastFocusChange > 125)
                {
                    buttonItem.Motion.Scale = Vector3.One;
                    this.Motion.Scale = Vector3.One;
                }
                else
                {
                    Vector3 scale = new Vector3();
                    // The fraction is the elapsed share of the 125-unit window, e.g. 50 units
                    // after focus gives 50 / 125 = 0.4; the highlight interpolates from 1.5 and
                    // the whole node from 1.25.
                    scale.X = GameMath.Interpolate(1.5f, 1.0f, (Timer.DefaultTimer.TotalTime - lastFocusChange) / 125.0f);
                    scale.Y = scale.X;
                    scale.Z = scale.X;
                    buttonItem.Motion.Scale = scale;

                    scale = new Vector3();
                    scale.X = GameMath.Interpolate(1.25f, 1.0f, (Timer.DefaultTimer.TotalTime - lastFocusChange) / 125.0f);
                    scale.Y = scale.X;
                    scale.Z = scale.X;
                    this.Motion.Scale = scale;
                }
            }
            else
            {
                buttonItem.Motion.Scale = Vector3.One;
                this.Motion.Scale = Vector3.One;
            }

            // Must come after the focus checks so the next update can compare against this frame's
            // state.
            wasFocused = button.Focused;
            text.FirstMaterial.Diffuse = Color.White;
            base.DoUpdate();
        }

        public Barrage.Element Element
        {
            get { return this; }
        }

        public float Height
        {
            // Fixed to match the 64-unit height of the highlight rectangle.
            get { return 64; }
        }

        public override void Dispose()
        {
            // The null check, with button set to null below, lets a second call skip the
            // unsubscribe step.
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
