/*
 * The Hall of Manliness: the high score table of one level at a time, one line per entry with its
 * rank, gamer, score and date, read from HighscoreComponent.Global. Left and right move to the
 * previous or next of the four levels, wrapping around. Opened from the main menu, B or Back closes
 * it and the main menu under it comes back with its button prompts. Opened after a game, it starts
 * on the level just played with the player's new entry marked (the entry the last SetNewScore
 * made), and B or Back loads the main menu. The first level end screen of a run passes
 * scoresSetToDefault, and the tables then get their default scores.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace AvatarWrapper
{
    /// <summary>
    /// Shows the high scores of each level.
    /// </summary>
    class HighScoreScreen : GameScreen
    {
        #region Fields
        const string Title = "Hall of Manliness";

        /// <summary>
        /// The number of levels, each with its board.
        /// </summary>
        static readonly int LevelCount = EnumExtensions.GetEnumNames<LevelEnviron>().Length;

        bool afterGame;
        int level;
        bool isDone = false;

        /// <summary>
        /// The player's new entry after a game; null otherwise.
        /// </summary>
        Highscore newEntry;
        #endregion

        #region Initialization
        /// <summary>
        /// Creates the Hall of Manliness.
        /// </summary>
        /// <param name="playerIndex">The player who opened it.</param>
        /// <param name="afterGame">Whether it follows a level end, where a score was just entered.</param>
        /// <param name="level">The level whose board shows first.</param>
        /// <param name="scoresSetToDefault">Whether the tables get their default scores (first
        /// level end screen of the run only).</param>
        public HighScoreScreen(PlayerIndex playerIndex, bool afterGame, LevelEnviron level, bool scoresSetToDefault)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            this.afterGame = afterGame;
            this.level = (int)level;

            if (scoresSetToDefault)
            {
                string[] boards = new string[LevelCount];
                for (int i = 0; i < LevelCount; i++)
                    boards[i] = HighscoreComponent.BoardOf((LevelEnviron)i);
                HighscoreComponent.Global.SetDefaultScores(boards);
            }

            if (afterGame)
                newEntry = HighscoreComponent.Global.LastNewScore;
        }

        /// <summary>
        /// Shows this screen's button prompts in place of those of the screen below.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            ButtonPromptsComponent.ReleasePrompts();
            ButtonPromptsComponent.AddPrompt("leftthumbstick", "Change Level",
                new Vector2(40, 40), ScreenManager.Font,
                ButtonPromptsComponent.ButtonPromptPosition.BottomLeft);
            ButtonPromptsComponent.AddPrompt("b", "Back",
                new Vector2(40, 40), ScreenManager.Font,
                ButtonPromptsComponent.ButtonPromptPosition.BottomRight);
        }

        /// <summary>
        /// Releases the prompts; back over the main menu, puts its prompts back.
        /// </summary>
        public override void OnTransitionOff()
        {
            base.OnTransitionOff();

            ButtonPromptsComponent.ReleasePrompts();
            if (!afterGame && MainMenuScreen.IsScreenActive())
                MainMenuScreen.AddButtonPrompts();
        }
        #endregion

        #region Update
        /// <summary>
        /// Left and right change the level; B or Back leaves.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!IsActive || isDone)
                return;

            int oldLevel = level;
            if (Control.Input.Velocity.X > 0)
                level++;
            if (Control.Input.Velocity.X < 0)
                level--;

            if (level > LevelCount - 1)
                level = 0;
            if (level < 0)
                level = LevelCount - 1;

            if (level != oldLevel)
                SoundComponent.PlaySound(GameSound.MenuChangeValue2);

            if (Control.Input.buttonhit_B || Control.Input.buttonhit_select)
            {
                isDone = true;
                SoundComponent.PlaySound(GameSound.MenuCancel2);

                if (afterGame)
                {
                    // back to the main menu; exiting releases this screen's prompts
                    LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
                }
                else
                {
                    // the main menu is below
                    ExitScreen();
                }
            }
        }
        #endregion

        #region Draw
        /// <summary>
        /// Draws the title with the level's name, then one line per entry of its table.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            SpriteFont font = ScreenManager.Font;
            SpriteFont headerFont = ScreenManager.Font_Header;
            Rectangle safe = SafeRect;

            string board = HighscoreComponent.BoardOf((LevelEnviron)level);
            List<Highscore> table = HighscoreComponent.Global.GetScores(board);

            SpriteBatch.Begin();

            DrawOutlinedBox(SpriteBatch, Blank, new Rectangle(safe.X + 40, safe.Y, safe.Width - 80, safe.Height - 60),
                2, 4, Color.Black, Color.White);

            string title = Title + " - " + ((LevelEnviron)level).ToString();
            DrawOutlinedString(SpriteBatch, headerFont, title,
                new Vector2(safe.Center.X - headerFont.MeasureString(title).X / 2, safe.Y + 20), Color.White, Color.Black);

            Vector2 position = new Vector2(safe.X + 100, safe.Y + 40 + headerFont.LineSpacing);
            DrawOutlinedString(SpriteBatch, font, "Rank  Gamer  Score  Date", position, Color.Yellow, Color.Black);
            position.Y += font.LineSpacing;

            // the new entry pulses like the selected level of the level select screen
            Color newColor = Color.Lerp(Color.OrangeRed, Color.White,
                MathHelper.Clamp((float)Math.Sin(Environment.TickCount * 0.0125f), 0, 1));

            for (int i = 0; i < table.Count; i++)
            {
                Highscore highscore = table[i];
                bool isNew = (highscore == newEntry);

                string date = (highscore.When == DateTime.MinValue) ? "-" : highscore.When.ToShortDateString();
                string line = string.Format("{0,2}. {1,-16} {2,6}  {3}", i + 1, highscore.Gamer, highscore.Score, date);
                if (isNew)
                    line += "  NEW!";

                DrawOutlinedString(SpriteBatch, font, line, position, isNew ? newColor : Color.White, Color.Black);
                position.Y += font.LineSpacing;
            }

            SpriteBatch.End();
        }
        #endregion
    }
}
