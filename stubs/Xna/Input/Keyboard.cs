// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Input): Keyboard and KeyboardState, fed by InputFeed.
// The keyboard (and chat pad) of player One holds the keys typed on stdin; while the Guide shows, nothing is down.
using System;

namespace Microsoft.Xna.Framework.Input
{
    public static class Keyboard
    {
        public static KeyboardState GetState()
        {
            if (GamerServices.Guide.IsVisible)
                return new KeyboardState();
            return InputFeed.HeldKeys();
        }

        /// <summary>The chat pad of a player: only player One has one.</summary>
        public static KeyboardState GetState(PlayerIndex playerIndex)
        {
            return playerIndex == PlayerIndex.One ? GetState() : new KeyboardState();
        }
    }

    /// <summary>Which keys are down, one bit per Keys value (all below 128).</summary>
    public struct KeyboardState
    {
        UInt128 bits;

        internal void Press(Keys key) { bits |= UInt128.One << (int)key; }

        public bool IsKeyDown(Keys key)
        {
            return key != Keys.None && ((bits >> (int)key) & UInt128.One) != UInt128.Zero;
        }

        public bool IsKeyUp(Keys key) { return !IsKeyDown(key); }
    }
}
