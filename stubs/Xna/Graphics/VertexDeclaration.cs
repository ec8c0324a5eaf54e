// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Graphics.VertexDeclaration, VertexElement and its
// enums (plain: the layout is never read).
namespace Microsoft.Xna.Framework.Graphics
{
    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements) { }
    }

    public struct VertexElement
    {
        /// <summary>
        /// Keeps none of its arguments, where XNA's VertexElement exposes them as Stream, Offset
        /// and the others.
        /// </summary>
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat,
            VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex) { }
    }

    public enum VertexElementFormat
    {
        Vector2 = 1,
        Vector3 = 2,
        Color = 4,
    }

    public enum VertexElementMethod
    {
        Default = 0,
    }

    public enum VertexElementUsage
    {
        Position = 0,
        Normal = 3,
        TextureCoordinate = 5,
        Tangent = 6,
        Binormal = 7,
        Color = 10,
    }
}
