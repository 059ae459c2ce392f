/*
 * Lets game code ask whether a gamepad button is pressed or released, and translates a gamepad
 * button into a keyboard key. The two state checks pass the question straight to the framework's
 * own IsButtonDown and IsButtonUp. The translation lays the pad out over keyboard groups: D-pad to
 * keypad digits, left stick directions to W/A/S/D, right stick directions to I/J/K/L, shoulders to
 * Q and E, stick clicks to Z and C, triggers to NumPad0 and NumPad3, and Start to Enter. The
 * members share no state and need no call order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;

namespace AvatarWrapper
{
    public static class GamePadExtensions
    {
        /// <summary>
        /// Returns the same answer as gamePadState.IsButtonDown(b): down starts false and is set to
        /// true only when the framework reports the button pressed.
        /// </summary>
        public static bool IsKeyButtonDown(this GamePadState gamePadState, Buttons b)
        {
            bool down = false;
            if (gamePadState.IsButtonDown(b)) { down = true; }
            return down;
        }

        /// <summary>
        /// Mirrors IsKeyButtonDown: true only when the framework's IsButtonUp reports the button
        /// released.
        /// </summary>
        public static bool IsKeyButtonUp(this GamePadState gamePadState, Buttons b)
        {
            bool up = false;
            if (gamePadState.IsButtonUp(b)) { up = true; }
            return up;
        }

        // This method will take a Buttons
        // and convert it to Keys for soft keyboard
        // text entry mode for the Xbox 360.
        private static Keys GetKeyFromButton(Buttons b)
        {
            // Keys.A is also the fallback result. Any value that matches no case, such as a button
            // not listed or several Buttons flags combined, returns Keys.A. Buttons.A and
            // Buttons.LeftThumbstickLeft also give Keys.A, so a caller cannot tell these inputs
            // apart from the key alone.
            Keys k = Keys.A;

            // This switch statement evaluates the isolate 
            // Button b.  We convert the Button into a 
            // Key for soft keyboard entry on the 
            // Xbox 360.
            switch (b)
            {
                case Buttons.A:
                    {
                        k = Keys.A;
                        break;
                    }
                case Buttons.B:
                    {
                        k = Keys.B;
                        break;
                    }
                case Buttons.Back:
                    {
                        k = Keys.Back;
                        break;
                    }
                // D-pad directions use the numeric keypad's arrow layout: 2 is below the centre, 4
                // left, 6 right and 8 above.
                case Buttons.DPadDown:
                    {
                        k = Keys.NumPad2;
                        break;
                    }
                case Buttons.DPadLeft:
                    {
                        k = Keys.NumPad4;
                        break;
                    }
                case Buttons.DPadRight:
                    {
                        k = Keys.NumPad6;
                        break;
                    }
                case Buttons.DPadUp:
                    {
                        k = Keys.NumPad8;
                        break;
                    }
                case Buttons.LeftShoulder:
                    {
                        k = Keys.Q;
                        break;
                    }
                case Buttons.LeftStick:
                    {
                        k = Keys.Z;
                        break;
                    }
                // The four left thumbstick directions form the W/A/S/D block, with S for down, A
                // for left, D for right and W for up.
                case Buttons.LeftThumbstickDown:
                    {
                        k = Keys.S;
                        break;
                    }
                case Buttons.LeftThumbstickLeft:
                    {
                        k = Keys.A;
                        break;
                    }
                case Buttons.LeftThumbstickRight:
                    {
                        k = Keys.D;
                        break;
                    }
                case Buttons.LeftThumbstickUp:
                    {
                        k = Keys.W;
                        break;
                    }
                // The triggers map to keypad keys outside the 2/4/6/8 arrow set, so they cannot be
                // confused with a D-pad direction.
                case Buttons.LeftTrigger:
                    {
                        k = Keys.NumPad0;
                        break;
                    }
                case Buttons.RightShoulder:
                    {
                        k = Keys.E;
                        break;
                    }
                case Buttons.RightStick:
                    {
                        k = Keys.C;
                        break;
                    }
                case Buttons.RightThumbstickDown:
                    {
                        k = Keys.K;
                        break;
                    }
                case Buttons.RightThumbstickLeft:
                    {
                        k = Keys.J;
                        break;
                    }
                case Buttons.RightThumbstickRight:
                    {
                        k = Keys.L;
                        break;
                    }
                case Buttons.RightThumbstickUp:
                    {
                        k = Keys.I;
                        break;
                    }
                case Buttons.RightTrigger:
                    {
                        k = Keys.NumPad3;
                        break;
                    }
                case Buttons.Start:
                    {
                        k = Keys.Enter;
                        break;
                    }
                case Buttons.X:
                    {
                        k = Keys.X;
                        break;
                    }
                case Buttons.Y:
                    {
                        k = Keys.Y;
                        break;
                    }
            }

            return k;
        }

    }
}
