/*
 * Reads the four game pads once a frame and keeps the previous frame's states, so a button that is
 * down now and was up before counts as a new press. The menu queries take the player whose input
 * counts, or null for any player; the ones that can be answered by any player also report which
 * player pressed.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace AvatarWrapper
{
    /// <summary>
    /// Helper for reading input from the game pads. It tracks the current and the previous state
    /// of each pad, and answers the menu actions: up, down, left, right, select and cancel.
    /// </summary>
    public class InputState
    {
        #region Fields
        /// <summary>
        /// The number of pads read: one per PlayerIndex.
        /// </summary>
        const int MaxInputs = 4;

        readonly GamePadState[] currentGamePadStates = new GamePadState[MaxInputs];
        readonly GamePadState[] lastGamePadStates = new GamePadState[MaxInputs];
        #endregion

        #region Update
        /// <summary>
        /// Reads the latest state of every pad, keeping the one before as the last state. The
        /// screen manager calls this once per frame.
        /// </summary>
        internal void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                lastGamePadStates[i] = currentGamePadStates[i];
                currentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
        }
        #endregion

        #region Menu Actions
        /// <summary>
        /// Checks for a "menu select" input action: A or Start newly pressed. With a controlling
        /// player only that player's pad counts, otherwise any pad does; playerIndex tells who
        /// pressed.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Checks for a "menu cancel" input action: B or Back newly pressed. With a controlling
        /// player only that player's pad counts, otherwise any pad does; playerIndex tells who
        /// pressed.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Checks for a "menu up" input action: the d-pad or the left thumbstick newly pushed up,
        /// on the controlling player's pad, or on any pad when it is null.
        /// </summary>
        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Checks for a "menu down" input action: the d-pad or the left thumbstick newly pushed
        /// down, on the controlling player's pad, or on any pad when it is null.
        /// </summary>
        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Checks for a "menu left" input action: the d-pad or the left thumbstick newly pushed
        /// left, on the controlling player's pad, or on any pad when it is null.
        /// </summary>
        public bool IsMenuLeft(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(Buttons.DPadLeft, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickLeft, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Checks for a "menu right" input action: the d-pad or the left thumbstick newly pushed
        /// right, on the controlling player's pad, or on any pad when it is null.
        /// </summary>
        public bool IsMenuRight(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(Buttons.DPadRight, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickRight, controllingPlayer, out playerIndex);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// True when the button is down this frame and was up the frame before, on the
        /// controlling player's pad, or on the first pad where that holds when it is null.
        /// </summary>
        bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;
                return currentGamePadStates[i].IsButtonDown(button) &&
                       lastGamePadStates[i].IsButtonUp(button);
            }

            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewButtonPress(button, (PlayerIndex)i, out playerIndex))
                    return true;
            }

            // Nobody pressed; the player reported is then of no meaning.
            playerIndex = PlayerIndex.One;
            return false;
        }
        #endregion
    }
}
