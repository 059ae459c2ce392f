/*
 * Shows a grid of level previews, each a 3D preview model rendered through SunBurn into its own
 * 300x300 render target, and lets the player pick a level with the gamepad. LoadContent builds one
 * LevelPreview per LevelEnviron value and renders each once. After that, Draw re-renders only the
 * highlighted preview each frame and lays all previews out in two rows of two around the safe-area
 * centre. Update moves the selection, grows the highlighted preview and shrinks the rest. On A it
 * stores the level in LevelSettings and loads AvatarSelectionScreen; on B it loads the main menu.
 * In trial mode only Matterhorn can be started.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Threading;

namespace AvatarWrapper
{
    class LevelSelectScreen : GameScreen
    {
        /// <summary>
        /// Position in this list is the selection number, the grid slot in Draw, and, cast to
        /// LevelEnviron, the level started on A.
        /// </summary>
        List<LevelPreview> levelPreviews;
        const string TrialLocked = "LOCKED";
        Texture2D background;
        Texture2D frame;
        /// <summary>
        /// Index of the highlighted preview, kept in the range 0 to maxSelection - 1 by the clamp
        /// in Update.
        /// </summary>
        int selection = 0;
        /// <summary>
        /// Counts the previews added in LoadContent, so it equals levelPreviews.Count once loading
        /// ends.
        /// </summary>
        int maxSelection = 0;
        /// <summary>
        /// Last frame's pad state, used for edge detection so a held direction moves the selection
        /// only once.
        /// </summary>
        GamePadState prevGamePadState;
        /// <summary>
        /// Makes B start the load back to the main menu at most once, even if B is seen again
        /// before this screen leaves.
        /// </summary>
        bool haveExited = false;
        public LevelSelectScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #region Load/Unload
        public override void LoadContent()
        {
            base.LoadContent();
            // The full-screen backing and the frame drawn behind each preview come from this
            // screen's own content manager.
            background = Content.Load<Texture2D>(@"UI\Backing04");
            frame = Content.Load<Texture2D>(@"UI\LevelFrame");

            // The Buy prompt is added only in trial mode, so a screen built after purchase shows
            // no Buy prompt.
            if (Guide.IsTrialMode)
            {
                ButtonPromptsComponent.AddPrompt("x", "Buy Game!",
                                  new Vector2(40, 40), ScreenManager.Font,
                                  ButtonPromptsComponent.ButtonPromptPosition.BottomLeft);
            }
            // Prompts added here are released in OnTransitionOff, and also just before gameplay
            // content loads on A.
            ButtonPromptsComponent.AddPrompt("leftthumbstick", "Change Selection",
                                       new Vector2(40, 40), ScreenManager.Font,
                                       ButtonPromptsComponent.ButtonPromptPosition.BottomLeft);
            ButtonPromptsComponent.AddPrompt("a", "Select",
                                        new Vector2(40, 40), ScreenManager.Font,
                                        ButtonPromptsComponent.ButtonPromptPosition.BottomRight);
            ButtonPromptsComponent.AddPrompt("b", "Back",
                                        new Vector2(40, 40), ScreenManager.Font,
                                        ButtonPromptsComponent.ButtonPromptPosition.BottomRight);

            //loadlighting
            SunBurn.renderManager.Clear();
            // Clears what the render manager held and loads the light rig and environment that
            // every preview renders with.
            SunBurn.LoadScene(@"Lighting\LightRig1", @"Lighting\SceneEnvironment1");

            //create render environments
            levelPreviews = new List<LevelPreview>();
            // One preview per enum value, in the order GetValues returns them.
            foreach (LevelEnviron env in EnumExtensions.GetValues<LevelEnviron>())
            {
                LevelPreview level = new LevelPreview(env);
                // Picks the preview model and creates the render target before the first render
                // below.
                level.Load(Content, ScreenManager.GraphicsDevice);
                // Any exception from the first render is dropped. The preview is still added, and
                // if its tex stays null Draw shows Blank in its place.
                try
                {
                    // The device and SpriteBatch are locked for the render. The half-second sleep
                    // that follows makes LoadContent take at least 0.5 s per level, for example 2
                    // s for four levels.
                    lock (ScreenManager.GraphicsDevice){
                        lock (SpriteBatch){
                            level.UpdateTexture(new GameTime(), SpriteBatch);
                        }
                    }
                    Thread.Sleep(500);
                }
                catch { }
                // Clears to black after each preview render, which leaves its output in the render
                // target rather than on the back buffer.
                ScreenManager.GraphicsDevice.Clear(Color.Black);
                levelPreviews.Add(level);
                maxSelection++;
            }
        }

        /// <summary>
        /// The render targets are created per preview and are disposed here.
        /// </summary>
        public override void UnloadContent()
        {
            base.UnloadContent();
            foreach (LevelPreview level in levelPreviews)
                level.rt.Dispose();
        }
        #endregion
        /// <summary>
        /// Prompts are released as the screen starts to leave, so the next screen starts with an
        /// empty prompt list.
        /// </summary>
        public override void OnTransitionOff()
        {
            base.OnTransitionOff();
            ButtonPromptsComponent.ReleasePrompts();
        }
        #region Update
        /// <summary>
        /// Updates the state of this menu screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // After a purchase the screen replaces itself with a fresh copy, whose LoadContent
            // checks trial mode again and so drops the Buy prompt. Draw also shows no LOCKED
            // labels once trial mode has ended.
            if (BuyMeComponent.JustBoughtGame)
            {
                ExitScreen();
                ScreenManager.AddScreen(new LevelSelectScreen(), ControllingPlayer);
            }

            // Input is read only while this screen is active, so a message box on top stops
            // selection changes.
            if (IsActive)
            {
                // Saved so the change sound plays only when the selection really moves.
                int oldSelection = selection;
                GamePadState gamepad = GamePad.GetState(Control.ControllingPlayer);
                // Left and right move by one slot; up and down move by two because Draw puts slots
                // 0 and 1 on the top row and 2 and 3 below. For example, slot 1 with Down pressed
                // gives 3.
                if ((gamepad.IsButtonDown(Buttons.DPadLeft) && prevGamePadState.IsButtonUp(Buttons.DPadLeft))||
                    (gamepad.IsButtonDown(Buttons.LeftThumbstickLeft) && prevGamePadState.IsButtonUp(Buttons.LeftThumbstickLeft)))
                {
                    selection--;
                }
                if ((gamepad.IsButtonDown(Buttons.DPadRight) && prevGamePadState.IsButtonUp(Buttons.DPadRight)) ||
                    (gamepad.IsButtonDown(Buttons.LeftThumbstickRight) && prevGamePadState.IsButtonUp(Buttons.LeftThumbstickRight)))
                {
                    selection++;
                }
                if ((gamepad.IsButtonDown(Buttons.DPadUp) && prevGamePadState.IsButtonUp(Buttons.DPadUp)) ||
                    (gamepad.IsButtonDown(Buttons.LeftThumbstickUp) && prevGamePadState.IsButtonUp(Buttons.LeftThumbstickUp)))
                {
                    selection -= 2;
                }
                if ((gamepad.IsButtonDown(Buttons.DPadDown) && prevGamePadState.IsButtonUp(Buttons.DPadDown)) ||
                    (gamepad.IsButtonDown(Buttons.LeftThumbstickDown) && prevGamePadState.IsButtonUp(Buttons.LeftThumbstickDown)))
                {
                    selection += 2;
                }
                // Stored after every direction is tested, so each test compares against the same
                // previous frame.
                prevGamePadState = gamepad;
                // Clamping is linear, not per row. From 0, Up gives -2 and clamps to 0. With four
                // levels, 3 with Right gives 4 and clamps to 3, while 1 with Right gives 2, the
                // bottom-left slot.
                if (selection < 0)
                {
                    selection = 0;
                }
                if (selection > maxSelection - 1)
                {
                    selection = maxSelection - 1;
                }
                // Pressing against an edge leaves the clamped value unchanged, so no sound plays.
                if (selection != oldSelection)
                {
                    SoundComponent.PlaySound(GameSound.MenuChangeValue2);
                }
                // Runs every active frame, so the highlighted preview grows towards full size and
                // the others shrink, as traced in LevelPreview.Update.
                for (int i = 0; i < levelPreviews.Count; i++)
                {
                    levelPreviews[i].Update(i == selection);
                }
                if ((Guide.IsTrialMode) && (Control.Input.buttonhit_X))
                {
                    BuyMeComponent.BeginPurchase(Control.ControllingPlayer);
                }
                if (Control.Input.buttonhit_A)
                {
                    // The selection index is cast directly to the enum value.
                    LevelEnviron newEnv = (LevelEnviron)selection;
                    // In trial mode every level except Matterhorn goes to the purchase message box
                    // instead.
                    if ((!Guide.IsTrialMode) || (newEnv == LevelEnviron.Matterhorn))
                    {
                        SoundComponent.PlaySound(GameSound.MenuSelect2);
                        ButtonPromptsComponent.ReleasePrompts();
                        // Gameplay content is loaded and the level stored in LevelSettings before
                        // the loading screen brings up AvatarSelectionScreen.
                        GameplayScreen.LoadGameContent(Content, ScreenManager.GraphicsDevice, ScreenManager.Game);
                        LevelSettings.Set(newEnv);
                        LoadingScreen.Load(ScreenManager, false, Control.ControllingPlayer, new AvatarSelectionScreen());
                    }
                    else
                    {
                        SoundComponent.PlaySound(GameSound.MenuCancel2);
                        // If the player accepts the box, a purchase starts; a purchase in turn
                        // rebuilds this screen through the check near the top of Update.
                        MessageBoxScreen newScreen = new MessageBoxScreen(newEnv.ToString() + " is not available in the trial!", "Buy Game!", "cancel");
                        newScreen.Accepted += delegate
                        {
                            BuyMeComponent.BeginPurchase(Control.ControllingPlayer);
                        };
                        ScreenManager.AddScreen(newScreen, Control.ControllingPlayer);
                    }
                }
                if ((Control.Input.buttonhit_B)&&(!haveExited))
                {
                    haveExited = true;
                    SoundComponent.PlaySound(GameSound.MenuCancel2);
                    // No controlling player is passed. The background and main menu screens are
                    // loaded together, so the background sits beneath the menu.
                    LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
                }
            }
        }
        #endregion
        #region Draw
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // The back buffer is cleared both before and after the preview render, so the sprite
            // pass below starts from black.
            ScreenManager.GraphicsDevice.Clear(Color.Black);
            // Only the highlighted preview is re-rendered, and only while active and not leaving.
            // The other previews keep their last texture, so their cameras stay still.
            if ((IsActive)&&(ScreenState != ScreenState.TransitionOff))
            {
                for (int i = 0; i < levelPreviews.Count; i++)
                {
                    if (i == selection)
                    {
                        levelPreviews[i].UpdateTexture(gameTime, SpriteBatch);
                        break;
                    }
                }
            }
            ScreenManager.GraphicsDevice.Clear(Color.Black);
            SpriteBatch.Begin();
            SpriteBatch.Draw(background, ScreenRect, new Color(Color.White, Alpha));
            // Slot number of the current preview; it drives the grid position and the selection
            // highlight.
            int num = 0;
            Texture2D previewTexture = null;
            Vector2 position = new Vector2();
            Color color = new Color();
            foreach (LevelSelectScreen.LevelPreview level in levelPreviews)
            {
                // Blank stands in for a preview whose render never produced a texture.
                previewTexture = level.tex != null ? level.tex : Blank;
                // Slot offsets from the safe-area centre: 0 at (-175, -160), 1 at (+175, -160), 2
                // at (-175, +120) and 3 at (+175, +120).
                position = new Vector2(SafeRect.Center.X + (num == 0 || num == 2 ? -175 : 175), //x
                                       SafeRect.Center.Y + (num == 0 || num == 1 ? -160 : 120));//y
                color = Color.White;
                // The frame is the scaled preview plus 50 px each side horizontally and 40 px
                // vertically, all times Scale. For a 300x300 preview at Scale 0.8 it is 320 wide
                // and 304 tall, starting 160 left of and 152 above the centre.
                SpriteBatch.Draw(frame,
                    new Rectangle((int)(position.X - previewTexture.Width * 0.5f * level.Scale - 50 * level.Scale),
                                  (int)(position.Y - previewTexture.Height * 0.5f * level.Scale - 40 * level.Scale),
                                  (int)(previewTexture.Width * level.Scale + 100 * level.Scale),
                                  (int)(previewTexture.Height * level.Scale + 80 * level.Scale)),
                    new Color(color, Alpha));
                // The origin is the texture centre, so the preview is scaled about its slot
                // position.
                SpriteBatch.Draw(previewTexture, position, null, new Color(Color.White, Alpha), 0.0f, new Vector2(previewTexture.Width / 2, previewTexture.Height / 2), level.Scale, SpriteEffects.None, 0);
                // The highlighted name pulses from OrangeRed to White. The sine is clamped to
                // 0..1, so half of each roughly 503 ms cycle stays OrangeRed. Other names are
                // black.
                color = (num == selection ? new Color(Color.Lerp(Color.OrangeRed, Color.White, MathHelper.Clamp((float)Math.Sin(Environment.TickCount * 0.0125f), 0, 1)), Alpha) : new Color(Color.Black, Alpha));

                string name = level.environ.ToString();
                // The name is centred 15 px inside the bottom edge of the scaled preview.
                SpriteBatch.DrawString(ScreenManager.Font, name, new Vector2(position.X, position.Y + (previewTexture.Height / 2) * level.Scale - 15), color,
                                       0f, new Vector2(ScreenManager.Font.MeasureString(name).X / 2, ScreenManager.Font.MeasureString(name).Y / 2),
                                       level.Scale, SpriteEffects.None, 0f);
                if ((Guide.IsTrialMode) && (level.environ != LevelEnviron.Matterhorn))
                {
                    
                    // LOCKED is sized by Scale, but its vertical offset uses the raw scale field,
                    // which lacks the 0.8 factor.
                    SpriteBatch.DrawString(ScreenManager.Font, TrialLocked, new Vector2(position.X, position.Y - (previewTexture.Height / 2) * level.scale + 50f), new Color(Color.Red, Alpha),
                                           0f, new Vector2(ScreenManager.Font.MeasureString(TrialLocked).X / 2, ScreenManager.Font.MeasureString(TrialLocked).Y / 2),
                                           level.Scale, SpriteEffects.None, 0f);
                }
                num++;
            }
            SpriteBatch.End();
        }
        #endregion
        #region LevelPreview Class
        /// <summary>
        /// Holds one level's preview model, its render target and last texture, an orbiting camera
        /// angle, and a size that animates with selection.
        /// </summary>
        class LevelPreview
        {
            /// <summary>
            /// The square target matches the aspect ratio of 1 in the projection and puts the
            /// placeholder text centre at (150, 150).
            /// </summary>
            const int Width = 300;
            const int Height = 300;
            Model model;
            public LevelEnviron environ;
            public RenderTarget2D rt;
            /// <summary>
            /// World transform submitted with the model; Load sets it per level.
            /// </summary>
            Matrix mScale = Matrix.Identity;
            Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 1, 1.0f, 10000.0f);
            /// <summary>
            /// Camera position around the model, in whole turns rather than radians.
            /// </summary>
            double camAngle = 0.0f;
            /// <summary>
            /// Animated between 0.75 and 1 by Update; Scale applies a further 0.8 when drawing.
            /// </summary>
            public float scale = 1f;
            GraphicsDevice graphicsDevice;
            public Texture2D tex;
            public LevelPreview(LevelEnviron env)
            {
                environ = env;
            }
            public void Load(ContentManager content, GraphicsDevice gd)
            {
                graphicsDevice = gd;
                // An enum value with no case here leaves model null, and UpdateTexture then draws
                // the Coming Soon placeholder.
                switch (environ)
                {
                    case LevelEnviron.Matterhorn:
                        model = content.Load<Model>(@"Mountains\Matterhorn\MatterhornPreview");
                        break;
                    case LevelEnviron.Fiji:
                        model = content.Load<Model>(@"Mountains\Fiji\FijiPreview");
                        break;
                    case LevelEnviron.Denali:
                        model = content.Load<Model>(@"Mountains\Denali\DenaliPreview");
                        break;
                    case LevelEnviron.Cyprus:
                        model = content.Load<Model>(@"Mountains\Cyprus\CyprusPreview");
                        break;
                }
                rt = new RenderTarget2D(gd, Width, Height, 0, SurfaceFormat.Color);
                // The Cyprus preview is scaled by 0.5; every other model is scaled by 0.01.
                if (environ == LevelEnviron.Cyprus)
                {
                    mScale = Matrix.CreateScale(0.5f);
                }
                else
                {
                    mScale = Matrix.CreateScale(0.01f);
                }
            }
            public void UpdateTexture(GameTime gameTime, SpriteBatch sb)
            {
                // Placeholder path: it fills the target with a colour and text, then returns
                // before any SunBurn call.
                if (model == null)
                {
                    //render empty
                    graphicsDevice.SetRenderTarget(0, rt);
                    graphicsDevice.Clear(Color.CornflowerBlue);
                    sb.Begin();
                    string s = 
                        "Coming\n" +
                        "  Soon!";
                    // A black copy offset by (-1, 1) is drawn first, and the white text on top of
                    // it forms a drop shadow.
                    sb.DrawString(ScreenManager.Font_Header, s, new Vector2(150, 150) + new Vector2(-1, 1), Color.Black,
                                              0f, new Vector2(ScreenManager.Font_Header.MeasureString(s).X / 2, ScreenManager.Font_Header.MeasureString(s).Y / 2),
                                              1f, SpriteEffects.None, 0f);
                    sb.DrawString(ScreenManager.Font_Header, s, new Vector2(150, 150), Color.White,
                                               0f, new Vector2(ScreenManager.Font_Header.MeasureString(s).X / 2, ScreenManager.Font_Header.MeasureString(s).Y / 2),
                                               1f, SpriteEffects.None, 0f);
                    sb.End();
                    // The back buffer is restored before the texture is taken from the render
                    // target.
                    graphicsDevice.SetRenderTarget(0, null);
                    tex = rt.GetTexture();
                    return;
                }
                // 0.002 turns per call gives one full orbit every 500 renders, and renders happen
                // only while the preview is highlighted.
                camAngle += 0.002;
                double camAngle2 = camAngle * Math.PI * 2.0f;
                float cameraX = (float)Math.Cos(camAngle2);
                float cameraZ = (float)Math.Sin(camAngle2);
                // Eye on a circle of radius 115 at height 150, looking at the origin.
                Vector3 eye = new Vector3(cameraX * 115, 150f, cameraZ * 115);
                Matrix localworld = Matrix.Identity;
                // The orbiting look-at view is used only when SunBurn.Update returns false;
                // otherwise localworld keeps whatever that call set.
                if (!SunBurn.Update(gameTime, ref localworld))
                {
                    localworld = Matrix.CreateLookAt(eye, Vector3.Zero, Vector3.Up);
                }
                // Submitted with a frame lifespan, so the model is submitted again on each render.
                SunBurn.SubmitRenderableObject(model, mScale, true, true, ObjectLifeSpan.Frame);
                graphicsDevice.SetRenderTarget(0, rt);
                graphicsDevice.Clear(Color.CornflowerBlue);

                SunBurn.BeginRender(gameTime, localworld, projection);
                SunBurn.RenderRender();
                SunBurn.EndRender();

                // Restores the back buffer before Draw's sprite pass draws the texture.
                graphicsDevice.SetRenderTarget(0, null);
                tex = rt.GetTexture();
            }                
            /// <summary>
            /// Drawn scale ranges from 0.6 to 0.8.
            /// </summary>
            public float Scale { get { return scale * 0.8f; } }
            /// <summary>
            /// The highlighted preview grows by 0.03 per call, up to 1; the others shrink by 0.01,
            /// down to 0.75. From 0.75, growing takes 9 calls; shrinking from 1 takes 25.
            /// </summary>
            public void Update(bool isSelected)
            {
                if (isSelected)
                {
                    scale += 0.03f;
                    if (scale > 1)
                    {
                        scale = 1;
                    }
                }
                else
                {
                    scale -= 0.01f;
                    if (scale < 0.75f)
                    {
                        scale = 0.75f;
                    }
                }
            }
        }
        #endregion
    }
}
