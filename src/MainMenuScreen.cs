/*
 * Builds the game's main menu and the trial exit upsell screen. The constructor adds entries in a
 * fixed order, and GetNewText maps the selected index back to a hint line, so the two must change
 * together; trial mode inserts a purchase entry at index 6. Draw fades that hint out and back in
 * when the selection changes. Update returns to the intro after 30 seconds without menu input.
 * Static members load saved options and the logo, and let other code ask whether the menu is
 * showing.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using System.IO;

#endregion

namespace AvatarWrapper
{
	class MainMenuScreen : MenuScreen_MainMenu
	{
        /// <summary>
        /// Set true when a menu is built and false in OnTransitionOff. Other code reads it through
        /// IsScreenActive.
        /// </summary>
        static bool isActive = false;
        public static bool ShowHowToPlayAtStartup = true;
        /// <summary>
        /// Set by the two play entries before level select loads: true for Free Play, false for Get
        /// MANLY.
        /// </summary>
        public static bool FREEPLAY = false;
        public const string TellAFriendMessage = "Hey, want to hurl your Avatar down mountains in the quest for manliness?! Check out The MANLY Game for MANLY Men! You can find it in the Indie Games section under Game Marketplace for only $1!";

        /// <summary>
        /// Hint line drawn under the menu. It starts on the text for entry 0, which is selected
        /// first.
        /// </summary>
        string text = "Start your epic quest for MANLINESS.";
        /// <summary>
        /// Fade progress toward 1 that drives the hint's scale. It is reset to 0 whenever the
        /// selection moves.
        /// </summary>
        float trans = 0.5f;
        /// <summary>
        /// Stays false from a selection change until the hint has been swapped for the new entry's
        /// text, so the swap happens once per change.
        /// </summary>
        bool haveChangedText = true;

        #region Initialization
        public MainMenuScreen() : base(TheMANLYGame_logo)
        {
            isActive = true;

            // Create our game menu entries.
            var boyMenuEntry = new MainMenuEntry("Get MANLY!");
            var freeplayMenuEntry = new MainMenuEntry("Free Play");

            var playerMatchMenuEntry = new MainMenuEntry(Resources.PlayerMatch);
            var systemLinkMenuEntry = new MainMenuEntry(Resources.SystemLink);
            
            MainMenuEntry globalScoreboard;
            MainMenuEntry awards;
            // Trial mode keeps the same two entries and labels but routes them to purchase
            // prompts, so entry positions and hint indices stay the same.
            if (!Guide.IsTrialMode)
            {
                globalScoreboard = new MainMenuEntry("Hall of Manliness");
                globalScoreboard.Selected += globalScoreboardMenuEntrySelected;
                awards = new MainMenuEntry("Awards");
                awards.Selected += awardsMenuEntrySelected;
            }
            else
            {
                globalScoreboard = new MainMenuEntry("Hall of Manliness");
                globalScoreboard.Selected += buymeScores;
                awards = new MainMenuEntry("Awards");
                awards.Selected += buymeAwards;
            }

            MainMenuEntry optionsMenuEntry = new MainMenuEntry("Options");
            MainMenuEntry creditsMenuEntry = new MainMenuEntry("Credits");
            MainMenuEntry tellAFriend = new MainMenuEntry("Tell a Friend");
            MainMenuEntry moreGamesMenuEntry = new MainMenuEntry("More Games");
            MainMenuEntry exitMenuEntry = new MainMenuEntry(Resources.Exit);

            // Hook up menu event handlers.
            boyMenuEntry.Selected += SinglePlayerMenuEntrySelected;
            freeplayMenuEntry.Selected += freeplayMenuEntry_Selected;
            optionsMenuEntry.Selected += optionsMenuEntry_Selected;
            creditsMenuEntry.Selected += creditsMenuEntrySelected;
            exitMenuEntry.Selected += OnWantToExit;
            tellAFriend.Selected += tellafriendSelected;
            moreGamesMenuEntry.Selected += moreGamesMenuEntry_Selected;

            // Add entries to the menu.
            MenuEntries.Add(boyMenuEntry);
            MenuEntries.Add(freeplayMenuEntry);
            MenuEntries.Add(globalScoreboard);
            MenuEntries.Add(awards);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(creditsMenuEntry);
            // The Buy Game entry is added only in trial mode, right after Credits at index 6.
            // GetNewText shifts the later indices down by one to match.
            if (Guide.IsTrialMode)
            {
                MainMenuEntry buyme = new MainMenuEntry("Buy Game!");
                buyme.Selected += buymeMenuEntrySelected;
                MenuEntries.Add(buyme);
            }
            MenuEntries.Add(tellAFriend);
            MenuEntries.Add(moreGamesMenuEntry);
            MenuEntries.Add(exitMenuEntry);
        }
        /// <summary>
        /// Follows the same path into level select as Get MANLY and differs only in the FREEPLAY
        /// flag it sets.
        /// </summary>
        void freeplayMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            MainMenuScreen.FREEPLAY = true;

            // Every handler records the player who chose the entry as the controlling player
            // before acting.
            Control.ControllingPlayer = e.PlayerIndex;

            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                       new LevelSelectScreen());
        }
        void optionsMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            Control.ControllingPlayer = e.PlayerIndex;

            // The menu's prompts, added in LoadContent through AddButtonPrompts, are released
            // before the options screen is pushed on top.
            ButtonPromptsComponent.ReleasePrompts();
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }

        void moreGamesMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            Control.ControllingPlayer = e.PlayerIndex;

            ScreenManager.AddScreen(new AdvertisingScreen(), e.PlayerIndex);
        }
        void tellafriendSelected(object sender, PlayerIndexEventArgs e)
        {
            Control.ControllingPlayer = e.PlayerIndex;

            TellAFriend.BeginPrompt(e.PlayerIndex, TellAFriendMessage);
        }
        void buymeAwards(object sender, PlayerIndexEventArgs e)
        {
            Control.ControllingPlayer = e.PlayerIndex;

            MessageBoxScreen w = new MessageBoxScreen("You can't view your\nAwards in the trial!", "Buy Game", "cancel");
            // Accepting the box goes through the same purchase handler as the menu's own Buy Game
            // entry.
            w.Accepted += new EventHandler<PlayerIndexEventArgs>(buymeMenuEntrySelected);

            ScreenManager.AddScreen(w, e.PlayerIndex);
        }
        void buymeScores(object sender, PlayerIndexEventArgs e)
        {
            Control.ControllingPlayer = e.PlayerIndex;

            MessageBoxScreen w = new MessageBoxScreen("You can't enter the\nHall of Manliness in the trial!", "Buy Game", "cancel");
            w.Accepted += new EventHandler<PlayerIndexEventArgs>(buymeMenuEntrySelected);

            ScreenManager.AddScreen(w, e.PlayerIndex);
        }
        void buymeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Control.ControllingPlayer = e.PlayerIndex;
            BuyMeComponent.BeginPurchase(e.PlayerIndex);
        }
        void awardsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Control.ControllingPlayer = e.PlayerIndex;
            AwardComponent.ShowAwardsScreen(this.ScreenManager);
        }
        void creditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ButtonPromptsComponent.ReleasePrompts();
            Control.ControllingPlayer = e.PlayerIndex;
            ScreenManager.AddScreen(new CreditScreen(e.PlayerIndex), e.PlayerIndex);
        }
        void globalScoreboardMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Control.ControllingPlayer = e.PlayerIndex;
            // Opens the scoreboard on the Matterhorn environment, with the other constructor flags
            // passed as false.
            ScreenManager.AddScreen(new HighScoreScreen(e.PlayerIndex, false, LevelEnviron.Matterhorn, false), e.PlayerIndex);
        }
        void SinglePlayerMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MainMenuScreen.FREEPLAY = false;

            Control.ControllingPlayer = e.PlayerIndex;

            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                       new LevelSelectScreen());
        }
		#endregion

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // A new selection restarts the fade: trans drops to 0 and the pending text swap is
            // armed.
            if (SelectedEntry != prevMenuSelection)
            {
                prevMenuSelection = SelectedEntry;
                trans = 0;
                haveChangedText = false;
            }
            // The step passed is elapsed seconds times 5, with 1 as the target. For example,
            // 0.0167 × 5 ≈ 0.083 per frame at 60 frames per second.
            MathExtensions.MoveTowards(ref trans, 1, (float)gameTime.ElapsedGameTime.TotalSeconds * 5);

            float scale = trans;
            // Each half of trans is handed to its own Lerp call with its bounds (0 to 0.5, then
            // 0.5 to 1) and two scale endpoints. The new text is swapped in while the resulting
            // scale is below 0.25.
            if (trans <= 0.5f)
                scale = MathHelperExtensions.Lerp(0f, 0.5f, 1, 0, trans);
            else
                scale = MathHelperExtensions.Lerp(0.5f, 1, 0, 1, trans);

            if (scale < 0.25f && !haveChangedText)
            {
                text = GetNewText(SelectedEntry);
                haveChangedText = true;
            }
            // Fallback: if scale reaches exactly 1 before the text has been swapped, the swap
            // happens here.
            if (scale == 1 && !haveChangedText)
            {
                haveChangedText = true;
                text = GetNewText(SelectedEntry);
            }

            // Shrinks whatever scale came out by a further factor of 0.8.
            scale *= 0.8f;

            SpriteBatch.Begin();
            // The origin is half the measured text size, so the hint is centred horizontally on
            // the safe area and vertically 50 pixels above its bottom, and it scales about that
            // centre. Its alpha follows the screen's.
            SpriteBatch.DrawString(ScreenManager.Font, text, new Vector2(SafeRect.Center.X, SafeRect.Bottom - 50), new Color(Color.White, Alpha), 0, new Vector2(ScreenManager.Font.MeasureString(text).X / 2f, ScreenManager.Font.MeasureString(text).Y / 2f), scale, SpriteEffects.None, 0);
            SpriteBatch.End();


            // Bloom is drawn here only while this screen is not active.
            if (!IsActive)
                BloomComponent.Draw(gameTime);
        }
        /// <summary>
        /// Maps a menu index to its hint. Trial example, where Buy Game sits at 6: index 6 returns
        /// the buy hint; 7 (Tell a Friend) is lowered to 6 and gets "Spread the word!"; 9 (Exit)
        /// becomes 8. In the full version, 6, 7 and 8 are Tell a Friend, More Games and Exit
        /// directly. Any other index gives "lolwut?".
        /// </summary>
        string GetNewText(int idx)
        {
            if (idx == 0)
                return "Start your epic quest for MANLINESS.";
            if (idx == 1)
                return "Infinite lightnings and\nno pickups to worry about.";
            else if (idx == 2)
                return "Do you have all the top spots yet?";
            else if (idx == 3)
            {
                // The Awards hint uses the live count of awards still to earn, so it is recomputed
                // each time the selection lands here.
                int awardsLeft = AwardComponent.GetRemainingAwards();
                if (awardsLeft > 0)
                    return "You still have " + awardsLeft + " to go!";
                else
                    return "You've collected them all.\nYou are officially AWESOME.";
            }
            if (idx == 4)
                return "Fiddle with stuff.";
            else if (idx == 5)
                return "Real people made this game,\nnot an army of cyborg bears and\ntheir pet dinosaurs. Honest.";
            else if (Guide.IsTrialMode)
            {
                if (idx == 6)
                    return "This option is very good. Press A now!";
                else
                    idx--;
            }

            if (idx == 6)
                return "Spread the word!";
            else if (idx == 7)
                return "Gotta buy 'em all!";
            else if (idx == 8)
                return "This option is very bad. Stay away.";
            else
                return "lolwut?";

        }
        void OnWantToExit(object sender, PlayerIndexEventArgs e)
        {
            Control.ControllingPlayer = e.PlayerIndex;
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Are you sure you\nwant to exit?", true);
            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, e.PlayerIndex);
        }
        /// <summary>
        /// Overridden with an empty body and no base call, so the cancel input does nothing on the
        /// main menu. Leaving goes through the Exit entry instead.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
        }
        /// <summary>
        /// The full version quits at once. The trial version goes to the upsell screen, which can
        /// still lead to a purchase or quit.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            if (!Guide.IsTrialMode)
                ScreenManager.Game.Exit();
            else
                LoadingScreen.Load(ScreenManager, false, e.PlayerIndex, new ExitUpsellScreen());
        }

        public static bool IsScreenActive() { return isActive; }

        /// <summary>
        /// Releases this menu's prompts and clears the shared active flag once the screen starts
        /// leaving.
        /// </summary>
        public override void OnTransitionOff()
        {
            base.OnTransitionOff();
            ButtonPromptsComponent.ReleasePrompts();

            isActive = false;
        }

		#region Loads
        public static Texture2D TheMANLYGame_logo;
        /// <summary>
        /// Must run before any MainMenuScreen is built, since the constructor passes this texture
        /// to the base class.
        /// </summary>
        public static void LoadMoreStaticContent(ContentManager content)
        {
            TheMANLYGame_logo = content.Load<Texture2D>(Path.Combine("UI", "logo"));
        }
        /// <summary>
        /// Reads saved options only when a storage device is selected and options.dat exists;
        /// otherwise the current values are kept. Award data is loaded either way.
        /// </summary>
        public static void Load()
        {
            if (StorageComponent.GetStorageState() == StorageDeviceState.Selected)
            {
                using (StorageContainer container = StorageComponent.GetStorageDevice().OpenContainer("TMGFMM - Data"))
                {
                    string filePath = Path.Combine(container.Path, "options.dat");

                    if (File.Exists(filePath))
                    {
                        using (FileStream fs = File.OpenRead(filePath))
                        using (BinaryReader br = new BinaryReader(fs))
                        {
                            // Fields are read in a fixed order: float, float, then three booleans.
                            // Whatever writes the file must use the same order and types, or every
                            // later value is misread. Sound volume is stored as a float and
                            // truncated to an int here.
                            SoundComponent.SoundVolume = (int)br.ReadSingle();
                            SoundComponent.MusicVolume = br.ReadSingle();
                            RumbleComponent.IsEnabled = br.ReadBoolean();
                            OptionsMenuScreen.YAxisInverted = br.ReadBoolean();
                            ShowHowToPlayAtStartup = br.ReadBoolean();

                            br.Close();
                            fs.Close();
                        }
                    }
                }
            }

            AwardComponent.LoadAwardData();
        }
		#endregion

        /// <summary>
        /// Selection index seen on the previous Draw. A mismatch with SelectedEntry restarts the
        /// hint fade; it starts at 0 to match the first entry.
        /// </summary>
        int prevMenuSelection = 0;
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // After a purchase the menu replaces itself with a fresh MainMenuScreen. That
            // constructor sees the full version and leaves out the trial entries.
            if (BuyMeComponent.JustBoughtGame)
            {
                ExitScreen();
                ScreenManager.AddScreen(new MainMenuScreen(), null);
            }


            if (IsActive)
            {
                // Polls all four controllers. Any menu input (A, B, D-pad up or down, or left
                // stick Y beyond 0.3 either way) clears haveSetTimer so the idle countdown
                // restarts.
                for (int i = 0; i < 4; i++)
                {
                    GamePadState state = GamePad.GetState((PlayerIndex)i);

                    if (state.IsButtonDown(Buttons.A) || state.IsButtonDown(Buttons.B) || state.ThumbSticks.Left.Y > 0.3f || state.ThumbSticks.Left.Y < -0.3f || state.DPad.Up == ButtonState.Pressed || state.DPad.Down == ButtonState.Pressed)
                    {
                        haveSetTimer = false;
                    }

                    // In trial mode, holding X on any pad starts a purchase. This is checked on
                    // every update while the screen is active.
                    if (Guide.IsTrialMode && state.IsButtonDown(Buttons.X))
                        BuyMeComponent.BeginPurchase((PlayerIndex)i);
                }


                // The first update after input, or after becoming active, stamps the current time.
                // Once 30000 ms pass with none of that input, the intro screen is loaded.
                if (!haveSetTimer)
                {
                    haveSetTimer = true;
                    introTimer = Millisecs;
                }
                else
                {
                    if (Millisecs >= introTimer + 30000)
                    {
                        LoadingScreen.Load(ScreenManager, true, null, new IntroScreen(true));
                    }
                }
            }
            else
                haveSetTimer = false;
        }

        bool haveSetTimer;
        int introTimer;

        public override void LoadContent()
        {
            base.LoadContent();

            // Menu music starts whenever this screen's content loads.
            SoundComponent.StartMusic(GameMusic.MenuMusic);

            AddButtonPrompts();
        }

        /// <summary>
        /// Static so other code can restore the menu prompts. In trial mode, the Buy prompt is
        /// added bottom left before Move; Select and Back go bottom right.
        /// </summary>
        public static void AddButtonPrompts()
        {
            if (Guide.IsTrialMode)
                ButtonPromptsComponent.AddPrompt("x", "Buy!", new Vector2(40, 40), ScreenManager.sFont, ButtonPromptsComponent.ButtonPromptPosition.BottomLeft);

            ButtonPromptsComponent.AddPrompt("leftthumbstick", "Move", new Vector2(40, 40), ScreenManager.sFont, ButtonPromptsComponent.ButtonPromptPosition.BottomLeft);

            ButtonPromptsComponent.AddPrompt("a", "Select", new Vector2(40, 40), ScreenManager.sFont, ButtonPromptsComponent.ButtonPromptPosition.BottomRight);
            ButtonPromptsComponent.AddPrompt("b", "Back", new Vector2(40, 40), ScreenManager.sFont, ButtonPromptsComponent.ButtonPromptPosition.BottomRight);
        }
    }

    /// <summary>
    /// Trial screen shown on exit. A full-screen image fades with the transition, then the X and B
    /// prompts fade in one after another; X starts a purchase and B quits the game.
    /// </summary>
    class ExitUpsellScreen : GameScreen
    {
        Texture2D upsell;
        float prompt1Alpha = 0;
        float prompt2Alpha = 0;

        public ExitUpsellScreen()
            : base()
        {
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);
            this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            base.LoadContent();
            upsell = Content.Load<Texture2D>(Path.Combine("UI", "upsell"));
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The X prompt starts fading in once Millisecs passes TimeSinceStart by 2700, at 0.03
            // per update, so it reaches 1 after about 34 updates. The B prompt follows at 3000
            // with 0.025 per update, taking 40 updates. Both are clamped at 1.
            if (Millisecs > TimeSinceStart + 2700)
            {
                if (prompt1Alpha < 1)
                {
                    prompt1Alpha += 0.03f;
                    if (prompt1Alpha > 1)
                        prompt1Alpha = 1;
                }
            }
            if (Millisecs > TimeSinceStart + 3000)
            {
                if (prompt2Alpha < 1)
                {
                    prompt2Alpha += 0.025f;
                    if (prompt2Alpha > 1)
                        prompt2Alpha = 1;
                }
            }

            // Input is read on all four pads only while the screen is active.
            if (IsActive)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (GamePad.GetState((PlayerIndex)i).IsButtonDown(Buttons.X))
                        BuyMeComponent.BeginPurchase((PlayerIndex)i);
                    if (GamePad.GetState((PlayerIndex)i).IsButtonDown(Buttons.B))
                        ScreenManager.Game.Exit();
                }
            }

            // Once bought, the background and a new main menu are loaded, so the menu is rebuilt
            // without its trial entries.
            if (BuyMeComponent.JustBoughtGame)
            {
                LoadingScreen.Load(ScreenManager, true, null, new BackgroundScreen(), new MainMenuScreen());
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            SpriteBatch.Begin();

            SpriteBatch.Draw(upsell, Vector2.Zero, new Color(Color.White, TransitionAlpha));
            
            // The X prompt goes bottom left of the safe area and the B prompt bottom right. Each
            // label is placed 7 pixels above the top of its 40-pixel icon.
            SpriteBatch.Draw(ButtonPromptsComponent.xboxButtonX, new Rectangle(SafeRect.Left, SafeRect.Bottom - 40, 40, 40), new Color(Color.White, prompt1Alpha));
            SpriteBatch.DrawString(ScreenManager.Font_Traktor, "GET MANLY!", new Vector2(SafeRect.Left + 50, SafeRect.Bottom - 47), new Color(Color.White, prompt1Alpha));

            SpriteBatch.Draw(ButtonPromptsComponent.xboxButtonB, new Rectangle(SafeRect.Right - 50, SafeRect.Bottom - 40, 40, 40), new Color(Color.White, prompt2Alpha));
            SpriteBatch.DrawString(ScreenManager.Font_Traktor, "quit", new Vector2(SafeRect.Right - 170, SafeRect.Bottom - 47), new Color(Color.White, prompt2Alpha));

            SpriteBatch.End();
        }
    }
}
