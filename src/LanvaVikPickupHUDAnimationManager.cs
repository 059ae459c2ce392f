/*
 * Animates a pickup icon across the HUD. Each queued animation eases a shared texture from a start
 * point to an end point over about 80 updates, and is dropped from the list once it gets there.
 * AddAnimation starts one at the player's on-screen position and sends it to the top-left of the
 * title safe area. AddLoss instead moves one from that corner 200 pixels down while fading it. The
 * static Load must supply the texture before any Draw, since all animations share it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarWrapper
{
    class LanvaVikPickupHUDAnimationManager
    {
        class LanvaVikPickupAnimation
        {
            public static Texture2D Texture;
            Vector2 DestPosition;
            Vector2 StartPosition;
            float TransitionAmount;
            public Vector2 Center;
            public bool goingUp = true;
            bool TransitioningOff;

            public bool IsFinishedTransitioning
            {
                get { return TransitionAmount >= 1f; }
            }

            public static void LoadContent(Texture2D tex)
            {
                Texture = tex;
            }

            public void SetPositions(Vector2 start, Vector2 end)
            {
                // The start point is shifted back by Center, which Draw also passes as the sprite
                // origin.
                StartPosition = Vector2.Subtract(start, Center);
                DestPosition = end;
            }

            public void StartTransitionOff()
            {
                StartPosition = Position;
                // Sends the icon from wherever it is now toward a fixed point above the top edge.
                DestPosition = new Vector2(640, -150);
                TransitionAmount = 0.0f;
                TransitioningOff = true;
            }

            Vector2 Position
            {
                get { return Vector2.SmoothStep(StartPosition, DestPosition, TransitionAmount); }
            }


            public bool Update(GameTime gameTime)
            {
                // Advances by a fixed amount per call regardless of elapsed time, so a transition
                // lasts about 80 updates.
                TransitionAmount += 0.0125f;
                if (TransitionAmount > 1f)
                {
                    TransitionAmount = 1f;
                    if (TransitioningOff)
                        return true;
                }
                return false;
            }

            public void Draw(SpriteBatch spriteBatch)
            {
                if (goingUp)
                {
                    // Scale, the value named opacity, grows to full size by TransitionAmount 0.5.
                    // Alpha is 2 - 2 * TransitionAmount, e.g. 0.5 at TransitionAmount 0.75,
                    // reaching 0 at the end.
                    float opacity = TransitioningOff ? 1f : MathHelper.Clamp(TransitionAmount * 2, 0f, 1f);
                    float pRotation = (1.0f - ((TransitionAmount - 0.5f) * 2.0f));
                    spriteBatch.Draw(Texture, Vector2.Add(Position, Vector2.One), null, new Color(Color.White, pRotation), 0f, Center, opacity, SpriteEffects.None, 0);
                }
                else
                    spriteBatch.Draw(Texture, Vector2.Add(Position, Vector2.One), null, new Color(Color.White, (1.0f - TransitionAmount)), 0f, Center, 1f, SpriteEffects.None, 0);
            }
        }

        List<LanvaVikPickupAnimation> activeComments = new List<LanvaVikPickupAnimation>();

        private GraphicsDevice graphicsDevice;


        public LanvaVikPickupHUDAnimationManager(GraphicsDevice gd)
        {
            graphicsDevice = gd;
        }

        public Rectangle SafeRect
        {
            get
            {
                return graphicsDevice.Viewport.TitleSafeArea;

            }
        }

        public static void Load(Texture2D tex)
        {
            LanvaVikPickupAnimation.LoadContent(tex);
        }

        public void Clear()
        {
            activeComments.Clear();
        }
        public void Update(GameTime gameTime)
        {
            for (int i = 0; i < activeComments.Count; i++)
            {
                // An animation is removed as soon as TransitionAmount reaches 1, whether or not it
                // is transitioning off.
                bool killed = activeComments[i].Update(gameTime) || activeComments[i].IsFinishedTransitioning;
                if (killed)
                {
                    activeComments.RemoveAt(i);
                    // Step back so the element shifted into this slot is not skipped.
                    i--;
                }
            }
        }

        public void AddAnimation(Vector3 player3DPosition, Matrix view, Matrix proj)
        {
            LanvaVikPickupAnimation pA = new LanvaVikPickupAnimation();
            // Starts at the projected player position offset by Center.X and heads to the
            // safe-area corner.
            pA.SetPositions(ProjectText(player3DPosition, pA.Center.X, 0, view, proj, graphicsDevice), new Vector2(SafeRect.Left, SafeRect.Top));
            activeComments.Add(pA);
        }

        public void AddLoss()
        {
            LanvaVikPickupAnimation pA = new LanvaVikPickupAnimation();
            pA.SetPositions(new Vector2(SafeRect.Left, SafeRect.Top), new Vector2(SafeRect.Left, SafeRect.Top + 200));
            pA.goingUp = false;
            activeComments.Add(pA);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (LanvaVikPickupAnimation a in activeComments)
            {
                a.Draw(spriteBatch);
            }
        }


        Vector2 ProjectText(Vector3 position, float xOffset, float yOffset, Matrix view, Matrix proj, GraphicsDevice graphicsDevice)
        {
            // Viewport.Project takes projection before view; the identity world matrix means the
            // position is projected as given.
            Vector3 viewpos = graphicsDevice.Viewport.Project(position, proj, view, Matrix.Identity);

            // Depth from the projection is dropped; only screen X and Y are kept.
            return new Vector2(viewpos.X + xOffset, viewpos.Y + yOffset);
        }
    }
}
