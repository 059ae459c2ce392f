/*
 * The award names of AwardComponent in the form they are shown. A title is drawn on the award's
 * banner on the Awards screen and in the unlock toast; one longer than MaxCharsInAwardNameLine is
 * broken in two at the space nearest its middle. Breaking only at a space keeps GetAward working:
 * it compares titles through IgnoreLineBreaks, which turns each line break back into a space.
 */
using System;

namespace AvatarWrapper
{
    public partial class AwardComponent
    {
        #region Award Names
        /// <summary>
        /// The most characters of an award title on one line.
        /// </summary>
        const int MaxCharsInAwardNameLine = 14;

        /// <summary>
        /// Breaks each long award title into two lines.
        /// </summary>
        void UpdateAwardNames()
        {
            foreach (Award a in AwardList)
            {
                string title = a.Title;
                if (title.Length <= MaxCharsInAwardNameLine)
                    continue;

                // the space that leaves the shorter longest line
                int breakAt = -1;
                int longestLine = int.MaxValue;
                for (int i = title.IndexOf(' '); i >= 0; i = title.IndexOf(' ', i + 1))
                {
                    int longest = Math.Max(i, title.Length - i - 1);
                    if (longest < longestLine)
                    {
                        longestLine = longest;
                        breakAt = i;
                    }
                }

                if (breakAt >= 0)
                    a.Title = title.Substring(0, breakAt) + "\n" + title.Substring(breakAt + 1);
            }
        }
        #endregion
    }
}
