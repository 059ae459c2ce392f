// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): Curve, CurveKey, CurveKeyCollection.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A float curve through keys. Between two keys it follows the cubic Hermite spline given by
    /// their values and tangents; before the first key and after the last it keeps the end value.
    /// A curve with no keys evaluates to 0.
    /// </summary>
    [Serializable]
    public class Curve
    {
        readonly CurveKeyCollection keys = new CurveKeyCollection();

        public CurveKeyCollection Keys { get { return keys; } }

        public float Evaluate(float position)
        {
            if (keys.Count == 0)
                return 0f;
            CurveKey first = keys[0], last = keys[keys.Count - 1];
            if (position <= first.Position)
                return first.Value;
            if (position >= last.Position)
                return last.Value;

            int i = 1;
            while (keys[i].Position < position)
                i++;
            CurveKey a = keys[i - 1], b = keys[i];
            float span = b.Position - a.Position;
            if (span <= 0f)
                return b.Value;
            float t = (position - a.Position) / span, t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.Value + (t3 - 2f * t2 + t) * a.TangentOut
                 + (-2f * t3 + 3f * t2) * b.Value + (t3 - t2) * b.TangentIn;
        }
    }

    /// <summary>One point of a Curve; tangents are per unit of the segment's length (default 0).</summary>
    [Serializable]
    public class CurveKey
    {
        readonly float position;

        public CurveKey(float position, float value) { this.position = position; Value = value; }

        public float Position { get { return position; } }
        public float Value { get; set; }
        public float TangentIn { get; set; }
        public float TangentOut { get; set; }
    }

    /// <summary>The keys of a Curve, kept sorted by position.</summary>
    [Serializable]
    public class CurveKeyCollection
    {
        readonly List<CurveKey> keys = new List<CurveKey>();

        public int Count { get { return keys.Count; } }

        public CurveKey this[int index] { get { return keys[index]; } }

        /// <summary>Inserts the key after any keys at the same or a smaller position.</summary>
        public void Add(CurveKey item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            int i = keys.Count;
            while (i > 0 && keys[i - 1].Position > item.Position)
                i--;
            keys.Insert(i, item);
        }
    }
}
