/*
 * Shows a layout's title text over a tilted highlight sprite and plays a short pop-in. For the
 * first 125 ms after construction, the sprite scales from 3 to 2 and the whole node from 1.25 to
 * 1; after that both hold their final scale. Each update copies the layout's current title into
 * the text and hides the sprite while the title is empty, so later title changes appear.
 */
using System;
using Barrage;
using Barrage.Elements;
using Barrage.Items;
using Barrage.GUI;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Barrage.Meshes;
using Barrage.Textures;
using Barrage.Meshes.Text;
using Barrage.GameUtils.Template;
using Barrage.Items._2D;
using Barrage.Elements.Cameras;
using Barrage.Global;

namespace MotorHeat.Template
{
    class MHLayoutTitle : Node
    {
        private Layout layout;
        private BasicText text;
        private Item splatItem;

        private long startTime;

        public MHLayoutTitle(Layout layout)
        {
            splatItem = new Item(new Sized2DRectangleMesh(new Vector2(275, 64), TextureManager.Textures["GUI/Menu_SelectedItem"]));
            // A random tilt of up to 0.1 radians either way, picked once per instance.
            splatItem.Motion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, GameMath.Random.NextFloat(-0.1f, 0.1f));
            this.addElement(splatItem);

            text = new BasicText(GameTemplate.TitleFont, new TextDrawProperties(1f, Vector2.Zero, HorizontalAlignment.Center), 40);
            Motion.Translation = new Vector3(0, Camera2D.PseudoBackBufferHeight * 0.4f, 0);
            this.layout = layout;
            text.Text = layout.Title;
            ((Item)text).Diffuse = GameTemplate.TitleColor;
            this.addElement(text);

            startTime = Barrage.Global.Timer.DefaultTimer.TotalTime;
        }

        protected override void DoUpdate()
        {
            splatItem.Visible = layout.Title.Length > 0;

            if (Barrage.Global.Timer.DefaultTimer.TotalTime - startTime > 125)
            {
                splatItem.Motion.Scale = new Vector3(2f);
                Motion.Scale = Vector3.One;
            }
            else
            {
                // Progress is elapsed milliseconds divided by 125, so at 50 ms it is 0.4; at
                // exactly 125 ms this branch still runs with progress 1.
                splatItem.Motion.Scale = new Vector3(GameMath.Interpolate(3f, 2f, (Barrage.Global.Timer.DefaultTimer.TotalTime - startTime) / 125.0f));
                Motion.Scale = new Vector3(GameMath.Interpolate(1.25f, 1f, (Barrage.Global.Timer.DefaultTimer.TotalTime - startTime) / 125.0f));
            }

            text.Text = layout.Title;

            base.DoUpdate();
        }
    }
}
