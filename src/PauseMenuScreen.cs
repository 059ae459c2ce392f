/*
 * Pause menu shown as a popup over gameplay. The constructor builds its entries from trial mode
 * and from whether a network session exists, and switches bloom to preset 1; OnTransitionOff
 * switches it back to preset 0 and releases the button prompts. Prompts are added on load and
 * added again once the menu is active with an empty prompt list after Options or Controls was
 * opened. A completed purchase replaces the screen with a fresh one, so the trial-only entries
 * disappear. Draw runs the bloom pass before or after the menu depending on whether the menu has
 * focus.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;

namespace AvatarWrapper
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        //fields
        #region Fields

        NetworkSession networkSession;
        /// <summary>
        /// Cleared when Options or Controls opens. Update then adds the prompts again once this
        /// screen is active and the prompt list is empty.
        /// </summary>
        bool HaveAddedPrompts = false;
        #endregion
    
        //methods
        #region Initialization

        public override void OnTransitionOff()
        {
            base.OnTransitionOff();
            // Undoes the bloom change made in the constructor whenever the menu leaves, whether it
            // resumes, restarts or quits.
            BloomComponent.TransitionTo(BloomSettings.PresetSettings[0], false);
            ButtonPromptsComponent.ReleasePrompts();
        }
        

        public override void LoadContent()
        {
            base.LoadContent();
            AddPrompts();
        }

        private void AddPrompts()
        {
            // Set first, so Update's re-add check cannot fire again until a handler clears the
            // flag.
            HaveAddedPrompts = true;
            if (Guide.IsTrialMode)
            {
                ButtonPromptsComponent.AddPrompt("x", "Buy Game!",
                                  new Vector2(40, 40), ScreenManager.Font,
                                  ButtonPromptsComponent.ButtonPromptPosition.BottomLeft);
            }
            ButtonPromptsComponent.AddPrompt("leftthumbstick", "Move",
                                        new Vector2(40, 40), ScreenManager.Font,
                                        ButtonPromptsComponent.ButtonPromptPosition.BottomLeft);
            ButtonPromptsComponent.AddPrompt("a", "Select",
                                        new Vector2(40, 40), ScreenManager.Font,
                                        ButtonPromptsComponent.ButtonPromptPosition.BottomRight);
            ButtonPromptsComponent.AddPrompt("b", "Back",
                                        new Vector2(40, 40), ScreenManager.Font,
                                        ButtonPromptsComponent.ButtonPromptPosition.BottomRight);
        }

        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the state of this menu screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Requiring an empty prompt list keeps the re-add from doubling prompts that are still
            // shown.
            if ((IsActive)&&(!HaveAddedPrompts)&&(ButtonPromptsComponent.buttonList.Count == 0))
            {
                AddPrompts();
            }
            if (BuyMeComponent.JustBoughtGame)
            {
                ExitScreen();
                // The replacement reruns the constructor's trial checks and keeps the same network
                // session.
                ScreenManager.AddScreen(new PauseMenuScreen(networkSession), ControllingPlayer);
            }
            if ((Guide.IsTrialMode) && (Control.Input.buttonhit_X))
            {
                BuyMeComponent.BeginPurchase(Control.ControllingPlayer);
            }
        }

        #endregion

        #region Construction
        public PauseMenuScreen(NetworkSession networkSession)
            : base(Resources.Paused)
        {
            // Runs at construction, before the screen is added or loaded.
            BloomComponent.TransitionTo(BloomSettings.PresetSettings[1], true);
            this.networkSession = networkSession;
            IsPopup = true;

            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry(Resources.ResumeGame);
            MenuEntry restartMenuEntry = new MenuEntry("Restart");
            MenuEntry controlsMenuEntry = new MenuEntry("Controls");

            // Hook up menu event handlers.
            restartMenuEntry.Selected += restartMenuEntrySelected;
            controlsMenuEntry.Selected += controlsMenuEntrySelected;

            // Resume only exits; OnTransitionOff then restores bloom and releases the prompts.
            resumeGameMenuEntry.Selected += delegate
            {
                ExitScreen();
            };

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(restartMenuEntry);
            MenuEntries.Add(controlsMenuEntry);


            MenuEntry optionsMenuEntry = new MenuEntry("Options");
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            MenuEntries.Add(optionsMenuEntry);
            
            if (Guide.IsTrialMode)
            {
                MenuEntry buymeMenuEntry = new MenuEntry("Buy Game!");
                buymeMenuEntry.Selected += buymeMenuEntry_Selected;
                MenuEntries.Add(buymeMenuEntry);
            }
            MenuEntry tellafriendMenuEntry = new MenuEntry("Tell a Friend");
            tellafriendMenuEntry.Selected += tellafriend_Selected;
            MenuEntries.Add(tellafriendMenuEntry);

            // Without a session the menu ends with Quit. With a session, the host gets Return to
            // Lobby followed by End Session, and other players get Leave Session.
            if (networkSession == null)
            {
                // For single-player games, the pause menu provides quit 
                // game functionality.
                MenuEntry quitGameMenuEntry = new MenuEntry(Resources.QuitGame);
                quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;
                MenuEntries.Add(quitGameMenuEntry);
            }
            else
            {
                if (networkSession.IsHost)
                {
                    MenuEntry returnToLobbyMenuEntry = new MenuEntry(
                        Resources.ReturnToLobby);
                    returnToLobbyMenuEntry.Selected += ReturnToLobbyMenuEntrySelected;    
                    MenuEntries.Add(returnToLobbyMenuEntry);
                }

                string leaveSessionText = networkSession.IsHost ?
                                          Resources.EndSession : Resources.LeaveSession;

                MenuEntry leaveSessionMenuEntry = new MenuEntry(leaveSessionText);
                leaveSessionMenuEntry.Selected += LeaveSessionMenuEntrySelected;
                MenuEntries.Add(leaveSessionMenuEntry);             
            }
        }

        #endregion


        #region Handle Input
        void tellafriend_Selected(object sender, PlayerIndexEventArgs e)
        {
            TellAFriend.BeginPrompt(e.PlayerIndex, MainMenuScreen.TellAFriendMessage);
        }
        void buymeMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            BuyMeComponent.BeginPurchase(e.PlayerIndex);
        }

        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Only the flag is cleared here; prompts still shown stay in place, and Update re-adds
            // them only if the list is empty.
            HaveAddedPrompts = false;
            ScreenManager.AddScreen(new OptionsMenuScreen(), Control.ControllingPlayer);
        }
        void restartMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // GameplayScreen.Restart runs first, then a new GameplayScreen is loaded through the
            // loading screen with its loading flag set to true.
            GameplayScreen.Restart(Content, ScreenManager.Game);
            LoadingScreen.Load(ScreenManager, true, Control.ControllingPlayer, new GameplayScreen(true));
        }
        void controlsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            HaveAddedPrompts = false;
            // Prompts are released before the controls screen opens, so on return the empty list
            // lets Update add them again.
            ButtonPromptsComponent.ReleasePrompts();
            ScreenManager.AddScreen(new ControlsMenuScreen(ControlsMenuScreen.State.Pause), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            const string message = "Are you sure you\nwant to quit?";

            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(message);

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;
                
            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This uses the loading screen to
        /// transition from the game back to the main menu screen.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Gameplay is unloaded before the loading screen brings up the background and main
            // menu together.
            GameplayScreen.Unload();

            LoadingScreen.Load(ScreenManager, false, null,
                new BackgroundScreen(), new MainMenuScreen());
        }

        
        /// <summary>
        /// Event handler for when the user selects the return to lobby
        /// option from the pause menu, in a networked session.
        /// </summary>
        void ReturnToLobbyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Nothing happens unless the session is in the Playing state.
            if (networkSession.SessionState == NetworkSessionState.Playing)
            {
                // End the current game and return to the multiplayer lobby.
                networkSession.EndGame();
            }
        }

        void LeaveSessionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
        }
        #endregion

        public override void Draw(GameTime gameTime)
        {
            // While the menu has focus, the bloom pass runs before the menu is drawn; when another
            // screen has focus, it runs after.
            if (IsActive)
            {
                BloomComponent.Draw(gameTime);
            }

            base.Draw(gameTime);

            if (!IsActive)
            {
                BloomComponent.Draw(gameTime);
            }
        }
    }
}
