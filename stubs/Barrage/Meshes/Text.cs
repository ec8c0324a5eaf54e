// Stand-in for the Barrage engine: text, Barrage.Meshes.Text.TextMesh, TextBoxMesh, BasicText and their
// draw properties (real: text drawn with a bitmap font; plain: nothing is drawn, but the text is kept and
// is what the console screen shows for it, unless its colour is fully transparent).
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Barrage.Meshes.Text
{
    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
    }

    public enum VerticalAlignment
    {
        Center,
    }

    /// <summary>Where a line of text goes: scale, position and horizontal alignment.</summary>
    public class TextDrawProperties
    {
        public float Scale = 1f;
        public Vector2 Position;
        public HorizontalAlignment HorizontalAlignment;

        public TextDrawProperties(Vector2 position, HorizontalAlignment alignment) : this(1f, position, alignment) { }

        public TextDrawProperties(float scale, Vector2 position, HorizontalAlignment alignment)
        {
            Scale = scale;
            Position = position;
            HorizontalAlignment = alignment;
        }
    }

    /// <summary>Where a box of wrapped text goes: size, scale, alignments and offset.</summary>
    public class TextBoxDrawProperties
    {
        public HorizontalAlignment HorizontalAlignment;
        public VerticalAlignment VerticalAlignment;
        public Vector2 Size;
        public float Scale = 1f;
        public Vector2 Offset;

        public TextBoxDrawProperties(HorizontalAlignment horizontal, Vector2 size, float scale, VerticalAlignment vertical, Vector2 offset)
        {
            HorizontalAlignment = horizontal;
            Size = size;
            Scale = scale;
            VerticalAlignment = vertical;
            Offset = offset;
        }
    }

    /// <summary>A line of text.</summary>
    public class TextMesh : Mesh
    {
        string text = "";

        public BitmapFont Font { get; set; }
        public TextDrawProperties DrawProperties { get; set; }
        public int MaxCharacters { get; private set; }
        public Vector2 Offset { get; set; }

        public TextMesh(BitmapFont font, TextDrawProperties properties, int maxCharacters)
        {
            Font = font;
            DrawProperties = properties;
            MaxCharacters = maxCharacters;
        }

        public virtual string Text
        {
            get { return text; }
            set { text = value ?? ""; }
        }

        /// <summary>The text, unless it is fully transparent (then a player reads nothing).</summary>
        internal override string ScreenText { get { return Diffuse.A == 0 ? null : text; } }

        /// <summary>Where the text is anchored in its item (for reading order on the console screen).</summary>
        internal virtual Vector2 ScreenPosition
        {
            get { return (DrawProperties == null ? Vector2.Zero : DrawProperties.Position) + Offset; }
        }
    }

    /// <summary>A box of text, wrapped to its size.</summary>
    public class TextBoxMesh : TextMesh
    {
        public TextBoxDrawProperties BoxProperties { get; set; }

        public TextBoxMesh(BitmapFont font, TextBoxDrawProperties properties)
            : base(font, null, 0)
        {
            BoxProperties = properties;
        }

        internal override Vector2 ScreenPosition
        {
            get { return (BoxProperties == null ? Vector2.Zero : BoxProperties.Offset) + Offset; }
        }
    }

    /// <summary>An item showing one line of text.</summary>
    public class BasicText : Item
    {
        readonly TextMesh mesh;


        public BasicText(BitmapFont font, TextDrawProperties properties, int maxCharacters)
        {
            mesh = new TextMesh(font, properties, maxCharacters);
            addMesh(mesh);
        }

        public string Text
        {
            get { return mesh.Text; }
            set { mesh.Text = value; }
        }
    }
}

namespace Barrage.Meshes.Text
{
    /// <summary>Reading order of the texts of one item, for the console screen.</summary>
    internal static class TextScreen
    {
        /// <summary>
        /// The lines a player reads on the given meshes: texts at the same height make one line (left to
        /// right), lines go from top to bottom (2D y grows upwards); a text's own line breaks are kept.
        /// Meshes that are not text meshes but have a screen text come last, in their order.
        /// </summary>
        internal static List<string> Lines(IEnumerable<Mesh> meshes)
        {
            var placed = new List<KeyValuePair<Vector2, string>>();
            var others = new List<string>();
            foreach (Mesh m in meshes)
            {
                string text = m.ScreenText;
                if (string.IsNullOrEmpty(text)) continue;
                TextMesh t = m as TextMesh;
                if (t == null) others.Add(text);
                else placed.Add(new KeyValuePair<Vector2, string>(t.ScreenPosition, text));
            }
            // Top to bottom (by whole units of height), then left to right; equal places keep their order.
            var lines = new List<string>();
            double? rowY = null;
            foreach (var p in placed.OrderByDescending(q => System.Math.Round(q.Key.Y)).ThenBy(q => q.Key.X))
            {
                double y = System.Math.Round(p.Key.Y);
                if (rowY == y) lines[lines.Count - 1] += " " + p.Value;
                else
                {
                    lines.Add(p.Value);
                    rowY = y;
                }
            }
            var result = new List<string>();
            foreach (string line in lines) result.AddRange(line.Split('\n'));
            result.AddRange(others);
            return result;
        }
    }
}
