/*
 * One kind of particle (a stink cloud, a pickup sparkle...), as ParticleEngine keeps nine of them.
 * The particles sit in a ring of ParticleVertex: AddParticle writes a new one at the free end,
 * Update moves the live ones and retires the oldest once they have lived the settings' Duration,
 * and Draw hands the live part of the ring to the particle effect as point sprites. Since every
 * particle of a system lives equally long, they always retire in the order they were added.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarWrapper
{
    /// <summary>
    /// Particles of one kind that live, move and retire by their settings.
    /// </summary>
    class ParticleSystem
    {
        #region Fields
        string settingsName;
        ContentManager content;
        GraphicsDevice graphicsDevice;

        ParticleSettings settings;
        Effect particleEffect;
        VertexDeclaration vertexDeclaration;

        /// <summary>
        /// The ring of particles: the live ones run from firstActiveParticle up to (not
        /// including) firstFreeParticle, wrapping at the end of the array.
        /// </summary>
        ParticleVertex[] particles;
        int firstActiveParticle;
        int firstFreeParticle;

        /// <summary>
        /// Seconds since the system was loaded; a particle's Time is this clock when it was added.
        /// </summary>
        float currentTime;

        Matrix view = Matrix.Identity;
        Matrix projection = Matrix.Identity;

        static Random random = new Random();
        #endregion

        #region Initialization
        /// <summary>
        /// Creates the system; LoadContent must run before particles are added.
        /// </summary>
        public ParticleSystem(Game game, ContentManager content, GraphicsDevice graphicsDevice, string settingsName)
        {
            this.content = content;
            this.graphicsDevice = graphicsDevice;
            this.settingsName = settingsName;
        }

        /// <summary>
        /// Loads the settings named at construction, the effect and the texture, and makes room
        /// for the settings' MaxParticles.
        /// </summary>
        public void LoadContent()
        {
            settings = content.Load<ParticleSettings>(@"Particles\" + settingsName);
            particles = new ParticleVertex[settings.MaxParticles + 1];

            particleEffect = content.Load<Effect>(@"Particles\ParticleEffect").Clone(graphicsDevice);
            Texture2D texture = content.Load<Texture2D>(settings.TextureName);
            particleEffect.Parameters["Texture"].SetValue(texture);
            particleEffect.Parameters["Duration"].SetValue((float)settings.Duration.TotalSeconds);

            vertexDeclaration = new VertexDeclaration(graphicsDevice, ParticleVertex.VertexElements);
        }
        #endregion

        #region Particles
        /// <summary>
        /// Adds a particle at the position, moving with the velocity scaled by the settings'
        /// EmitterVelocitySensitivity. When the ring is full the particle is dropped.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            int nextFreeParticle = (firstFreeParticle + 1) % particles.Length;
            if (nextFreeParticle == firstActiveParticle)
                return;

            particles[firstFreeParticle].Position = position;
            particles[firstFreeParticle].Velocity = velocity * settings.EmitterVelocitySensitivity;
            particles[firstFreeParticle].Random = new Color((byte)random.Next(255), (byte)random.Next(255),
                                                            (byte)random.Next(255), (byte)random.Next(255));
            particles[firstFreeParticle].Time = currentTime;

            firstFreeParticle = nextFreeParticle;
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Advances the clock, retires the particles that have lived the settings' Duration and
        /// moves the others by their velocity and the settings' Gravity.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            currentTime += elapsed;

            float duration = (float)settings.Duration.TotalSeconds;
            while (firstActiveParticle != firstFreeParticle &&
                   currentTime - particles[firstActiveParticle].Time >= duration)
            {
                firstActiveParticle = (firstActiveParticle + 1) % particles.Length;
            }

            for (int i = firstActiveParticle; i != firstFreeParticle; i = (i + 1) % particles.Length)
            {
                particles[i].Position += particles[i].Velocity * elapsed;
                particles[i].Velocity += settings.Gravity * elapsed;
            }
        }

        /// <summary>
        /// Sets the camera the particles are drawn with.
        /// </summary>
        public void SetCamera(Matrix view, Matrix projection)
        {
            this.view = view;
            this.projection = projection;
        }

        /// <summary>
        /// Draws the live particles as point sprites, blended over the scene without writing
        /// depth. A ring that wraps is drawn in two parts.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            // The ring is empty.
            if (firstActiveParticle == firstFreeParticle)
                return;

            RenderState renderState = graphicsDevice.RenderState;
            renderState.PointSpriteEnable = true;
            renderState.AlphaBlendEnable = true;
            renderState.SourceBlend = Blend.SourceAlpha;
            renderState.DestinationBlend = Blend.InverseSourceAlpha;
            renderState.DepthBufferWriteEnable = false;

            graphicsDevice.VertexDeclaration = vertexDeclaration;

            particleEffect.Parameters["View"].SetValue(view);
            particleEffect.Parameters["Projection"].SetValue(projection);
            particleEffect.Parameters["ViewportHeight"].SetValue((float)graphicsDevice.Viewport.Height);
            particleEffect.Parameters["CurrentTime"].SetValue(currentTime);

            particleEffect.Begin();
            foreach (EffectPass pass in particleEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                if (firstActiveParticle < firstFreeParticle)
                {
                    graphicsDevice.DrawUserPrimitives(PrimitiveType.PointList, particles,
                        firstActiveParticle, firstFreeParticle - firstActiveParticle);
                }
                else
                {
                    graphicsDevice.DrawUserPrimitives(PrimitiveType.PointList, particles,
                        firstActiveParticle, particles.Length - firstActiveParticle);
                    if (firstFreeParticle > 0)
                    {
                        graphicsDevice.DrawUserPrimitives(PrimitiveType.PointList, particles,
                            0, firstFreeParticle);
                    }
                }
                pass.End();
            }
            particleEffect.End();

            renderState.PointSpriteEnable = false;
            renderState.AlphaBlendEnable = false;
            renderState.DepthBufferWriteEnable = true;
        }
        #endregion
    }
}
