/*
 * The physics debug drawer. JigLibXPhysics adds it to the game's components disabled and calls
 * ClearVertexData before every physics step; nothing in the game draws debug lines, so it keeps
 * none and ClearVertexData has nothing to clear.
 */
using Microsoft.Xna.Framework;

namespace AvatarWrapper
{
    /// <summary>
    /// A component standing in for the physics debug lines; it keeps none.
    /// </summary>
    public class DebugDrawer : DrawableGameComponent
    {
        #region Initialization
        public DebugDrawer(Game game)
            : base(game)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Would forget the lines of the last frame; there are none to forget.
        /// </summary>
        public void ClearVertexData()
        {
        }
        #endregion
    }
}
