using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

// The game keeps its state in statics: one game runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AvatarWrapper.Tests
{
    /// <summary>
    /// Runs the real game object frame by frame through the stand-in's Tick, with pad presses fed
    /// as a player's, and a storage folder of its own.
    /// </summary>
    sealed class GameHarness
    {
        public readonly NetworkStateManagementGame Game;
        public readonly string StorageFolder;

        /// <summary>
        /// A new start of the program: a new game object over the given storage folder (a new
        /// empty one when null), so a second harness on the same folder is the next start; in
        /// the trial unless paid.
        /// </summary>
        public GameHarness(string storageFolder = null, bool paid = false)
        {
            TextScreen.Output = TextWriter.Null;
            StorageFolder = storageFolder ?? Path.Combine(Path.GetTempPath(), "aw-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XNA_STORAGE_DIR", StorageFolder);

            // What the previous start in this process left in the game's statics.
            SetStatic(typeof(PressStartScreen), "haveAskedForStorage", false);
            SetPaid(paid);
            MainMenuScreen.FREEPLAY = false;
            MainMenuScreen.ShowHowToPlayAtStartup = true;
            OptionsMenuScreen.YAxisInverted = false;
            RumbleComponent.IsEnabled = true;
            GameplayScreen.LevelEndScreen_SetDefaultScores = true;
            // The previous game's content loading ends first, and its loader leaves the static event.
            Thread loading = GetStatic<Thread>(typeof(MultithreadedLoading), "loadingThread");
            if (loading != null)
                loading.Join();
            SetStatic(typeof(MultithreadedLoading), "StuffToLoad", null);
            GetStatic<System.Collections.IList>(typeof(AwardComponent), "awardPopUps").Clear();

            Game = new NetworkStateManagementGame();
            Game.Tick();
        }

        static void SetPaid(bool paid)
        {
            SetStatic(typeof(Guide), "isTrialMode", !paid);
        }

        public static void SetStatic(Type type, string name, object value)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            field.SetValue(null, value);
        }

        public static T GetStatic<T>(Type type, string name)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            return (T)field.GetValue(null);
        }

        public string Screen
        {
            get { return TextScreen.Current; }
        }

        public GameScreen[] Screens
        {
            get { return ScreenManager.screenManager.GetScreens(); }
        }

        public T Find<T>() where T : GameScreen
        {
            return Screens.OfType<T>().LastOrDefault();
        }

        public void Tick(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                Game.Tick();
        }

        /// <summary>
        /// Ticks, letting the wall clock run as well (the screens time themselves with
        /// Environment.TickCount), until the condition holds; fails after the timeout.
        /// </summary>
        public void TickUntil(Func<bool> condition, string what, int timeoutMs = 30000)
        {
            int end = Environment.TickCount + timeoutMs;
            while (!condition())
            {
                Assert.True(Environment.TickCount < end, "Timed out waiting for: " + what + "\nScreen:\n" + Screen);
                Game.Tick();
                Thread.Sleep(2);
            }
        }

        /// <summary>
        /// Ticks as TickUntil until the last screen of type T is there and active; returns it.
        /// </summary>
        public T TickUntilActive<T>(string what) where T : GameScreen
        {
            TickUntil(() => Find<T>() != null && Find<T>().IsActive, what);
            return Find<T>();
        }

        /// <summary>
        /// Presses a button as the player does, and ticks until it is released again.
        /// </summary>
        public void Press(Buttons button)
        {
            InputFeed.Press(button);
            for (int i = 0; i < InputFeed.HoldFrames + 2; i++)
            {
                Game.Tick();
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Presses the button until the condition holds (a screen may still be waiting out its
        /// input delay).
        /// </summary>
        public void PressUntil(Buttons button, Func<bool> condition, string what)
        {
            int end = Environment.TickCount + 30000;
            while (!condition())
            {
                Assert.True(Environment.TickCount < end, "Timed out pressing " + button + " for: " + what + "\nScreen:\n" + Screen);
                Press(button);
            }
        }

        /// <summary>
        /// The start-up as a player goes through it up to "Press Start": skips the splash, waits
        /// for the renderer's splash and skips the intro.
        /// </summary>
        public GameHarness StartToPressStart()
        {
            TickUntil(() => Find<SplashScreen>() != null, "splash");
            PressUntil(Buttons.A, () => Find<SplashScreen>() == null, "splash skipped");
            TickUntil(() => Find<IntroScreen>() != null, "intro");
            PressUntil(Buttons.Start, () => Find<PressStartScreen>() != null, "Press Start");
            return this;
        }

        /// <summary>
        /// The start-up up to "Press Start" (StartToPressStart), then A there and the wait for
        /// the main menu.
        /// </summary>
        public GameHarness StartToMainMenu()
        {
            StartToPressStart();
            PressUntil(Buttons.A, () => Find<MainMenuScreen>() != null, "main menu");
            TickUntil(() => Find<MainMenuScreen>().IsActive && Screen.Contains("Get MANLY!"), "main menu shown");
            return this;
        }

        /// <summary>
        /// Presses down until the menu's selection is on the given entry.
        /// </summary>
        public void SelectEntry(MenuScreen menu, int entry)
        {
            PressUntil(Buttons.DPadDown, () => menu.SelectedEntry == entry, "entry " + entry);
        }

        /// <summary>
        /// Moves the main menu's selection to the entry with the given text and selects it.
        /// </summary>
        public void SelectMainMenuEntry(string text)
        {
            MainMenuScreen menu = Find<MainMenuScreen>();
            string[] entries = Screen.Split('\n');
            int target = Array.IndexOf(entries, text) - Array.IndexOf(entries, "Get MANLY!");
            Assert.True(target >= 0, "no entry " + text + " in\n" + Screen);
            SelectEntry(menu, target);
            Press(Buttons.A);
        }

        /// <summary>
        /// Goes on from the main menu (selecting the entry), the level select (A on Matterhorn) or
        /// the avatar selection (A), then Start skips the gameplay intro and A closes How to Play
        /// (shown at the first start only): returns the running level.
        /// </summary>
        public GameplayScreen StartLevel(string mainMenuEntry = "Get MANLY!")
        {
            if (Find<LevelSelectScreen>() == null && Find<AvatarSelectionScreen>() == null)
                SelectMainMenuEntry(mainMenuEntry);
            if (Find<AvatarSelectionScreen>() == null)
            {
                TickUntilActive<LevelSelectScreen>("level select");
                PressUntil(Buttons.A, () => Find<AvatarSelectionScreen>() != null, "avatar selection");
            }
            TickUntilActive<AvatarSelectionScreen>("avatar selection shown");
            PressUntil(Buttons.A, () => Find<GameplayIntroScreen>() != null, "gameplay intro");
            PressUntil(Buttons.Start, () => Find<GameplayScreen>() != null, "level");
            PressUntil(Buttons.A, () => Find<ControlsMenuScreen>() == null, "How to Play closed");
            return TickUntilActive<GameplayScreen>("level running");
        }
    }
}
