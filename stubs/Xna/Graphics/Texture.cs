// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): Texture, Texture2D, RenderTarget,
// RenderTarget2D and ResolveTexture2D. They hold their size and format and no pixels; Dispose only marks them
// disposed.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class GraphicsResource : IDisposable
    {
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    public abstract class Texture : GraphicsResource
    {
        internal Texture() { }
    }

    public class Texture2D : Texture
    {
        internal Texture2D(int width, int height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>The blank texture the content stand-in returns: 1x1 (white).</summary>
        internal static Texture2D CreatePlaceholder()
        {
            return new Texture2D(1, 1);
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    /// <summary>A texture the back buffer is copied into (GraphicsDevice.ResolveBackBuffer).</summary>
    public class ResolveTexture2D : Texture2D
    {
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(width, height)
        {
            if (graphicsDevice == null) throw new ArgumentNullException("graphicsDevice");
        }
    }

    public abstract class RenderTarget : GraphicsResource
    {
        internal RenderTarget(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class RenderTarget2D : RenderTarget
    {
        readonly Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(width, height)
        {
            if (graphicsDevice == null) throw new ArgumentNullException("graphicsDevice");
            texture = new Texture2D(width, height);
        }

        /// <summary>The texture holding what was drawn to this target (the same object each time).</summary>
        public Texture2D GetTexture()
        {
            return texture;
        }
    }
}
