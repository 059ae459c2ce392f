/*
 * Drives the trial build's main menu as a player would, through a GameHarness that starts each
 * test at the main menu, feeds button presses and ticks frames. Results are read back from the
 * screens that Find returns and from the drawn text in Screen. Private state such as the credits'
 * Exiting flag, the game's exitRequested flag and the menu's introTimer is read or set by
 * reflection. Guide is static, so Dispose presses B to close any Guide dialog a test left open
 * before the next test starts.
 */
using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AvatarWrapper.Tests
{
    /// <summary>
    /// The main menu's entries in the trial, reached from the start as a player does.
    /// </summary>
    public class MenuTests : IDisposable
    {
        /// <summary>
        /// This is the purchase error the harness shows, because its only profile is signed in
        /// locally and not online.
        /// </summary>
        const string NotOnLive = "You are not connected to Xbox LIVE. Please reconnect so that you can purchase content.";
        /// <summary>
        /// These binding flags reach the private instance fields read or set below by reflection.
        /// </summary>
        const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from its own harness
        /// already at the main menu.
        /// </summary>
        readonly GameHarness game = new GameHarness().StartToMainMenu();

        /// <summary>
        /// The menu is looked up again on every read rather than cached. It is null whenever the
        /// menu is not on the screen list, for example while the exit upsell or the intro is
        /// showing.
        /// </summary>
        MainMenuScreen Menu { get { return game.Find<MainMenuScreen>(); } }

        public void Dispose()
        {
            // The loop stops as soon as the Guide closes, and the limit of five presses keeps a
            // Guide that never closes from hanging disposal.
            for (int i = 0; i < 5 && Guide.IsVisible; i++)
                game.Press(Buttons.B);
        }

        void WaitForMenu()
        {
            // This waits until the menu is back and fully Active, so that the next press is made
            // against an active menu.
            game.TickUntil(() => Menu != null && Menu.ScreenState == ScreenState.Active, "main menu active");
        }

        void CloseGuideWithB()
        {
            // A single B press must close the Guide, which the assert checks.
            game.Press(Buttons.B);
            Assert.False(Guide.IsVisible);
        }

        [Fact]
        public void UpDownWrapAndBClosesTheSelectedScreen()
        {
            // The reference is kept so the test can prove later that the same menu instance
            // returns, with its selection kept.
            MainMenuScreen menu = Menu;
            // From entry 0, Up wraps to the last entry, index 9, so the menu has ten entries. Down
            // from 9 then wraps back to 0.
            game.Press(Buttons.DPadUp);
            Assert.Equal(9, menu.SelectedEntry);
            game.TickUntil(() => game.Screen.Contains("This option is very bad. Stay away."), "Exit's hint");
            game.Press(Buttons.DPadDown);
            Assert.Equal(0, menu.SelectedEntry);
            game.TickUntil(() => game.Screen.Contains("Start your epic quest"), "Get MANLY!'s hint");

            // Options is entry 4, so closing Options must leave the selection at 4.
            game.SelectMainMenuEntry("Options");
            game.TickUntil(() => game.Find<OptionsMenuScreen>() != null && game.Screen.Contains("Rumble"), "options");
            // The menu stops being active while the options screen covers it.
            Assert.False(menu.IsActive);
            OptionsMenuScreen options = game.Find<OptionsMenuScreen>();
            // The options screen is kept before it is removed, so its Blank content can still be
            // checked after it has gone from the list.
            game.PressUntil(Buttons.B, () => game.Find<OptionsMenuScreen>() == null, "options closed");
            Assert.True(options.Blank.IsDisposed, "a removed screen unloads its content");
            WaitForMenu();
            Assert.Same(menu, Menu);
            Assert.Equal(4, menu.SelectedEntry);
        }

        [Fact]
        public void ADiagonalPressIsOneDiagonalMoveAndHeldDirection()
        {
            // Down and Right are pressed in the same frame, so after one tick both Velocity and
            // dir read (1, 1), with positive Y pointing down.
            InputFeed.Press(Buttons.DPadDown | Buttons.DPadRight);
            game.Tick();
            Assert.Equal(new Vector2(1, 1), Control.Input.Velocity);
            Assert.Equal(new Vector2(1, 1), Control.Input.dir);
        }

        [Fact]
        public void CreditsScrollAndEachOfSixButtonsClosesThem()
        {
            game.SelectMainMenuEntry("Credits");
            game.TickUntil(() => game.Screen.Contains("The MANLY Game for MANLY Men"), "credits");
            // The lower text only scrolls into view later, so it must be absent at first. A
            // timeout of 5000 gives the scroll time to reach it.
            Assert.DoesNotContain("The development team", game.Screen);
            game.TickUntil(() => game.Screen.Contains("The development team"), "credits scrolled up", 5000);

            // Each button gets its own check. The credits are opened again whenever the previous
            // button has already closed them.
            foreach (Buttons button in new[] { Buttons.B, Buttons.A, Buttons.X, Buttons.Y, Buttons.Start, Buttons.Back })
            {
                if (game.Find<CreditScreen>() == null)
                    game.SelectMainMenuEntry("Credits");
                CreditScreen credits = game.Find<CreditScreen>();
                // Closing starts a transition before the screen is removed, so the private Exiting
                // flag shows that the press was taken. The following wait covers the removal
                // itself.
                FieldInfo exiting = typeof(CreditScreen).GetField("Exiting", Private);
                game.PressUntil(button, () => (bool)exiting.GetValue(credits), button + " closes the credits");
                game.TickUntil(() => game.Find<CreditScreen>() == null, "credits gone", 5000);
                WaitForMenu();
            }
        }

        [Fact]
        public void MoreGamesPagesThroughFiveGamesAndBCloses()
        {
            game.SelectMainMenuEntry("More Games");
            game.TickUntil(() => game.Screen.Contains("1/5"), "first page");
            // Titles and descriptions are stored in pairs, so page p uses indices 2p−2 and 2p−1.
            // For page 3 these are 4 and 5, "A Game of Tennis" and its multiplayer line.
            string[] pages = { "Super Avatar Hero Force\n", "Full Avatar support", "Dungeon Adventure\n", "Full character creator",
                               "A Game of Tennis\n", "Local and online multiplayer", "Awesome Tank\n", "Addictive single player",
                               "GameFinder\n", "Share your opinion" };
            for (int page = 1; page <= 5; page++)
            {
                // Page 1 is already showing, so Right is pressed only to reach pages 2 to 5.
                if (page > 1)
                    game.PressUntil(Buttons.DPadRight, () => game.Screen.Contains(page + "/5"), page + "/5");
                Assert.Contains(pages[2 * page - 2], game.Screen);
                Assert.Contains(pages[2 * page - 1], game.Screen);
            }
            // Left from page 5 goes back to page 4. The main menu stays Hidden under the
            // advertising screen.
            game.Press(Buttons.DPadLeft);
            Assert.Contains("Awesome Tank\n", game.Screen);
            Assert.Equal(ScreenState.Hidden, Menu.ScreenState);

            game.Press(Buttons.B);
            game.TickUntil(() => game.Find<AdvertisingScreen>() == null, "more games closed");
            WaitForMenu();
        }

        [Fact]
        public void HallOfManlinessAndAwardsInTheTrialOfferTheGame()
        {
            game.SelectMainMenuEntry("Hall of Manliness");
            // In the trial, the Hall entry opens a message box instead of the Hall.
            game.TickUntil(() => game.Screen.Contains("You can't enter the\nHall of Manliness in the trial!\nBuy Game\ncancel"), "hall box");
            // Cancelling with B opens no Guide and no high score screen.
            game.PressUntil(Buttons.B, () => game.Find<MessageBoxScreen>() == null, "hall box cancelled");
            Assert.False(Guide.IsVisible);
            Assert.Null(game.Find<HighScoreScreen>());
            WaitForMenu();

            game.SelectMainMenuEntry("Awards");
            game.TickUntil(() => game.Screen.Contains("You can't view your\nAwards in the trial!\nBuy Game\ncancel"), "awards box");
            // Choosing Buy Game in the awards box opens the Guide with the purchase error.
            game.PressUntil(Buttons.A, () => Guide.IsVisible, "Buy Game");
            Assert.Contains("[Guide] Purchase error!\n" + NotOnLive, game.Screen);
            CloseGuideWithB();
            WaitForMenu();
        }

        [Fact]
        public void BuyGameAndXEndInThePurchaseErrorNamingLive()
        {
            game.SelectMainMenuEntry("Buy Game!");
            game.TickUntil(() => Guide.IsVisible, "purchase");
            Assert.Contains("[Guide] Purchase error!\n" + NotOnLive, game.Screen);
            CloseGuideWithB();

            // The X button on the main menu leads to the same purchase error as the menu entry.
            game.Press(Buttons.X);
            Assert.Contains("[Guide] Purchase error!\n" + NotOnLive, game.Screen);
            CloseGuideWithB();
            // Five more ticks prove that closing the Guide does not start the purchase again.
            game.Tick(5);
            Assert.False(Guide.IsVisible);
        }

        [Fact]
        public void TellAFriendAsksForASignInToLive()
        {
            game.SelectMainMenuEntry("Tell a Friend");
            game.TickUntil(() => Guide.IsVisible, "tell a friend");
            // Only player one is signed in, and only locally, so Tell a Friend shows the sign-in
            // Guide.
            Assert.Contains("[Guide] Sign In\nPlayer1 is signed in on player One (local profile, not on Xbox LIVE).", game.Screen);
            CloseGuideWithB();
            game.Tick(5);
            Assert.False(Guide.IsVisible);
        }

        [Fact]
        public void ExitInTheTrialShowsTheUpsellWhereXBuysAndBQuits()
        {
            // The private exitRequested flag is read to tell whether quitting was actually asked
            // for.
            FieldInfo exitRequested = typeof(Game).GetField("exitRequested", Private);
            game.SelectMainMenuEntry("Exit");
            game.TickUntil(() => game.Screen.Contains("Are you sure you\nwant to exit?"), "exit box");
            game.PressUntil(Buttons.B, () => game.Find<MessageBoxScreen>() == null, "exit box cancelled");
            WaitForMenu();

            // The selection is still on Exit after cancelling, so one A opens the box again.
            // Further A presses then accept it, and the upsell replaces every screen, including
            // the menu.
            game.Press(Buttons.A);
            game.PressUntil(Buttons.A, () => game.Find<ExitUpsellScreen>() != null, "upsell");
            Assert.Null(Menu);
            game.TickUntil(() => game.Screen.Contains("GET MANLY!\nquit"), "upsell prompts");

            // X in the upsell buys, which leads to the purchase error and leaves exit unrequested.
            // B then quits.
            game.Press(Buttons.X);
            Assert.Contains("[Guide] Purchase error!", game.Screen);
            CloseGuideWithB();
            Assert.False((bool)exitRequested.GetValue(game.Game));
            game.Press(Buttons.B);
            Assert.True((bool)exitRequested.GetValue(game.Game));
        }

        [Fact]
        public void ThirtySecondsIdleOnTheMainMenuPlaysTheIntroAndReturns()
        {
            // introTimer holds an Environment.TickCount value. Setting it 30001 ms in the past
            // makes the idle time just over 30 s.
            FieldInfo timer = typeof(MainMenuScreen).GetField("introTimer", Private);

            // A button down on the frame the 30 s run out starts them again.
            InputFeed.Press(Buttons.DPadDown);
            game.Tick();
            timer.SetValue(Menu, Environment.TickCount - 30001);
            // Down is still held while the time runs out. After the hold ends plus two more
            // frames, no loading screen has started.
            game.Tick(InputFeed.HoldFrames + 2);
            Assert.Null(game.Find<LoadingScreen>());

            // With no input, a single tick after the time runs out starts the loading screen for
            // the intro.
            timer.SetValue(Menu, Environment.TickCount - 30001);
            game.Tick();
            Assert.NotNull(game.Find<LoadingScreen>());
            game.TickUntil(() => game.Find<IntroScreen>() != null, "intro");
            Assert.Null(Menu);
            // Each A press skips one intro slide. The intro returns straight to the main menu,
            // without a press-start screen in between.
            game.PressUntil(Buttons.A, () => Menu != null, "intro slides skipped one by one");
            Assert.Null(game.Find<PressStartScreen>());
            WaitForMenu();
        }

        [Fact]
        public void AHeldDownMovesOnceAndAPopupTakesTheMenusInput()
        {
            MainMenuScreen menu = Menu;
            // Down is pressed on each of 40 frames, yet the selection moves just one entry, from 0
            // to 1.
            for (int i = 0; i < 40; i++)
            {
                InputFeed.Press(Buttons.DPadDown);
                game.Tick();
            }
            game.Tick(InputFeed.HoldFrames + 2);
            Assert.Equal(1, menu.SelectedEntry);

            // The Hall of Manliness entry is index 2, where the selection stays while its box is
            // open.
            game.SelectMainMenuEntry("Hall of Manliness");
            game.TickUntil(() => game.Screen.Contains("Hall of Manliness in the trial!"), "hall box");
            // While the box is shown, Down does not move the menu, which stays Active and still
            // drawn beneath it.
            game.Press(Buttons.DPadDown);
            game.Tick(30);
            Assert.Equal(2, menu.SelectedEntry);
            Assert.Equal(ScreenState.Active, menu.ScreenState);
            Assert.Contains("Get MANLY!", game.Screen);

            game.PressUntil(Buttons.B, () => game.Find<MessageBoxScreen>() == null, "hall box cancelled");
            WaitForMenu();
            // Once the box is gone, Down reaches the menu again and moves the selection from 2 to
            // 3.
            game.Press(Buttons.DPadDown);
            Assert.Equal(3, menu.SelectedEntry);
        }

        [Fact]
        public void LoadingAddsTheNewScreensOnceTheOldAreGone()
        {
            game.SelectMainMenuEntry("Get MANLY!");
            bool loadingShown = false;
            game.TickUntil(() =>
            {
                // Loading text shows only for a few frames, so it is collected with |= on every
                // tick until the level select screen appears.
                loadingShown |= game.Screen.Contains("Loading...");
                return game.Find<LevelSelectScreen>() != null;
            }, "level select");
            Assert.True(loadingShown);
            // Only one screen remains, so the old screens were removed before the level select
            // screen was added.
            Assert.Single(game.Screens);
            Assert.Equal(PlayerIndex.One, game.Find<LevelSelectScreen>().ControllingPlayer);
        }

        [Fact]
        public void PurchaseErrorNamesTheReasonAndAOffersSignIn()
        {
            // Player two is not signed in, so the purchase fails with the sign-in reason.
            BuyMeComponent.BeginPurchase(PlayerIndex.Two);
            game.Tick();
            Assert.Contains("You are not signed in. Please sign in", game.Screen);

            // A in the error offers the sign-in Guide.
            game.Press(Buttons.A);
            Assert.Contains("[Guide] Sign In", game.Screen);
            // Asked while the Guide shows, a purchase is neither started nor queued.
            BuyMeComponent.BeginPurchase(PlayerIndex.One);
            CloseGuideWithB();
            // After the Guide closes, five ticks show that the purchase asked for while it was
            // open does not appear.
            game.Tick(5);
            Assert.False(Guide.IsVisible);
        }
    }
}
