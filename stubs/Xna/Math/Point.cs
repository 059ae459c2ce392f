// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): Point.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>An integer 2D point.</summary>
    [Serializable]
    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y) { X = x; Y = y; }
    }
}
