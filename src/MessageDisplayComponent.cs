/*
 * Shows short on-screen notifications stacked below the top-left of the title-safe area. The
 * component registers itself as the game's IMessageDisplay service. ShowMessage formats text and
 * appends a message. Each Update ages every message and slides it toward its slot in the stack.
 * Draw fades each message in and out and draws it with a black outline. A single lock object
 * guards the shared list across ShowMessage, Update, Draw and RemoveMessages.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarWrapper
{
    internal class MessageDisplayComponent : DrawableGameComponent, IMessageDisplay
    {
        // times
        static readonly TimeSpan fadeInTime = TimeSpan.FromSeconds(.25f);
        /// <summary>
        /// A message's life runs like this: it fades in over its first 0.25 s, stays fully visible
        /// until 5 s, fades out until 5.5 s, and is then removed in Update.
        /// </summary>
        static readonly TimeSpan showTime = TimeSpan.FromSeconds(5f);
        static readonly TimeSpan fadeOutTime = TimeSpan.FromSeconds(.5f);

        // graphics
        SpriteBatch spriteBatch;
        SpriteFont font;
        Texture2D blank;

        class NotificationMessage
        {
            public string Text;
            public float Position;
            public TimeSpan Age;

            public NotificationMessage(string text, float position)
            {
                Text = text;
                Position = position;
                Age = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// The list order is the stacking order. Position is a fractional slot index that Update
        /// animates toward the message's target slot.
        /// </summary>
        List<NotificationMessage> messages = new List<NotificationMessage>();
        object syncObject = new object();

        public MessageDisplayComponent(Game game)
            : base(game)
        {
            // Registering the service in the constructor makes the component reachable through
            // Game.Services as IMessageDisplay as soon as it is created.
            game.Services.AddService(typeof(IMessageDisplay), this);
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Game.Content.Load<SpriteFont>("menufont");
            blank = Game.Content.Load<Texture2D>("blank");
        }

        public override void Update(GameTime gameTime)
        {
            lock (syncObject)
            {
                int i = 0;
                float position = 0;

                while (i < messages.Count)
                {
                    NotificationMessage message = messages[i];

                    // Each frame closes a share of the gap to the target slot equal to 2 × the
                    // frame time, capped at the whole gap. At 60 fps this is about 3.3% per frame,
                    // which gives a smooth ease-in.
                    float desired = position - message.Position;
                    float lerpAmount = (float)gameTime.ElapsedGameTime.TotalSeconds * 2.0f;
                    message.Position += desired * Math.Min(lerpAmount, 1.0f);

                    message.Age += gameTime.ElapsedGameTime;

                    // Only messages younger than showTime claim a slot. Messages that are fading
                    // out still move, but later messages can slide up over them. Removing a
                    // message does not advance i, so the next message moves into index i.
                    if (message.Age < (showTime + fadeOutTime))
                    {
                        i++;

                        if (message.Age < showTime)
                            position++;
                    }
                    else
                        messages.RemoveAt(i);
                }
            }
        }

        public void RemoveMessages()
        {
            lock (syncObject)
            {
                if (messages.Count == 0)
                    return;

                foreach (NotificationMessage m in messages)
                {
                    // Setting every age to showTime starts the fade-out right away, so messages
                    // leave over 0.5 s instead of vanishing at once.
                    m.Age = showTime;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            lock (syncObject)
            {
                if (messages.Count == 0)
                    return;

                Vector2 offset = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y);

                spriteBatch.Begin();

                foreach (NotificationMessage message in messages)
                {
                    // Animate the alpha based on how close to the max shown time this message is.
                    byte alpha = 255;

                    // Alpha ramps linearly. For example, at an age of 0.125 s it is 255 × 0.125 /
                    // 0.25 = 127. At an age of 5.25 s, 0.25 s remain, giving 255 × 0.25 / 0.5 =
                    // 127.
                    if (message.Age < fadeInTime)
                        alpha = (byte)(255 * message.Age.TotalSeconds / fadeInTime.TotalSeconds);
                    else
                        if (message.Age > showTime)
                        {
                            TimeSpan remaining = (showTime + fadeOutTime) - message.Age;

                            alpha = (byte)(255 * remaining.TotalSeconds / fadeOutTime.TotalSeconds);
                        }

                    // Y ignores the title-safe top and starts at 80 px, one 0.75-scaled line per
                    // slot, so a fractional Position places the text between lines while it
                    // slides.
                    offset.Y = 80 + message.Position * font.LineSpacing*.75f;
                    Vector2 off = Vector2.Zero;
                    off.Y = 0;

                    // Draw shadow.
                    spriteBatch.DrawString(font, message.Text, offset + new Vector2(1.0f, 0.0f), new Color((byte)0, (byte)0, (byte)0, alpha), 0f, off, .75f, SpriteEffects.None, 0.0f);
                    // The eight black copies at ±1 and ±2 px horizontally and vertically form an
                    // outline around the white text drawn last. The outline and the text share the
                    // same alpha and 0.75 scale.
                    spriteBatch.DrawString(font, message.Text, offset + new Vector2(-1.0f, 0.0f), new Color((byte)0, (byte)0, (byte)0, alpha), 0f, off, .75f, SpriteEffects.None, 0.0f);
                    spriteBatch.DrawString(font, message.Text, offset + new Vector2(0.0f, 1.0f), new Color((byte)0, (byte)0, (byte)0, alpha), 0f, off, .75f, SpriteEffects.None, 0.0f);
                    spriteBatch.DrawString(font, message.Text, offset + new Vector2(0.0f, -1.0f), new Color((byte)0, (byte)0, (byte)0, alpha), 0f, off, .75f, SpriteEffects.None, 0.0f);
                    spriteBatch.DrawString(font, message.Text, offset + new Vector2(2.0f, 0.0f), new Color((byte)0, (byte)0, (byte)0, alpha), 0f, off, .75f, SpriteEffects.None, 0.0f);
                    spriteBatch.DrawString(font, message.Text, offset + new Vector2(-2.0f, 0.0f), new Color((byte)0, (byte)0, (byte)0, alpha), 0f, off, .75f, SpriteEffects.None, 0.0f);
                    spriteBatch.DrawString(font, message.Text, offset + new Vector2(0.0f, 2.0f), new Color((byte)0, (byte)0, (byte)0, alpha), 0f, off, .75f, SpriteEffects.None, 0.0f);
                    spriteBatch.DrawString(font, message.Text, offset + new Vector2(0.0f, -2.0f), new Color((byte)0, (byte)0, (byte)0, alpha), 0f, off, .75f, SpriteEffects.None, 0.0f);
                    // Draw text.
                    spriteBatch.DrawString(font, message.Text, offset, new Color((byte)255, (byte)255, (byte)255, alpha), 0f, off, .75f, SpriteEffects.None, 0.0f);

                }

                spriteBatch.End();
            }
        }

        #region IMessageDisplay Members

        public void ShowMessage(string message, params object[] parameters)
        {
            string msg = String.Format(message, parameters);

            lock (syncObject)
            {
                // A new message starts at the slot just below the current last message, and Update
                // then eases it up into its real slot.
                float y = (float)messages.Count;

                messages.Add(new NotificationMessage(msg, y));
            }
        }

        #endregion
    }
}
