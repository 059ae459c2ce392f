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
        const float ShadowDistance = 4;

        static readonly List<string> frame = new List<string>();
        // Where each string of the frame was drawn (null for the Guide's lines).
        static readonly List<Vector2?> framePositions = new List<Vector2?>();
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

        /// <summary>Appends a line of the Guide's overlay to the current frame.</summary>
        internal static void Write(string text)
        {
            Write(text, null);
        }

        /// <summary>Appends a drawn string to the current frame, unless the same string was drawn within a few
        /// pixels of it in this frame already (a shadow or outline copy).</summary>
        internal static void Write(string text, Vector2? position)
        {
            if (string.IsNullOrEmpty(text))
                return;
            lock (sync)
            {
                for (int i = 0; position.HasValue && i < frame.Count; i++)
                {
                    if (frame[i] == text && framePositions[i].HasValue &&
                        Math.Abs(framePositions[i].Value.X - position.Value.X) <= ShadowDistance &&
                        Math.Abs(framePositions[i].Value.Y - position.Value.Y) <= ShadowDistance)
                        return;
                }
                frame.Add(text);
                framePositions.Add(position);
            }
        }

        /// <summary>Drops the strings of a frame that ended by an exception.</summary>
        internal static void DiscardFrame()
        {
            lock (sync)
            {
                frame.Clear();
                framePositions.Clear();
            }
        }

        /// <summary>Closes the frame; prints its text when it differs from the last block printed.</summary>
        internal static void EndFrame()
        {
            lock (sync)
            {
                current = string.Join("\n", frame);
                frame.Clear();
                framePositions.Clear();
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
