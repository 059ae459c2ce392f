/*
 * Carries the PlayerIndex of the controller that raised an event, read-only after construction, so
 * handlers know which player acted.
 */
using System;

using Microsoft.Xna.Framework;

namespace AvatarWrapper
{
    class PlayerIndexEventArgs : EventArgs
    {
        private PlayerIndex playerIndex;
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }
        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
