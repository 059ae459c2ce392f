/*
 * Shows a carousel of game advertisements. The stick steps through the shared GameAdv.Games list
 * with wraparound, and A, B or select closes the screen. Update changes the index and restarts a
 * wipe value. Draw uses that value to reveal the new game's background over the previous one
 * through per-game mask render targets, then overlays box art, shadowed text, bullet points and a
 * page counter. On closing, Update copies the back buffer into a texture so Draw can fade that
 * frozen image while the screen transitions off.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AvatarWrapper
{
    class AdvertisingScreen : GameScreen
    {
        int curScreen = 0;
        bool isTransitioningOff = false;
        ResolveTexture2D backTex;
        /// <summary>
        /// Index of the game shown before the last change, drawn underneath the wipe; -1 until the
        /// first change.
        /// </summary>
        int prevScreen = -1;

        SpriteFont font;
        SpriteFont bulletFont;

        /// <summary>
        /// Wipe progress from 0 (nothing of the new game revealed) to 1 (fully revealed); eased
        /// toward destTrans in Update.
        /// </summary>
        float trans = 1; 
        float destTrans = 1;

        /// <summary>
        /// Direction of the last step, +1 for next and -1 for previous, passed to DoRenderTarget so
        /// the wipe starts from the side matching the move.
        /// </summary>
        int lastDir = 1;

        public AdvertisingScreen()
        {
            this.TransitionOnTime = TimeSpan.FromSeconds(.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(.5);
        }

        public override void LoadContent()
        {
            base.LoadContent();
            ButtonPromptsComponent.ReleasePrompts();
            font = GameAdv.Font;
            bulletFont = GameAdv.BulletFont;
            ButtonPromptsComponent.AddPrompt("leftthumbstick", "Next / Previous",
                new Vector2(40, 40), font,
                ButtonPromptsComponent.ButtonPromptPosition.BottomLeft);
            ButtonPromptsComponent.AddPrompt("b", "Back",
                new Vector2(40, 40), font,
                ButtonPromptsComponent.ButtonPromptPosition.BottomLeft);
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
            if (backTex != null)
                backTex.Dispose();
        }

        public override void OnTransitionOff()
        {
            base.OnTransitionOff();
            ButtonPromptsComponent.ReleasePrompts();
            if (MainMenuScreen.IsScreenActive())
                MainMenuScreen.AddButtonPrompts();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Input is ignored until Millisecs reaches 500 ms past TimeSinceStart, so the press
            // that opened the screen doesn't also move or close it.
            if (IsActive && Millisecs >= TimeSinceStart + 500)
            {
                bool changed = false;
                int prev = curScreen;
                if (Control.Input.Velocity.X > 0)
                {
                    changed = true;
                    curScreen++;
                    lastDir = 1;
                }
                if (Control.Input.Velocity.X < 0)
                {
                    changed = true;
                    curScreen--;
                    lastDir = -1;
                }

                // At 5 units per second a wipe from 0 to 1 takes about 0.2 s; it only advances
                // inside this block, so the wipe holds while the screen is inactive.
                MathExtensions.MoveTowards(ref trans, destTrans, (float)gameTime.ElapsedGameTime.TotalSeconds * 5);
                
                // Wraparound: with five games, stepping right from index 4 gives 5, which resets
                // to 0, and stepping left from 0 gives -1, which becomes 4.
                if (curScreen > GameAdv.Games.Count - 1)
                    curScreen = 0;
                if (curScreen < 0)
                    curScreen = GameAdv.Games.Count - 1;
                if (changed && curScreen != prev)
                {
                    prevScreen = prev;
                    trans = 0;
                }

                // isTransitioningOff makes the capture and ExitScreen happen once, even if buttons
                // are pressed again while the screen fades.
                if (Control.Input.buttonhit_A || Control.Input.buttonhit_B || Control.Input.buttonhit_select)
                    if (!isTransitioningOff)
                    {
                        //back is pressed
                        backTex = new ResolveTexture2D(ScreenManager.GraphicsDevice, this.ScreenRect.Width, this.ScreenRect.Height, 0, SurfaceFormat.Color);
                        // Snapshots the frame already on screen; Draw shows this texture instead
                        // of the live layout once isTransitioningOff is set.
                        ScreenManager.GraphicsDevice.ResolveBackBuffer(backTex);
                        isTransitioningOff = true;
                        ExitScreen();
                    }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            GameAdv g = GameAdv.Games[curScreen];

            Color color = new Color(Color.White, TransitionAlpha);
            if (!isTransitioningOff)
            {
                // The masked wipe rebuilds both render targets every frame; while transitioning on
                // or inactive, the background is drawn plainly instead.
                if (IsActive && ScreenState != ScreenState.TransitionOn)
                {
                    if (prevScreen != -1)
                    {
                        // The previous game's mask is always full (trans 1), so its background
                        // stays fully visible beneath the one being revealed.
                        GameAdv.Games[prevScreen].DoRenderTarget(SpriteBatch, ScreenManager.GraphicsDevice, 1, 0);
                    }
                    if (g != null)
                    {
                        g.DoRenderTarget(SpriteBatch, ScreenManager.GraphicsDevice, trans, lastDir);
                    }

                    SpriteBatch.Begin();
                        SpriteBatch.Draw(Blank, ScreenRect, new Color(Color.Black, TransitionAlpha));
                    SpriteBatch.End();

                    if (prevScreen != -1)
                    {
                        GameAdv.Games[prevScreen].Draw(SpriteBatch, ScreenRect, TransitionAlpha);
                    }

                    if (g != null)
                    {
                        g.Draw(SpriteBatch, ScreenRect, TransitionAlpha);
                    }
                }
                else
                {
                    if (g != null) g.DrawNormal(SpriteBatch, ScreenRect, Alpha);

                }
                SpriteBatch.Begin();

                if (g != null)
                {
                    var safe = SafeRect;
                    int height = safe.Center.Y - g.boxart.Height / 2;
                    SpriteBatch.Draw(g.boxart, new Vector2(SafeRect.Left, height), color);

                    // Draws each string twice: first in black offset by one pixel (k = 1), then in
                    // white at the true position (k = 0), giving a drop shadow.
                    for (int k = 1; k >= 0; k--)
                    {
                        var color2 = new Color(k == 1 ? Color.Black : Color.White, TransitionAlpha);
                        SpriteBatch.DrawString(font, g.title, new Vector2(SafeRect.Center.X - font.MeasureString(g.title).X / 2 + k, SafeRect.Top + k), color2);
                        SpriteBatch.DrawString(font, g.description, new Vector2(SafeRect.Center.X - font.MeasureString(g.description).X / 2 + k, SafeRect.Top + 60 + k), color2);
                    }
                    int sofar = 0;
                    foreach (string s in g.bulletpoints)
                    {
                        int amount = 0;
                        foreach (string t in s.Split('\n'))
                            amount++;

                        for (int k = 1; k >= 0; k--)
                        {
                            var color2 = new Color(k == 1 ? Color.Black : Color.White, TransitionAlpha);
                            SpriteBatch.DrawString(bulletFont, s, new Vector2(SafeRect.Left + g.boxart.Width + 50 + k, height + (sofar * bulletFont.LineSpacing) + k), color2);
                        }
                        sofar += amount + 1;
                    }

                }

                SpriteBatch.DrawString(ScreenManager.Font, (curScreen + 1).ToString() + "/" + (GameAdv.Games.Count).ToString(), new Vector2(SafeRect.Center.X - 10, SafeRect.Bottom - 30), color);

                SpriteBatch.End();
            }
            else
            {
                SpriteBatch.Begin();
                SpriteBatch.Draw(backTex, ScreenRect, new Color(Color.White, TransitionAlpha));
                SpriteBatch.End();
            }

        }
    }
}
