// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): GraphicsDevice with its state
// objects (RenderState, SamplerStates, Vertices), Viewport and IGraphicsDeviceService. The device draws
// nothing: it keeps the state it is given, and clears and draw calls do nothing.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>A headless device with a 1280x720 back buffer.</summary>
    public class GraphicsDevice
    {
        internal GraphicsDevice()
        {
            Viewport = new Viewport(0, 0, 1280, 720);
            RenderState = new RenderState();
            SamplerStates = new SamplerStateCollection();
            Vertices = new VertexStreamCollection();
        }

        public Viewport Viewport { get; private set; }
        public RenderState RenderState { get; private set; }
        public SamplerStateCollection SamplerStates { get; private set; }
        public VertexStreamCollection Vertices { get; private set; }
        public IndexBuffer Indices { get; set; }
        public VertexDeclaration VertexDeclaration { get; set; }

        public void Clear(Color color) { }
        public void Clear(ClearOptions options, Color color, float depth, int stencil) { }

        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget) { }

        public void ResolveBackBuffer(ResolveTexture2D resolveTarget) { }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex,
            int numVertices, int startIndex, int primitiveCount) { }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset,
            int primitiveCount) where T : struct { }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset,
            int numVertices, int[] indexData, int indexOffset, int primitiveCount) where T : struct { }
    }

    /// <summary>What a service provider hands out to reach the device.</summary>
    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    /// <summary>The area drawn to; the title safe area is its inner 80 percent, as on the console.</summary>
    public struct Viewport
    {
        internal Viewport(int x, int y, int width, int height)
            : this()
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int X { get; private set; }
        public int Y { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }

        public float AspectRatio
        {
            get { return Height == 0 ? 0f : (float)Width / Height; }
        }

        public Rectangle TitleSafeArea
        {
            get { return new Rectangle(X + Width / 10, Y + Height / 10, Width * 8 / 10, Height * 8 / 10); }
        }

        /// <summary>Projects a point from object space to screen space (depth range 0 to 1).</summary>
        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix m = world * view * projection;
            Vector3 v = Vector3.Transform(source, m);
            float w = source.X * m.M14 + source.Y * m.M24 + source.Z * m.M34 + m.M44;
            if (w != 0f)
                v /= w;
            return new Vector3((v.X + 1f) * 0.5f * Width + X, (1f - v.Y) * 0.5f * Height + Y, v.Z);
        }
    }

    /// <summary>Fixed-function state, kept and never applied; defaults as on a fresh device.</summary>
    public class RenderState
    {
        internal RenderState()
        {
            SourceBlend = Blend.One;
            DestinationBlend = Blend.Zero;
            BlendFunction = BlendFunction.Add;
            DepthBufferEnable = true;
            DepthBufferWriteEnable = true;
            AlphaFunction = CompareFunction.Always;
            CullMode = CullMode.CullCounterClockwiseFace;
        }

        public bool AlphaBlendEnable { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
        public BlendFunction BlendFunction { get; set; }
        public bool DepthBufferEnable { get; set; }
        public bool DepthBufferWriteEnable { get; set; }
        public bool AlphaTestEnable { get; set; }
        public int ReferenceAlpha { get; set; }
        public CompareFunction AlphaFunction { get; set; }
        public CullMode CullMode { get; set; }
        public bool PointSpriteEnable { get; set; }
    }

    /// <summary>Texture sampling state of one sampler.</summary>
    public class SamplerState
    {
        internal SamplerState()
        {
            MagFilter = TextureFilter.Linear;
            MinFilter = TextureFilter.Linear;
            MipFilter = TextureFilter.Linear;
            MaxAnisotropy = 1;
        }

        public TextureFilter MagFilter { get; set; }
        public TextureFilter MinFilter { get; set; }
        public TextureFilter MipFilter { get; set; }
        public int MaxAnisotropy { get; set; }
        public TextureAddressMode AddressU { get; set; }
        public TextureAddressMode AddressV { get; set; }
        public TextureAddressMode AddressW { get; set; }
    }

    /// <summary>The device's 16 samplers.</summary>
    public sealed class SamplerStateCollection
    {
        readonly SamplerState[] samplers = new SamplerState[16];

        internal SamplerStateCollection()
        {
            for (int i = 0; i < samplers.Length; i++)
                samplers[i] = new SamplerState();
        }

        public SamplerState this[int index] { get { return samplers[index]; } }
    }

    /// <summary>One vertex stream; the headless device reads none, so its source is not kept.</summary>
    public class VertexStream
    {
        internal VertexStream() { }

        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride)
        {
        }
    }

    /// <summary>The device's 16 vertex streams.</summary>
    public sealed class VertexStreamCollection
    {
        readonly VertexStream[] streams = new VertexStream[16];

        internal VertexStreamCollection()
        {
            for (int i = 0; i < streams.Length; i++)
                streams[i] = new VertexStream();
        }

        public VertexStream this[int index] { get { return streams[index]; } }
    }
}
