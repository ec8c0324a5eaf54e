// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Graphics.GraphicsDevice, RenderState, VertexStream,
// VertexStreamCollection (plain: state is kept as values, drawing does nothing).
namespace Microsoft.Xna.Framework.Graphics
{
    public class GraphicsDevice
    {
        /// <summary>
        /// Takes no adapter, window or presentation parameters, unlike XNA's constructor, which
        /// needs them.
        /// </summary>
        public GraphicsDevice() { }

        public RenderState RenderState { get; } = new RenderState();
        public VertexDeclaration VertexDeclaration { get; set; }
        public VertexStreamCollection Vertices { get; } = new VertexStreamCollection();
        public IndexBuffer Indices { get; set; }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex,
            int numVertices, int startIndex, int primitiveCount) { }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset,
            int numVertices, int[] indexData, int indexOffset, int primitiveCount) where T : struct { }
    }

    public sealed class RenderState
    {
        internal RenderState() { }

        /// <summary>
        /// DepthBias is the only render state kept, where XNA's RenderState has many more.
        /// </summary>
        public float DepthBias { get; set; }
    }

    public sealed class VertexStream
    {
        internal VertexStream() { }

        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride) { }
    }

    public sealed class VertexStreamCollection
    {
        private readonly VertexStream[] streams = { new VertexStream(), new VertexStream(), new VertexStream(), new VertexStream() };

        internal VertexStreamCollection() { }

        public VertexStream this[int index] => streams[index];
    }
}
