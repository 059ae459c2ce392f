/*
 * A pickup lying on the mountain: the Acme Man Blast the player collects for MANLINESS, or the
 * Ekyu Young Stench to avoid. Pickups are held in the quadrant they lie in; the pickup thread
 * (ThreadedPickupCollisionDetection) asks the pickups of the player's quadrant each frame whether
 * the player has reached them, and each answers true once, the first time. A pickup turns slowly
 * while it waits and is no longer drawn once taken.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarWrapper
{
    /// <summary>
    /// An Acme Man Blast or an Ekyu Young Stench on the mountain.
    /// </summary>
    class LanvaVikPickup
    {
        #region Constants
        /// <summary>
        /// How close the player's centre must come to take the pickup.
        /// </summary>
        public const float PickupRadius = 10f;

        /// <summary>
        /// Turns per second of a waiting pickup, in radians.
        /// </summary>
        const float SpinSpeed = 1.5f;
        #endregion

        #region Static Fields
        static Model manBlastModel;
        static Model youngStenchModel;
        #endregion

        #region Fields
        /// <summary>
        /// True for the Acme Man Blast, false for the Ekyu Young Stench.
        /// </summary>
        public readonly bool IsManBlast;
        readonly Vector3 position;

        /// <summary>
        /// Set by the pickup thread when the player reaches the pickup.
        /// </summary>
        volatile bool isTaken;
        float rotation;
        #endregion

        #region Initialization
        /// <summary>
        /// Loads the models of both kinds of pickup.
        /// </summary>
        public static void Load(ContentManager content)
        {
            manBlastModel = content.Load<Model>(@"Pickups\AcmeManBlast");
            youngStenchModel = content.Load<Model>(@"Pickups\EkyuYoungStench");
        }

        public LanvaVikPickup(Vector3 position, bool isManBlast)
        {
            this.position = position;
            IsManBlast = isManBlast;
        }
        #endregion

        #region Collision
        /// <summary>
        /// Whether the player has taken the pickup.
        /// </summary>
        public bool IsTaken
        {
            get { return isTaken; }
        }

        /// <summary>
        /// True once, on the first call that finds the player within PickupRadius; false before
        /// and after.
        /// </summary>
        public bool UpdatePlayerCollisions(Vector3 playerPosition)
        {
            if (isTaken)
                return false;
            if (Vector3.DistanceSquared(playerPosition, position) > PickupRadius * PickupRadius)
                return false;

            isTaken = true;
            return true;
        }
        #endregion

        #region Draw
        /// <summary>
        /// Turns the pickup and hands it to SunBurn for this frame, unless it has been taken.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            if (isTaken)
                return;

            rotation += (float)gameTime.ElapsedGameTime.TotalSeconds * SpinSpeed;
            Matrix world = Matrix.CreateRotationY(rotation) * Matrix.CreateTranslation(position);
            SunBurn.SubmitRenderableObject(IsManBlast ? manBlastModel : youngStenchModel, world,
                                           true, true, ObjectLifeSpan.Frame);
        }
        #endregion
    }
}
