/*
 * The options menu, opened as a popup from the main menu and from the pause menu. Each entry shows
 * its value in its text; left and right on the pad change the selected value, A flips a switch or
 * steps a volume, and the storage device entry opens the Guide's selector again. Changes apply at
 * once. B saves the options to options.dat in the order MainMenuScreen.Load reads them back (sound
 * volume and music volume as floats, then rumble, invert Y and How to Play as bools), when a
 * storage device is selected, and closes the menu. Closing it over the main menu puts back the
 * main menu's blur and button prompts; over the pause menu, the pause menu adds its own.
 */
#region Using Statements
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace AvatarWrapper
{
    class OptionsMenuScreen : MenuScreen
    {
        #region Fields
        /// <summary>
        /// Whether the camera's vertical turn is inverted; read by the camera, loaded by
        /// MainMenuScreen.Load.
        /// </summary>
        public static bool YAxisInverted = false;

        const string OptionsFileName = "options.dat";
        const int MaxVolume = 10;

        OptionMenuEntry soundVolumeMenuEntry;
        OptionMenuEntry musicVolumeMenuEntry;
        OptionMenuEntry rumbleMenuEntry;
        OptionMenuEntry invertYMenuEntry;
        OptionMenuEntry howToPlayMenuEntry;
        OptionMenuEntry storageMenuEntry;

        int soundVolume;
        int musicVolume;

        /// <summary>
        /// Storage state shown by the storage entry, so its text is rebuilt only on a change.
        /// </summary>
        StorageDeviceState shownStorageState;
        #endregion

        #region Initialization
        /// <summary>
        /// Builds the entries from the current settings.
        /// </summary>
        public OptionsMenuScreen()
            : base("Options")
        {
            IsPopup = true;

            soundVolume = (int)MathHelper.Clamp(SoundComponent.SoundVolume, 0, MaxVolume);
            musicVolume = (int)MathHelper.Clamp((float)Math.Round(SoundComponent.MusicVolume), 0, MaxVolume);

            soundVolumeMenuEntry = new OptionMenuEntry(string.Empty);
            musicVolumeMenuEntry = new OptionMenuEntry(string.Empty);
            rumbleMenuEntry = new OptionMenuEntry(string.Empty);
            invertYMenuEntry = new OptionMenuEntry(string.Empty);
            howToPlayMenuEntry = new OptionMenuEntry(string.Empty);
            storageMenuEntry = new OptionMenuEntry(string.Empty);

            SetMenuEntryText();
            SetStorageEntryText();

            // A steps a volume or flips a switch, like right does. The entry raising Selected
            // is the sender.
            EventHandler<PlayerIndexEventArgs> step = (s, e) => ChangeValue((MenuEntry)s, 1, true);
            soundVolumeMenuEntry.Selected += step;
            musicVolumeMenuEntry.Selected += step;
            rumbleMenuEntry.Selected += step;
            invertYMenuEntry.Selected += step;
            howToPlayMenuEntry.Selected += step;
            storageMenuEntry.Selected += StorageMenuEntrySelected;

            MenuEntries.Add(soundVolumeMenuEntry);
            MenuEntries.Add(musicVolumeMenuEntry);
            MenuEntries.Add(rumbleMenuEntry);
            MenuEntries.Add(invertYMenuEntry);
            MenuEntries.Add(howToPlayMenuEntry);
            MenuEntries.Add(storageMenuEntry);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            BloomComponent.TransitionTo(BloomSettings.PresetSettings[1], true);

            // The pause menu leaves its prompts up when it opens this screen.
            ButtonPromptsComponent.ReleasePrompts();
            ButtonPromptsComponent.AddPrompt("leftthumbstick", "Change",
                                             new Vector2(40, 40), ScreenManager.Font,
                                             ButtonPromptsComponent.ButtonPromptPosition.BottomLeft);
            ButtonPromptsComponent.AddPrompt("a", "Select",
                                             new Vector2(40, 40), ScreenManager.Font,
                                             ButtonPromptsComponent.ButtonPromptPosition.BottomRight);
            ButtonPromptsComponent.AddPrompt("b", "Save",
                                             new Vector2(40, 40), ScreenManager.Font,
                                             ButtonPromptsComponent.ButtonPromptPosition.BottomRight);
        }

        public override void OnTransitionOff()
        {
            base.OnTransitionOff();

            ButtonPromptsComponent.ReleasePrompts();

            // Over the pause menu the blur stays, as the pause menu set it, and the pause menu
            // adds its prompts again by itself.
            if (MainMenuScreen.IsScreenActive())
            {
                BloomComponent.TransitionTo(BloomSettings.PresetSettings[0], false);
                MainMenuScreen.AddButtonPrompts();
            }
        }
        #endregion

        #region Entry Text
        /// <summary>
        /// Writes each value into its entry's text.
        /// </summary>
        void SetMenuEntryText()
        {
            soundVolumeMenuEntry.Text = "Sound Volume: " + soundVolume;
            musicVolumeMenuEntry.Text = "Music Volume: " + musicVolume;
            rumbleMenuEntry.Text = "Rumble: " + OnOff(RumbleComponent.IsEnabled);
            invertYMenuEntry.Text = "Invert Y Axis: " + OnOff(YAxisInverted);
            howToPlayMenuEntry.Text = "How to Play at Start-up: " + OnOff(MainMenuScreen.ShowHowToPlayAtStartup);
        }

        /// <summary>
        /// Writes the storage device state into the storage entry's text.
        /// </summary>
        void SetStorageEntryText()
        {
            shownStorageState = StorageComponent.GetStorageState();

            string state;
            switch (shownStorageState)
            {
                case StorageDeviceState.Selected:
                    state = "Selected";
                    break;
                case StorageDeviceState.IsRequested:
                    state = "Choosing...";
                    break;
                default:
                    state = "None";
                    break;
            }
            storageMenuEntry.Text = "Storage Device: " + state;
        }

        static string OnOff(bool value)
        {
            return value ? "On" : "Off";
        }
        #endregion

        #region Handle Input
        /// <summary>
        /// Up, down, select and cancel as every menu; left and right change the selected value.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            if (!EnableInput || IsExiting)
                return;

            int direction = 0;
            if (input.IsMenuLeft(ControllingPlayer))
                direction--;
            if (input.IsMenuRight(ControllingPlayer))
                direction++;

            if (direction != 0)
                ChangeValue(MenuEntries[SelectedEntry], direction, false);
        }

        /// <summary>
        /// Steps the value of an entry by direction (a switch flips either way) and applies it.
        /// </summary>
        /// <param name="wrap">A volume past either end starts again at the other.</param>
        void ChangeValue(MenuEntry entry, int direction, bool wrap)
        {
            if (entry == soundVolumeMenuEntry)
            {
                if (!StepVolume(ref soundVolume, direction, wrap))
                    return;
                SoundComponent.SoundVolume = soundVolume;
            }
            else if (entry == musicVolumeMenuEntry)
            {
                if (!StepVolume(ref musicVolume, direction, wrap))
                    return;
                SoundComponent.MusicVolume = musicVolume;
            }
            else if (entry == rumbleMenuEntry)
                RumbleComponent.IsEnabled = !RumbleComponent.IsEnabled;
            else if (entry == invertYMenuEntry)
                YAxisInverted = !YAxisInverted;
            else if (entry == howToPlayMenuEntry)
                MainMenuScreen.ShowHowToPlayAtStartup = !MainMenuScreen.ShowHowToPlayAtStartup;
            else
                return;

            SetMenuEntryText();

            // Played after the change, so the new sound volume is heard.
            SoundComponent.PlaySound(GameSound.MenuChangeValue);
        }

        /// <summary>
        /// Moves a volume one step within 0 to MaxVolume; false when it is already at that end
        /// and does not wrap.
        /// </summary>
        static bool StepVolume(ref int volume, int direction, bool wrap)
        {
            int newVolume = volume + direction;
            if (newVolume > MaxVolume)
                newVolume = wrap ? 0 : MaxVolume;
            if (newVolume < 0)
                newVolume = wrap ? MaxVolume : 0;

            if (newVolume == volume)
                return false;

            volume = newVolume;
            return true;
        }

        void StorageMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            StorageComponent.BeginStorageDeviceSelection();
            SetStorageEntryText();
        }

        /// <summary>
        /// B saves the options and closes the menu.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            SaveOptions();
            ExitScreen();
        }
        #endregion

        #region Saving
        /// <summary>
        /// Writes the options to options.dat on the selected storage device, in the order
        /// MainMenuScreen.Load reads them. Without a device nothing is saved; the options still
        /// hold until the game ends.
        /// </summary>
        void SaveOptions()
        {
            try
            {
                StorageComponent.UseFile(StorageComponent.DataContainerName, OptionsFileName, filePath =>
                {
                    using (FileStream fs = File.Create(filePath))
                    using (BinaryWriter bw = new BinaryWriter(fs))
                    {
                        bw.Write((float)soundVolume);
                        bw.Write((float)musicVolume);
                        bw.Write(RumbleComponent.IsEnabled);
                        bw.Write(YAxisInverted);
                        bw.Write(MainMenuScreen.ShowHowToPlayAtStartup);
                    }
                });
            }
            catch (IOException)
            {
                // A device pulled out while saving: the options stay as set for this session.
            }
        }
        #endregion

        #region Update and Draw
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (StorageComponent.GetStorageState() != shownStorageState)
                SetStorageEntryText();
        }

        public override void Draw(GameTime gameTime)
        {
            // The screen underneath blurs itself while this one has the focus; darken it too.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            base.Draw(gameTime);
        }
        #endregion

        #region OptionMenuEntry
        /// <summary>
        /// A menu entry whose text changes with the value it shows.
        /// </summary>
        class OptionMenuEntry : MenuEntry
        {
            public OptionMenuEntry(string text)
                : base(text)
            {
            }

            /// <summary>
            /// Sets the text the entry draws.
            /// </summary>
            public string Text
            {
                set { text = value; }
            }
        }
        #endregion
    }
}
