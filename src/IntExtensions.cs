using System;

namespace AvatarWrapper
{
    public static class IntExtensions
    {
#region Integer Extension Functions
        /// <summary>
        /// This extension will return an integer
        /// padded with zeros to the requested length.
        /// Ex: Int -> 1 -> 00001
        /// <param name="integer">Integer</param>
        /// <param name="PadLength">Length of Pad</param>
        /// </summary>
        /// <returns>Padded string</returns>
        public static string ToString(this Int32 integer, int PadLength)
        {
            string output = integer.ToString();
            if (output.Length < PadLength)
            {
                int ExtZeroCount = output.Length;
                int ZeroCount = PadLength - ExtZeroCount;
                for (int i = 0; i < ZeroCount; i++)
                {
                    output = "0" + output;
                }
            }
            return output;
        }
        /// <summary>
        /// This extension will convert
        /// an int value to a bool.
        /// </summary>
        /// <param name="integer"></param>
        /// <returns></returns>
        public static Boolean ToBoolean(this Int32 integer)
        {
            if (integer == 0)
            {
                return false;
            }
            return true;
        }
#endregion
    }
}
