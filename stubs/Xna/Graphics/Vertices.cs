// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): vertex and index buffers, vertex
// declarations and elements with their enums, and the vertex structs the game uses.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>Vertex data on the device (the content stand-in's meshes have none).</summary>
    public class VertexBuffer
    {
        internal VertexBuffer() { }
    }

    /// <summary>Index data on the device (the content stand-in's meshes have none).</summary>
    public class IndexBuffer
    {
        internal IndexBuffer() { }
    }

    /// <summary>The layout of one vertex (nothing reads it here, so its elements are not kept).</summary>
    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
        {
        }
    }

    /// <summary>One element of a vertex layout (3.1 form, with method and stream).</summary>
    public struct VertexElement
    {
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat,
            VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex)
        {
        }
    }

    public enum VertexElementFormat { Single, Vector2, Vector3, Color }

    public enum VertexElementMethod { Default }

    public enum VertexElementUsage { Position, Normal, TextureCoordinate, Color }

    /// <summary>A vertex with position and color.</summary>
    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;

        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
        };
    }

    /// <summary>A vertex with position, normal and texture coordinate.</summary>
    public struct VertexPositionNormalTexture
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;

        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
        };
    }
}
