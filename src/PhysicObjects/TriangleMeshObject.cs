/*
 * Builds level collision geometry from a model whose Tag is a dictionary. The dictionary holds a
 * Vector3[] under "Vertices" and an int[] under "Indices", three indices per triangle.
 */
using System.Collections.Generic;

using JigLibX.Physics;
using JigLibX.Collision;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarWrapper.PhysicObjects
{
    class TriangleMeshObject : PhysicObject
    {

        JigLibX.Geometry.TriangleMesh triangleMesh;
        public List<Vector3> vertexList;
        Vector3 pos;
        public TriangleMeshObject(JigLibXPhysics jigLibX, Model model,
            Matrix orientation, Vector3 position) :
            base(jigLibX, model)
        {
            body = new Body();
            collision = new JigLibX.Collision.CollisionSkin(null);

            triangleMesh = new JigLibX.Geometry.TriangleMesh();
            //where is the .Tag inside the model its a Dictionary<string, object>

            Dictionary<string,object> data = model.Tag as Dictionary<string,object>;
             
            // A missing key throws, and a value of another type becomes null through the as cast.
            Vector3[] vertices = data["Vertices"] as Vector3[];
            int[] indices = data["Indices"] as int[];

            vertexList = new List<Vector3>();
            List<JigLibX.Geometry.TriangleVertexIndices> triangleIndices =
                new List<JigLibX.Geometry.TriangleVertexIndices>();

            // Each triple is added in reverse, so indices 4,5,6 become the triangle (6,5,4),
            // flipping its winding; indices beyond the last full triple are ignored.
            for (int ix = 0; ix < indices.Length / 3; ix++)
                triangleIndices.Add(new JigLibX.Geometry.TriangleVertexIndices(
                    indices[ix * 3+2], indices[ix * 3 + 1], indices[ix * 3]));
            for (int ix = 0; ix < vertices.Length; ix++)
                vertexList.Add(vertices[ix]);

            pos = position;
            triangleMesh.CreateMesh(vertexList, triangleIndices, 4, 1.0f);
            
            // The three values are JigLibX's elasticity, static roughness and dynamic roughness
            // for this surface.
            collision.AddPrimitive(triangleMesh, (int)MaterialTable.MaterialID.UserDefined,
                new JigLibX.Collision.MaterialProperties(0.8f, 0.7f, 0.6f));
        }

        public override void ApplyEffects(BasicEffect effect)
        {
            // Draws the mesh a uniform light grey, 0.8 in each channel.
            effect.DiffuseColor = (Vector3.One * 0.8f);
        }

        public override void  Draw(GameTime gameTime)
        {
 	        base.Draw(gameTime);
        }
    }
}
