using System;

namespace AvatarWrapper
{
    public static class BoolExtensions
    {
        /// <summary>
        /// This will extend the System.Bool class,
        /// allowing for easier report formatting of
        /// the Gamer Data.
        /// </summary>
        /// <param name="b">The boolean that we are converting.</param>
        /// <param name="Type">The Type of conversion
        /// 0 = Long - Yes, No</param>
        /// <returns></returns>
        public static string ToString(this Boolean b, int Type)
        {
            string output = String.Empty;

            if (Type < 0) { Type = 0; }
            if (Type > 0) { Type = 0; }

            switch (Type)
            {
                case 0:
                    if (b == true)
                    {
                        output = "Yes";
                    }
                    else
                    {
                        output = "No";
                    }
                    break;
            }

            return output;
        }

        // This extension will convert
        // Boolean to Integer
        public static int ToInt(this Boolean b)
        {
            if (b == true)
            {
                return 1;
            }
            return 0;
        }

    }
}
