/*
 * Shows the end-of-level result as four judge scores scattered around the player's score on a
 * paper background. It then waits for one choice. X restarts the level through a loading screen. A
 * in the full game submits the score and opens the high score screen. A in trial mode opens a
 * purchase message box instead. B in trial mode returns to the main menu. Once a choice has been
 * taken, the isDone flag blocks further input, and only the message box handlers clear it again.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;

using Microsoft.Xna.Framework.Input;

namespace AvatarWrapper
{
    class LevelEndScreen : GameScreen
    {
        static Texture2D background;
        static Texture2D judges;

        // offsets
        Vector2[] ScoreOffsets = new Vector2[]
        {
            new Vector2(82, 230),
            new Vector2(323, 220),
            new Vector2(558, 260),
            new Vector2(799, 225),
        };

        /// <summary>
        /// These pair index by index with ScoreOffsets and the four entries of scores: per-judge
        /// tilts in radians, and positions relative to the shift point in Draw.
        /// </summary>
        float[] RotationOffsets = new float[] 
        {
            MathHelper.ToRadians(0),
            MathHelper.ToRadians(-2),
            MathHelper.ToRadians(5),
            MathHelper.ToRadians(10),
        };

        int score;
        int[] scores;
        /// <summary>
        /// Set as soon as an action starts, so later frames cannot trigger a second load or
        /// submission. The message box handlers reset it.
        /// </summary>
        bool isDone;
        
        // Load textures
        static public void Load(ContentManager content)
        {
            judges = content.Load<Texture2D>(@"UI\Judges");

            background = content.Load<Texture2D>(@"UI\VignettePaper");
        }

        /// <summary>
        /// TransitionOffTime is zero, so the screen disappears at once when a loading screen
        /// replaces it.
        /// </summary>
        public LevelEndScreen(int Score)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5f);
            TransitionOffTime = TimeSpan.FromSeconds(0);

            score = Score;
        }

        public override void LoadContent()
		{
            base.LoadContent();

            // generate scores
            scores = new int[4];

            Random rnd = new Random();

            // Each judge may differ from the real score by up to 8%, truncated. For example, a
            // score of 1000 gives 80, so each judge shows a value from 920 to 1080.
            int distFromScore = (int)(score * 0.08f);

            // For small positive scores the 8% truncates to 0, so it is raised to 1. A score of 10
            // then yields judge values from 9 to 11. A score of 0 keeps a spread of 0, so all
            // judges show 0.
            if (distFromScore < 1 && score > 0)
                distFromScore = 1;

            int minus = -distFromScore; int plus = distFromScore;

            // Random.Next excludes its upper bound, so plus + 1 makes the range symmetric and
            // inclusive.
            for (int i = 0; i < scores.Length; i++)
                scores[i] = score + rnd.Next(minus, plus + 1);

            // if in Trial Mode, don't add main menu button
            if (Guide.IsTrialMode)
            {
                // Trial mode has an extra B prompt for the main menu, so Retry moves to a fixed
                // spot near the bottom centre instead of the bottom-right corner.
                ButtonPromptsComponent.AddPrompt("a", "Continue", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.BottomLeft);
                ButtonPromptsComponent.AddPrompt("b", "Back", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.BottomRight);
                ButtonPromptsComponent.AddPrompt("x", "Retry", new Vector2(40, 40), ScreenManager.Font, new Vector2(SafeRect.Center.X - 100, SafeRect.Bottom - 45));
            }
            else
            {
                ButtonPromptsComponent.AddPrompt("a", "Continue", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.BottomLeft);
                ButtonPromptsComponent.AddPrompt("x", "Retry", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.BottomRight);
            }

            // Awards are checked and music starts when the screen loads, before the player presses
            // anything.
            AwardComponent.UnlockAwardFromPoints(score, Control.ControllingPlayer, PlayerIndexExtensions.NameFromPlayer(Control.ControllingPlayer));

            SoundComponent.StartMusic(GameMusic.MenuMusic);
        }
        
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            
            if (IsActive)
            {
                // don't accept input if done
                if (isDone)
                    return;

                // X uses the held-button state, not a hit, so isDone is what stops a held X from
                // restarting again on the next frame.
                if (Control.Input.buttondown_X)
                {
                    isDone = true;
                    ButtonPromptsComponent.ReleasePrompts();
                    GameplayScreen.Restart(Content, ScreenManager.Game);
                    LoadingScreen.Load(ScreenManager, true, Control.ControllingPlayer, new GameplayScreen(true));
                }

                if (Control.Input.buttonhit_A)
                {
                    isDone = true;
                    // check that the user isn't in trial mode
                    if (!Guide.IsTrialMode)
                    {

                        /// <summary>
                        /// Set default scores on first level end screen only
                        /// </summary>
                        bool ScoresSetToDefault = false;
                        // GameplayScreen.LevelEndScreen_SetDefaultScores is a one-shot static
                        // flag. The first level end that sees it clears it and tells the high
                        // score screen to use default scores, and later level ends pass false.
                        if (GameplayScreen.LevelEndScreen_SetDefaultScores)
                        {
                            ScoresSetToDefault = true;
                            GameplayScreen.LevelEndScreen_SetDefaultScores = false;
                        }

                        // go to the highscore screen
                        ButtonPromptsComponent.ReleasePrompts();

                        DateTime submissionDate;
                        // The score goes to the board for the current environment. The submission
                        // date returned through the out parameter is not used here.
                        HighscoreComponent.Global.SetNewScore(Control.ControllingPlayer,
                            Control.ControllingPlayer, PlayerIndexExtensions.NameFromPlayer(Control.ControllingPlayer),
                            score, HighscoreComponent.BoardOf(LevelSettings.environ), false, out submissionDate);


                        // The gameplay content is unloaded before the loading screen brings up the
                        // high score screen.
                        GameplayScreen.Unload();
                        /// <summary>
                        /// High Scores Screen
                        /// </summary>
                        LoadingScreen.Load(ScreenManager, true, Control.ControllingPlayer, new BackgroundScreen(),
                              new HighScoreScreen(Control.ControllingPlayer, true, LevelSettings.environ, ScoresSetToDefault));
                    }
                    else
                    {
                        // In trial mode, bring up message box
                        MessageBoxScreen messageBox = new MessageBoxScreen("You can't save your score in the trial!\n" +
                            "Buy the game to unlock the Hall of Manliness,\n" +
                            "more levels, Awards, and more MANLINESS!", "Buy now and GET MANLY!", "cancel");

                        // Both handlers clear isDone, so after the box closes this screen accepts
                        // A, X or B again. Accepting also starts the purchase flow for the
                        // controlling player.
                        messageBox.Accepted += new EventHandler<PlayerIndexEventArgs>((a, b) =>
                        {
                            isDone = false;
                            BuyMeComponent.BeginPurchase(Control.ControllingPlayer);
                        });

                        messageBox.Cancelled += new EventHandler<PlayerIndexEventArgs>((a, b) =>
                        {
                            isDone = false;
                        });

                        // add the box
                        ScreenManager.AddScreen(messageBox, Control.ControllingPlayer);
                    }
                }

                // go to main menu
                if (Guide.IsTrialMode && Control.Input.buttonhit_B)
                {
                    ButtonPromptsComponent.ReleasePrompts();
                    isDone = true;
                    // Passing null as the controlling player lets any controller drive the main
                    // menu.
                    LoadingScreen.Load(ScreenManager, true, null, new BackgroundScreen(), new MainMenuScreen());
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            
            SpriteBatch.Begin();
            // draw background
            SpriteBatch.Draw(background, ScreenRect, new Color(Color.White, Alpha));

            // ScoreOffsets are measured from this point: the safe area's top-left corner, shifted
            // 80 px right.
            Vector2 shift = new Vector2(SafeRect.Left + 80, SafeRect.Top);

            SpriteBatch.Draw(judges, new Rectangle(SafeRect.Left + 50, SafeRect.Top, SafeRect.Width - 70, SafeRect.Height - 30), new Color(Color.White, Alpha));

            // Each judge score is drawn at half scale around a (48, 48) origin, so its rotation
            // from RotationOffsets turns it about that point.
            for (int i = 0; i < scores.Length; i++)
                SpriteBatch.DrawInt32(ScreenManager.Font_Traktor_Large, scores[i], shift + ScoreOffsets[i], new Color(Color.White, Alpha), RotationOffsets[i], new Vector2(48, 48), .5f, SpriteEffects.None, 0);

            SpriteBatch.End();
        }
    }
}
