/*
 * Loads mountain models on background threads, one worker per environment, letting only one worker
 * run at a time. StartLoading starts all workers, which block on their own manual-reset events,
 * signals the first one, and starts a monitor thread. Every 500 ms the monitor moves on to the
 * next unfinished environment once the current one is done. GetMountainQuadrants pauses the
 * running worker in favour of the one asked for, waits until that one finishes and returns its
 * quadrant list. Each worker loads only the first PercentToPreload share of its 8 by 8 grid.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace AvatarWrapper
{
    class StaticMountainManager
    {
        public class LoaderState
        {
            public List<Quadrant> data = new List<Quadrant>();
            /// <summary>
            /// Manual-reset, so once set it stays signalled and the worker passes every wait until
            /// it is reset; resetting it pauses the worker before its next model.
            /// </summary>
            public ManualResetEvent startWorkEvent = new ManualResetEvent(false);
            /// <summary>
            /// Set by the worker when its loading ends; polled by the monitor and by
            /// GetMountainQuadrants.
            /// </summary>
            public bool isDone;
            public Thread workerThread;
        }

        const int numMountains = 4;
        public static LoaderState[] loaderStates = new LoaderState[numMountains];
        static ContentManager content;
        /// <summary>
        /// Index of the worker currently allowed to run.
        /// </summary>
        static int currentWorkerThread = 0;

        static bool killUpdate = false;

        public static float PercentToPreload = 0.5f;

        public static void StartLoading(ContentManager CONTENT)
        {
            content = CONTENT;
            for (int i = 0; i < numMountains; i++)
            {
                // Copies the loop variable so each lambda keeps its own index.
                int tempIndex = i;
                loaderStates[i] = new LoaderState();
                loaderStates[i].workerThread = new Thread(() => LoadMountainWorker(tempIndex));
                loaderStates[i].workerThread.IsBackground = true;
            }
            for (int i = 0; i < loaderStates.Length; i++)
                loaderStates[i].workerThread.Start();

            // Only the first worker is released here; the others wait until the monitor or
            // GetMountainQuadrants signals them.
            loaderStates[currentWorkerThread].startWorkEvent.Set();

            Thread updateThread = new Thread(UpdateMethod);
            updateThread.IsBackground = true;
            updateThread.Start();
        }

        private static void UpdateMethod()
        {
            while (!killUpdate)
            {
                Thread.Sleep(500);
                lock (loaderStates)
                if (loaderStates[currentWorkerThread].isDone == true)
                {
                    // Workers are normally released in index order. After the last one, any
                    // still-unfinished worker (for example one paused by GetMountainQuadrants) is
                    // started, and the loop ends once all are done.
                    if (currentWorkerThread + 1 < numMountains)
                    {
                        currentWorkerThread++;
                        loaderStates[currentWorkerThread].startWorkEvent.Set();
                    }
                    else
                    {
                        bool shouldKillUpdate = true;
                        for (int i = 0; i < loaderStates.Length; i++)
                        {
                            if (loaderStates[i].isDone == false)
                            {
                                currentWorkerThread = i;
                                loaderStates[currentWorkerThread].startWorkEvent.Set();
                                shouldKillUpdate = false;
                                break;
                            }
                        }
                        if (shouldKillUpdate)
                            killUpdate = true;
                    }
                }
            }
        }

        private static void LoadMountainWorker(int index)
        {
            loaderStates[index].workerThread.SetProcessorAffinity(new int[] { 4 });  //Only do work on core 4
            loaderStates[index].startWorkEvent.WaitOne();

            //Loop and do texture loading work
            int x = 8, y = 8;
            int z = 0;
            //Only preloads the given percent of the amount of mountains
            int numToPreload = (int)((x * y) * PercentToPreload);
            string environmentName = ((LevelEnviron)index).ToString();
            string fileName = environmentName + "\\" + environmentName;
            if (environmentName == "Matterhorn")
                fileName += "8x8_";
            else
                fileName += "8x8_Object";

            for (int j = 0; j < y; j++)
            {
                for (int k = 0; k < x; k++)
                {
                    // Waiting before each model is what lets GetMountainQuadrants pause this
                    // worker between loads.
                    loaderStates[index].startWorkEvent.WaitOne();
                    z++;
                    // Once z passes the limit, each remaining inner loop exits at its first step,
                    // so no further models load.
                    if (z > numToPreload)
                        break;
                    string formatter;
                    // Zero-pads the number to two digits: 5 becomes "05", and 12 stays "12".
                    if ((z) < 10)
                        formatter = "0";
                    else
                        formatter = "";
                    string contentPath = "Mountains\\" + fileName + formatter + (z).ToString();

                    System.Console.WriteLine(contentPath);

                    Model currentModel = content.Load<Model>(contentPath);
                    Quadrant quad = new Quadrant();
                    quad.Load(k - 1, j - 1, z, currentModel);

                    lock (loaderStates[index])
                    {
                        loaderStates[index].data.Add(quad);
                    }
                }
            }

            lock (loaderStates[index])
            {
                loaderStates[index].isDone = true;
            }
        }

        public static List<Quadrant> GetMountainQuadrants(LevelEnviron env)
        {
            int i = (int)env;
            lock (loaderStates)
            if (loaderStates[i].isDone == false)
            {
                if (currentWorkerThread != i)
                {
                    // Resets the running worker's event so it stops before its next model, then
                    // hands the turn to the requested environment.
                    loaderStates[currentWorkerThread].startWorkEvent.Reset();
                    Thread.Sleep(50);
                    currentWorkerThread = i;
                    loaderStates[i].startWorkEvent.Set();
                }
            }

            // Polls every 10 ms until the requested worker marks itself done.
            while (loaderStates[i].isDone == false)
            {
                //spin locking!!!
                Thread.Sleep(10);
            }

            // Returns the worker's own list, not a copy.
            return loaderStates[i].data;
        }
    }
}
