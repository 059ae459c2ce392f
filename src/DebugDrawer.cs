/*
 * Collects the debug lines of the physics for one frame. JigLibXPhysics adds it to the game's
 * components disabled and clears its data before every physics step; nothing in the game adds
 * lines, so it holds none unless a debugging session does.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarWrapper
{
    /// <summary>
    /// A component holding the physics debug lines of the current frame.
    /// </summary>
    public class DebugDrawer : DrawableGameComponent
    {
        #region Fields
        /// <summary>
        /// The line vertices of the current frame, two per line.
        /// </summary>
        List<VertexPositionColor> vertexData = new List<VertexPositionColor>();
        #endregion

        #region Initialization
        public DebugDrawer(Game game)
            : base(game)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Forgets the lines of the last frame.
        /// </summary>
        public void ClearVertexData()
        {
            vertexData.Clear();
        }
        #endregion
    }
}
