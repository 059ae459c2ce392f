/*
 * Caches one string per char code, built once in the static constructor, so converting a char
 * afterwards returns the shared cached string without allocating.
 */
namespace AvatarWrapper
{
    public static class CharExtensions
    {
        public static string[] charsInStringFormat = new string[65536];
        static CharExtensions()
        {
            for (int ix = 0; ix < 65536; ix++)
            {
                charsInStringFormat[ix] = ((char)ix).ToString();
            }
        }
        /// <summary>
        /// No garbage version of stiring (not unicode...)
        /// </summary>
        public static string ToStringWithoutGarbage(this char c)
        {
            return CharExtensions.charsInStringFormat[c];
        }
    }
}
