/*
 * Loads a sky dome model and draws every mesh with an identity world, white diffuse colour and the
 * caller's view and projection. Perspective fills a static projection matrix from a horizontal
 * field of view in degrees.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace AvatarWrapper
{
    class SkyDome
    {
        private static Model skydomeModel;
        private static Matrix projMatrix;

        public static void Load(ContentManager content, float aspect)
        {
            // The first effect of the first mesh is cast with as, so the assignment throws if that
            // effect is not a BasicEffect.
            skydomeModel = content.Load<Model>("SkyDome\\SkyDome");

            (skydomeModel.Meshes[0].Effects[0] as BasicEffect).DiffuseColor = Vector3.One;
        }

        /// <summary>
        /// fovx is converted to a vertical angle through the aspect ratio. For example, with fovx
        /// 90 and aspect 2, x is 1 and y is 0.5, fovy is about 53.13 degrees, f is 2 and xscale is
        /// 4. M34 = -1 gives the right-handed clip w.
        /// </summary>
        static void Perspective(float fovx, float aspect, float znear, float zfar)
        {
            float y = 1.0f / aspect;
            float x = 1.0f / (float)System.Math.Tan(MathHelper.ToRadians(fovx) / 2.0f);

            float fovyradians = 2.0f * (float)System.Math.Atan(y / x);
            float f = 1.0f / (float)System.Math.Tan(0.5f * fovyradians);

            float xscale = f / y;

            projMatrix.M11 = f; projMatrix.M12 = 0; projMatrix.M13 = 0; projMatrix.M14 = 0;
            projMatrix.M21 = 0; projMatrix.M22 = xscale; projMatrix.M23 = 0; projMatrix.M24 = 0;
            projMatrix.M31 = 0; projMatrix.M32 = 0; projMatrix.M33 = (zfar + znear) / (znear - zfar); projMatrix.M34 = -1;
            projMatrix.M41 = 0; projMatrix.M42 = 0; projMatrix.M43 = 2 * zfar * znear / (znear - zfar); projMatrix.M44 = 0;
        }

        public static void Draw(Matrix view, Matrix projection)
        {
            // The foreach over mesh.Effects casts each effect to BasicEffect and throws if any
            // effect is another type.
            foreach (ModelMesh mesh in skydomeModel.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.DiffuseColor = Vector3.One;
                    effect.World = Matrix.Identity;
                    effect.View = view;
                    effect.Projection = projection;
                }
                mesh.Draw();
            }
        }
    }
}
