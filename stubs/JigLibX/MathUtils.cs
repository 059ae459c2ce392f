// Stand-in for the JigLibX physics library (JigLibX.Math, JigLibX.Utils): the position and
// orientation pair every body and primitive carries, and the 2D height table of a heightmap.
using Microsoft.Xna.Framework;

namespace JigLibX.Math
{
    /// <summary>A position and a rotation (row-vector convention: world = local * Orientation + Position).</summary>
    public struct Transform
    {
        public Vector3 Position;
        public Matrix Orientation;

        public Transform(Vector3 position, Matrix orientation)
        {
            Position = position;
            Orientation = orientation;
        }

        /// <summary>No offset, no rotation.</summary>
        internal static Transform Identity
        {
            get { return new Transform(Vector3.Zero, Matrix.Identity); }
        }

        /// <summary>Maps a point given in this frame to the outer frame.</summary>
        internal Vector3 ToOuter(Vector3 point)
        {
            return Vector3.TransformNormal(point, Orientation) + Position;
        }

        /// <summary>Maps a point given in the outer frame into this frame.</summary>
        internal Vector3 ToInner(Vector3 point)
        {
            return Vector3.TransformNormal(point - Position, Matrix.Transpose(Orientation));
        }

        /// <summary>This frame placed inside <paramref name="outer"/>.</summary>
        internal Transform Within(Transform outer)
        {
            return new Transform(outer.ToOuter(Position), Orientation * outer.Orientation);
        }
    }
}

namespace JigLibX.Utils
{
    /// <summary>A grid of floats indexed (i along x, j along z).</summary>
    public class Array2D
    {
        readonly float[,] values;

        public Array2D(int nx, int nz)
        {
            values = new float[nx, nz];
        }

        internal int Nx { get { return values.GetLength(0); } }
        internal int Nz { get { return values.GetLength(1); } }

        public void SetAt(int i, int j, float val)
        {
            values[i, j] = val;
        }

        internal float GetAt(int i, int j)
        {
            return values[i, j];
        }
    }
}
