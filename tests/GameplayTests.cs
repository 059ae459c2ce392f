/*
 * Tests that drive the game through GameHarness with pad presses, then check the text the game
 * shows (game.Screen) and private fields read by reflection. Three tests play whole paths: a trial
 * run of the first level from the main menu to the judges and a retry, a free-play level, and the
 * pause menu's restart and quit. The other tests call GrindManager, the pickup collision thread
 * and CountdownManager directly, using made-up frame times from Frame. Several of these hold
 * static state (the lightning manager, the pickup thread's fields), so each test resets or
 * replaces what it reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using PickupThread = AvatarWrapper.ThreadedPickupCollisionDetection;

namespace AvatarWrapper.Tests
{
    public class GameplayTests
    {
        /// <summary>
        /// Covers instance and static fields, both public and private, so Get can read the private
        /// fields the tests check.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// Looks the field up on the runtime type of owner. A private field declared only on a base
        /// class is not found there, and GetValue then fails on null.
        /// </summary>
        static T Get<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, Any).GetValue(owner);

        /// <summary>How dark the lightning made the screen (only while a bolt strikes).</summary>
        static float Dim() => GameHarness.GetStatic<LightningManager>(typeof(GameplayScreen), "lightningManager").ScreenDimVal;

        /// <summary>Calls lightning (A) the given times, a lightning apart; returns how many struck.</summary>
        static int Strikes(GameHarness game, int presses)
        {
            // A is pressed until the first bolt shows, because the level may still ignore input at
            // first. The dimming is above 0.3 only while a bolt strikes, and that first bolt
            // counts as struck = 1.
            game.PressUntil(Buttons.A, () => Dim() > 0.3f, "the first lightning");
            int struck = 1;
            for (int press = 1; press < presses; press++)
            {
                // Thirty ticks between presses keep them a lightning apart. A press counts only if
                // the dimming is already above 0.3 when Press returns. For example, presses = 6
                // gives the first strike plus five loop presses, and the first test expects 5 of
                // those 6.
                game.Tick(30);
                game.Press(Buttons.A);
                struck += Dim() > 0.3f ? 1 : 0;
            }
            return struck;
        }

        /// <summary>
        /// Flattens the pickups of every quadrant of the current environment, as the level laid
        /// them out.
        /// </summary>
        static List<LanvaVikPickup> Pickups() =>
            StaticMountainManager.GetMountainQuadrants(LevelSettings.environ).SelectMany(q => q.pickups).ToList();

        /// <summary>Ticks game time without waiting until the condition holds (at most a round).</summary>
        static void TickTo(GameHarness game, Func<bool> condition)
        {
            // Runs without sleeping, so only game time moves. The 6000-tick cap is 100 s at 1/60 s
            // a frame, a little more than the 90 s shown as "Time left" at the start.
            for (int ticks = 0; !condition(); ticks++)
            {
                Assert.True(ticks < 6000, "Not reached in a round. Screen:\n" + game.Screen);
                game.Tick();
            }
        }

        /// <summary>The game time of a frame, 1/60 s long, as the game loop makes it.</summary>
        static GameTime Frame(int frame)
        {
            // 166667 ticks of 100 ns are 16.6667 ms, about 1/60 s. For example, Frame(120) has a
            // total of 20,000,040 ticks, about 2.0 s. Real time and game time are the same here.
            TimeSpan step = TimeSpan.FromTicks(166667);
            return new GameTime(frame * step, step, frame * step, step);
        }

        [Fact]
        public void GetManlyRunsTheLevelToTheJudgesWithTheManBlastsCollected()
        {
            GameHarness game = new GameHarness().StartToMainMenu();
            game.SelectMainMenuEntry("Get MANLY!");
            game.TickUntilActive<LevelSelectScreen>("level select");
            // In the trial, three of the levels show as LOCKED.
            Assert.Equal(3, game.Screen.Split('\n').Count(l => l == "LOCKED"));
            game.Press(Buttons.DPadRight);
            game.PressUntil(Buttons.A, () => game.Screen.Contains("Fiji is not available in the trial!"), "buy box");
            // "?.IsActive != true" holds both when no box is left and when a box is there but no
            // longer active.
            game.PressUntil(Buttons.B, () => game.Find<MessageBoxScreen>()?.IsActive != true, "box closed");
            game.Press(Buttons.DPadLeft);
            game.PressUntil(Buttons.A, () => game.Find<AvatarSelectionScreen>() != null, "avatar selection");

            AvatarSelectionScreen selection = game.Find<AvatarSelectionScreen>();
            game.TickUntil(() => selection.IsActive, "avatar selection shown");
            // Keeps the signed-in gamer's own avatar bytes to compare with what the level uses.
            byte[] own = Gamer.SignedInGamers[PlayerIndex.One].Avatar.Description;
            game.Press(Buttons.Y);
            Assert.NotEqual(own, Get<Avatar>(selection, "avatar").Description.Description);
            game.Press(Buttons.X);
            GameplayScreen level = game.StartLevel();
            Assert.Equal(own, GameplayScreen.playerDescription.Description);

            List<LanvaVikPickup> pickups = Pickups();
            Assert.Contains("Acme Man Blast: 0\nTime left: 90\nLightning: 5", game.Screen);
            Vector3 top = PickupThread.PlayerPosition;

            // The avatar slides down to its first Acme Man Blast.
            TickTo(game, () => game.Screen.Contains("Acme Man Blast: 1"));
            // Sliding down shows as X growing by more than 40 while Y falls.
            Vector3 now = PickupThread.PlayerPosition;
            Assert.True(now.X > top.X + 40 && now.Y < top.Y, "the avatar did not slide down");

            // Late in the round five lightnings (the sixth only thunders) throw it high above
            // the pickups until the end, so none is found after the score is handed over.
            TickTo(game, () => game.Screen.Contains("Time left: 20"));
            // Six presses late in the round give five strikes, which uses up the five lightnings
            // shown at the start.
            Assert.Equal(5, Strikes(game, 6));
            Assert.Contains("Lightning: 0", game.Screen);

            // The countdown shows 5 to 1 before the judges come.
            List<string> countdown = new List<string>();
            TickTo(game, () =>
            {
                if (game.Find<LevelEndScreen>() != null)
                    return true;
                // Collects each one-character line (a countdown digit) the first time it appears.
                // Except keeps a digit that stays on screen for many frames from being added
                // again, so the list holds the order in which digits first appeared.
                countdown.AddRange(game.Screen.Split('\n').Where(l => l.Length == 1).Except(countdown).ToList());
                return false;
            });
            Assert.Equal(new[] { "5", "4", "3", "2", "1" }, countdown);

            LevelEndScreen end = game.Find<LevelEndScreen>();
            int score = Get<int>(end, "score");
            // The score is the man blasts taken minus the other pickups taken. For example, 7 man
            // blasts and 2 others taken give 5.
            Assert.Equal(pickups.Where(p => p.IsTaken).Sum(p => p.IsManBlast ? 1 : -1), score);
            game.TickUntil(() => end.IsActive, "level end");
            // Each judge may differ from the score by 8%, and by at least 1. A score of 50 gives a
            // spread of 4 (46 to 54). A score of 5 gives (int)0.4 = 0, raised to 1.
            int spread = Math.Max(1, (int)(score * 0.08f));
            foreach (int judged in Get<int[]>(end, "scores"))
            {
                Assert.InRange(judged, score - spread, score + spread);
                Assert.Contains(judged.ToString(), game.Screen.Split('\n'));
            }

            game.PressUntil(Buttons.A, () => game.Screen.Contains("You can't save your score in the trial!"), "trial box");
            game.PressUntil(Buttons.B, () => game.Find<MessageBoxScreen>()?.IsActive != true, "box closed");

            // X retries: a new run of the level, to its end again; B then leaves for the menu.
            game.PressUntil(Buttons.X, () => game.Find<GameplayScreen>() != null, "retry");
            game.TickUntilActive<GameplayScreen>("the new run");
            // A retry makes a new GameplayScreen object, and its HUD starts from the same values
            // as the first run.
            Assert.NotSame(level, game.Find<GameplayScreen>());
            Assert.Contains("Acme Man Blast: 0\nTime left: 90\nLightning: 5", game.Screen);
            TickTo(game, () => game.Find<LevelEndScreen>() != null);
            game.TickUntilActive<LevelEndScreen>("level end");
            game.PressUntil(Buttons.B, () => game.Find<MainMenuScreen>() != null, "main menu");
            game.TickUntil(() => game.Screen.Contains("Get MANLY!"), "main menu shown");
        }

        [Fact]
        public void FreePlayHasNoPickupsAndLightningWithoutLimit()
        {
            GameHarness game = new GameHarness().StartToMainMenu();
            game.StartLevel("Free Play");

            Assert.Empty(Pickups());
            // Free play has no limit, so all seven presses strike, one more than the five a normal
            // level allows.
            Assert.Equal(7, Strikes(game, 7));
            Assert.Contains("Lightning: unlimited", game.Screen);
        }

        [Fact]
        public void PauseRestartsTheLevelOrQuitsToTheMainMenu()
        {
            GameHarness game = new GameHarness().StartToMainMenu();
            GameplayScreen first = game.StartLevel();
            game.Tick(120);
            // After 120 ticks the timer has moved off 90.
            Assert.DoesNotContain("Time left: 90", game.Screen);

            game.PressUntil(Buttons.Start, () => game.Find<PauseMenuScreen>() != null, "pause menu");
            Assert.Contains("Resume Game\nRestart\nControls\nOptions\nBuy Game!\nTell a Friend\nQuit Game", game.Screen);
            // One step down from Resume Game is Restart.
            game.Press(Buttons.DPadDown);
            game.Press(Buttons.A);
            game.TickUntil(() => game.Find<GameplayScreen>() is GameplayScreen run && run != first && run.IsActive, "a new run");
            Assert.Contains("Acme Man Blast: 0\nTime left: 90\nLightning: 5", game.Screen);

            game.PressUntil(Buttons.Start, () => game.Find<PauseMenuScreen>() != null, "pause menu");
            PauseMenuScreen pause = game.Find<PauseMenuScreen>();
            game.SelectEntry(pause, 6);
            game.PressUntil(Buttons.A, () => game.Screen.Contains("Are you sure you\nwant to quit?"), "confirm box");
            game.PressUntil(Buttons.A, () => game.Find<MainMenuScreen>() != null, "main menu");
            Assert.Null(game.Find<GameplayScreen>());
            game.TickUntil(() => game.Screen.Contains("Get MANLY!"), "main menu shown");
        }

        [Fact]
        public void GrindAndAirTimeSwitchByTheTimeSinceTheLastContact()
        {
            // Up to 1.5 s after the last contact the avatar grinds; from 2.5 s on it flies.
            for (int frame = 0; frame < 320; frame++)
            {
                // Contact is reported on every frame up to 119. Reset is called at frame 120, and
                // after that no contact comes.
                if (frame < 120)
                    GrindManager.DidCollision();
                else if (frame == 120)
                    GrindManager.Reset();
                GrindManager.Update(Frame(frame));
                // Frame 200 is 81 frames, about 1.35 s, after the last contact at frame 119. That
                // is still under 1.5 s, so the avatar grinds and has no air time yet.
                if (frame == 200)
                    Assert.True(GrindManager.GrindTime > 0 && GrindManager.AirTime == 0, "air time 1.3 s after a contact");
            }
            // By frame 319, 200 frames (about 3.3 s) have passed since the last contact, which is
            // past 2.5 s.
            Assert.True(GrindManager.AirTime > 0);
        }

        [Fact]
        public void PickupsAreTakenOnceAndARestartedThreadFindsThemAgainAlsoAfterFree()
        {
            LanvaVikPickup pickup = new LanvaVikPickup(new Vector3(10, 0, 0), true);
            // The pickup is at x = 10. At x = 100 the player is too far from it. At x = 12 it is
            // taken. At x = 10 it gives false because it was already taken.
            Assert.Equal(new[] { false, true, false }, new[] { 100, 12, 10 }.Select(x => pickup.UpdatePlayerCollisions(new Vector3(x, 0, 0))));

            // Each start hands the thread new data; only the new thread sees the player reach it.
            for (int start = 0; start < 2; start++)
            {
                Vector3 at = new Vector3(start * 100, 0, 0);
                Quadrant quad = new Quadrant { pickups = new List<LanvaVikPickup> { new LanvaVikPickup(at, true) } };
                // The player is parked far away and the indices are zeroed before the thread
                // starts, so it cannot count a collision before the player is moved onto the
                // pickup.
                PickupThread.PlayerPosition = new Vector3(-1000, 0, 0);
                PickupThread.SelectedQuadIndex = PickupThread.CurCollisionIndex = 0;
                PickupThread.SetData(new List<Quadrant> { quad });
                PickupThread.StartThread();

                PickupThread.PlayerPosition = at;
                // Wakes the thread so it checks the new player position.
                PickupThread.Event.Set();
                int end = Environment.TickCount + 2000;
                // Waits up to 2 s for the thread to count the one pickup.
                while (PickupThread.CurCollisionIndex == 0 && Environment.TickCount < end)
                    Thread.Sleep(1);
                Assert.Equal(1, PickupThread.CurCollisionIndex);
            }

            // The level is left (Free) and the thread woken once more: it ends, and the next start runs.
            Thread freed = GameHarness.GetStatic<Thread>(typeof(PickupThread), "thread");
            PickupThread.Free();
            // The wake-up lets the freed thread see that it was freed and end, and the Join checks
            // that it does.
            PickupThread.Event.Set();
            Assert.True(freed.Join(2000), "the freed pickup thread ends");
            PickupThread.SetData(new List<Quadrant> { new Quadrant { pickups = new List<LanvaVikPickup>() } });
            // A start after Free with an empty quadrant has to run without throwing, since the
            // test has no further check.
            PickupThread.StartThread();
        }

        [Fact]
        public void TheCountdownShowsFiveToOneOncePerRun()
        {
            CountdownManager countdown = new CountdownManager();
            // Reads the private display list, then the private number field of each entry in it.
            Func<int[]> numbers = () => Get<System.Collections.IList>(countdown, "display").Cast<object>().Select(d => Get<int>(d, "number")).ToArray();

            // timeLeft falls from 7000 to 100 in steps of 100, about 70 updates. Even so, each of
            // 5 to 1 ends up in the list exactly once.
            for (int timeLeft = 7000, frame = 0; timeLeft > 0; timeLeft -= 100, frame++)
                countdown.Update(Frame(frame), timeLeft, true);
            Assert.Equal(new[] { 5, 4, 3, 2, 1 }, numbers());

            countdown.Clear();
            // After Clear, a single update at 4500 gives only the 5.
            countdown.Update(Frame(0), 4500, true);
            Assert.Equal(new[] { 5 }, numbers());
        }
    }
}
