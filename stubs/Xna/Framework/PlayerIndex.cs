// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): PlayerIndex, the four controller slots.
namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }
}
