/*
 * Runs a caller's loading handler on a new background thread. Load adds the handler to a static
 * event and starts a thread, which pins itself to hardware thread 5 and then raises that event.
 */
using System;
using System.Threading;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarWrapper
{
    internal class MultithreadedLoading
    {
        static event EventHandler StuffToLoad;

        static Thread loadingThread;

        public static void Load(EventHandler e)
        {
            StuffToLoad += e;
            loadingThread = new Thread(DoStuff);
            loadingThread.Start();
        }

        private static void DoStuff()
        {
            loadingThread.SetProcessorAffinity(new Int32[] { 5 });
            StuffToLoad(null, EventArgs.Empty);
        }
    }
}
