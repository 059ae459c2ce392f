/*
 * Static wrapper around the SunBurn lighting system that holds one shared set of managers, scene
 * state and preferences for the whole game. Init creates the lighting manager and editor, and Load
 * must follow once the graphics device exists to build the render manager, scene state,
 * preferences and an HDR post processor; LoadScene then swaps in a light rig and environment. Each
 * frame, callers submit objects to the render manager or queue translucent ones, then call Render.
 * Render records the camera, opens the scene state, editor and render manager frames, draws the
 * lit scene, then queued translucent objects and the sky dome, and closes the frames in reverse
 * order.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Design;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Editor;
using SynapseGaming.LightingSystem.Effects;
using SynapseGaming.LightingSystem.Effects.Forward;
using SynapseGaming.LightingSystem.Lights;
using SynapseGaming.LightingSystem.Rendering;
using SynapseGaming.LightingSystem.Rendering.Forward;

namespace AvatarWrapper
{
    public class SunBurn
    {
        /// <summary>
        /// Filled by SubmitAdditiveBlendObject and drained once per frame by RenderAdditiveObjects.
        /// </summary>
        static Queue<AdditiveObject> additiveObjectQueue = new Queue<AdditiveObject>();
        /// <summary>
        /// Objects from SubmitNonSunBurnObject, split by lifespan into these two lists.
        /// </summary>
        static List<NonSunBurnRenderableObject> FrameObjects = new List<NonSunBurnRenderableObject>();
        static List<NonSunBurnRenderableObject> SceneObjects = new List<NonSunBurnRenderableObject>();
        public static LightingSystemManager lightingSystemManager;
        public static RenderManager renderManager;
        public static LightingSystemEditor editor;
        public static SceneState sceneState;
        public static SceneEnvironment environment;
        public static LightingSystemPreferences preferences;
        public static SplashScreenGameComponent splashScreenGameComponent;
        public static PostProcessManager postProcessManager;
        public static GraphicsDeviceManager GraphicsDeviceManager { get { return graphicsDeviceManager; } }
        

        private static BasicEffect basicEffect;
        private static GraphicsDeviceManager graphicsDeviceManager;
        private static ContentManager content;
        /// <summary>
        /// Camera of the latest Render call. SubmitAlphaObject draws with these, and Render sets
        /// them before RenderAdditiveObjects so queued objects use the current frame's camera.
        /// </summary>
        private static Matrix prevView;
        private static Matrix prevProjection;
        /// <summary>
        /// Must run before Load, which uses the editor and graphicsDeviceManager stored here.
        /// </summary>
        public static void Init(GameServiceContainer Services, GraphicsDeviceManager graphics, Game game)
        {
            lightingSystemManager = new LightingSystemManager(Services);
            editor = new LightingSystemEditor(Services, graphics, game);
            graphicsDeviceManager = graphics;
        }

        public static void Load(Game game, ContentManager Content, GameComponentCollection Components, GameServiceContainer Services)
        {
            content = Content;
            // The graphics device must already exist when this runs, so Load belongs after device
            // creation.
            basicEffect = new BasicEffect(graphicsDeviceManager.GraphicsDevice, null);
            // Requires shader model 3.0 and a depth buffer with 24 depth bits and 8 stencil bits.
            graphicsDeviceManager.MinimumPixelShaderProfile = ShaderProfile.PS_3_0;
            graphicsDeviceManager.MinimumVertexShaderProfile = ShaderProfile.VS_3_0;
            graphicsDeviceManager.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;
            renderManager = new RenderManager(graphicsDeviceManager);
            sceneState = new SceneState();

            editor.MoveScale = 200;

            preferences = new LightingSystemPreferences();
            preferences.EffectDetail = DetailPreference.High;
            preferences.MaxAnisotropy = 4;
            preferences.PostProcessingDetail = DetailPreference.High;
            preferences.ShadowDetail = DetailPreference.High;
            preferences.ShadowQuality = 1f;
            preferences.TextureQuality = DetailPreference.High;
            preferences.TextureSampling = SamplingPreference.Anisotropic;

            postProcessManager = new PostProcessManager(graphicsDeviceManager);
            postProcessManager.AddPostProcessor(new HighDynamicRangePostProcessor(graphicsDeviceManager, false));

            // The same preferences object is pushed to the post processor, the render manager and
            // the editor so they all use one detail level.
            postProcessManager.ApplyPreferences(preferences);
            renderManager.ApplyPreferences(preferences);
            editor.ApplyPreferences(preferences);
        }
        /// <summary>
        /// Does nothing until Load has created the render manager. Old lights are cleared before
        /// the new rig is submitted with Scene lifespan, so the rig persists across frames until
        /// the next LoadScene.
        /// </summary>
        public static void LoadScene(string lightRigPath, string environmentPath)
        {
            if (renderManager != null)
            {
                renderManager.LightManager.Clear();

                LightRig testLights = content.Load<LightRig>(lightRigPath);
                renderManager.LightManager.SubmitLightRig(testLights, ToSunBurnLifeSpan(ObjectLifeSpan.Scene));

               environment = content.Load<SceneEnvironment>(environmentPath);
            }
        }
        public static void Unload()
        {
            if (renderManager != null)
                renderManager.Unload();
            if (lightingSystemManager != null)
                lightingSystemManager.Unload();
            if (postProcessManager != null)
                postProcessManager.Unload();
        }
        /// <summary>
        /// Lets the editor adjust the view matrix in place and returns the editor's result
        /// unchanged.
        /// </summary>
        public static bool Update(GameTime gameTime, ref Matrix View)
        {
            return editor.Update(gameTime, ref View, false);

        }
        /// <summary>
        /// Frame maps to Frame; every other value maps to Scene.
        /// </summary>
        static SynapseGaming.LightingSystem.Core.ObjectLifeSpan ToSunBurnLifeSpan(AvatarWrapper.ObjectLifeSpan lifespan)
        {
            if (lifespan == ObjectLifeSpan.Frame)
                return SynapseGaming.LightingSystem.Core.ObjectLifeSpan.Frame;
            return SynapseGaming.LightingSystem.Core.ObjectLifeSpan.Scene;
        }

        /// <summary>
        /// Neither flag gives None; for example CastShadows true and Rendered false gives
        /// CastShadows only.
        /// </summary>
        static ObjectVisibility GetObjectVisibility(bool CastShadows, bool Rendered)
        {
            ObjectVisibility visibility = ObjectVisibility.None;

            if (CastShadows && Rendered)
                visibility = ObjectVisibility.RenderedAndCastShadows;
            else if (CastShadows && Rendered == false)
                visibility = ObjectVisibility.CastShadows;
            else if (CastShadows == false)
            {
                if (Rendered == true)
                    visibility = ObjectVisibility.Rendered;
            }
            return visibility;


        }
        public static void SubmitRenderableObject(Model model, Matrix world, bool CastShadows, bool Rendered, ObjectLifeSpan lifespan)
        {

            ObjectVisibility visibility = GetObjectVisibility(CastShadows, Rendered);
            renderManager.SubmitRenderableObject(model, world, visibility, ToSunBurnLifeSpan(lifespan));

        }
        /// <summary>
        /// The effect is used as a LightingEffect; any other type leaves l null. The texture is set
        /// on that one effect instance, so every part of the model is drawn with it.
        /// </summary>
        public static void SubmitRenderableObject(Model model, Effect effect, Texture2D texture, Matrix world, bool CastShadows, bool Rendered, ObjectLifeSpan lifespan)
        {
            LightingEffect l = effect as LightingEffect;
            l.DiffuseMapTexture = texture;

            ObjectVisibility visibility = GetObjectVisibility(CastShadows, Rendered);

            foreach(ModelMesh mesh in model.Meshes)
                foreach(ModelMeshPart part in mesh.MeshParts)
                {
                    renderManager.SubmitRenderableObject(model, mesh, part, l, world, visibility, ToSunBurnLifeSpan(lifespan));
                }

            
        }

        /// <summary>
        /// Submits the bone transforms together with an identity matrix ahead of the world matrix.
        /// </summary>
        public static void SubmitRenderableObject(Model model, Matrix world, Matrix[] boneTransforms, bool CastShadows, bool Rendered, ObjectLifeSpan lifespan)
        {
            ObjectVisibility visibility = GetObjectVisibility(CastShadows, Rendered);
            renderManager.SubmitRenderableObject(model, Matrix.Identity, world, boneTransforms, visibility, ToSunBurnLifeSpan(lifespan));
        }
		public static void SubmitRenderableObject(Model model, ModelMesh mesh, Matrix world, bool CastShadows, bool Rendered, ObjectLifeSpan lifeSpan)
		{
			ObjectVisibility visibility = GetObjectVisibility(CastShadows, Rendered);
			renderManager.SubmitRenderableObject(model, mesh, world, visibility, ToSunBurnLifeSpan(lifeSpan));
		} 

        

		/// <summary>
		/// Only queues the object; it is drawn in the next RenderAdditiveObjects call.
		/// </summary>
		public static void SubmitAdditiveBlendObject(Model model, Matrix world, Matrix[] absoluteBoneTransforms, bool CastShadows, float alpha)
		{
			AdditiveObject additive = new AdditiveObject(model, world, absoluteBoneTransforms, CastShadows);
			additive.Alpha = alpha;
			additiveObjectQueue.Enqueue(additive);
		}

        /// <summary>
        /// Saves the blend state, switches to source-alpha over inverse-source-alpha blending and
        /// turns off depth writes while queued objects draw. Blend settings are restored from the
        /// saved values, but depth writes are set back to true rather than to a saved value.
        /// </summary>
        public static void RenderAdditiveObjects()
        {
            bool alphaBlendEnable = GraphicsDeviceManager.GraphicsDevice.RenderState.AlphaBlendEnable;
            Blend sourceBlend = GraphicsDeviceManager.GraphicsDevice.RenderState.SourceBlend;
            Blend destBlend = GraphicsDeviceManager.GraphicsDevice.RenderState.DestinationBlend;

            GraphicsDeviceManager.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            GraphicsDeviceManager.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            GraphicsDeviceManager.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            GraphicsDeviceManager.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;

            foreach (var additive in additiveObjectQueue)
            {

                SubmitAlphaObject(additive.model, additive.world, additive.AbsoluteBoneTransforms, additive.CastShadows, additive.Alpha, ObjectLifeSpan.Frame);
            }
            // Clearing after drawing means each queued object is drawn in a single frame only.
            additiveObjectQueue.Clear();

            GraphicsDeviceManager.GraphicsDevice.RenderState.AlphaBlendEnable = alphaBlendEnable;
            GraphicsDeviceManager.GraphicsDevice.RenderState.SourceBlend = sourceBlend;
            GraphicsDeviceManager.GraphicsDevice.RenderState.DestinationBlend = destBlend;
            GraphicsDeviceManager.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;

        }


		/// <summary>
		/// Draws at once with the shared BasicEffect instead of going through the render manager.
		/// Every mesh part's effect is read as a LightingEffect to take its diffuse texture, and
		/// AbsoluteBoneTransforms needs an entry for every bone index a mesh uses, as filled by
		/// CopyAbsoluteBoneTransformsTo.
		/// </summary>
		public static void SubmitAlphaObject(Model model, Matrix world, Matrix[] AbsoluteBoneTransforms, bool CastShadows, float alpha, ObjectLifeSpan lifespan)
		{
			basicEffect.Alpha = alpha;
			basicEffect.View = prevView;
			basicEffect.Projection = prevProjection;
			basicEffect.World = world;
		   
			basicEffect.TextureEnabled = true;

			foreach (ModelMesh mesh in model.Meshes)
			{
				// Mesh-to-object transform taken from the mesh's parent bone.
				Matrix meshoff = AbsoluteBoneTransforms[mesh.ParentBone.Index];
				foreach (ModelMeshPart meshpart in mesh.MeshParts)
				{
					LightingEffect l = meshpart.Effect as LightingEffect;
					basicEffect.Texture = l.DiffuseMapTexture;
					RenderMeshPart(mesh, meshpart, meshoff, basicEffect, true, true, true, world, prevView, prevProjection);
				}
			}
		}

		

		/// <summary>
		/// Draws one mesh part straight on the device. It sets up the first eight samplers, the
		/// effect's matrices, culling and optional alpha test, then runs every pass of the current
		/// technique over the part's index range.
		/// </summary>
		public static void RenderMeshPart(ModelMesh mesh, ModelMeshPart meshpart, Matrix meshtoobj, Effect effect, bool setviewprojection, bool flipculling, bool allowalphatest, Matrix world, Matrix view, Matrix projection)
		{

			GraphicsDevice d = graphicsDeviceManager.GraphicsDevice;


			for (int i = 0; i < 8; i++)
			{
				var sampler = d.SamplerStates[i];
				sampler.MagFilter = TextureFilter.Anisotropic;
				sampler.MinFilter = TextureFilter.Anisotropic;
				sampler.MipFilter = TextureFilter.Linear;
				sampler.MaxAnisotropy = 4;
				// Effects that expose address modes keep them; all others get Wrap on all three
				// axes.
				if (effect is IAddressableEffect)
				{

					var addressable = effect as IAddressableEffect;

					sampler.AddressU = addressable.AddressModeU;
					sampler.AddressV = addressable.AddressModeV;
					sampler.AddressW = addressable.AddressModeW;
				}
				else
				{
					sampler.AddressU = TextureAddressMode.Wrap;
					sampler.AddressV = TextureAddressMode.Wrap;
					sampler.AddressW = TextureAddressMode.Wrap;
				}
			}





			if (effect is IRenderableEffect)
			{
				var re = effect as IRenderableEffect;
				// XNA multiplies row vectors, so the mesh offset is applied first and the world
				// matrix second.
				re.World = meshtoobj * world;
				if (setviewprojection)
				{
					re.View = view;
					re.Projection = projection;
				}
				// Double-sided effects disable culling; otherwise flipculling chooses which
				// winding is culled.
				if (re.DoubleSided)
				{
					d.RenderState.CullMode = CullMode.None;
				}
				else if (flipculling)
				{
					d.RenderState.CullMode = CullMode.CullClockwiseFace;
				}
				else
				{
					d.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
				}
			}
			else if (effect is BasicEffect)
			{
				var be = effect as BasicEffect;

				be.World = meshtoobj * world;
				if (setviewprojection)
				{
					be.View = view;
					be.Projection = projection;
				}

				// BasicEffect parts are always drawn with culling off, whatever flipculling says.
				d.RenderState.CullMode = CullMode.None;

			}

			// Clip transparency turns on alpha testing; for example Transparency 0.5 gives
			// reference 127, so pixels with alpha of 127 or more are kept.
			if (allowalphatest && effect is ITransparentEffect)
			{
				var te = effect as ITransparentEffect;
				if (te.TransparencyMode == TransparencyMode.Clip)
				{
					d.RenderState.AlphaTestEnable = true;
					d.RenderState.ReferenceAlpha = (int)(te.Transparency * 255);
					d.RenderState.AlphaFunction = CompareFunction.GreaterEqual;
				}
			}

			d.Indices = mesh.IndexBuffer;
			// Binds stream 0 to the mesh's vertex buffer at this part's offset and stride.
			d.Vertices[0].SetSource(mesh.VertexBuffer, meshpart.StreamOffset, meshpart.VertexStride);
			d.VertexDeclaration = meshpart.VertexDeclaration;
			int passCount = effect.CurrentTechnique.Passes.Count;
			effect.Begin();
			for (int pass = 0; pass < passCount; pass++)
			{
				var p = effect.CurrentTechnique.Passes[pass];
				p.Begin();
				// Draws the part's triangles from StartIndex, offset by BaseVertex, with a minimum
				// vertex index of 0.
				d.DrawIndexedPrimitives(PrimitiveType.TriangleList, meshpart.BaseVertex, 0, meshpart.NumVertices, meshpart.StartIndex, meshpart.PrimitiveCount);
				p.End();
			}

			effect.End();
			// Alpha testing is switched off after each draw so later draws are not clipped, while
			// cull mode and samplers stay as set here.
			d.RenderState.AlphaTestEnable = false;
		}


        /// <summary>
        /// Queued data for one translucent draw. The second constructor also stores skin data and
        /// marks the object animated; RenderAdditiveObjects reads only the model, world, bones,
        /// shadow flag and alpha.
        /// </summary>
        private struct AdditiveObject
        {
            public Model model;
            public Matrix world;
            public bool CastShadows;
            public Matrix[] AbsoluteBoneTransforms;
            public Matrix[] skin;
            public bool IsAnimated;
            public float Alpha;

            public AdditiveObject(Model model, Matrix world, Matrix[] absoluteBoneTransforms, bool castShadows)
                : this()
            {
                this.model = model;
                this.world = world;
                CastShadows = castShadows;
                AbsoluteBoneTransforms = absoluteBoneTransforms;
            }

            public AdditiveObject(Model model, Matrix world, Matrix[] absoluteBoneTransforms, bool castShadows, float alpha, Matrix[] skin)
                : this(model, world, absoluteBoneTransforms, castShadows)
            {
                Alpha = alpha;
                this.skin = skin;
                IsAnimated = true;
            }
        }

        private class NonSunBurnRenderableObject
        {
            public Model model;
            public Matrix matrix;
            public Texture2D texture;
        }

        /// <summary>
        /// A lifespan other than Frame or Scene matches the default case, so the object is not
        /// stored.
        /// </summary>
        private static void SubmitNonSunBurnObject(Model model, Matrix matrix, ObjectLifeSpan lifespan)
        {
            NonSunBurnRenderableObject R = new NonSunBurnRenderableObject();
            R.model = model;
            R.matrix = matrix;

            switch (lifespan)
            {
                default:
                    break;
                case ObjectLifeSpan.Frame:
                    FrameObjects.Add(R);
                    break;
                case ObjectLifeSpan.Scene:
                    SceneObjects.Add(R);
                    break;

            }
        }

        private static void SubmitNonSunBurnObject(Model model, Texture2D texture, Matrix matrix, ObjectLifeSpan lifespan)
        {
            NonSunBurnRenderableObject R = new NonSunBurnRenderableObject();
            R.model = model;
            R.matrix = matrix;
            R.texture = texture;

            switch (lifespan)
            {
                default:
                    break;
                case ObjectLifeSpan.Frame:
                    FrameObjects.Add(R);
                    break;
                case ObjectLifeSpan.Scene:
                    SceneObjects.Add(R);
                    break;

            }
        }

        /// <summary>
        /// Returns a new LightingEffect on each call.
        /// </summary>
        public static Effect Effect(GraphicsDevice graphicsDevice)
        {
            LightingEffect l = new LightingEffect(graphicsDevice);
            return l;
        }
        /// <summary>
        /// Draws with the model's own effects, each of which the foreach casts to BasicEffect. With
        /// a null texture, the effects keep whatever texture settings they already have.
        /// </summary>
        public static void DrawModel(Model model, Texture2D texture, Matrix world, Matrix View, Matrix Projection)
        {
            Matrix[] AbsoluteBoneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(AbsoluteBoneTransforms);


            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect be in mesh.Effects)
                {
                    be.EnableDefaultLighting();
                    be.View = View;
                    be.Projection = Projection;
                    if (texture != null)
                    {
                        be.TextureEnabled = true;
                        be.Texture = texture;

                    }
                    be.World = world;
                }
                mesh.Draw();
            }
        }
        /// <summary>
        /// Brackets a frame without the editor, additive objects or sky dome. EndRender closes the
        /// render manager before the scene state, the reverse of the opening order.
        /// </summary>
        public static void BeginRender(GameTime gameTime, Matrix View, Matrix Projection)
        {
           

            sceneState.BeginFrameRendering(View, Projection, gameTime, environment);
            renderManager.BeginFrameRendering(sceneState);

        }
        public static void RenderRender()
        {
           renderManager.Render();
        }
        public static void EndRender()
        {
           
            renderManager.EndFrameRendering();
            sceneState.EndFrameRendering();
        }

        /// <summary>
        /// Finer-grained steps of the same frame. Callers should open the scene state before the
        /// render manager and close them in reverse.
        /// </summary>
        public static void BeginFrameRendering_SceneState(GameTime gameTime, Matrix View, Matrix Projection)
        {
            sceneState.BeginFrameRendering(View, Projection, gameTime, environment);
        }
        public static void EndFrameRendering_SceneState()
        {
            sceneState.EndFrameRendering();
        }

        public static void BeginFrameRendering_RenderManager()
        {
            renderManager.BeginFrameRendering(sceneState);
        }
        public static void EndFrameRendering_RenderManager()
        {
            renderManager.EndFrameRendering();
        }

        /// <summary>
        /// Comes from the scene state, so it reflects the view passed to the latest
        /// BeginFrameRendering.
        /// </summary>
        public static Matrix ViewToWorld
        {
            get { return sceneState.ViewToWorld; }
        }
        /// <summary>
        /// Full frame: the camera is stored first so translucent objects drawn later match it, and
        /// the frames open as scene state, editor, render manager and close in reverse.
        /// </summary>
        public static void Render(GameTime gameTime, Matrix View, Matrix Projection)
        {
            prevView = View;
            prevProjection = Projection;
            sceneState.BeginFrameRendering(View, Projection, gameTime, environment);


            editor.BeginFrameRendering(sceneState);
            renderManager.BeginFrameRendering(sceneState);

            renderManager.Render();

            // Translucent objects and the sky dome draw inside the render manager's frame, after
            // the lit scene.
            RenderAdditiveObjects();
            SkyDome.Draw(View, Projection);

            renderManager.EndFrameRendering();
            editor.EndFrameRendering();
            sceneState.EndFrameRendering();
        }

        /// <summary>
        /// Opens and closes an editor frame against the current scene state without drawing the
        /// scene.
        /// </summary>
        public static void RenderEditor()
        {
            editor.BeginFrameRendering(sceneState);
            editor.EndFrameRendering();
        }
    }
}
