// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Net): PacketReader and PacketWriter, the binary reader and
// writer of network packets, here over a memory stream (this build has no network peers).
using System.IO;

namespace Microsoft.Xna.Framework.Net
{
    public class PacketReader : BinaryReader
    {
        public PacketReader() : base(new MemoryStream()) { }
    }

    public class PacketWriter : BinaryWriter
    {
        public PacketWriter() : base(new MemoryStream()) { }
    }
}
