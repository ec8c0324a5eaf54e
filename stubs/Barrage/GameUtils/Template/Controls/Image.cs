// Stand-in for the Barrage engine: Barrage.GameUtils.Template.Controls.Image, a picture on a layout
// (real: its texture, position and size kept; plain: drawn by nobody, it shows no text).
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Barrage.GUI;

namespace Barrage.GameUtils.Template.Controls
{
    public class Image : Control
    {
        public const string Type = "Image";
        public override string ControlType { get { return Type; } }

        public Texture Texture { get; set; }
        /// <summary>Centre of the picture, in the 2D camera's units.</summary>
        public Vector2 Position { get; set; }
        public Vector2 Size { get; set; }

        public Image(Texture texture, Layout layout) : base(layout)
        {
            Texture = texture;
        }
    }
}
