// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Graphics.VertexBuffer and IndexBuffer
// (plain: data is never stored or drawn).
namespace Microsoft.Xna.Framework.Graphics
{
    public class VertexBuffer
    {
        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage) { }

        public void SetData<T>(T[] data) where T : struct { }
    }

    public class IndexBuffer
    {
        public IndexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage, IndexElementSize elementSize) { }

        public void SetData<T>(T[] data) where T : struct { }
    }
}
