/*
 * Shows a character-selection screen where the controlling player's avatar, or a random one,
 * stands in front of a backing image with a cloud of particles rising from it. LoadContent
 * registers four button prompts and picks the starting avatar. Update animates the avatar, lets X
 * and Y swap its look, and on A or B hands off to the next screen through LoadingScreen. The
 * IsVisible flag ties these steps together: it decides whether the avatar is drawn, whether
 * particles are spawned, and whether the shown description or a fresh random one is passed on to
 * gameplay.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace AvatarWrapper
{
    class AvatarSelectionScreen : GameScreen
    {
        /// <summary>
        /// Drawn only while IsVisible is true; its View and Projection are also used to draw the
        /// particles.
        /// </summary>
        Avatar avatar;
        bool IsVisible;
        Texture2D back;
        Random rand = new Random();
        GamePadState[] prevGamePadState = new GamePadState[4];
        /// <summary>
        /// Pad state from the previous Update, compared with the current one so X and Y act once
        /// per press rather than on every frame the button is held.
        /// </summary>
        GamePadState prevGamepadState;
        /// <summary>
        /// Set by the first A or B press, so later presses during the transition cannot start a
        /// second load.
        /// </summary>
        bool isFinished;

        public AvatarSelectionScreen()
            : base()
        {
            // Both transitions last half a second; Draw fades the backing image with the
            // transition Alpha.
            TransitionOffTime = TimeSpan.FromSeconds(.5f);
            TransitionOnTime = TimeSpan.FromSeconds(.5f);
        }

        public override void OnTransitionOff()
        {
            base.OnTransitionOff();
            // Prompts are only flagged here; the prompt component fades them out and removes them
            // on its own draws.
            ButtonPromptsComponent.ReleasePrompts();
        }

        public override void LoadContent()
        {
            base.LoadContent();

            ButtonPromptsComponent.AddPrompt("a", "Continue", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.BottomLeft);
            ButtonPromptsComponent.AddPrompt("b", "Back", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.BottomLeft);

            ButtonPromptsComponent.AddPrompt("x", "Use own Avatar", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.BottomRight);
            ButtonPromptsComponent.AddPrompt("y", "Random Avatar", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.BottomRight);

            back = Content.Load<Texture2D>("UI\\Backing03");


            // A random description is built first so the avatar object exists even when the
            // player's own avatar cannot be read; IsVisible then stays false and nothing is drawn.
            avatar = new Avatar(AvatarDescription.CreateRandom());
            // Any exception from the gamer services checks is swallowed, leaving IsVisible at its
            // default of false.
            try
            {
                if (Control.ControllingPlayer.IsSignedIn() && Control.ControllingPlayer.GetGamer().Avatar.IsValid)
                {
                    avatar.Description = new AvatarDescription(ControllingPlayer.Value.GetGamer().Avatar.Description);
                    IsVisible = true;
                }
                else
                {
                    IsVisible = false;
                }
            }
            catch { }
            avatar.StartAnimation(AvatarAnimationPreset.Stand0, true);

            // The camera sits 4 units back on negative Z at height 0.75 and looks straight along Z
            // at the same height.
            avatar.View = Matrix.CreateLookAt(new Vector3(0, 0.75f, -4), new Vector3(0, 0.75f, 0), Vector3.Up);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            avatar.Update(gameTime);

            if (IsVisible)
            {
                // Each visible frame adds one particle 0.5 above the avatar's position, jittered
                // within ±0.1 in X and Z and ±0.5 in Y; for example NextDouble 0.9 gives (0.9 -
                // 0.5) * 0.2 = 0.08 on X.
                Vector3 gasOffset = new Vector3(0.0f, 0.5f, 0.0f);
                for (int i = 0; i < 1; i++)
                {
                    ParticleEngine.AddParticle(avatar.Position + gasOffset +
                        new Vector3(
                            (float)(rand.NextDouble() - 0.5) * 0.2f,
                            (float)(rand.NextDouble() - 0.5) * 1.0f,
                            (float)(rand.NextDouble() - 0.5) * 0.2f),
                        Vector3.Zero, ParticleType.BigStinkCloud);
                }
            }

            ParticleEngine.Update(gameTime);


            PlayerIndex player = Control.ControllingPlayer;
            GamePadState gamepadstate = GamePad.GetState(player);

            // X copies the signed-in player's own avatar; without a signed-in player or a valid
            // avatar the press does nothing.
            if (gamepadstate.IsButtonDown(Buttons.X) && prevGamepadState.IsButtonUp(Buttons.X))
            {
                if (player.IsSignedIn() && player.GetGamer().Avatar.IsValid)
                {
                    avatar.Description = new AvatarDescription(player.GetGamer().Avatar.Description);
                    IsVisible = true;
                }
            }

            // Y always yields a random male avatar and makes it visible, even when the player has
            // no avatar of their own.
            if (gamepadstate.IsButtonDown(Buttons.Y) && prevGamepadState.IsButtonUp(Buttons.Y))
            {
                avatar.Description = AvatarDescription.CreateRandom(AvatarBodyType.Male);
                IsVisible = true;
            }

            if (Control.Input.buttonhit_A && isFinished == false)
            {
                SoundComponent.PlaySound(GameSound.MenuSelect2);
                Control.ControllingPlayer = player;
                isFinished = true;

                // If no avatar was ever shown, gameplay still gets a random male description
                // rather than the hidden placeholder.
                if (IsVisible)
                {
                    GameplayScreen.playerDescription = avatar.Description;
                }
                else
                {
                    GameplayScreen.playerDescription = AvatarDescription.CreateRandom(AvatarBodyType.Male);
                }
                LoadingScreen.Load(ScreenManager, true, Control.ControllingPlayer,
                                                    new GameplayIntroScreen());                                                
            }

            // B returns to level selection; prompts are released here as well as in
            // OnTransitionOff.
            if (Control.Input.buttonhit_B && isFinished == false)
            {
                isFinished = true;
                SoundComponent.PlaySound(GameSound.MenuCancel2);
                ButtonPromptsComponent.ReleasePrompts();
                LoadingScreen.Load(ScreenManager, true, ControllingPlayer,
                                        new LevelSelectScreen());
            }
            // Stored last so the next Update's edge checks compare against this frame's buttons.
            prevGamepadState = gamepadstate;
        }

        private void CanceledLevel(object sender, EventArgs e)
        {
            ButtonPromptsComponent.ReleasePrompts();
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());

        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            SpriteBatch.Begin();
            // The backing image is stretched over ScreenRect and tinted by the transition Alpha,
            // so it fades with the screen.
            SpriteBatch.Draw(back, ScreenRect, new Color(Color.White, Alpha));
            SpriteBatch.End();
            if (IsVisible)
                avatar.Draw(gameTime, false);

            // Particles use the avatar's view and projection so they sit in the same 3D space as
            // the model; they are drawn even while the avatar is hidden.
            ParticleEngine.Draw(gameTime, avatar.View, avatar.Projection);
        }
    }
}
