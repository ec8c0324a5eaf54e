// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Graphics.GraphicsAdapter, DisplayMode,
// DisplayModeCollection (a fixed list of common display modes; no hardware is asked).
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class GraphicsAdapter
    {
        private GraphicsAdapter() { }

        public static GraphicsAdapter DefaultAdapter { get; } = new GraphicsAdapter();

        public DisplayModeCollection SupportedDisplayModes { get; } = new DisplayModeCollection();
    }

    public sealed class DisplayMode
    {
        internal DisplayMode(int width, int height) { Width = width; Height = height; }

        public int Width { get; }
        public int Height { get; }
    }

    public sealed class DisplayModeCollection
    {
        private static readonly int[,] sizes = { { 640, 480 }, { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 1024 }, { 1920, 1080 } };

        internal DisplayModeCollection() { }

        /// <summary>The modes of the given format, smallest first; 1280x720 is among them.</summary>
        public IEnumerable<DisplayMode> this[SurfaceFormat format]
        {
            get
            {
                for (int i = 0; i < sizes.GetLength(0); i++)
                    yield return new DisplayMode(sizes[i, 0], sizes[i, 1]);
            }
        }
    }
}
