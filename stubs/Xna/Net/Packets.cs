// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Net.PacketWriter, PacketReader and
// NetworkSessionProperties. Writer and reader really write and read bytes in memory; nothing is ever sent.
using System.IO;

namespace Microsoft.Xna.Framework.Net
{
    public class PacketWriter : BinaryWriter
    {
        public PacketWriter() : base(new MemoryStream()) { }

        public void Write(Vector2 value) { Write(value.X); Write(value.Y); }

        internal byte[] ToArray() => ((MemoryStream)BaseStream).ToArray();
    }

    public class PacketReader : BinaryReader
    {
        /// <summary>A reader over what <paramref name="written"/> holds, as if it had been sent here (for tests).</summary>
        internal PacketReader(PacketWriter written) : base(new MemoryStream(written.ToArray())) { }

        public Vector2 ReadVector2() => new Vector2(ReadSingle(), ReadSingle());
    }

    /// <summary>Plain: the game only passes null.</summary>
    public sealed class NetworkSessionProperties
    {
    }
}
