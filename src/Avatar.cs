/*
 * The player's avatar, over the XNA AvatarRenderer and AvatarAnimation. Setting the Description
 * builds a new renderer for it (the old one is disposed); StartAnimation plays one of the preset
 * animations, once or looping, and Update advances it. Draw hands the animation's bones and
 * expression to the renderer at the avatar's Position, turned by its Orientation. The selection
 * screen shows the avatar standing at the origin with the default Projection; the game moves it
 * down the mountain and, on the ground, draws a flattened copy under its feet as its shadow.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarWrapper
{
    /// <summary>
    /// An animated avatar drawn with the avatar renderer.
    /// </summary>
    class Avatar
    {
        #region Static Fields
        static GraphicsDevice graphicsDevice;

        /// <summary>
        /// Flattens the avatar onto the ground plane under its feet to draw its shadow.
        /// </summary>
        static readonly Matrix shadowFlatten = Matrix.CreateScale(1f, 0.01f, 1f);

        /// <summary>
        /// The projection a new avatar starts with: a 45 degree view from 0.1 to 1000 units, of
        /// the screen's aspect ratio once LoadContent has read it from the device.
        /// </summary>
        static Matrix defaultProjection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4,
                                                                             1280f / 720f, 0.1f, 1000f);
        #endregion

        #region Fields
        AvatarDescription description;
        AvatarRenderer renderer;
        AvatarAnimation animation;
        bool loopAnimation;

        /// <summary>
        /// Where the avatar's feet are, in world space.
        /// </summary>
        public Vector3 Position = Vector3.Zero;

        /// <summary>
        /// The avatar's rotation: its front is local -Z, so Identity faces it toward -Z.
        /// </summary>
        public Matrix Orientation = Matrix.Identity;

        public Matrix View = Matrix.Identity;

        /// <summary>
        /// The projection, by default the shared default projection.
        /// </summary>
        public Matrix Projection = defaultProjection;
        #endregion

        #region Initialization
        /// <summary>
        /// Keeps the device the avatars are drawn on; avatars read nothing from content.
        /// </summary>
        public static void Initialize(GraphicsDevice device, ContentManager contentManager)
        {
            graphicsDevice = device;
        }

        /// <summary>
        /// Prepares what all avatars share: the renderer and the preset animations come from the
        /// avatar system itself, so only the default projection is set, to the device's aspect
        /// ratio.
        /// </summary>
        public static void LoadContent()
        {
            defaultProjection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4,
                graphicsDevice.Viewport.AspectRatio, 0.1f, 1000f);
        }

        public Avatar(AvatarDescription description)
        {
            Description = description;
        }

        /// <summary>
        /// The look of the avatar; setting it builds a renderer for the new description.
        /// </summary>
        public AvatarDescription Description
        {
            get { return description; }
            set
            {
                description = value;
                if (renderer != null && !renderer.IsDisposed)
                    renderer.Dispose();
                renderer = new AvatarRenderer(description);
            }
        }
        #endregion

        #region Animation
        /// <summary>
        /// Plays a preset animation from its start, once or looping.
        /// </summary>
        public void StartAnimation(AvatarAnimationPreset preset, bool loop)
        {
            animation = new AvatarAnimation(preset);
            loopAnimation = loop;
        }

        /// <summary>
        /// Advances the animation by the frame's time.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (animation != null)
                animation.Update(gameTime.ElapsedGameTime, loopAnimation);
        }
        #endregion

        #region Draw
        /// <summary>
        /// The avatar's world matrix: turned by Orientation and moved to Position. The avatar
        /// is drawn at its own height, about 1.5 to 1.9 units.
        /// </summary>
        Matrix World
        {
            get
            {
                return Orientation * Matrix.CreateTranslation(Position);
            }
        }

        /// <summary>
        /// Draws the avatar in its current pose. With drawShadow, a copy flattened onto the
        /// level of its feet is drawn first as its shadow.
        /// </summary>
        public void Draw(GameTime gameTime, bool drawShadow)
        {
            if (renderer == null || renderer.State != AvatarRendererState.Ready || animation == null)
                return;

            renderer.View = View;
            renderer.Projection = Projection;

            if (drawShadow)
            {
                renderer.World = Orientation * shadowFlatten * Matrix.CreateTranslation(Position);
                renderer.Draw(animation.BoneTransforms, animation.Expression);
            }

            renderer.World = World;
            renderer.Draw(animation.BoneTransforms, animation.Expression);
        }
        #endregion
    }
}
