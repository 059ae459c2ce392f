using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarWrapper
{
    class SaveGameScreen : GameScreen
    {
        private Texture2D backTex;

        private event EventHandler saveOperation;
        private event EventHandler completeOperation;
        private event EventHandler failOperation;

        string SuccessMessage = "Save completed!";
        string FailMessage = "An error has occured. Please try saving again.";
        string TopMessageText = "Saving...";
        string MessageText = "Please do not remove\n the storage device";
        bool ShowSuccess = true;
        bool ShowFail = true;

        /// <summary>
        /// This constructor initializes a new instance of the SaveGameScreen class
        /// </summary>
        /// <param name="SaveOperation">
        /// Event Handler that seperates the saving operation to its own
        /// thread from the update cycle. 
        /// </param>
        /// <param name="CompleteOperation">
        /// Event Handler of what to do when a save operation is complete, such as returning to a previous game screen.
        /// </param>
        /// <param name="FailOperation">
        /// Event Handler of what to do when the save operation fails, such as returning to a previous game screen.
        /// </param>
        /// <param name="successMessage">
        /// String variable to be displayed at the bottom portion of the splash screen when a save operation has succeeded.
        /// </param>
        /// <param name="failMessage">
        /// String variable to be displayed at the bottom portion of the splash screen when a save operation has failed.
        /// </param>
        /// <param name="showSuccess">
        /// Flag for whether to show the success message or not.
        /// </param>
        /// <param name="showFailure">
        /// Flag for whether to show the fail message or not.
        /// </param>
        /// <param name="topMessage">
        /// String variable to be displayed at the top portion of the splash screen.
        /// </param>
        /// <param name="messageText">
        /// String variable to be displayed at the bottom portion of the splash screen, default when saving.
        /// </param>
        public SaveGameScreen(EventHandler SaveOperation, EventHandler CompleteOperation, EventHandler FailOperation,
            String successMessage, String failMessage, bool showSuccess, bool showFailure, String topMessage, String messageText)
            : this(SaveOperation, CompleteOperation, FailOperation)
        {
            ShowSuccess = showSuccess;
            ShowFail = showFailure;
            SuccessMessage = successMessage;
            FailMessage = failMessage;
            TopMessageText = topMessage;
            MessageText = messageText;
        }

        /// <summary>
        /// This constructor initializes a new instance of the SaveGameScreen class
        /// </summary>
        /// <param name="SaveOperation">
        /// Event Handler that seperates the saving operation to its own
        /// thread from the update cycle. 
        /// </param>
        /// <param name="CompleteOperation">
        /// Event Handler of what to do when a save operation is complete, such as returning to a previous game screen.
        /// </param>
        /// <param name="FailOperation">
        /// Event Handler of what to do when the save operation fails, such as returning to a previous game screen.
        /// </param>

        public SaveGameScreen(EventHandler SaveOperation, EventHandler CompleteOperation, EventHandler FailOperation)
        {
            this.saveOperation = SaveOperation;
            this.completeOperation = CompleteOperation;
            this.failOperation = FailOperation;
            IsPopup = true;
        }

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            backTex = Content.Load<Texture2D>("UI\\Backing02");
        }

        private int timeSinceCheck = Environment.TickCount;
        private TimeSpan checkInterval = TimeSpan.FromSeconds(0.1);
        private TimeSpan LoadAnimationTimer = TimeSpan.Zero;
        private float rot;
        private void SaveOperation(object state)
        {
            saveSuccessful = true;
            try
            {
                if (saveOperation != null)
                {
                    saveOperation(this, null);
                }
            }
            catch
            {
                // an error should have been reported to saveOperation
                saveSuccessful = false;
            }
            saveCompleted = true;
        }

        private volatile bool saveCompleted = false;
        private volatile bool saveSuccessful = false;

        private bool checkSuccessful = false;

        private bool startedThread = false;


        /// <summary>
        /// Updates the installing screen, launches the save operation in a thread,
        /// detects completion of that operation and notifies the appropriately.
        /// </summary>
        /// <param name="gameTime">The current GameTime</param>
        /// <param name="otherScreenHasFocus">True if another screen has foxus, false if not.</param>
        /// <param name="coveredByOtherScreen">True if screen is covered by another screen, false if not</param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (startedThread == false && Millisecs > TimeSinceStart + 80)
            {
                startedThread = true;
                ThreadPool.QueueUserWorkItem(new WaitCallback(SaveOperation));
                timeSinceCheck = Millisecs;
            }
            if (startedThread && !checkSuccessful && Millisecs > timeSinceCheck + checkInterval.TotalMilliseconds)
            {
                timeSinceCheck = Millisecs;
                if (saveCompleted)
                {
                    checkSuccessful = true; // we don't need to check again
                    if (saveSuccessful)
                    {
                        if (ShowSuccess == true)
                        {
                            MessageBoxScreen mbs = new MessageBoxScreen(SuccessMessage, "continue", "");
                            mbs.Accepted += delegate(Object sender, PlayerIndexEventArgs e)
                            {
                                if (completeOperation != null)
                                {
                                    completeOperation(this, null);
                                }
                            };

                            ScreenManager.AddScreen(mbs, Control.ControllingPlayer);
                            ExitScreen();
                        }
                        else
                        {
                            if (completeOperation != null)
                            {
                                completeOperation(this, null);
                            }
                            ExitScreen();
                        }
                    }
                    else
                    {
                        if (ShowFail == true)
                        {
                            MessageBoxScreen mbs = new MessageBoxScreen(FailMessage, "back", "");
                            mbs.Accepted += new EventHandler<PlayerIndexEventArgs>(mbs_Accepted);
                            mbs.Cancelled += new EventHandler<PlayerIndexEventArgs>(mbs_Accepted);

                            ScreenManager.AddScreen(mbs, Control.ControllingPlayer);
                        }
                        else
                        {
                            ExitScreen();
                        }
                    }
                }
            }
        }

        void mbs_Accepted(object sender, PlayerIndexEventArgs e)
        {
            if (failOperation != null)
            {
                failOperation(this, null);
            }
            ExitScreen();
        }


        /// <summary>
        /// Draws the saving screen: a backed box with a spinning
        /// loading icon and the top and bottom messages.
        /// </summary>
        /// <param name="gameTime">The current GameTime</param>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            int boxWidth = 400;
            int boxHeight = 240;

            Rectangle screenRect = this.SafeRect;
            Rectangle rect = new Rectangle(
                screenRect.Center.X - boxWidth / 2, // CENTER the box Horizontally
                SafeRect.Center.Y - boxHeight / 2, // CENTER the box Vertically
                boxWidth, boxHeight);

            // Handle loading animation.
            LoadAnimationTimer += gameTime.ElapsedGameTime;
            rot = (float)(LoadAnimationTimer.TotalSeconds * 5.0) % 360f;

            SpriteBatch.Begin();

            Rectangle shadowSize = rect;
            shadowSize.Inflate(4, 3);
            DrawOutlinedBox(SpriteBatch, Blank, shadowSize, 2, 4, Color.Black, Color.Gray);

            SpriteBatch.Draw(backTex, rect, Color.White);

            SpriteBatch.Draw(LoadingScreen.loadingTex,
                             new Vector2(SafeRect.Center.X, rect.Center.Y),
                             null,
                             Color.White,
                             rot,
                             new Vector2(LoadingScreen.loadingTex.Width / 2, LoadingScreen.loadingTex.Height / 2),
                             1,
                             SpriteEffects.None, 0);

            Vector2 TitleSize = this.ScreenManager.Font.MeasureString(TopMessageText);
            Vector2 TitleCenter = new Vector2(TitleSize.X / 2, TitleSize.Y / 2);
            Vector2 MessageSize = this.ScreenManager.Font.MeasureString(MessageText);
            Vector2 MessageCenter = new Vector2(MessageSize.X / 2, MessageSize.Y / 2);

            SpriteBatch.DrawString(this.ScreenManager.Font, TopMessageText, new Vector2(rect.Center.X, rect.Top + 40),
                Color.White, 0f, TitleCenter, 0.5f, SpriteEffects.None, 0f);

            SpriteBatch.DrawString(this.ScreenManager.Font, MessageText, new Vector2(rect.Center.X, rect.Bottom - 40),
                Color.White, 0f, MessageCenter, 0.5f, SpriteEffects.None, 0f);


            this.SpriteBatch.End();
        }
    }
}
