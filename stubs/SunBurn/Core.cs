// Stand-in for the SunBurn lighting and rendering engine (SynapseGaming.LightingSystem.Core): the
// system manager, the per-frame scene state, the scene environment, preferences and the enums the
// game passes. Nothing is rendered; the values given are kept.
using Microsoft.Xna.Framework;

namespace SynapseGaming.LightingSystem.Core
{
    /// <summary>How long a submitted object or light stays: one frame, or until the scene is cleared.</summary>
    public enum ObjectLifeSpan { Frame, Scene }

    /// <summary>Whether an object is drawn and whether it casts shadows.</summary>
    [System.Flags]
    public enum ObjectVisibility { None = 0, Rendered = 1, CastShadows = 2, RenderedAndCastShadows = 3 }

    public enum DetailPreference { High }

    public enum SamplingPreference { Anisotropic }

    /// <summary>Quality settings handed to the managers.</summary>
    public class LightingSystemPreferences
    {
        public DetailPreference EffectDetail { get; set; }
        public DetailPreference PostProcessingDetail { get; set; }
        public DetailPreference ShadowDetail { get; set; }
        public DetailPreference TextureQuality { get; set; }
        public SamplingPreference TextureSampling { get; set; }
        public int MaxAnisotropy { get; set; }
        public float ShadowQuality { get; set; }
    }

    /// <summary>The engine's root object (registered with the game's services in SunBurn).</summary>
    public class LightingSystemManager
    {
        public LightingSystemManager(GameServiceContainer services)
        {
        }

        public void Unload()
        {
        }
    }

    /// <summary>Fog and ambient settings of a scene, loaded as content.</summary>
    public class SceneEnvironment
    {
    }

    /// <summary>The camera and environment of the frame being rendered.</summary>
    public class SceneState
    {
        Matrix view = Matrix.Identity;
        Matrix projection = Matrix.Identity;
        SceneEnvironment environment;

        public void BeginFrameRendering(Matrix view, Matrix projection, GameTime gameTime, SceneEnvironment environment)
        {
            this.view = view;
            this.projection = projection;
            this.environment = environment;
        }

        public void EndFrameRendering()
        {
        }

        /// <summary>The inverse of the frame's view matrix (the camera's world transform).</summary>
        public Matrix ViewToWorld
        {
            get { return Matrix.Invert(view); }
        }
    }
}
