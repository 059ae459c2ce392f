/*
 * The gameplay camera: it follows the avatar from behind and above, looking at it. The right
 * stick turns it around the avatar (left/right) and raises or lowers it (up/down, the other way
 * round when the Invert Y option is on); the left trigger zooms out and the right trigger zooms
 * in. At the start it looks down the mountain, along +X.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarWrapper
{
    /// <summary>
    /// A camera circling the avatar, turned by the right stick and zoomed with the triggers.
    /// </summary>
    public class CameraComponent
    {
        #region Constants
        /// <summary>Distances from the avatar, in units.</summary>
        const float DefaultDistance = 12f;
        const float MinDistance = 4f;
        const float MaxDistance = 60f;
        /// <summary>Zoom speed in units per second at a fully pulled trigger.</summary>
        const float ZoomSpeed = 20f;

        /// <summary>
        /// Angles above the level, in radians. Behind the avatar the mountain rises at 30
        /// degrees, so the camera stays above 34 degrees to stay above the ground.
        /// </summary>
        const float DefaultPitch = 0.8f;
        const float MinPitch = 0.6f;
        const float MaxPitch = 1.4f;
        /// <summary>Turn speed in radians per second at a full stick.</summary>
        const float TurnSpeed = 2f;

        /// <summary>The camera looks at this height above the avatar's feet.</summary>
        const float LookHeight = 1f;
        #endregion

        #region Fields
        float yaw;
        float pitch = DefaultPitch;
        float distance = DefaultDistance;
        Vector3 position;

        Matrix view = Matrix.Identity;
        Matrix projection;
        #endregion

        #region Properties
        public Matrix View
        {
            get { return view; }
        }

        public Matrix Projection
        {
            get { return projection; }
        }

        /// <summary>
        /// Where the camera is.
        /// </summary>
        public Vector3 Position
        {
            get { return position; }
        }

        /// <summary>
        /// The level direction the camera looks in.
        /// </summary>
        public Vector3 Forward
        {
            get { return new Vector3((float)Math.Cos(yaw), 0, (float)Math.Sin(yaw)); }
        }

        /// <summary>
        /// The level direction to the right of the screen.
        /// </summary>
        public Vector3 Right
        {
            get { return Vector3.Cross(Forward, Vector3.Up); }
        }
        #endregion

        #region Initialization
        public CameraComponent(GraphicsDevice graphicsDevice)
        {
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4,
                graphicsDevice.Viewport.AspectRatio, 1f, 20000f);
        }

        /// <summary>
        /// Puts the camera back behind the target, looking down the mountain at the default
        /// distance.
        /// </summary>
        public void Reset(Vector3 newTarget)
        {
            yaw = 0;
            pitch = DefaultPitch;
            distance = DefaultDistance;
            Follow(newTarget);
        }
        #endregion

        #region Update
        /// <summary>
        /// Turns and zooms the camera by the pad, then follows the target.
        /// </summary>
        public void Update(GameTime gameTime, Vector3 newTarget, GamePadState gamePadState)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            Vector2 rightStick = gamePadState.ThumbSticks.Right;
            if (OptionsMenuScreen.YAxisInverted)
                rightStick.Y = -rightStick.Y;

            yaw += rightStick.X * TurnSpeed * elapsed;
            pitch = MathHelper.Clamp(pitch - rightStick.Y * TurnSpeed * elapsed, MinPitch, MaxPitch);

            float zoom = gamePadState.Triggers.Left - gamePadState.Triggers.Right;
            distance = MathHelper.Clamp(distance + zoom * ZoomSpeed * elapsed, MinDistance, MaxDistance);

            Follow(newTarget);
        }

        /// <summary>
        /// Places the camera behind and above the target and looks at it.
        /// </summary>
        void Follow(Vector3 newTarget)
        {
            Vector3 target = newTarget + Vector3.Up * LookHeight;
            position = target - Forward * distance * (float)Math.Cos(pitch) +
                       Vector3.Up * distance * (float)Math.Sin(pitch);
            view = Matrix.CreateLookAt(position, target, Vector3.Up);
        }
        #endregion
    }
}
