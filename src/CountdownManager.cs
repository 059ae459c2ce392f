/*
 * Shows the countdown digits 1 to 5 as the remaining time drops below each whole second. Update
 * takes the milliseconds left, queues one NumberDisplay for each mark crossed, flags it in
 * haveShown so it is queued only once, and then advances every display's fade. Draw drops displays
 * older than 1500 ms and draws the rest at a fixed centre. While shouldBeUpdating is false, the
 * flags are cleared so the digits can reappear later, and the displays already on screen fade
 * three times faster.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarWrapper
{
    class CountdownManager
    {
        /// <summary>
        /// Slot i is true once digit i+1 has been queued; the five slots cover digits 1 to 5.
        /// </summary>
        bool[] haveShown = new bool[5];
        List<NumberDisplay> display = new List<NumberDisplay>();
        /// <summary>
        /// Fixed on-screen pixel position that every digit is drawn around.
        /// </summary>
        Vector2 center = new Vector2(690, 310);

        /// <summary>
        /// Resets to the starting state: no digits on screen, and every digit allowed to show
        /// again.
        /// </summary>
        public void Clear()
        {
            display.Clear();
            for (int i = 0; i < haveShown.Length; i++)
            {
                haveShown[i] = false;
            }
        }

        public void Update(GameTime gameTime, int TimeLeft, bool shouldBeUpdating)
        {
            if (!shouldBeUpdating)
            {
                // reset the display
                for (int i = 0; i < haveShown.Length; i++)
                {
                        haveShown[i] = false;
                }
            }
            else
            {
                for (int i = 0; i < haveShown.Length; i++)
                {
                    if (!haveShown[i])
                    {
                        // All thresholds are checked on each call, so a late first call queues
                        // several digits at once. For example, TimeLeft 2400 fails the 1000 and
                        // 2000 tests but passes 3000, 4000 and 5000, so digits 3, 4 and 5 are
                        // queued together.
                        if (TimeLeft < ((i + 1) * 1000))
                        {
                            haveShown[i] = true;
                            display.Add(new NumberDisplay(i));
                        }
                    }
                }
            }
            // Displays keep animating even when updating is off, so digits already on screen still
            // fade out.
            foreach (NumberDisplay num in display)
            {
                num.Update(gameTime, shouldBeUpdating);
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Removal happens in place, and i-- makes the element that shifted into slot i get
            // checked instead of skipped.
            for (int i = 0; i < display.Count; i++)
            {
                if (display[i].time > 1500)
                {
                    display.RemoveAt(i);
                    i--;
                }
                else
                {
                    // Alpha comes from the display's fade value, and the 48,48 origin with the
                    // display's scale sets where the glyph grows and shrinks from.
                    spriteBatch.DrawInt32(ScreenManager.Font_Traktor_Large,
                        display[i].number, center, new Color(Color.White, display[i].alpha),
                        0, new Vector2(48, 48), display[i].scale, SpriteEffects.None, 0);
                }

            }
        }

        private class NumberDisplay
        {
            enum State
            {
                TransitioningOn,
                TransitioningOff
            }

            State state;
            public int number;
            public float alpha;
            public float scale;
            public int time;

            /// <summary>
            /// The stored number is one more than the slot index. Each display starts fully
            /// transparent at half scale.
            /// </summary>
            public NumberDisplay(int num)
            {
                state = State.TransitioningOn;
                this.number = num + 1;
                this.alpha = 0;
                this.scale = 0.5f;
                this.time = 0;
            }

            public void Update(GameTime gameTime, bool shouldBeUpdating)
            {
                // Elapsed time is scaled to a 16.6 ms frame, so a 33.2 ms step gives trans 2 and
                // the fades keep the same speed at any frame rate.
                float trans = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / 16.6f);
                if (!shouldBeUpdating)
                    trans *= 3;
                time += (int)gameTime.ElapsedGameTime.TotalMilliseconds;
                switch (state)
                {
                    case State.TransitioningOff:
                        alpha -= 0.01f * trans;
                        scale -= 0.0075f * trans;
                        break;
                    case State.TransitioningOn:
                        alpha += 0.1f * trans;
                        scale += 0.05f * trans;
                        // At 16.6 ms frames, alpha reaches 1 after about 10 steps while scale
                        // grows from 0.5 to about 1.0. state++ then moves to TransitioningOff,
                        // which shrinks alpha by 0.01 per frame until Draw removes the display at
                        // 1500 ms.
                        if (alpha >= 1f)
                        {
                            alpha = 1f;
                            state++;
                        }
                        break;
                    default:
                        break;
                }

            }
        }
    }


}
