/*
 * Reads an enum's members by reflection over its public static fields and returns either their
 * names as strings or their typed values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AvatarWrapper
{
    public static class EnumExtensions
    {
        public static string[] GetEnumNames<T>()
        {
            // T is not constrained; for a non-enum type every public static field is cast to T,
            // and a field of another type throws.
            var enumValues = typeof(T)
                .GetFields(BindingFlags.Static | BindingFlags.Public).Select(x => (T)x.GetValue(null));
            List<T> L_EnumVals = enumValues.ToList();
            List<string> L_EnumStrings = new List<string>();

            foreach (T val in L_EnumVals)
            {
                L_EnumStrings.Add(val.ToString());
            }
            return L_EnumStrings.ToArray();
        }
        public static IEnumerable<T> GetValues<T>()
        {
            return typeof(T)
            .GetFields(BindingFlags.Static | BindingFlags.Public)
            .Select(x => (T)x.GetValue(null));
        }
    }
    
}
