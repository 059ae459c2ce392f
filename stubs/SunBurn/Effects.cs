// Stand-in for the SunBurn lighting and rendering engine (SynapseGaming.LightingSystem.Effects and
// .Effects.Forward): the effect interfaces the game tests for and the forward lighting effect, an
// XNA Effect that keeps its diffuse texture and draws nothing.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SynapseGaming.LightingSystem.Effects
{
    public enum TransparencyMode { Clip }

    /// <summary>An effect that chooses its texture addressing.</summary>
    public interface IAddressableEffect
    {
        TextureAddressMode AddressModeU { get; }
        TextureAddressMode AddressModeV { get; }
        TextureAddressMode AddressModeW { get; }
    }

    /// <summary>An effect that takes the object's world, view and projection.</summary>
    public interface IRenderableEffect
    {
        Matrix World { get; set; }
        Matrix View { get; set; }
        Matrix Projection { get; set; }
        bool DoubleSided { get; }
    }

    /// <summary>An effect with transparency.</summary>
    public interface ITransparentEffect
    {
        TransparencyMode TransparencyMode { get; }
        float Transparency { get; }
    }
}

namespace SynapseGaming.LightingSystem.Effects.Forward
{
    /// <summary>SunBurn's forward-rendering material.</summary>
    public class LightingEffect : Effect
    {
        public LightingEffect(GraphicsDevice graphicsDevice)
            : base(graphicsDevice, null)
        {
        }

        public Texture2D DiffuseMapTexture { get; set; }
    }
}
