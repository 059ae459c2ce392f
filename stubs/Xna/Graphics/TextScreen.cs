// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): TextScreen, the screen of this build
// (no XNA type). SpriteBatch.DrawString and the Guide overlay write the strings of a frame here; at the
// end of the frame its text, when it changed, is printed to Output as one block, a few times a second
// at most.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Microsoft.Xna.Framework.Graphics
{
    public static class TextScreen
    {
        const long MinPrintIntervalMs = 250;
        const string Separator = "----------------------------------------------------------------";

        static readonly object sync = new object();
        static readonly List<string> frame = new List<string>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static string current = "";
        static string lastPrinted;
        static long lastPrintMs;

        static TextScreen()
        {
            Output = Console.Out;
        }

        /// <summary>The text of the last completed frame, its strings joined by '\n'.</summary>
        public static string Current
        {
            get { lock (sync) return current; }
        }

        /// <summary>Where changed frames are printed (Console.Out by default; null prints nothing).</summary>
        public static TextWriter Output { get; set; }

        /// <summary>Appends a drawn string to the current frame, unless it repeats the string just written.</summary>
        internal static void Write(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            lock (sync)
            {
                if (frame.Count == 0 || frame[frame.Count - 1] != text)
                    frame.Add(text);
            }
        }

        /// <summary>Drops the strings of a frame that ended by an exception.</summary>
        internal static void DiscardFrame()
        {
            lock (sync)
                frame.Clear();
        }

        /// <summary>Closes the frame; prints its text when it differs from the last block printed.</summary>
        internal static void EndFrame()
        {
            lock (sync)
            {
                current = string.Join("\n", frame);
                frame.Clear();
                long now = clock.ElapsedMilliseconds;
                if (current == lastPrinted || (lastPrinted != null && now - lastPrintMs < MinPrintIntervalMs))
                    return;
                lastPrinted = current;
                lastPrintMs = now;
                TextWriter output = Output;
                if (output == null)
                    return;
                output.WriteLine(Separator);
                output.WriteLine(current);
                output.Flush();
            }
        }
    }
}
