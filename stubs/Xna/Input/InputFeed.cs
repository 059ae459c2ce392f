// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Input): not an XNA type. InputFeed is the one way input
// enters this build: characters and keys from standard input (or tests) become timed holds of pad buttons and keys.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// A press holds its buttons/key down for HoldFrames frames, then releases them. Pressing what is already held
    /// extends the hold (terminal key repeat); other presses queue in order and start one per frame, never on the
    /// frame their button was released, so the game always sees press, release, press.
    /// Keys: a=A b=B x=X y=Y, Enter or s=Start, Backspace/Escape or z=Back, arrows or i/j/k/l (up/left/down/right) =
    /// left stick and d-pad together, t/f/g/h = right stick up/left/down/right, q/e = left/right trigger,
    /// [ and ] = left/right shoulder. Every letter also holds its Keys value on the keyboard.
    /// </summary>
    public static class InputFeed
    {
        public const int HoldFrames = 6;

        sealed class Hold
        {
            public Buttons Buttons;
            public Keys Key;
            public int FramesLeft;
            public bool StartedThisFrame;
            public bool Hidden;   // taken by the Guide: no longer seen by GamePad/Keyboard
        }

        static readonly object sync = new object();
        static readonly List<Hold> held = new List<Hold>();
        static readonly Queue<Hold> queued = new Queue<Hold>();
        static readonly List<Hold> released = new List<Hold>();   // released by this frame's NextFrame

        static InputFeed()
        {
            Thread reader = new Thread(ReadStandardInput);
            reader.IsBackground = true;
            reader.Name = "InputFeed stdin reader";
            reader.Start();
        }

        /// <summary>Presses what the character stands for (see the class summary); other characters are ignored.</summary>
        public static void Press(char c)
        {
            Buttons buttons;
            Keys key;
            if (Map(c, out buttons, out key))
                Press(buttons, key);
        }

        public static void Press(Buttons buttons)
        {
            Press(buttons, Keys.None);
        }

        internal static void Press(Buttons buttons, Keys key)
        {
            lock (sync)
            {
                foreach (Hold h in held)
                {
                    if (h.Buttons == buttons && h.Key == key)
                    {
                        h.FramesLeft = HoldFrames;
                        return;
                    }
                }
                queued.Enqueue(new Hold { Buttons = buttons, Key = key });
            }
        }

        /// <summary>Called by Game once per frame before Update: releases expired holds, starts the next queued press.</summary>
        internal static void NextFrame()
        {
            lock (sync)
            {
                released.Clear();
                for (int i = held.Count - 1; i >= 0; i--)
                {
                    Hold h = held[i];
                    h.StartedThisFrame = false;
                    if (--h.FramesLeft <= 0)
                    {
                        released.Add(h);
                        held.RemoveAt(i);
                    }
                }
                if (queued.Count > 0 && !IsBusy(queued.Peek()))
                {
                    Hold next = queued.Dequeue();
                    next.FramesLeft = HoldFrames;
                    next.StartedThisFrame = true;
                    held.Add(next);
                }
            }
        }

        /// <summary>For the Guide while it shows: the buttons newly pressed this frame. Every current hold is
        /// taken from the game (hidden until released), so nothing pressed for the Guide reaches the game.</summary>
        internal static Buttons TakeForGuide()
        {
            Buttons fresh = 0;
            lock (sync)
            {
                foreach (Hold h in held)
                {
                    if (h.StartedThisFrame && !h.Hidden)
                        fresh |= h.Buttons;
                    h.Hidden = true;
                }
            }
            return fresh;
        }

        internal static Buttons HeldButtons()
        {
            Buttons buttons = 0;
            lock (sync)
            {
                foreach (Hold h in held)
                    if (!h.Hidden)
                        buttons |= h.Buttons;
            }
            return buttons;
        }

        internal static KeyboardState HeldKeys()
        {
            KeyboardState keys = new KeyboardState();
            lock (sync)
            {
                foreach (Hold h in held)
                    if (!h.Hidden && h.Key != Keys.None)
                        keys.Press(h.Key);
            }
            return keys;
        }

        /// <summary>True while a press shares a button or key with a hold or with what was released this frame.</summary>
        static bool IsBusy(Hold press)
        {
            Predicate<Hold> shares = h => (press.Buttons & h.Buttons) != 0 || (press.Key != Keys.None && press.Key == h.Key);
            return held.Exists(shares) || released.Exists(shares);
        }

        // Left stick and d-pad together: i/k/j/l and the arrow keys.
        const Buttons StickUp = Buttons.LeftThumbstickUp | Buttons.DPadUp, StickDown = Buttons.LeftThumbstickDown | Buttons.DPadDown;
        const Buttons StickLeft = Buttons.LeftThumbstickLeft | Buttons.DPadLeft, StickRight = Buttons.LeftThumbstickRight | Buttons.DPadRight;

        static bool Map(char c, out Buttons buttons, out Keys key)
        {
            c = char.ToLowerInvariant(c);
            key = c >= 'a' && c <= 'z' ? Keys.A + (c - 'a') : Keys.None;
            switch (c)
            {
                case 'a': buttons = Buttons.A; break;
                case 'b': buttons = Buttons.B; break;
                case 'x': buttons = Buttons.X; break;
                case 'y': buttons = Buttons.Y; break;
                case 's': buttons = Buttons.Start; break;
                case '\r':
                case '\n': buttons = Buttons.Start; key = Keys.Enter; break;
                case 'z': buttons = Buttons.Back; break;
                case '\b':
                case (char)127: buttons = Buttons.Back; key = Keys.Back; break;
                case (char)27: buttons = Buttons.Back; key = Keys.Escape; break;
                case 'i': buttons = StickUp; break;
                case 'k': buttons = StickDown; break;
                case 'j': buttons = StickLeft; break;
                case 'l': buttons = StickRight; break;
                case 't': buttons = Buttons.RightThumbstickUp; break;
                case 'g': buttons = Buttons.RightThumbstickDown; break;
                case 'f': buttons = Buttons.RightThumbstickLeft; break;
                case 'h': buttons = Buttons.RightThumbstickRight; break;
                case 'q': buttons = Buttons.LeftTrigger; break;
                case 'e': buttons = Buttons.RightTrigger; break;
                case '[': buttons = Buttons.LeftShoulder; break;
                case ']': buttons = Buttons.RightShoulder; break;
                default: buttons = 0; break;
            }
            return buttons != 0 || key != Keys.None;
        }

        static void PressArrow(char direction)
        {
            switch (direction)
            {
                case 'A': Press(StickUp, Keys.Up); break;
                case 'B': Press(StickDown, Keys.Down); break;
                case 'C': Press(StickRight, Keys.Right); break;
                case 'D': Press(StickLeft, Keys.Left); break;
            }
        }

        /// <summary>The stdin reader: terminal keys (arrows included) when stdin is a console; otherwise characters as
        /// they arrive, ESC [ A/B/C/D read as arrows and line breaks skipped (they only end the lines of a script).
        /// End of input, or no console, just stops it.</summary>
        static void ReadStandardInput()
        {
            try
            {
                if (!Console.IsInputRedirected)
                {
                    while (true)
                    {
                        ConsoleKeyInfo info = Console.ReadKey(true);
                        switch (info.Key)
                        {
                            case ConsoleKey.UpArrow: PressArrow('A'); break;
                            case ConsoleKey.DownArrow: PressArrow('B'); break;
                            case ConsoleKey.RightArrow: PressArrow('C'); break;
                            case ConsoleKey.LeftArrow: PressArrow('D'); break;
                            default: Press(info.KeyChar); break;
                        }
                    }
                }
                TextReader input = Console.In;
                int c;
                while ((c = input.Read()) != -1)
                {
                    if (c == 27 && input.Peek() == '[')
                    {
                        input.Read();
                        int d = input.Read();
                        if (d >= 'A' && d <= 'D')
                            PressArrow((char)d);
                    }
                    else if (c != '\n' && c != '\r')
                    {
                        Press((char)c);
                    }
                }
            }
            catch (Exception)
            {
                // No console to read from: input then comes from tests alone.
            }
        }
    }
}
