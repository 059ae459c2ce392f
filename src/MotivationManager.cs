/*
 * Pops up a taunting message each time the player's score reaches one of eleven fixed thresholds,
 * from 0 to 25. The static Load must run before the constructor, because each Comment measures its
 * text with the shared static font while the table is built. Update checks for a newly reached
 * threshold only when the score changes. It then sends the newest visible message off-screen and
 * flies the new one from the player's projected screen position toward the top of the title-safe
 * area. Every active message advances on each Update and is dropped once its exit finishes. Draw
 * renders whatever remains.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarWrapper
{
    class MotivationManager
    {
        private GraphicsDevice graphicsDevice;

        /// <summary>
        /// Thresholds rise in steps of at least two. A Comment is a reference type, so the same
        /// object is added to activeComments each time its threshold fires, and it keeps its own
        /// motion state between uses.
        /// </summary>
        private Comment[] Comments;

        List<Comment> activeComments = new List<Comment>(11);

        /// <summary>
        /// Both start at -1, so the first Update with any score runs the threshold check, and the 0
        /// threshold can fire because it differs from lastCommentScore.
        /// </summary>
        int prevScore = -1;
        int lastCommentScore = -1;

        public static void Load(SpriteFont font)
        {
            Comment.Load(font);
        }

        public void Clear()
        {
            activeComments.Clear();
        }

        public MotivationManager(GraphicsDevice gd)
        {
            Comments = new Comment[]
            { 
                new Comment(0, "MAN-stench... overpowering... *gak*"),
                new Comment(3, "An improvement... to smelly fish..."),
                new Comment(5, "Like roses! Freshly fertilized roses..."),
                new Comment(7, "In your case, those guns truly are deadly."),
                new Comment(10, "It's ok. The judges have\nbeen issued gas masks."),
                new Comment(13, "It's going to take a bit more than that..."),
                new Comment(15, "*sniff sniff* A bit better..."),
                new Comment(17, "Aaaah... barely concealed MAN smell."),
                new Comment(19, "Keep going!"),
                new Comment(22, "Bar the gates! Here come the ladies!"),
                new Comment(25, "Arise Mr. Acme Man Blast, the MANLIEST of MEN!!!"),
            };
            graphicsDevice = gd;
        }

        public void Update(GameTime gameTime, int curScore, Vector3 player3DPosition, Matrix view, Matrix proj)
        {
            if (curScore != prevScore)
            {
                int monitorIndex = -1;
                for (int i = 0; i < Comments.Length; i++)
                {
                    // A threshold fires only when the score equals it or is one above it. For
                    // example, a score of 14 fires the 13 comment, while 12 does not, because 12
                    // is below 13. A jump from 4 to 9 fires nothing, since 7 is two away and 10 is
                    // above. Because thresholds are at least two apart, at most one can qualify.
                    if (MathHelper.Distance(curScore, Comments[i].Value) <= 1)
                    {
                        if (curScore >= Comments[i].Value)
                        {
                            // This stops a repeat: after 13 has fired, a score that drops back to
                            // 13 or 14 shows nothing new.
                            if (Comments[i].Value != lastCommentScore)
                            {
                                lastCommentScore = Comments[i].Value;
                                monitorIndex = i;
                            }
                        }
                    }
                }
                if (monitorIndex >= 0)
                {
                    if (activeComments.Count > 0)
                    {
                        // Only the most recently added message is pushed off-screen. Any earlier
                        // message should already be leaving.
                        activeComments[activeComments.Count - 1].StartTransitionOff();
                    }
                    Comment cmt = Comments[monitorIndex];
                    // The start X is offset by half the text width, and SetPositions then
                    // subtracts Center. The text therefore begins centred horizontally on the
                    // player's projected point, with its bottom edge on that point. It ends
                    // centred 30 pixels below the top of the title-safe area.
                    cmt.SetPositions(ProjectText(player3DPosition, cmt.Center.X, 0f, view, proj, graphicsDevice), new Vector2(graphicsDevice.Viewport.TitleSafeArea.Center.X, graphicsDevice.Viewport.TitleSafeArea.Top + 30));
                    activeComments.Add(cmt);
                }
                prevScore = curScore;
            }

            for (int i = 0; i < activeComments.Count; i++)
            {
                bool remove = activeComments[i].Update(gameTime);
                if (remove)
                {
                    activeComments.RemoveAt(i);
                    // Stepping back after RemoveAt keeps the loop from skipping the element that
                    // slid into index i.
                    i--;
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (var c in activeComments)
                c.Draw(spriteBatch);
        }

        /// <summary>
        /// Projects with an identity world matrix, so position is treated as already in world
        /// space. Only the X offset is non-zero at the single call site.
        /// </summary>
        private Vector2 ProjectText(Vector3 position, float xOffset, float yOffset, Matrix view, Matrix proj, GraphicsDevice graphicsDevice)
        {
            Vector3 pLoc = graphicsDevice.Viewport.Project(position, proj, view, Matrix.Identity);
            Vector2 pos = new Vector2(pLoc.X + xOffset, pLoc.Y + yOffset);
            return pos;
        }

        /// <summary>
        /// Position is a SmoothStep blend from StartPosition to DestPosition, controlled by
        /// TransitionAmount in the range 0 to 1. Each Update adds 0.0125 to TransitionAmount, so a
        /// move takes about 80 calls.
        /// </summary>
        class Comment
        {
            public static SpriteFont Font;
            public int Value;
            public string Message;
            private Vector2 DestPosition;
            private Vector2 StartPosition;
            private float TransitionAmount;
            public Vector2 Center;
            private bool TransitioningOff;

            public static void Load(SpriteFont font)
            {
                Comment.Font = font;
            }

            public bool IsFinishedTransitioning
            {
                get { return TransitionAmount >= 1; }
            }

            public void SetPositions(Vector2 start, Vector2 end)
            {
                StartPosition = Vector2.Subtract(start, Center);
                DestPosition = end;
            }

            public void StartTransitionOff()
            {
                StartPosition = Position;
                // The negative Y places the exit point above the top of the viewport.
                DestPosition = new Vector2(640, -150);
                TransitionAmount = 0;
                TransitioningOff = true;
            }

            private Vector2 Position
            {
                get
                {
                    return Vector2.SmoothStep(StartPosition, DestPosition, TransitionAmount);
                }
            }

            public Comment(int val, string msg)
            {
                this.Value = val;
                this.Message = msg;
                this.Center = new Vector2(Font.MeasureString(Message).X/2, Font.MeasureString(Message).Y/2);
            }

            public bool Update(GameTime gameTime)
            {
                // TransitionAmount is clamped to 1. Update reports true, meaning remove this
                // message, only when an exit transition completes. An arriving message simply
                // rests at its destination.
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
                // This value is passed to DrawString as its scale argument. The text grows from
                // zero to 0.65 size during the first half of arrival; for example, at 0.25
                // progress it is at 0.325. It stays at 0.65 while leaving.
                float alpha = TransitioningOff ? 0.65f : MathHelper.Clamp(TransitionAmount * 2, 0f, 1f) * 0.65f;
                // A black copy one pixel down and to the right is drawn first, so it sits behind
                // the white text as a shadow.
                spriteBatch.DrawString(Font, Message, Vector2.Add(Position, Vector2.One), Color.Black, 0f, Center, alpha, SpriteEffects.None, 0f);
                spriteBatch.DrawString(Font, Message, Position, Color.White, 0f, Center, alpha, SpriteEffects.None, 0f);
            }
        }

    }
}
