/*
 * Runs pickup collision tests for the player on a dedicated background thread, one pass per
 * signal. Callers hand over the quadrant list with SetData, start the worker with StartThread,
 * then each time set PlayerPosition and SelectedQuadIndex and call Event.Set. The worker tests
 * only the selected quadrant's pickups and appends each hit's index within that quadrant to
 * CurrentIndexesOfCollisions under locker and to IgnoreList. Free and StartThread end a worker by
 * raising Kill.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Threading;
using System;
using JigLibX.Geometry;
using System.Runtime;

namespace AvatarWrapper
{
    class ThreadedPickupCollisionDetection
    {
        static List<Quadrant> quadrants = null;
        static int curIgnoreListLocation = 0;
        static int[] IgnoreList = null;
        static bool isThreadAlive = false;
        static Thread thread;
        public static volatile bool FrameUpdateComplete = false;
        public static volatile bool ReadyForNext = false;

        public static Vector3 PlayerPosition;

        /// <summary>
        /// Fixed room for 50 hit indices; CurCollisionIndex is the next free slot.
        /// </summary>
        public static int[] CurrentIndexesOfCollisions = new int[50];
        public static int CurCollisionIndex = 0;

        static volatile bool Kill = false;

        public static int SelectedQuadIndex = 0;

        public static AutoResetEvent Event = new AutoResetEvent(false);
        public static Object locker = new Object();

        public static void SetData(List<Quadrant> quads)
        {
            quadrants = quads;

            //Count how many pickups there are, then set the IgnoreList size to that much
            int total = 0;
            foreach (Quadrant quad in quadrants)
            {
                total += quad.pickups.Count;
            }

            // Sized to the total pickup count across all quadrants, with the write position reset
            // to the start.
            IgnoreList = new int[total];
            curIgnoreListLocation = 0;
        }

        public static void Free()
        {
            if (quadrants != null)
            {
                quadrants.Clear();
                quadrants = null;

                // Kill stops the worker at its next wake-up; Free itself does not signal Event.
                Kill = true;

                GC.Collect();
            }
        }

        public static void StartThread()
        {
            //If the thread is running (or has ended after Free), wake it to end and wait for it
            if (isThreadAlive)
            {
                // A running worker is blocked in WaitOne, so Event.Set wakes it to see Kill and
                // exit before Join returns.
                isThreadAlive = false;
                Kill = true;
                Thread oldThread = thread;
                Event.Set();
                oldThread.Join();
                thread = null;
            }

            //Continue starting the thread normally
            thread = new Thread(new ThreadStart(ThreadUpdate));
            thread.IsBackground = true;
            // Cleared before Start so the new worker's loop runs.
            Kill = false;
            thread.Start();
            isThreadAlive = true;
            FrameUpdateComplete = true;
            ReadyForNext = false;
        }

        //ProcessorAffinity takes an array of CPU cores

        static void ThreadUpdate()
        {
            thread.SetProcessorAffinity(new int[] { 5 });
            while (Kill == false)
            {
                // AutoResetEvent releases one wait per Set and then resets, so each Set yields one
                // pass.
                Event.WaitOne();
                if (Kill)
                    break;

                for (int i = 0; i < quadrants[SelectedQuadIndex].pickups.Count; i++)
                {
                    if (quadrants[SelectedQuadIndex].pickups[i].UpdatePlayerCollisions(PlayerPosition))
                    {
                        lock (locker)
                        {
                            // The index and counter are updated together under locker, so a reader
                            // taking the same lock sees a matching pair.
                            CurrentIndexesOfCollisions[CurCollisionIndex] = i;
                            CurCollisionIndex++;
                        }
                        
                        IgnoreList[curIgnoreListLocation] = i;
                        curIgnoreListLocation++;
                    }
                }                    
            }
        }
    }
}
