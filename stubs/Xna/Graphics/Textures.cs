// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Graphics.Texture, Texture2D, TextureCube,
// RenderTarget2D, RenderTargetCube (plain: no pixels).
namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class Texture
    {
        internal Texture() { }
    }

    public class Texture2D : Texture
    {
        /// <summary>A blank texture, as the content manager and render targets hand out.</summary>
        internal Texture2D() { }
    }

    public class TextureCube : Texture
    {
        internal TextureCube() { }
    }

    public class RenderTarget2D
    {
        private readonly Texture2D texture = new Texture2D();

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : this(graphicsDevice, width, height, numberLevels, format, MultiSampleType.None, 0) { }

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format,
            MultiSampleType multiSampleType, int multiSampleQuality) { }

        /// <summary>The texture holding what was drawn here: always the same blank texture.</summary>
        public Texture2D GetTexture() => texture;
    }

    public class RenderTargetCube
    {
        private readonly TextureCube texture = new TextureCube();

        public RenderTargetCube(GraphicsDevice graphicsDevice, int size, int numberLevels, SurfaceFormat format) { }

        /// <summary>Always the same blank cube texture.</summary>
        public TextureCube GetTexture() => texture;
    }
}
