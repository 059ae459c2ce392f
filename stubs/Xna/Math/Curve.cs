// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): Curve.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>The content stand-in's placeholder curve: the same value at every position.</summary>
    [Serializable]
    public class Curve
    {
        readonly float value;

        internal Curve(float value) { this.value = value; }

        public float Evaluate(float position) { return value; }
    }
}
