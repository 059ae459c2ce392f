/*
 * Draws queued line segments as scrolling, additively blended lightning models. Load must run
 * first: it stores the device, loads the model, effect and texture, and assigns that one effect to
 * every mesh part. Callers queue segments with AddLine during a frame. Draw then sets render
 * state, advances a shared scroll value and drains the queue, drawing one model per segment. All
 * state is static, so every caller shares the same queue.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using System.Collections;

namespace AvatarWrapper
{
    class CylinderDrawingComponent
    {
        /// <summary>
        /// Texture scroll offset shared by every segment; advanced once per Draw call and kept
        /// within 0 to 1.
        /// </summary>
        static float scroll = 0f;

        static Model cylModel;
        static GraphicsDevice graphicsDevice;
        static Effect effect;

        /// <summary>
        /// Segments waiting to be drawn. Draw empties it, so a segment must be queued again each
        /// frame to stay visible.
        /// </summary>
        static Queue<Cylinder> cylQueue = new Queue<Cylinder>();

        struct Cylinder
        {
            public Vector3 start;
            public Vector3 end;
            public float Alpha;

            public Cylinder(Vector3 start, Vector3 end, float alpha)
            {
                this.start = start;
                this.end = end;
                Alpha = alpha;
            }
        }

        public static void Load(ContentManager content, GraphicsDevice gDevice)
        {
            graphicsDevice = gDevice;

            cylModel = content.Load<Model>("Lightning\\LightningBolt");
            effect = content.Load<Effect>("Effects\\LightningEffect");
            effect.Parameters["tex"].SetValue(content.Load<Texture2D>("Lightning\\LightningBolt2"));
            foreach (ModelMesh curMesh in cylModel.Meshes)
            {
                foreach (ModelMeshPart curMMP in curMesh.MeshParts)
                {
                    curMMP.Effect = effect;
                }
            }
        }

        public static void AddLine(Vector3 start, Vector3 end, float alpha)
        {
            cylQueue.Enqueue(new Cylinder(start, end, alpha));
        }

        public static void Draw(Matrix View, Matrix Projection, float trans)
        {
            // Depth testing stays on so bolts are hidden by closer geometry, but depth writes are
            // off so overlapping bolts don't hide each other. SourceAlpha with One adds each
            // bolt's colour onto what is already drawn.
            graphicsDevice.RenderState.DepthBufferEnable = true;
            graphicsDevice.RenderState.DepthBufferWriteEnable = false;
            graphicsDevice.RenderState.AlphaBlendEnable = true;
            graphicsDevice.RenderState.AlphaTestEnable = true;
            graphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            graphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
            graphicsDevice.RenderState.DestinationBlend = Blend.One;
            // Wrap addressing lets the texture repeat as the scroll offset moves coordinates past
            // 1.
            graphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            graphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

            // At 0.025 per call, the offset passes 1 after about 40 Draw calls and resets to 0.
            scroll += 0.025f;
            if (scroll > 1.0f)
                scroll = 0;

            if (cylQueue.Count > 0)
            {
                // The count is read before dequeuing because Count shrinks with each Dequeue.
                int count = cylQueue.Count;
                for (int i = 0; i < count; i++)
                {
                    Cylinder current = cylQueue.Dequeue();

                    Matrix worldMat = Matrix.Identity;

                    float scaler = 0.4f;
                    float zScale = 1.0f;
                    float yScale = 1.0f;

                    float length = Vector3.Distance(current.end, current.start);

                    Vector3 lineDir = Vector3.Normalize(current.end - current.start);

                    bool dominateX = false;
                    if (MathHelper.Distance(lineDir.X, lineDir.Y) > MathHelper.Distance(lineDir.X, lineDir.Z) ||
                        MathHelper.Distance(lineDir.Z, lineDir.Y) > MathHelper.Distance(lineDir.X, lineDir.Z))
                        dominateX = true;


                    Matrix rot = Matrix.CreateScale(zScale, yScale, length * scaler)
                        * Matrix.CreateWorld(Vector3.Zero, -lineDir,
                        dominateX ? Vector3.UnitX : Vector3.Up
                       );

                    rot.Translation = current.start;

                    // Stretches the model to 0.35 by 5 by 0.35 and places it at the segment's end
                    // point; this is the matrix sent as World.
                    worldMat = Matrix.CreateScale(0.35f, 5f, 0.35f) * Matrix.CreateTranslation(current.end);

                    //Set up the effect parameters and draw the bolt.
                    foreach (ModelMesh mesh in cylModel.Meshes)
                    {
                        foreach (Effect currentEffects in mesh.Effects)
                        {
                            // Every mesh part shares the one effect from Load, so these values are
                            // set just before each mesh.Draw for the current segment.
                            currentEffects.Parameters["Alpha"].SetValue(current.Alpha);
                            currentEffects.Parameters["World"].SetValue(worldMat);
                            currentEffects.Parameters["View"].SetValue(View);
                            currentEffects.Parameters["Projection"].SetValue(Projection);
                            currentEffects.Parameters["scroll"].SetValue(scroll);
                            currentEffects.Parameters["Trans"].SetValue(trans);
                        }
                        mesh.Draw();
                    }
                }
            }

            graphicsDevice.RenderState.DepthBufferEnable = true;
            // Depth writes are switched back on for whatever is drawn after the bolts.
            graphicsDevice.RenderState.DepthBufferWriteEnable = true;
        }
    }
}
