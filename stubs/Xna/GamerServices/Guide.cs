// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.GamerServices): the Guide, its MessageBoxIcon and
// GuideAlreadyVisibleException. The game stays in trial mode; message boxes and the Marketplace, sign-in and
// compose requests show as an overlay on the text screen until the player answers with A or B.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>An open box or overlay: its text lines, and for a message box the call to complete.</summary>
        sealed class Overlay
        {
            public string[] Lines;
            public GuideAsyncResult MessageBox;
        }

        static readonly object sync = new object();
        // Trial: the game is unpaid. No member, setting or start changes it (only test code, by reflection).
        private static bool isTrialMode = true;
        static Overlay open;

        public static bool IsTrialMode { get { return isTrialMode; } }

        public static bool IsVisible { get { lock (sync) return open != null; } }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            return BeginShowMessageBox(PlayerIndex.One, title, text, buttons, focusButton, icon, callback, state);
        }

        /// <summary>Shows the box until the player answers: A gives the first button (0), B gives null.</summary>
        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text,
            IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            List<string> names = new List<string>(buttons);
            GuideAsyncResult result = new GuideAsyncResult(callback, state);
            Show(new Overlay
            {
                Lines = new[]
                {
                    "[Guide] " + title,
                    text,
                    "Buttons: " + string.Join(" | ", names),
                    "A = " + (names.Count > 0 ? names[0] : "OK") + "    B = close",
                },
                MessageBox = result,
            });
            return result;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)GuideAsyncResult.End(result);
        }

        /// <summary>There is one storage device: the selector picks it at once and calls back before returning.</summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            GuideAsyncResult result = new GuideAsyncResult(callback, state);
            result.Complete(StorageDevice.TheDevice, true);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)GuideAsyncResult.End(result);
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            ShowOverlay("[Guide] Marketplace",
                "The full game can't be bought here: the profile is not signed in to Xbox LIVE.",
                "Nothing purchased.");
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            ShowOverlay("[Guide] Sign In",
                Gamer.SignedInGamers[PlayerIndex.One].Gamertag + " is signed in on player One (local profile, not on Xbox LIVE).",
                "No other profile can sign in here.");
        }

        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
        {
            ShowOverlay("[Guide] Compose Message", text, "Nothing sent: the profile is not signed in to Xbox LIVE.");
        }

        static void ShowOverlay(string title, string text, string outcome)
        {
            Show(new Overlay { Lines = new[] { title, text, outcome, "A or B = close" } });
        }

        static void Show(Overlay overlay)
        {
            lock (sync)
            {
                if (open != null)
                    throw new GuideAlreadyVisibleException("The Guide is already visible.");
                open = overlay;
            }
        }

        /// <summary>Called by Game once per frame after InputFeed.NextFrame: the open box or overlay takes the pad's
        /// new A/B press (and hides every held button from the game); A or B closes it, then its callback runs.</summary>
        internal static void NextFrame()
        {
            Overlay closed = null;
            int? answer = null;
            lock (sync)
            {
                if (open == null)
                    return;
                Buttons pressed = InputFeed.TakeForGuide();
                if ((pressed & Buttons.A) != 0)
                    answer = 0;
                if ((pressed & (Buttons.A | Buttons.B)) != 0)
                {
                    closed = open;
                    open = null;
                }
            }
            if (closed != null && closed.MessageBox != null)
                closed.MessageBox.Complete(answer, false);
        }

        /// <summary>Called by Game after Draw: writes the open box or overlay to the text screen.</summary>
        internal static void DrawOverlay()
        {
            string[] lines;
            lock (sync)
            {
                if (open == null)
                    return;
                lines = open.Lines;
            }
            foreach (string line in lines)
                TextScreen.Write(line);
        }
    }

    public enum MessageBoxIcon
    {
        None = 0,
        Warning = 2,
        Alert = 3,
    }

    /// <summary>Thrown by a Guide request made while the Guide is already visible.</summary>
    public class GuideAlreadyVisibleException : Exception
    {
        public GuideAlreadyVisibleException(string message) : base(message) { }
    }
}
