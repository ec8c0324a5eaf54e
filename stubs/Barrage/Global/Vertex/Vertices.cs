// Stand-in for the Barrage engine: vertex formats, Barrage.Global.Vertex.VertexNormalMap and
// VertexPositionColorUV (real: vertices for the engine's shaders; plain: the same fields and layout,
// which nothing draws).
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Global;

namespace Barrage.Global.Vertex
{
    /// <summary>Position, texture coordinate and tangent frame (for normal mapping).</summary>
    public struct VertexNormalMap
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;
        public Vector3 Normal;
        public Vector3 Tangent;
        public Vector3 Binormal;

        public VertexNormalMap(Vector3 position, Vector2 textureCoordinate, Vector3 normal, Vector3 tangent, Vector3 binormal)
        {
            Position = position;
            TextureCoordinate = textureCoordinate;
            Normal = normal;
            Tangent = tangent;
            Binormal = binormal;
        }

        public const int SizeBytes = 56;

        static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
            new VertexElement(0, 20, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 32, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Tangent, 0),
            new VertexElement(0, 44, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Binormal, 0),
        };

        static VertexDeclaration declaration;
        public static VertexDeclaration Declaration
        {
            get { return declaration ?? (declaration = new VertexDeclaration(Engine.Device, VertexElements)); }
        }
    }

    /// <summary>Position, colour and texture coordinate.</summary>
    public struct VertexPositionColorUV
    {
        public Vector3 Position;
        public Color Color;
        public Vector2 UV;

        static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
            new VertexElement(0, 16, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
        };

        static VertexDeclaration declaration;
        public static VertexDeclaration Declaration
        {
            get { return declaration ?? (declaration = new VertexDeclaration(Engine.Device, VertexElements)); }
        }
    }
}
