// Stand-in for XNA Framework 3.1: the graphics enums used (Microsoft.Xna.Framework.Graphics.SurfaceFormat,
// MultiSampleType, BufferUsage, IndexElementSize, PrimitiveType); values only, nothing reads them.
namespace Microsoft.Xna.Framework.Graphics
{
    public enum SurfaceFormat
    {
        Color = 1,
    }

    public enum MultiSampleType
    {
        None = 0,
        FourSamples = 4,
    }

    [System.Flags]
    public enum BufferUsage
    {
        None = 0,
        WriteOnly = 8,
    }

    public enum IndexElementSize
    {
        SixteenBits = 0,
    }

    public enum PrimitiveType
    {
        TriangleList = 4,
    }
}
