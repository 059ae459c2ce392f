/*
 * Removes items by index, highest first, so earlier removals never shift later ones; the caller's
 * index list is sorted in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AvatarWrapper
{
    public static class ListOperations
    {
        public static void RemoveIndexes<T>(this List<T> l, List<int> ranges)
        {
            ranges.Sort();
            ranges.Reverse();

            for (int ix = 0; ix < ranges.Count; ix++)
            {
                l.RemoveAt(ranges[ix]);
            }
        }
    }
}
