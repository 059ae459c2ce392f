/*
 * Turns raw gamepad and keyboard state into one ControlInput snapshot per frame.
 * SetDefaultKeyBindings, called through Init, builds a MovementHandlerWrapper. It binds gamepad
 * buttons plus a keyboard set chosen by CurrentControllingDevice. Each Update reads the devices
 * for ControllingPlayer, feeds both states to that handler, and queries it to fill a fresh
 * ControlInput with movement vectors and button flags. Input returns the snapshot just built and
 * LastInput the one before it. All state is static and shared, so call Init before the first
 * Update, and run Update once per frame for LastInput to stay exactly one frame behind.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace AvatarWrapper
{
    /// <summary>
    /// Contains input control states.
    /// </summary>
    public class Control
    {
        //input card:
        public static PlayerIndex ControllingPlayer = PlayerIndex.One;
        /// <summary>
        /// SetDefaultKeyBindings, Update and GetDirection_Keyboard all read this. The keys
        /// registered at binding time follow its value then, while the per-frame queries follow its
        /// current value. After changing it, call SetDefaultKeyBindings again so the registered
        /// keys match the device being queried.
        /// </summary>
        public static ControllingDevice CurrentControllingDevice = ControllingDevice.GamePad;

        //---------------------------
        // who's usage:

        /// <summary>
        /// the input state of the current frame.
        /// </summary>
        private static GamePadState gamePadState;
        /// <summary>
        /// Previous-frame copies, shifted from the current fields at the start of each Update
        /// before the devices are read again.
        /// </summary>
        private static GamePadState prevGamePadState;
        private static KeyboardState keyboardState;
        private static KeyboardState prevKeyboardState;

        /// <summary>
        /// Created by SetDefaultKeyBindings; while it is null, Update skips every query and
        /// publishes a ControlInput with nothing set.
        /// </summary>
        private static MovementHandlerWrapper movementHandler;

        //---------
        // functions
        //---------

        public static void Init()
        {
            SetDefaultKeyBindings();
        }

        /// <summary>
        /// Builds a new handler on each call, so earlier bindings are dropped rather than merged.
        /// Gamepad buttons are registered for every device; keyboard keys are added only for
        /// USBKeyboard or ChatPad, chosen by CurrentControllingDevice at the time of the call.
        /// </summary>
        public static void SetDefaultKeyBindings()
        {
            movementHandler = new MovementHandlerWrapper(TimeSpan.FromSeconds(0.50), TimeSpan.FromSeconds(0.25));

            //4-directional movement
            movementHandler.Add(Buttons.LeftThumbstickUp);
            movementHandler.Add(Buttons.LeftThumbstickDown);
            movementHandler.Add(Buttons.LeftThumbstickLeft);
            movementHandler.Add(Buttons.LeftThumbstickRight);
            // Diagonals are registered as two-button combinations so that GetDirection_Thumbstick
            // can query the pair with IsActive(a, b).
            movementHandler.Add(Buttons.LeftThumbstickUp, Buttons.LeftThumbstickLeft);
            movementHandler.Add(Buttons.LeftThumbstickUp, Buttons.LeftThumbstickRight);
            movementHandler.Add(Buttons.LeftThumbstickDown, Buttons.LeftThumbstickLeft);
            movementHandler.Add(Buttons.LeftThumbstickDown, Buttons.LeftThumbstickRight);

            movementHandler.Add(Buttons.DPadUp);
            movementHandler.Add(Buttons.DPadDown);
            movementHandler.Add(Buttons.DPadLeft);
            movementHandler.Add(Buttons.DPadRight);
            movementHandler.Add(Buttons.DPadUp, Buttons.DPadLeft);
            movementHandler.Add(Buttons.DPadUp, Buttons.DPadRight);
            movementHandler.Add(Buttons.DPadDown, Buttons.DPadLeft);
            movementHandler.Add(Buttons.DPadDown, Buttons.DPadRight);

            //actions
            movementHandler.Add(Buttons.A);
            movementHandler.Add(Buttons.B);
            movementHandler.Add(Buttons.X);
            movementHandler.Add(Buttons.Y);
            movementHandler.Add(Buttons.Start);
            movementHandler.Add(Buttons.Back);
            movementHandler.Add(Buttons.RightThumbstickUp);
            movementHandler.Add(Buttons.RightThumbstickDown);
            movementHandler.Add(Buttons.RightStick);
            movementHandler.Add(Buttons.LeftShoulder);
            movementHandler.Add(Buttons.RightShoulder);
            movementHandler.Add(Buttons.LeftStick);

            // GamePad, and any device value not listed, falls to default and registers no keys.
            switch (Control.CurrentControllingDevice)
            {
                default://Gamepad
                    break;

                case ControllingDevice.USBKeyboard:
                    //4-directional movement
                    movementHandler.Add(Keys.NumPad1);
                    movementHandler.Add(Keys.NumPad2);
                    movementHandler.Add(Keys.NumPad3);
                    movementHandler.Add(Keys.NumPad4);
                    movementHandler.Add(Keys.NumPad5);
                    movementHandler.Add(Keys.NumPad6);
                    movementHandler.Add(Keys.NumPad7);
                    movementHandler.Add(Keys.NumPad8);
                    movementHandler.Add(Keys.NumPad9);
                    movementHandler.Add(Keys.NumPad0);
                    movementHandler.Add(Keys.Enter);
                    movementHandler.Add(Keys.Add);
                    movementHandler.Add(Keys.Subtract);
                    movementHandler.Add(Keys.Multiply);
                    movementHandler.Add(Keys.Divide);
                    movementHandler.Add(Keys.Decimal);
                    movementHandler.Add(Keys.PageUp);
                    movementHandler.Add(Keys.PageDown);
                    movementHandler.Add(Keys.End);
                    movementHandler.Add(Keys.Up);
                    movementHandler.Add(Keys.Down);
                    movementHandler.Add(Keys.Left);
                    movementHandler.Add(Keys.Right);
                    movementHandler.Add(Keys.A);
                    movementHandler.Add(Keys.S);
                    movementHandler.Add(Keys.X);
                    movementHandler.Add(Keys.Y);
                    break;

                case ControllingDevice.ChatPad:
                    //4-directional movement
                    movementHandler.Add(Keys.W);
                    movementHandler.Add(Keys.E);
                    movementHandler.Add(Keys.R);
                    movementHandler.Add(Keys.S);
                    movementHandler.Add(Keys.D);
                    movementHandler.Add(Keys.F);
                    movementHandler.Add(Keys.Z);
                    movementHandler.Add(Keys.X);
                    movementHandler.Add(Keys.C);
                    break;
            }
        }

        /// <summary>
        /// curControlInput is what Input returns. lastInput holds the snapshot from the Update
        /// before the latest one, and after the first Update it is whatever ci held before any
        /// call.
        /// </summary>
        private static ControlInput curControlInput;
        private static ControlInput lastInput;

        public static ControlInput Input
        {
            get { return curControlInput; }
        }

        public static ControlInput LastInput
        {
            get { return lastInput; }
        }

        /// <summary>
        /// Working snapshot filled during Update; at the end it is published as curControlInput,
        /// and on the next Update it moves to lastInput before being replaced.
        /// </summary>
        private static ControlInput ci;

        public static void Update()
        {
            // Must run before ci is replaced; in the other order, LastInput would hold the new,
            // still empty snapshot instead of the previous frame's.
            lastInput = ci;
            ci = new ControlInput();

            prevGamePadState = gamePadState;
            prevKeyboardState = keyboardState;

            gamePadState = GamePad.GetState(ControllingPlayer);

            // ChatPad input comes from the keyboard state of the controlling player's pad, while
            // other devices use the parameterless overload.
            if (Control.CurrentControllingDevice == ControllingDevice.ChatPad)
            {
                keyboardState = Keyboard.GetState(ControllingPlayer);
            }
            else
            {
                keyboardState = Keyboard.GetState();
            }

            if (movementHandler != null)
            {
                // Both states go to the same handler, and both must be fed before any IsActive
                // query this frame, since the bindings mix buttons and keys.
                movementHandler.Update(gamePadState);
                movementHandler.Update(keyboardState);

                // The flag is switched between passes so the same bindings are read in two modes.
                // With it false, the results go to Velocity and the buttonhit flags; with it true,
                // they go to dir and the buttondown flags.
                movementHandler.ShowAnyActivity = false;

                Vector2? padDir = GetDirection_Thumbstick();
                if (padDir != null)
                    ci.Velocity = (Vector2)padDir;

                // The keyboard direction is assigned after the stick/D-pad one, so when both
                // report a direction the keyboard wins. If neither does, Velocity keeps the value
                // from new ControlInput().
                Vector2? keyDir = GetDirection_Keyboard();
                if (keyDir != null)
                    ci.Velocity = (Vector2)keyDir;

                movementHandler.ShowAnyActivity = true;

                padDir = GetDirection_Thumbstick();
                if (padDir != null)
                    ci.dir = (Vector2)padDir;

                keyDir = GetDirection_Keyboard();
                if (keyDir != null)
                    ci.dir = (Vector2)keyDir;

                // buttondown_X can be set by either Buttons.X or Keys.NumPad0 whatever the device,
                // while buttondown_A has only the gamepad source.
                if (movementHandler.IsActive(Buttons.A))
                    ci.buttondown_A = true;

                if (movementHandler.IsActive(Buttons.X))
                    ci.buttondown_X = true;

                if (movementHandler.IsActive(Keys.NumPad0))
                    ci.buttondown_X = true;

                // Back to false for every remaining flag, the same mode used for Velocity.
                movementHandler.ShowAnyActivity = false;

                if (movementHandler.IsActive(Buttons.A))
                    ci.buttonhit_A = true;

                if (movementHandler.IsActive(Buttons.B))
                    ci.buttonhit_B = true;

                if (movementHandler.IsActive(Buttons.X))
                    ci.buttonhit_X = true;

                if (movementHandler.IsActive(Buttons.Y))
                    ci.buttonhit_Y = true;

                if (movementHandler.IsActive(Buttons.Start))
                    ci.buttonhit_start = true;

                if (movementHandler.IsActive(Buttons.Back))
                    ci.buttonhit_select = true;

                if (movementHandler.IsActive(Buttons.LeftStick))
                    ci.buttonhit_leftstick = true;

                if (movementHandler.IsActive(Buttons.RightThumbstickUp))//PageUp
                    ci.buttonhit_zoomin = true;

                if (movementHandler.IsActive(Buttons.RightThumbstickDown))//PageDown
                    ci.buttonhit_zoomout = true;

                if (movementHandler.IsActive(Buttons.RightStick))//End
                    ci.buttonhit_zoomdefault = true;

                if (movementHandler.IsActive(Buttons.LeftShoulder))
                    ci.buttonhit_leftshoulder = true;

                if (movementHandler.IsActive(Buttons.RightShoulder))
                    ci.buttonhit_rightshoulder = true;

                // The keyboard checks only add extra sources for flags the gamepad checks may
                // already have set. Nothing here clears a flag, so either input can trigger the
                // action.
                switch (Control.CurrentControllingDevice)
                {
                    default://Gamepad
                        break;

                    case ControllingDevice.USBKeyboard:
                        // For USBKeyboard, three keys feed buttonhit_A: NumPad5, Enter and A.
                        if (movementHandler.IsActive(Keys.NumPad5) || movementHandler.IsActive(Keys.Enter) || movementHandler.IsActive(Keys.A))//camera reset
                            ci.buttonhit_A = true;

                        if (movementHandler.IsActive(Keys.Decimal) || movementHandler.IsActive(Keys.S))
                            ci.buttonhit_B = true;

                        if (movementHandler.IsActive(Keys.NumPad0) || movementHandler.IsActive(Keys.X))
                            ci.buttonhit_X = true;

                        if (movementHandler.IsActive(Keys.Divide) || movementHandler.IsActive(Keys.Y))
                            ci.buttonhit_Y = true;

                        if (movementHandler.IsActive(Keys.Multiply))//Start
                            ci.buttonhit_start = true;

                        if (movementHandler.IsActive(Keys.Subtract))
                            ci.buttonhit_select = true;

                        if (movementHandler.IsActive(Keys.PageUp))
                            ci.buttonhit_zoomin = true;

                        if (movementHandler.IsActive(Keys.PageDown))
                            ci.buttonhit_zoomout = true;

                        if (movementHandler.IsActive(Keys.End))
                            ci.buttonhit_zoomdefault = true;

                        break;

                    // ChatPad maps only D to an action flag; its other registered keys serve as
                    // directions.
                    case ControllingDevice.ChatPad:
                        if (movementHandler.IsActive(Keys.D))//camera reset
                            ci.buttonhit_A = true;
                        break;
                }
            }

            // Published only here, so Input keeps returning the previous snapshot until Update
            // finishes.
            curControlInput = ci;
        }

        /// <summary>
        /// Returns a direction from the left thumbstick or D-pad, or null when no binding is
        /// active. The checks run in order and each hit overwrites the last, so a diagonal pair
        /// beats its single directions and any D-pad result beats the thumbstick. Example: stick up
        /// and right gives UnitY, then UnitX, then (1,1), which the flip turns into (1,-1).
        /// Diagonals are not normalized, so their length is about 1.414.
        /// </summary>
        private static Vector2? GetDirection_Thumbstick()
        {
            Vector2? direction = null;

            if (movementHandler.IsActive(Buttons.LeftThumbstickUp))
                direction = Vector2.UnitY;
            if (movementHandler.IsActive(Buttons.LeftThumbstickDown))
                direction = -Vector2.UnitY;
            if (movementHandler.IsActive(Buttons.LeftThumbstickLeft))
                direction = -Vector2.UnitX;
            if (movementHandler.IsActive(Buttons.LeftThumbstickRight))
                direction = Vector2.UnitX;
            if (movementHandler.IsActive(Buttons.LeftThumbstickUp, Buttons.LeftThumbstickRight))
                direction = Vector2.UnitY + Vector2.UnitX;
            if (movementHandler.IsActive(Buttons.LeftThumbstickUp, Buttons.LeftThumbstickLeft))
                direction = Vector2.UnitY - Vector2.UnitX;
            if (movementHandler.IsActive(Buttons.LeftThumbstickDown, Buttons.LeftThumbstickRight))
                direction = -Vector2.UnitY + Vector2.UnitX;
            if (movementHandler.IsActive(Buttons.LeftThumbstickDown, Buttons.LeftThumbstickLeft))
                direction = -Vector2.UnitY - Vector2.UnitX;

            if (movementHandler.IsActive(Buttons.DPadUp))
                direction = Vector2.UnitY;
            if (movementHandler.IsActive(Buttons.DPadDown))
                direction = -Vector2.UnitY;
            if (movementHandler.IsActive(Buttons.DPadLeft))
                direction = -Vector2.UnitX;
            if (movementHandler.IsActive(Buttons.DPadRight))
                direction = Vector2.UnitX;
            if (movementHandler.IsActive(Buttons.DPadUp, Buttons.DPadRight))
                direction = Vector2.UnitY + Vector2.UnitX;
            if (movementHandler.IsActive(Buttons.DPadUp, Buttons.DPadLeft))
                direction = Vector2.UnitY - Vector2.UnitX;
            if (movementHandler.IsActive(Buttons.DPadDown, Buttons.DPadRight))
                direction = -Vector2.UnitY + Vector2.UnitX;
            if (movementHandler.IsActive(Buttons.DPadDown, Buttons.DPadLeft))
                direction = -Vector2.UnitY - Vector2.UnitX;

            // Y is negated so that up leaves as (0,-1) and down as (0,1); X is unchanged.
            if (direction != null)
                direction = new Vector2(((Vector2)direction).X, -((Vector2)direction).Y);

            return direction;
        }

        /// <summary>
        /// Keyboard counterpart for the current device, with the same overwrite order and Y flip.
        /// It returns null for GamePad or when no key is active. Arrow keys are checked last, so
        /// they override numpad keys: NumPad9 alone gives (1,1), which becomes (1,-1), but NumPad9
        /// with Up gives (0,-1).
        /// </summary>
        private static Vector2? GetDirection_Keyboard()
        {
            Vector2? direction = null;

            switch (Control.CurrentControllingDevice)
            {
                default://Gamepad
                    break;

                // The numpad digits follow the keypad layout: 8 up, 2 down, 4 left, 6 right, and
                // the corners 7, 9, 1 and 3 for diagonals. Unlike on the gamepad, each diagonal
                // here is a single key.
                case ControllingDevice.USBKeyboard:
                    if (movementHandler.IsActive(Keys.NumPad8))
                        direction = Vector2.UnitY;
                    if (movementHandler.IsActive(Keys.NumPad2))
                        direction = -Vector2.UnitY;
                    if (movementHandler.IsActive(Keys.NumPad4))
                        direction = -Vector2.UnitX;
                    if (movementHandler.IsActive(Keys.NumPad6))
                        direction = Vector2.UnitX;
                    if (movementHandler.IsActive(Keys.NumPad7))
                        direction = Vector2.UnitY - Vector2.UnitX;
                    if (movementHandler.IsActive(Keys.NumPad9))
                        direction = Vector2.UnitY + Vector2.UnitX;
                    if (movementHandler.IsActive(Keys.NumPad1))
                        direction = -Vector2.UnitY - Vector2.UnitX;
                    if (movementHandler.IsActive(Keys.NumPad3))
                        direction = -Vector2.UnitY + Vector2.UnitX;
                    if (movementHandler.IsActive(Keys.Up))
                        direction = Vector2.UnitY;
                    if (movementHandler.IsActive(Keys.Down))
                        direction = -Vector2.UnitY;
                    if (movementHandler.IsActive(Keys.Left))
                        direction = -Vector2.UnitX;
                    if (movementHandler.IsActive(Keys.Right))
                        direction = Vector2.UnitX;
                    break;

                // The chatpad block centres on D: E up, X down, S left, F right, with W, R, Z and
                // C as the diagonals.
                case ControllingDevice.ChatPad:
                    if (movementHandler.IsActive(Keys.E))
                        direction = Vector2.UnitY;
                    if (movementHandler.IsActive(Keys.X))
                        direction = -Vector2.UnitY;
                    if (movementHandler.IsActive(Keys.S))
                        direction = -Vector2.UnitX;
                    if (movementHandler.IsActive(Keys.F))
                        direction = Vector2.UnitX;
                    if (movementHandler.IsActive(Keys.W))
                        direction = Vector2.UnitY - Vector2.UnitX;
                    if (movementHandler.IsActive(Keys.R))
                        direction = Vector2.UnitY + Vector2.UnitX;
                    if (movementHandler.IsActive(Keys.Z))
                        direction = -Vector2.UnitY - Vector2.UnitX;
                    if (movementHandler.IsActive(Keys.C))
                        direction = -Vector2.UnitY + Vector2.UnitX;
                    break;
            }

            if (direction != null)
                direction = new Vector2(((Vector2)direction).X, -((Vector2)direction).Y);

            return direction;
        }
    }
}
