/*
 * Covers saving and loading the options and the screens that show them, using a GameHarness whose
 * storage folder holds options.dat under "TMGFMM - Data". A harness built again on the same folder
 * stands in for the next start, so saved values can be checked after a restart. Menus are driven
 * by moving the selection to an entry index and pressing a button, and volumes are set by reading
 * the number on screen. One test writes the file first to check loading, and the others check when
 * the file is written.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AvatarWrapper.Tests
{
    public class OptionsTests
    {
        [Fact]
        public void StartUpWithAStorageDeviceLoadsTheOptionsAndAwardsBeforeTheMainMenu()
        {
            // options.dat as the Options screen writes it: sound, music, rumble, invert Y, How to Play.
            string folder = Path.Combine(Path.GetTempPath(), "aw-tests-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "TMGFMM - Data"));
            using (BinaryWriter bw = new BinaryWriter(File.Create(Path.Combine(folder, "TMGFMM - Data", "options.dat"))))
            {
                // The fields are written in the order the screen writes them: two floats for sound
                // and music, then three bools for rumble, invert Y and How to Play. The values 2,
                // 9, false, true and false are the ones checked after start-up.
                bw.Write(2f); bw.Write(9f); bw.Write(false); bw.Write(true); bw.Write(false);
            }
            // The award list is emptied, so NotEmpty later shows that start-up loaded the awards
            // again.
            AwardComponent.AwardList = new List<AwardComponent.Award>();

            GameHarness game = new GameHarness(folder).StartToPressStart();
            // A on the press-start screen brings up the storage popup that loads the saved data.
            game.PressUntil(Buttons.A, () => game.Find<SaveGameScreen>() != null, "loading popup");
            game.TickUntil(() => game.Screen.Contains("Loading..."), "Loading... shown");
            Assert.Equal(StorageDeviceState.Selected, StorageComponent.GetStorageState());
            game.TickUntil(() => game.Find<MainMenuScreen>() != null && game.Screen.Contains("Get MANLY!"), "main menu");

            Assert.Equal(2, SoundComponent.SoundVolume);
            Assert.Equal(9f, SoundComponent.MusicVolume);
            Assert.False(RumbleComponent.IsEnabled);
            Assert.True(OptionsMenuScreen.YAxisInverted);
            Assert.False(MainMenuScreen.ShowHowToPlayAtStartup);
            Assert.NotEmpty(AwardComponent.AwardList);
        }

        [Fact]
        public void OptionsSetInTheMainMenuAreSavedAndShownAgainAtTheNextStart()
        {
            GameHarness game = new GameHarness().StartToMainMenu();
            // The options screen opens with entry 0, Sound Volume, selected, so SetVolume acts on
            // it first.
            OptionsMenuScreen options = OpenOptionsFromMainMenu(game);

            SetVolume(game, "Sound Volume", 3);
            game.Press(Buttons.DPadDown);
            SetVolume(game, "Music Volume", 5);
            // Entries 2, 3 and 4 start as On, Off and On, so a single A on each gives the Off, On
            // and Off that are expected.
            Press(game, options, 2, Buttons.A);
            Press(game, options, 3, Buttons.A);
            Press(game, options, 4, Buttons.A);
            string[] shown = { "Sound Volume: 3", "Music Volume: 5", "Rumble: Off", "Invert Y Axis: On", "How to Play at Start-up: Off" };
            foreach (string line in shown)
                Assert.Contains(line, game.Screen);
            game.Press(Buttons.B);
            // B saves and returns. The wait also lasts until no "Save" text is drawn, so the save
            // has finished before the file is checked.
            game.TickUntil(() => game.Find<OptionsMenuScreen>() == null && !game.Screen.Contains("Save"), "main menu again");
            Assert.Contains("Move", game.Screen);
            Assert.True(File.Exists(Path.Combine(game.StorageFolder, "TMGFMM - Data", "options.dat")));

            // The next start: the harness puts rumble, invert Y and How to Play back to their
            // defaults, SoundComponent.Load the volumes (7).
            GameHarness next = new GameHarness(game.StorageFolder);
            // Building the harness alone, before it starts, has already reset these three values.
            Assert.True(RumbleComponent.IsEnabled && !OptionsMenuScreen.YAxisInverted && MainMenuScreen.ShowHowToPlayAtStartup);
            next.StartToMainMenu();
            OpenOptionsFromMainMenu(next);
            // Every value set before the restart is shown again after the file is loaded.
            foreach (string line in shown)
                Assert.Contains(line, next.Screen);
        }

        [Fact]
        public void OptionsFromThePauseMenuReturnToThePauseMenu()
        {
            GameHarness game = StartLevelAndPause();
            PauseMenuScreen pause = game.Find<PauseMenuScreen>();

            // Pause menu entry 3 opens the same options screen used from the main menu.
            Press(game, pause, 3, Buttons.A);
            game.TickUntil(() => game.Find<OptionsMenuScreen>() != null && game.Screen.Contains("Sound Volume:"), "options");
            Assert.Contains("Invert Y Axis:", game.Screen);

            game.Press(Buttons.B);
            // B returns to the pause menu, which must be active again while the options text is
            // gone.
            game.TickUntil(() => game.Find<OptionsMenuScreen>() == null && pause.IsActive, "pause menu again");
            Assert.Contains("Resume Game", game.Screen);
            Assert.DoesNotContain("Sound Volume:", game.Screen);
        }

        [Fact]
        public void ControlsFromThePauseMenuShowHowToPlayThenTheController()
        {
            GameHarness game = StartLevelAndPause();
            PauseMenuScreen pause = game.Find<PauseMenuScreen>();

            // Pause menu entry 2 opens the two-page controls screen.
            Press(game, pause, 2, Buttons.A);
            game.TickUntil(() => game.Find<ControlsMenuScreen>() != null && game.Screen.Contains("1/2"), "controls page 1");
            Assert.Contains("How to Play", game.Screen);
            Assert.Contains("Collect the Acme Man Blast!", game.Screen);

            game.PressUntil(Buttons.A, () => game.Screen.Contains("2/2"), "controls page 2");
            foreach (string label in new[] { "Move", "Camera", "Zoom Out", "Zoom In", "Pause", "Lightning" })
                Assert.Contains(label, game.Screen.Split('\n'));

            game.Press(Buttons.B);
            game.TickUntil(() => game.Find<ControlsMenuScreen>() == null && pause.IsActive, "pause menu again");
        }

        [Fact]
        public void VolumesStopAtZeroAndTenWithLeftAndRightAndWrapWithA()
        {
            GameHarness game = new GameHarness().StartToMainMenu();
            // The volumes are set before the screen opens, so it shows 10 and 0.
            SoundComponent.SoundVolume = 10;
            SoundComponent.MusicVolume = 0;
            OptionsMenuScreen options = OpenOptionsFromMainMenu(game);

            // Right at 10 stays at 10, while A wraps from 10 to 0 and also updates SoundComponent.
            Press(game, options, 0, Buttons.DPadRight);
            Assert.Contains("Sound Volume: 10", game.Screen);
            Press(game, options, 0, Buttons.A);
            Assert.Contains("Sound Volume: 0", game.Screen);
            Assert.Equal(0, SoundComponent.SoundVolume);

            // Left at 0 stays at 0, and Right then steps to 1.
            Press(game, options, 1, Buttons.DPadLeft);
            Assert.Contains("Music Volume: 0", game.Screen);
            Press(game, options, 1, Buttons.DPadRight);
            Assert.Contains("Music Volume: 1", game.Screen);
            Assert.Equal(1f, SoundComponent.MusicVolume);
        }

        [Fact]
        public void AStorageRequestWhileTheGuideIsOpenWaitsForItToClose()
        {
            GameHarness game = new GameHarness().StartToMainMenu();
            // The box is opened directly on the Guide, so storage selection has to wait behind it.
            Guide.BeginShowMessageBox("Test", "a box", new[] { "OK" }, 0, MessageBoxIcon.None, null, null);

            try
            {
                StorageComponent.BeginStorageDeviceSelection();
                game.Tick(5);
                // For five frames the request stays pending while the box is open.
                Assert.Equal(StorageDeviceState.IsRequested, StorageComponent.GetStorageState());
            }
            finally
            {
                // The box is closed in finally, so the static Guide is not left open if the assert
                // fails. Once it closes, the pending request completes as Selected.
                game.Press(Buttons.A);
            }
            Assert.False(Guide.IsVisible);
            Assert.Equal(StorageDeviceState.Selected, StorageComponent.GetStorageState());
        }

        [Fact]
        public void WithoutADeviceOptionsAreNotSavedUntilTheStorageEntryChoosesOne()
        {
            GameHarness game = new GameHarness().StartToMainMenu();
            // Forcing the private state to Cancelled gives the game no storage device.
            GameHarness.SetStatic(typeof(StorageComponent), "state", StorageDeviceState.Cancelled);
            string file = Path.Combine(game.StorageFolder, "TMGFMM - Data", "options.dat");

            OptionsMenuScreen options = OpenOptionsFromMainMenu(game);
            Assert.Contains("Storage Device: None", game.Screen);
            game.Press(Buttons.B);
            // With no device, leaving the options writes no file.
            Assert.False(File.Exists(file));

            game.TickUntil(() => game.Find<OptionsMenuScreen>() == null, "options closed");
            options = OpenOptionsFromMainMenu(game);
            // Entry 5, Storage Device, chooses a device on A, and after that leaving the options
            // saves the file.
            Press(game, options, 5, Buttons.A);
            Assert.Contains("Storage Device: Selected", game.Screen);
            game.Press(Buttons.B);
            Assert.True(File.Exists(file));
        }

        static OptionsMenuScreen OpenOptionsFromMainMenu(GameHarness game)
        {
            game.SelectMainMenuEntry("Options");
            // Returns the options screen only once it is active, so the presses that follow reach
            // it.
            return game.TickUntilActive<OptionsMenuScreen>("options");
        }

        /// <summary>
        /// Moves the menu's selection down to the entry, then presses the button.
        /// </summary>
        static void Press(GameHarness game, MenuScreen menu, int entry, Buttons button)
        {
            game.SelectEntry(menu, entry);
            game.Press(button);
        }

        /// <summary>
        /// Presses left or right on the selected volume until it shows the value.
        /// </summary>
        static void SetVolume(GameHarness game, string name, int value)
        {
            // Reads the current number beside the name, then presses once for each step. For
            // example, going from 7 to 3 takes four Left presses. Each press must change the value
            // by exactly 1 on the selected entry.
            int shown = int.Parse(Regex.Match(game.Screen, name + ": (\\d+)").Groups[1].Value);
            for (; shown != value; shown += shown < value ? 1 : -1)
                game.Press(shown < value ? Buttons.DPadRight : Buttons.DPadLeft);
            Assert.Contains(name + ": " + value, game.Screen);
        }

        /// <summary>
        /// Starts Get MANLY! on the first mountain (How to Play at start-up turned off) and
        /// pauses the level with Start.
        /// </summary>
        static GameHarness StartLevelAndPause()
        {
            GameHarness game = new GameHarness().StartToMainMenu();
            MainMenuScreen.ShowHowToPlayAtStartup = false;
            game.StartLevel();
            // Start is pressed until the pause menu appears, then the test waits for it to become
            // active so the menu takes input.
            game.PressUntil(Buttons.Start, () => game.Find<PauseMenuScreen>() != null, "pause menu");
            game.TickUntilActive<PauseMenuScreen>("pause menu active");
            return game;
        }
    }
}
