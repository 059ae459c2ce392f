/*
 * Draws one textured rectangle in 3D, either through a BasicEffect or through a private clone of a
 * caller's Effect. Sprite.Load must store the shared GraphicsDevice before any Sprite is built,
 * because each constructor creates device resources from it. Each Sprite owns a QuadHelper holding
 * four vertices and six indices for a quad lying flat in the XZ plane. Draw builds a world matrix
 * from the public scale, rotation and position fields, or a camera-facing billboard. It then
 * copies View and Projection into the effect and renders the quad as two triangles in every pass.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AvatarWrapper
{
    public class Sprite
    {
        /// <summary>
        /// The quad is built facing +Y with its top edge toward -Z; the 90 degree pitch added in
        /// Draw's matrices stands it upright.
        /// </summary>
        private static readonly Vector3 normal = Vector3.Up;
        private static readonly Vector3 up = Vector3.Forward;
        private QuadHelper quadHelper;
        private BasicEffect quadEffect;
        private VertexDeclaration quadVertexDec;
        private float prevAlpha;
        public float Alpha;
        private float TextureScale;
        private bool UseCustomEffect;
        private Effect customEffect;
        public bool AutoFaceCamera;
        private static GraphicsDevice graphicsDevice;

        public Matrix View;
        public Matrix Projection;

        public static void Load(GraphicsDevice GraphicsDevice)
        {
            graphicsDevice = GraphicsDevice;
        }
        /// <summary>
        /// Delegates to the four-argument constructor, then sets AutoFaceCamera as asked.
        /// </summary>
        public Sprite(Texture2D tex, float width, float height, float textureScale, bool AlwaysFacesCamera) :
            this(tex, width, height, textureScale)
        {
            AutoFaceCamera = AlwaysFacesCamera;
        }
        /// <summary>
        /// Cloning gives this sprite its own parameter values, so setting World or tex here does
        /// not change other users of fx. The effect must declare World, View, Projection,
        /// worldAlpha and tex, which are seeded with identity matrices, full alpha and the texture.
        /// </summary>
        public Sprite(Effect fx, Texture2D tex, float width, float height, float TextureScale) :
            this(tex, width, height, TextureScale)
        {
            UseCustomEffect = true;
            this.customEffect = fx.Clone(graphicsDevice);

            customEffect.Parameters["World"].SetValue(Matrix.Identity);
            customEffect.Parameters["View"].SetValue(Matrix.Identity);
            customEffect.Parameters["Projection"].SetValue(Matrix.Identity);
            customEffect.Parameters["worldAlpha"].SetValue(1f);
            customEffect.Parameters["tex"].SetValue(tex);
        }
        public Sprite(Texture2D tex, float width, float height, float TextureScale)
        {
            quadVertexDec = new VertexDeclaration(graphicsDevice,
             VertexPositionNormalTexture.VertexElements);
            // Built around the origin, so placement and size in the world come only from the world
            // matrix in Draw; TextureScale scales the texture coordinates.
            quadHelper = new QuadHelper(Vector3.Zero, normal, up, width, height, TextureScale);
            if (!UseCustomEffect)
            {
                quadEffect = new BasicEffect(graphicsDevice, null);
                quadEffect.World = Matrix.Identity;
                quadEffect.View = Matrix.Identity;
                quadEffect.TextureEnabled = true;
                quadEffect.Texture = tex;
            }
            Alpha = 1;
            prevAlpha = Alpha;
            this.TextureScale = TextureScale;


        }
        public void SetTexture(Texture2D tex)
        {
            if (!UseCustomEffect)
                quadEffect.Texture = tex;
            else
                customEffect.Parameters["tex"].SetValue(tex);
        }
        public Vector3 position = Vector3.Zero;
        public Vector3 rotation = Vector3.Zero;
        public Vector3 scale = Vector3.One;
        /// <summary>
        /// Scale, then rotation with 90 degrees added to pitch so the flat quad stands up, then
        /// translation; with zero rotation the textured face points along +Z.
        /// </summary>
        private Matrix world
        {
            get
            {
                return Matrix.CreateScale(scale) * Matrix.CreateFromYawPitchRoll(rotation.Y, rotation.X + MathHelper.ToRadians(90f), rotation.Z) * Matrix.CreateTranslation(position);
            }
        }
        public void Draw(ref Vector3 camPos)
        {
            graphicsDevice.VertexDeclaration = quadVertexDec;
            if (UseCustomEffect)
            {
                if (prevAlpha != Alpha)
                {
                    customEffect.Parameters["worldAlpha"].SetValue(Alpha);
                    prevAlpha = Alpha;
                }

                customEffect.Parameters["View"].SetValue(View);
                customEffect.Parameters["Projection"].SetValue(Projection);
                if (AutoFaceCamera)
                {
                    // CreateBillboard supplies both the camera-facing rotation and the move to
                    // position, so position is not applied separately here.
                    customEffect.Parameters["World"].SetValue(
                        Matrix.CreateScale(scale) * Matrix.CreateFromYawPitchRoll(rotation.Y, rotation.X + MathHelper.ToRadians(90f), rotation.Z) * Matrix.CreateBillboard(position, camPos, Vector3.Up, null));
                }
                else
                {
                    customEffect.Parameters["World"].SetValue(world);
                }
            }
            else
            {

                quadEffect.Alpha = Alpha;
                if (AutoFaceCamera)
                {
                    quadEffect.World =
                        Matrix.Multiply(Matrix.Multiply(Matrix.CreateScale(scale),
                        Matrix.CreateFromYawPitchRoll(rotation.Y, rotation.X - MathHelper.ToRadians(90f), rotation.Z)),
                        Matrix.CreateBillboard(position, camPos, Vector3.Down, null));
                }
                else
                {
                    quadEffect.World = world;
                }
                quadEffect.View = View;
                quadEffect.Projection = Projection;
            }

            Effect fx = UseCustomEffect ? customEffect : quadEffect;

            // Each pass is begun, drawn and ended inside the effect's Begin and End, and the quad
            // is drawn once per pass; the counts of 4 vertices and 2 triangles match QuadHelper's
            // arrays.
            fx.Begin();
            for (int i = 0; i < fx.CurrentTechnique.Passes.Count; i++)
            {
                fx.CurrentTechnique.Passes[i].Begin();
                graphicsDevice.DrawUserIndexedPrimitives<VertexPositionNormalTexture>
                    (PrimitiveType.TriangleList,
                    quadHelper.Vertices, 0, 4, quadHelper.Indexes, 0, 2);
                fx.CurrentTechnique.Passes[i].End();
            }
            fx.End();

        }
        /// <summary>
        /// Adds the argument to the current position as an offset rather than replacing it.
        /// </summary>
        public void Position(Vector3 position)
        {
            this.position = Vector3.Add(this.position, position);
        }
    }
    public struct QuadHelper
    {
        public Vector3 Origin;
        public Vector3 UpperLeft;
        public Vector3 LowerLeft;
        public Vector3 UpperRight;
        public Vector3 LowerRight;
        public Vector3 Normal;
        public Vector3 Up;
        public Vector3 Left;
        public VertexPositionNormalTexture[] Vertices;
        public int[] Indexes;
        private float Width;
        private float Height;
        /// <summary>
        /// With the Sprite's normal +Y and up -Z, Left is Cross(normal, up) = (-1, 0, 0). For width
        /// 2 and height 4 at the origin, the upper centre is (0, 0, -2), the upper corners are (-1,
        /// 0, -2) and (1, 0, -2), and the lower corners are (-1, 0, 2) and (1, 0, 2).
        /// </summary>
        public QuadHelper(Vector3 origin, Vector3 normal, Vector3 up,
                            float width, float height, float scale)
        {
            Vertices = new VertexPositionNormalTexture[4];
            Indexes = new int[6];

            Origin = origin;
            Normal = normal;
            Up = up;

            Width = width;
            Height = height;

            Left = Vector3.Cross(normal, Up);

            Vector3 uppercenter = (Up * height / 2) + origin;
            UpperLeft = uppercenter + (Left * width / 2);
            UpperRight = uppercenter - (Left * width / 2);

            LowerLeft = UpperLeft - (Up * height);
            LowerRight = UpperRight - (Up * height);

            FillVertices(scale);
        }

        private void CreateQuad(
            ref Vector3 origin, ref Vector3 normal,
            float width, float height)
        {
            Left = Vector3.Cross(normal, Up);

            Vector3 uppercenter = (Up * height / 2) + origin;
            UpperLeft = uppercenter + (Left * width / 2);
            UpperRight = uppercenter - (Left * width / 2);

            LowerLeft = UpperLeft - (Up * height);
            LowerRight = UpperRight - (Up * height);
        }

        /// <summary>
        /// Scales from the stored original Width and Height, so repeated calls do not compound; s
        /// also becomes the texture-coordinate scale.
        /// </summary>
        public void Scale(float s)
        {
            CreateQuad(ref Origin, ref Normal, Width * s, Height * s);

            FillVertices(s);
        }

        /// <summary>
        /// Texture coordinates run from 0 to s, so with s = 2 the image repeats twice across each
        /// axis when the sampler wraps, and with s = 0.5 only its upper-left quarter shows.
        /// </summary>
        private void FillVertices(float s)
        {
            Vector2 textureUpperLeft = new Vector2(0.0f, 0.0f);
            Vector2 textureUpperRight = new Vector2(1.0f, 0.0f);
            Vector2 textureLowerLeft = new Vector2(0.0f, 1.0f);
            Vector2 textureLowerRight = new Vector2(1.0f, 1.0f);
            for (int i = 0; i < Vertices.Length; i++)
                Vertices[i].Normal = Normal;
            Vertices[0].Position = LowerLeft;
            Vertices[0].TextureCoordinate = textureLowerLeft * s;
            Vertices[1].Position = UpperLeft;
            Vertices[1].TextureCoordinate = textureUpperLeft*s;
            Vertices[2].Position = LowerRight;
            Vertices[2].TextureCoordinate = textureLowerRight * s;
            Vertices[3].Position = UpperRight;
            Vertices[3].TextureCoordinate = textureUpperRight * s;

            Indexes[0] = 0;
            Indexes[1] = 1;
            Indexes[2] = 2;
            Indexes[3] = 2;
            Indexes[4] = 1;
            Indexes[5] = 3;
        }
    }
}
