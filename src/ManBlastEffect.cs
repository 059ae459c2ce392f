/*
 * Spawns short bursts of particles from four fixed pools of 50 sprites, one pool per particle
 * texture; Load must run first. Activate revives up to five idle particles with random velocities.
 * Draw moves, slows, pulls down and fades each live particle around the given position, growing it
 * quickly and then shrinking it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarWrapper
{
    class ManBlastEffect
    {
        /// <summary>
        /// One pooled particle; worldPosition is an offset from the position passed to Draw.
        /// </summary>
        private class manblast
        {
            public Sprite sprite;
            public Vector3 worldPosition;
            public Vector3 velocity;
            public float rotationVel;
        };
        static List<manblast>[] SpriteLists;
        const int numSpritesEach = 50;

        protected static Random rand = new Random();

        public static void Load(ContentManager content, GraphicsDevice gd)
        {
            SpriteLists = new List<manblast>[4];

            for (int j = 0; j < 4; j++ )
            {
                Texture2D spriteTexture = content.Load<Texture2D>("Particles\\Textures\\FX_pickupParticle_0" + (j + 1).ToString());
                SpriteLists[j] = new List<manblast>();
                for (int i = 0; i < numSpritesEach; i++)
                {
                    manblast mb = new manblast();
                    mb.sprite = new Sprite(spriteTexture, 10f, 10f, 1f, true);
                    mb.sprite.Alpha = 0f;
                    SpriteLists[j].Add(mb);
                }
            }
        }

        public static void Activate()
        {
            // Makes five picks, each from a randomly chosen pool; a pick whose pool has no sprite
            // with alpha at or below 0 adds nothing.
            for (int np = 0; np < 5; np++)
            {
                int r = rand.Next(0, 4);
                for (int i = 0; i < SpriteLists[r].Count; i++)
                {
                    if (SpriteLists[r][i].sprite.Alpha <= 0f)
                    {
                        SpriteLists[r][i].sprite.Alpha = 1f;
                        SpriteLists[r][i].worldPosition = Vector3.Zero;
                        // X and Z speeds fall in -2 to 2 and Y in -1.5 to 2.5, so most particles
                        // start moving upward.
                        SpriteLists[r][i].velocity = new Vector3((float)(rand.NextDouble() * 4d - 2d), (float)(rand.NextDouble() * 4d) - 1.5f, (float)(rand.NextDouble() * 4d - 2d));
                        SpriteLists[r][i].rotationVel = (float)(rand.NextDouble() - 0.5) * 0.5f;
                        break;
                    }
                }
            }
        }

        public static void Draw(GameTime gameTime, Vector3 position, Vector3 camPos, Matrix view, Matrix projection)
        {
            // At a 16 ms frame multi is 1; movement then uses 0.15 of it and alpha drops 0.0125,
            // so a particle lives about 80 such frames.
            float multi = (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.0625);
            float colorDetract = multi * 0.05f;
            multi *= 0.15f;
            colorDetract *= 0.25f;

            foreach (List<manblast> list in SpriteLists)
            {
                foreach (manblast e in list)
                {
                    if (e.sprite.Alpha <= 0)
                        continue;

                    e.sprite.Alpha -= colorDetract;
                    e.worldPosition += e.velocity * multi;
                    // Damping and gravity are applied once per call.
                    e.velocity *= 0.98f;
                    e.velocity.Y -= 0.1f * multi;

                    // ss runs from 0 to 1 over the particle's life; the first quarter passes the
                    // ranges 0–0.25 and 0–1, and the rest passes 0.25–1 and 1–0, so the particle
                    // grows and then shrinks.
                    float ss = 1f - e.sprite.Alpha;
                    float scale;
                    if (ss <= 0.25f)
                    {
                        scale = MathHelperExtensions.Lerp(0f, 0.25f, 0f, 1f, ss);
                    }
                    else
                    {
                        scale = MathHelperExtensions.Lerp(0.25f, 1f, 1f, 0f, ss);
                    }
                    e.sprite.scale = new Vector3(scale);

                    e.sprite.position = position + e.worldPosition;
                    e.sprite.View = view;
                    e.sprite.Projection = projection;
                    e.sprite.Draw(ref camPos);
                }
            }
        }
    }
}
