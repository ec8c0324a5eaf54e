// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Net.PacketWriter, PacketReader and
// NetworkSessionProperties. No other console is ever found, so no packet is made: the score entries'
// Write and Read compile against these.
using System.IO;

namespace Microsoft.Xna.Framework.Net
{
    public class PacketWriter : BinaryWriter
    {
        PacketWriter() { }

        public void Write(Vector2 value) { Write(value.X); Write(value.Y); }
    }

    public class PacketReader : BinaryReader
    {
        PacketReader() : base(Stream.Null) { }

        public Vector2 ReadVector2() => new Vector2(ReadSingle(), ReadSingle());
    }

    /// <summary>Plain: the game only passes null.</summary>
    public sealed class NetworkSessionProperties
    {
    }
}
