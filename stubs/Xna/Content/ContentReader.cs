// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Content): ContentReader and ContentTypeReader<T>,
// the base of the game's own readers (HeightMapInfoReader). The content stand-in makes its assets itself
// and does not read with them.
using System.IO;

namespace Microsoft.Xna.Framework.Content
{
    /// <summary>Reads an asset's binary data (ReadInt32, ReadSingle, ... from BinaryReader).</summary>
    public sealed class ContentReader : BinaryReader
    {
        internal ContentReader(Stream input)
            : base(input)
        {
        }
    }

    /// <summary>Reads an asset of type T from a ContentReader.</summary>
    public abstract class ContentTypeReader<T>
    {
        protected abstract T Read(ContentReader input, T existingInstance);
    }
}
