// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Input): Keyboard and KeyboardState, fed by InputFeed.
// The keyboard (and chat pad) of player One holds the keys typed on stdin; while the Guide shows, nothing is down.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    public static class Keyboard
    {
        public static KeyboardState GetState()
        {
            if (GamerServices.Guide.IsVisible)
                return new KeyboardState();
            return new KeyboardState(InputFeed.HeldKeys());
        }

        /// <summary>The chat pad of a player: only player One has one.</summary>
        public static KeyboardState GetState(PlayerIndex playerIndex)
        {
            return playerIndex == PlayerIndex.One ? GetState() : new KeyboardState();
        }
    }

    /// <summary>Which keys are down, one bit per Keys value (0..255).</summary>
    public struct KeyboardState
    {
        readonly ulong bits0, bits1, bits2, bits3;

        internal KeyboardState(IEnumerable<Keys> keys)
        {
            bits0 = bits1 = bits2 = bits3 = 0;
            foreach (Keys key in keys)
            {
                int i = (int)key;
                ulong bit = 1UL << (i & 63);
                switch (i >> 6)
                {
                    case 0: bits0 |= bit; break;
                    case 1: bits1 |= bit; break;
                    case 2: bits2 |= bit; break;
                    default: bits3 |= bit; break;
                }
            }
        }

        public bool IsKeyDown(Keys key)
        {
            int i = (int)key;
            ulong word = (i >> 6) == 0 ? bits0 : (i >> 6) == 1 ? bits1 : (i >> 6) == 2 ? bits2 : bits3;
            return key != Keys.None && ((word >> (i & 63)) & 1) != 0;
        }

        public bool IsKeyUp(Keys key) { return !IsKeyDown(key); }
    }
}
