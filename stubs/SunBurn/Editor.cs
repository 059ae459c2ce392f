// Stand-in for the SunBurn lighting and rendering engine (SynapseGaming.LightingSystem.Editor): the
// in-game scene editor. It never opens here, so it never takes over the camera.
using Microsoft.Xna.Framework;
using SynapseGaming.LightingSystem.Core;

namespace SynapseGaming.LightingSystem.Editor
{
    public class LightingSystemEditor
    {
        public LightingSystemEditor(GameServiceContainer services, GraphicsDeviceManager graphics, Game game)
        {
        }

        /// <summary>Camera speed while editing.</summary>
        public float MoveScale { get; set; }

        public void ApplyPreferences(LightingSystemPreferences preferences)
        {
        }

        /// <summary>True while the editor moves the camera (never here).</summary>
        public bool Update(GameTime gameTime, ref Matrix view, bool editorAttached)
        {
            return false;
        }

        public void BeginFrameRendering(SceneState sceneState)
        {
        }

        public void EndFrameRendering()
        {
        }
    }
}
