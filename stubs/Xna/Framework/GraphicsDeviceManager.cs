// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): GraphicsDeviceManager. It makes the headless
// device at once (1280x720) and registers itself as the game's IGraphicsDeviceService; the preferences
// it is given are kept and change nothing.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GraphicsDeviceManager : IGraphicsDeviceService
    {
        public GraphicsDeviceManager(Game game)
        {
            if (game == null) throw new ArgumentNullException("game");
            GraphicsDevice = new GraphicsDevice();
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public ShaderProfile MinimumPixelShaderProfile { get; set; }
        public ShaderProfile MinimumVertexShaderProfile { get; set; }
        public DepthFormat PreferredDepthStencilFormat { get; set; }
    }
}
