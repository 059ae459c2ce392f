// Stand-in for the SunBurn lighting and rendering engine (SynapseGaming.LightingSystem.Rendering,
// .Rendering.Forward and .Lights): the render manager and its light manager, which keep what is
// submitted (Frame objects until the frame ends, Scene objects until cleared) and draw nothing; the
// post-processing chain; and the SunBurn splash screen, which completes three seconds after it
// first updates.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Lights;

namespace SynapseGaming.LightingSystem.Lights
{
    /// <summary>A set of lights, loaded as content.</summary>
    public class LightRig
    {
    }

    /// <summary>The lights submitted to a render manager.</summary>
    public class LightManager
    {
        readonly List<LightRig> frameRigs = new List<LightRig>();
        readonly List<LightRig> sceneRigs = new List<LightRig>();

        public void Clear()
        {
            frameRigs.Clear();
            sceneRigs.Clear();
        }

        public void SubmitLightRig(LightRig rig, ObjectLifeSpan lifeSpan)
        {
            (lifeSpan == ObjectLifeSpan.Frame ? frameRigs : sceneRigs).Add(rig);
        }

        internal void EndFrame()
        {
            frameRigs.Clear();
        }
    }
}

namespace SynapseGaming.LightingSystem.Rendering
{
    /// <summary>SunBurn's HDR bloom pass.</summary>
    public class HighDynamicRangePostProcessor
    {
        public HighDynamicRangePostProcessor(GraphicsDeviceManager graphics, bool useBackBuffer)
        {
        }
    }

    /// <summary>The chain of post-processors applied to each frame.</summary>
    public class PostProcessManager
    {
        readonly List<HighDynamicRangePostProcessor> processors = new List<HighDynamicRangePostProcessor>();

        public PostProcessManager(GraphicsDeviceManager graphics)
        {
        }

        public void AddPostProcessor(HighDynamicRangePostProcessor processor)
        {
            processors.Add(processor);
        }

        public void ApplyPreferences(LightingSystemPreferences preferences)
        {
        }

        public void Unload()
        {
            processors.Clear();
        }
    }

    /// <summary>The SunBurn logo shown at start-up; DisplayComplete turns true 3 s after its first Update.</summary>
    public class SplashScreenGameComponent : DrawableGameComponent
    {
        const int DisplayMilliseconds = 3000;

        int startTick;
        bool started;

        public SplashScreenGameComponent(Game game, GraphicsDeviceManager graphics)
            : base(game)
        {
        }

        public static bool DisplayComplete { get; private set; }

        public bool ShowDuringDevelopment { get; set; }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (!started)
            {
                started = true;
                startTick = Environment.TickCount;
            }
            if (Environment.TickCount - startTick >= DisplayMilliseconds)
                DisplayComplete = true;
        }
    }
}

namespace SynapseGaming.LightingSystem.Rendering.Forward
{
    /// <summary>Collects the objects and lights of the scene and of each frame; draws nothing.</summary>
    public class RenderManager
    {
        /// <summary>One submitted object.</summary>
        class Submission
        {
            public Model Model;
            public ModelMesh Mesh;
            public ModelMeshPart Part;
            public Effect Effect;
            public Matrix World;
            public Matrix[] BoneTransforms;
            public ObjectVisibility Visibility;
        }

        readonly List<Submission> frameObjects = new List<Submission>();
        readonly List<Submission> sceneObjects = new List<Submission>();
        LightingSystemPreferences preferences;
        SceneState sceneState;

        public RenderManager(GraphicsDeviceManager graphics)
        {
            LightManager = new LightManager();
        }

        public LightManager LightManager { get; private set; }

        public void ApplyPreferences(LightingSystemPreferences preferences)
        {
            this.preferences = preferences;
        }

        public void SubmitRenderableObject(Model model, Matrix world, ObjectVisibility visibility, ObjectLifeSpan lifeSpan)
        {
            Keep(new Submission { Model = model, World = world, Visibility = visibility }, lifeSpan);
        }

        public void SubmitRenderableObject(Model model, ModelMesh mesh, Matrix world, ObjectVisibility visibility,
            ObjectLifeSpan lifeSpan)
        {
            Keep(new Submission { Model = model, Mesh = mesh, World = world, Visibility = visibility }, lifeSpan);
        }

        public void SubmitRenderableObject(Model model, ModelMesh mesh, ModelMeshPart part, Effect effect, Matrix world,
            ObjectVisibility visibility, ObjectLifeSpan lifeSpan)
        {
            Keep(new Submission { Model = model, Mesh = mesh, Part = part, Effect = effect, World = world,
                Visibility = visibility }, lifeSpan);
        }

        public void SubmitRenderableObject(Model model, Matrix meshToObject, Matrix world, Matrix[] boneTransforms,
            ObjectVisibility visibility, ObjectLifeSpan lifeSpan)
        {
            Keep(new Submission { Model = model, World = meshToObject * world, BoneTransforms = boneTransforms,
                Visibility = visibility }, lifeSpan);
        }

        void Keep(Submission submission, ObjectLifeSpan lifeSpan)
        {
            (lifeSpan == ObjectLifeSpan.Frame ? frameObjects : sceneObjects).Add(submission);
        }

        public void BeginFrameRendering(SceneState sceneState)
        {
            this.sceneState = sceneState;
        }

        public void Render()
        {
        }

        /// <summary>Ends the frame: the objects and lights submitted for it are dropped.</summary>
        public void EndFrameRendering()
        {
            frameObjects.Clear();
            LightManager.EndFrame();
            sceneState = null;
        }

        /// <summary>Drops every submitted object.</summary>
        public void Clear()
        {
            frameObjects.Clear();
            sceneObjects.Clear();
        }

        /// <summary>Drops every submitted object and light.</summary>
        public void Unload()
        {
            Clear();
            LightManager.Clear();
        }
    }
}
