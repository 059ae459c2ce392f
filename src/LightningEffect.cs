/*
 * Keeps a fixed pool of 20 billboard sprites that play expanding, fading bursts; Load must run
 * before Activate or Draw. Activate lights the first idle sprite and does nothing when all 20 are
 * busy. Draw fades and grows every live sprite at the one given position.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarWrapper
{
    class LightningEffect
    {
        const int NumSprites = 20;
        static List<Sprite> sprites;
        public static float CameraDistance = 1f;

        public static void Load(ContentManager content, GraphicsDevice gd)
        {
            Texture2D spriteTexture = content.Load<Texture2D>("Particles\\Textures\\LightingBurst");
            sprites = new List<Sprite>();
            for( int i = 0; i < NumSprites; i++ )
            {
                Sprite s = new Sprite(spriteTexture, 10f, 10f, 1f, true);
                s.Alpha = 0f;
                sprites.Add(s);
            }
        }

        public static void Activate()
        {
            for (int i = 0; i < sprites.Count; i++)
            {
                if (sprites[i].Alpha <= 0f)
                {
                    sprites[i].Alpha = 1f;
                    break;
                }
            }
        }

        public static void Draw(GameTime gameTime, Vector3 position, Vector3 camPos, Matrix view, Matrix projection)
        {
            // The fade per call scales with frame time: a 16 ms frame removes 16 × 0.0625 × 0.05 =
            // 0.05 alpha, so a burst lasts about 20 such frames.
            float multi = (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.0625 * 0.05f);
            foreach (Sprite e in sprites)
            {
                if (e.Alpha <= 0)
                    continue;

                e.Alpha -= multi;
                // Size grows from 0 toward ten times CameraDistance as alpha falls.
                e.scale = new Vector3((1f - e.Alpha) * (CameraDistance * 10f));
                e.position = position;
                e.View = view;
                e.Projection = projection;
                e.Draw(ref camPos);
            }
        }
    }
}
