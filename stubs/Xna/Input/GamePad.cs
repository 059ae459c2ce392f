// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Input): GamePad and its state types, fed by InputFeed.
// Only player One is connected; while the Guide shows, its pad reads as all released.
namespace Microsoft.Xna.Framework.Input
{
    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            if (playerIndex != PlayerIndex.One)
                return new GamePadState();
            if (GamerServices.Guide.IsVisible)
                return new GamePadState(0);
            return new GamePadState(InputFeed.HeldButtons());
        }

        /// <summary>There are no motors here; answers whether the pad is connected, as XNA does.</summary>
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            return playerIndex == PlayerIndex.One;
        }
    }

    public struct GamePadState
    {
        readonly Buttons buttons;

        internal GamePadState(Buttons buttons)
        {
            this.buttons = buttons;
        }

        public GamePadButtons Buttons { get { return new GamePadButtons(buttons); } }
        public GamePadDPad DPad { get { return new GamePadDPad(buttons); } }
        public GamePadThumbSticks ThumbSticks { get { return new GamePadThumbSticks(buttons); } }
        public GamePadTriggers Triggers { get { return new GamePadTriggers(buttons); } }

        /// <summary>True when every button in the flags is down.</summary>
        public bool IsButtonDown(Buttons button) { return (buttons & button) == button; }
        public bool IsButtonUp(Buttons button) { return !IsButtonDown(button); }

        internal static ButtonState StateOf(Buttons held, Buttons button)
        {
            return (held & button) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }

        /// <summary>A stick direction or trigger reads 1 while its button is held.</summary>
        internal static float ValueOf(Buttons held, Buttons button)
        {
            return (held & button) != 0 ? 1f : 0f;
        }
    }

    public struct GamePadButtons
    {
        readonly Buttons held;
        internal GamePadButtons(Buttons held) { this.held = held; }

        public ButtonState Back { get { return GamePadState.StateOf(held, Input.Buttons.Back); } }
    }

    public struct GamePadDPad
    {
        readonly Buttons held;
        internal GamePadDPad(Buttons held) { this.held = held; }

        public ButtonState Up { get { return GamePadState.StateOf(held, Buttons.DPadUp); } }
        public ButtonState Down { get { return GamePadState.StateOf(held, Buttons.DPadDown); } }
        public ButtonState Left { get { return GamePadState.StateOf(held, Buttons.DPadLeft); } }
        public ButtonState Right { get { return GamePadState.StateOf(held, Buttons.DPadRight); } }
    }

    /// <summary>Stick positions in -1..1 per axis; Y is up-positive, as in XNA.</summary>
    public struct GamePadThumbSticks
    {
        readonly Buttons held;
        internal GamePadThumbSticks(Buttons held) { this.held = held; }

        public Vector2 Left
        {
            get
            {
                return Axis(Buttons.LeftThumbstickLeft, Buttons.LeftThumbstickRight,
                            Buttons.LeftThumbstickDown, Buttons.LeftThumbstickUp);
            }
        }

        public Vector2 Right
        {
            get
            {
                return Axis(Buttons.RightThumbstickLeft, Buttons.RightThumbstickRight,
                            Buttons.RightThumbstickDown, Buttons.RightThumbstickUp);
            }
        }

        Vector2 Axis(Buttons left, Buttons right, Buttons down, Buttons up)
        {
            return new Vector2(Value(right) - Value(left), Value(up) - Value(down));
        }

        float Value(Buttons button) { return GamePadState.ValueOf(held, button); }
    }

    /// <summary>Trigger pulls in 0..1: a pressed trigger reads 1.</summary>
    public struct GamePadTriggers
    {
        readonly Buttons held;
        internal GamePadTriggers(Buttons held) { this.held = held; }

        public float Left { get { return GamePadState.ValueOf(held, Buttons.LeftTrigger); } }
        public float Right { get { return GamePadState.ValueOf(held, Buttons.RightTrigger); } }
    }
}
