using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarWrapper
{
    /// <summary>
    /// This class renders a BoundingBox.
    /// </summary>
    public static class BoundingBoxRenderer
    {
        static BasicEffect effect;
        static VertexDeclaration vertDecl;
        //verts stores the position and color of the 8 points of the boundingbox
        static VertexPositionColor[] verts = new VertexPositionColor[8];

        //indices remembers which vertices are "connected" by lines.
        static int[] indices = 
        {        
            0,1,
            1,2,
            2,3,
            3,0,
            0,4,
            1,5,
            2,6,
            3,7,
            4,5,
            5,6,
            6,7,
            7,4,
        };

        /// <summary>
        /// Renders the specified boundingBox.
        /// </summary>
        /// <param name="box">The box to be rendered.</param>
        /// <param name="graphicsDevice">The graphics device.</param>
        /// <param name="view">The view.</param>
        /// <param name="projection">The projection.</param>
        /// <param name="color">The color.</param>
        public static void Render(
            BoundingBox box,
            GraphicsDevice graphicsDevice,
            Matrix view, Matrix projection, Color color)
        {
            //if this is the first time this function is called, build the stuff we need
            if (effect == null)
            {
                effect = new BasicEffect(graphicsDevice, null);
                effect.VertexColorEnabled = true;
                effect.LightingEnabled = false;
                vertDecl = new VertexDeclaration(graphicsDevice, VertexPositionColor.VertexElements);
            }

            //get the corners of the box
            Vector3[] corners = box.GetCorners();

            //assign the color and position of the 8 points of the boundingbox
            for (int i = 0; i < 8; i++)
            {
                verts[i].Position = corners[i];
                verts[i].Color = color;
            }

            //initialize some graphics settings
            graphicsDevice.VertexDeclaration = vertDecl;
            effect.View = view;
            effect.Projection = projection;

            //draw the box
            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                graphicsDevice.DrawUserIndexedPrimitives<VertexPositionColor>(
                    PrimitiveType.LineList, verts, 0, 8, indices, 0, 12);
                pass.End();
            }
            effect.End();
        }

    }
}
