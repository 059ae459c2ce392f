/*
 * The settings of one particle system, loaded from content under Particles\<name>. A system's
 * particles take their texture, their number, how long they live and how they move from these
 * values; what a settings asset leaves out keeps the defaults below.
 */
using System;
using Microsoft.Xna.Framework;

namespace AvatarWrapper
{
    /// <summary>
    /// Describes how the particles of one ParticleSystem look, move and how long they live.
    /// </summary>
    public class ParticleSettings
    {
        #region Fields
        /// <summary>
        /// The texture each particle is drawn with.
        /// </summary>
        public string TextureName = @"Particles\Textures\Particle";

        /// <summary>
        /// The most particles alive at once; a particle added beyond that is dropped.
        /// </summary>
        public int MaxParticles = 200;

        /// <summary>
        /// How long a particle lives before it retires.
        /// </summary>
        public TimeSpan Duration = TimeSpan.FromSeconds(2);

        /// <summary>
        /// How much of the velocity given to AddParticle a particle keeps: 0 ignores it, 1 keeps
        /// it whole.
        /// </summary>
        public float EmitterVelocitySensitivity = 1;

        /// <summary>
        /// The acceleration of every particle, in units per second per second.
        /// </summary>
        public Vector3 Gravity = Vector3.Zero;
        #endregion
    }
}
