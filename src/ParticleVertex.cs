using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarWrapper
{
    struct ParticleVertex
    {
        /// <summary>
        /// How big is an individual vertex object, in bytes?
        /// </summary>
        public const int SizeInBytes = 8 * sizeof(float);

        /// <summary>
        /// Where in 3d space do we start off?
        /// </summary>
        public Vector3 Position;

        /// <summary>
        /// How is this particle moving?
        /// </summary>
        public Vector3 Velocity;

        /// <summary>
        /// Randomized values used to adjust the appearance of particles.
        /// </summary>
        public Color Random;

        /// <summary>
        /// Time at which this particle was created, in seconds.
        /// </summary>
        public float Time;


        /// <summary>
        /// Describe the exact memory layout of the ParticleVertex structure.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
            new VertexElement(0, 28, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
        };
    }
}
