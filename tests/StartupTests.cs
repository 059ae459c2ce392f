using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AvatarWrapper.Tests
{
    public class StartupTests
    {
        [Fact]
        public void StartUpGoesFromTheSplashThroughPressStartToTheMainMenu()
        {
            GameHarness game = new GameHarness().StartToMainMenu();

            foreach (string entry in new[] { "Get MANLY!", "Free Play", "Hall of Manliness", "Awards", "Options",
                                             "Credits", "Buy Game!", "Tell a Friend", "More Games", "Exit" })
                Assert.Contains(entry, game.Screen);
            Assert.Equal(StorageDeviceState.Selected, StorageComponent.GetStorageState());
        }

        [Fact]
        public void APressHeldOverSeveralFramesSkipsTheSplashOnce()
        {
            GameHarness game = new GameHarness();
            game.TickUntilActive<SplashScreen>("splash");
            InputFeed.Press(Buttons.A);
            HashSet<LoadingScreen> loaders = new HashSet<LoadingScreen>();
            for (int i = 0; i < InputFeed.HoldFrames + 2; i++)
            {
                game.Tick();
                if (game.Find<LoadingScreen>() != null)
                    loaders.Add(game.Find<LoadingScreen>());
            }
            Assert.Single(loaders);
        }

        [Fact]
        public void AnExceptionAtStartShowsTheCrashLogUntilBackIsPressed()
        {
            TextScreen.Output = System.IO.TextWriter.Null;
            Thread run = new Thread(() => Program.Run(() => { throw new InvalidOperationException("broken start"); }));
            run.Start();

            int end = Environment.TickCount + 10000;
            while (!TextScreen.Current.Contains("**** CRASH LOG ****") && Environment.TickCount < end)
                Thread.Sleep(10);
            Assert.Contains("**** CRASH LOG ****", TextScreen.Current);
            Assert.Contains("Exception: broken start", TextScreen.Current);

            InputFeed.Press(Buttons.Back);
            Assert.True(run.Join(10000), "the crash screen did not close on Back");
        }
    }
}
