// Stand-in for the Barrage engine: bitmap fonts, Barrage.Meshes.Text.BitmapFont and BitmapFontManager
// (real: glyph textures that text meshes draw with; plain: a font is only its name).
using Barrage.Textures;

namespace Barrage.Meshes.Text
{
    public class BitmapFont
    {
        public string Name { get; private set; }

        public BitmapFont(string name) { Name = name; }
    }

    public static class BitmapFontManager
    {
        static readonly AssetTable<BitmapFont> fonts = new AssetTable<BitmapFont>(n => new BitmapFont(n));

        /// <summary>Fonts by name.</summary>
        public static AssetTable<BitmapFont> Fonts { get { return fonts; } }
    }
}

