// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): Matrix.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A 4x4 float matrix in XNA's row-vector convention: a point transforms as v * M, the
    /// translation sits in M41..M43 and "A * B" applies A first, then B. Right-handed: a world
    /// matrix's rows are Right (row 1), Up (row 2), Backward (row 3) and Translation (row 4).
    /// </summary>
    [Serializable]
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public Matrix(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24,
            float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
        {
            M11 = m11; M12 = m12; M13 = m13; M14 = m14;
            M21 = m21; M22 = m22; M23 = m23; M24 = m24;
            M31 = m31; M32 = m32; M33 = m33; M34 = m34;
            M41 = m41; M42 = m42; M43 = m43; M44 = m44;
        }

        public static Matrix Identity
        {
            get { return new Matrix(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f); }
        }

        #region Basis properties

        public Vector3 Right
        {
            get { return new Vector3(M11, M12, M13); }
            set { M11 = value.X; M12 = value.Y; M13 = value.Z; }
        }

        public Vector3 Up
        {
            get { return new Vector3(M21, M22, M23); }
            set { M21 = value.X; M22 = value.Y; M23 = value.Z; }
        }

        public Vector3 Backward
        {
            get { return new Vector3(M31, M32, M33); }
            set { M31 = value.X; M32 = value.Y; M33 = value.Z; }
        }

        public Vector3 Translation
        {
            get { return new Vector3(M41, M42, M43); }
            set { M41 = value.X; M42 = value.Y; M43 = value.Z; }
        }

        #endregion

        #region Factories

        public static Matrix CreateTranslation(Vector3 position) { return CreateTranslation(position.X, position.Y, position.Z); }

        public static Matrix CreateTranslation(float x, float y, float z)
        {
            Matrix m = Identity;
            m.M41 = x; m.M42 = y; m.M43 = z;
            return m;
        }

        public static Matrix CreateScale(float scale) { return CreateScale(scale, scale, scale); }

        public static Matrix CreateScale(Vector3 scales) { return CreateScale(scales.X, scales.Y, scales.Z); }

        public static Matrix CreateScale(float x, float y, float z)
        {
            Matrix m = Identity;
            m.M11 = x; m.M22 = y; m.M33 = z;
            return m;
        }

        public static Matrix CreateRotationY(float radians)
        {
            float c = (float)Math.Cos(radians), s = (float)Math.Sin(radians);
            Matrix m = Identity;
            m.M11 = c; m.M13 = -s;
            m.M31 = s; m.M33 = c;
            return m;
        }

        /// <summary>Rotation of angle radians about a unit-length axis (counter-clockwise looking down the axis).</summary>
        public static Matrix CreateFromAxisAngle(Vector3 axis, float angle)
        {
            float x = axis.X, y = axis.Y, z = axis.Z;
            float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle), t = 1f - c;
            Matrix m = Identity;
            m.M11 = t * x * x + c;     m.M12 = t * x * y + s * z; m.M13 = t * x * z - s * y;
            m.M21 = t * x * y - s * z; m.M22 = t * y * y + c;     m.M23 = t * y * z + s * x;
            m.M31 = t * x * z + s * y; m.M32 = t * y * z - s * x; m.M33 = t * z * z + c;
            return m;
        }

        /// <summary>Roll about Z, then pitch about X, then yaw about Y (through the rotation's quaternion).</summary>
        public static Matrix CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            float sy = (float)Math.Sin(yaw * 0.5f), cy = (float)Math.Cos(yaw * 0.5f);
            float sp = (float)Math.Sin(pitch * 0.5f), cp = (float)Math.Cos(pitch * 0.5f);
            float sr = (float)Math.Sin(roll * 0.5f), cr = (float)Math.Cos(roll * 0.5f);
            float qx = cy * sp * cr + sy * cp * sr, qy = sy * cp * cr - cy * sp * sr;
            float qz = cy * cp * sr - sy * sp * cr, qw = cy * cp * cr + sy * sp * sr;
            float xx = qx * qx, yy = qy * qy, zz = qz * qz;
            float xy = qx * qy, xz = qx * qz, yz = qy * qz;
            float xw = qx * qw, yw = qy * qw, zw = qz * qw;
            Matrix m = Identity;
            m.M11 = 1f - 2f * (yy + zz); m.M12 = 2f * (xy + zw);      m.M13 = 2f * (xz - yw);
            m.M21 = 2f * (xy - zw);      m.M22 = 1f - 2f * (xx + zz); m.M23 = 2f * (yz + xw);
            m.M31 = 2f * (xz + yw);      m.M32 = 2f * (yz - xw);      m.M33 = 1f - 2f * (xx + yy);
            return m;
        }

        /// <summary>Right-handed view matrix: the camera looks down its own -Z axis.</summary>
        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            Vector3 back = Vector3.Normalize(cameraPosition - cameraTarget);
            Vector3 right = Vector3.Normalize(Vector3.Cross(cameraUpVector, back));
            Vector3 up = Vector3.Cross(back, right);
            return new Matrix(
                right.X, up.X, back.X, 0f,
                right.Y, up.Y, back.Y, 0f,
                right.Z, up.Z, back.Z, 0f,
                -Vector3.Dot(right, cameraPosition), -Vector3.Dot(up, cameraPosition), -Vector3.Dot(back, cameraPosition), 1f);
        }

        /// <summary>Right-handed perspective projection mapping view depth -near..-far to 0..1.</summary>
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio,
            float nearPlaneDistance, float farPlaneDistance)
        {
            if (fieldOfView <= 0f || fieldOfView >= MathHelper.Pi)
                throw new ArgumentOutOfRangeException("fieldOfView");
            if (nearPlaneDistance <= 0f)
                throw new ArgumentOutOfRangeException("nearPlaneDistance");
            if (farPlaneDistance <= 0f)
                throw new ArgumentOutOfRangeException("farPlaneDistance");
            if (nearPlaneDistance >= farPlaneDistance)
                throw new ArgumentOutOfRangeException("nearPlaneDistance");

            float yScale = 1f / (float)Math.Tan(fieldOfView * 0.5f);
            float depth = nearPlaneDistance - farPlaneDistance;
            Matrix m = new Matrix();
            m.M11 = yScale / aspectRatio;
            m.M22 = yScale;
            m.M33 = farPlaneDistance / depth;
            m.M34 = -1f;
            m.M43 = nearPlaneDistance * farPlaneDistance / depth;
            return m;
        }

        /// <summary>World matrix at position facing forward, with its Up toward up.</summary>
        public static Matrix CreateWorld(Vector3 position, Vector3 forward, Vector3 up)
        {
            return FromBackward(Vector3.Normalize(-forward), up, position);
        }

        /// <summary>
        /// Places an object at objectPosition with its Backward (+Z) pointing away from the camera,
        /// so its front (-Z) faces the viewer. When object and camera coincide, the negated camera
        /// forward vector (or Vector3.Forward) is used as Backward.
        /// </summary>
        public static Matrix CreateBillboard(Vector3 objectPosition, Vector3 cameraPosition,
            Vector3 cameraUpVector, Vector3? cameraForwardVector)
        {
            Vector3 back = objectPosition - cameraPosition;
            float lengthSq = back.LengthSquared();
            if (lengthSq < 0.0001f)
                back = cameraForwardVector.HasValue ? -cameraForwardVector.Value : Vector3.Forward;
            else
                back /= (float)Math.Sqrt(lengthSq);
            return FromBackward(back, cameraUpVector, objectPosition);
        }

        /// <summary>Rows Right, Up, Backward (back, unit length) and Translation; Right and Up made orthonormal to back.</summary>
        static Matrix FromBackward(Vector3 back, Vector3 up, Vector3 position)
        {
            Vector3 right = Vector3.Normalize(Vector3.Cross(up, back));
            Matrix m = Identity;
            m.Right = right;
            m.Up = Vector3.Cross(back, right);
            m.Backward = back;
            m.Translation = position;
            return m;
        }

        #endregion

        #region Algebra

        public static Matrix Multiply(Matrix a, Matrix b) { return a * b; }

        public static Matrix Transpose(Matrix m)
        {
            return new Matrix(
                m.M11, m.M21, m.M31, m.M41,
                m.M12, m.M22, m.M32, m.M42,
                m.M13, m.M23, m.M33, m.M43,
                m.M14, m.M24, m.M34, m.M44);
        }

        /// <summary>Inverse by cofactors (2x2 minors of the top and bottom row pairs).</summary>
        public static Matrix Invert(Matrix m)
        {
            float s0 = m.M11 * m.M22 - m.M21 * m.M12, s1 = m.M11 * m.M23 - m.M21 * m.M13;
            float s2 = m.M11 * m.M24 - m.M21 * m.M14, s3 = m.M12 * m.M23 - m.M22 * m.M13;
            float s4 = m.M12 * m.M24 - m.M22 * m.M14, s5 = m.M13 * m.M24 - m.M23 * m.M14;
            float c5 = m.M33 * m.M44 - m.M43 * m.M34, c4 = m.M32 * m.M44 - m.M42 * m.M34;
            float c3 = m.M32 * m.M43 - m.M42 * m.M33, c2 = m.M31 * m.M44 - m.M41 * m.M34;
            float c1 = m.M31 * m.M43 - m.M41 * m.M33, c0 = m.M31 * m.M42 - m.M41 * m.M32;
            float inv = 1f / (s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0);

            return new Matrix(
                (m.M22 * c5 - m.M23 * c4 + m.M24 * c3) * inv,
                (-m.M12 * c5 + m.M13 * c4 - m.M14 * c3) * inv,
                (m.M42 * s5 - m.M43 * s4 + m.M44 * s3) * inv,
                (-m.M32 * s5 + m.M33 * s4 - m.M34 * s3) * inv,

                (-m.M21 * c5 + m.M23 * c2 - m.M24 * c1) * inv,
                (m.M11 * c5 - m.M13 * c2 + m.M14 * c1) * inv,
                (-m.M41 * s5 + m.M43 * s2 - m.M44 * s1) * inv,
                (m.M31 * s5 - m.M33 * s2 + m.M34 * s1) * inv,

                (m.M21 * c4 - m.M22 * c2 + m.M24 * c0) * inv,
                (-m.M11 * c4 + m.M12 * c2 - m.M14 * c0) * inv,
                (m.M41 * s4 - m.M42 * s2 + m.M44 * s0) * inv,
                (-m.M31 * s4 + m.M32 * s2 - m.M34 * s0) * inv,

                (-m.M21 * c3 + m.M22 * c1 - m.M23 * c0) * inv,
                (m.M11 * c3 - m.M12 * c1 + m.M13 * c0) * inv,
                (-m.M41 * s3 + m.M42 * s1 - m.M43 * s0) * inv,
                (m.M31 * s3 - m.M32 * s1 + m.M33 * s0) * inv);
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            return new Matrix(
                a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.M41,
                a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.M42,
                a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.M43,
                a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44,

                a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.M41,
                a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.M42,
                a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.M43,
                a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44,

                a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.M41,
                a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.M42,
                a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.M43,
                a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44,

                a.M41 * b.M11 + a.M42 * b.M21 + a.M43 * b.M31 + a.M44 * b.M41,
                a.M41 * b.M12 + a.M42 * b.M22 + a.M43 * b.M32 + a.M44 * b.M42,
                a.M41 * b.M13 + a.M42 * b.M23 + a.M43 * b.M33 + a.M44 * b.M43,
                a.M41 * b.M14 + a.M42 * b.M24 + a.M43 * b.M34 + a.M44 * b.M44);
        }

        #endregion
    }
}
