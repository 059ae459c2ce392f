/*
 * Answers questions about the gamer profile signed in on a given controller: the profile itself,
 * guest and Live status, whether it may buy content, its display name, and why a purchase is
 * blocked. Most members index Gamer.SignedInGamers by controller and treat a missing profile as
 * not signed in. NameFromPlayer instead scans the collection for a matching PlayerIndex.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarWrapper
{
    public static class PlayerIndexExtensions
    {
        /// <summary>
        /// Can return null when no profile is signed in on that controller; the other members here
        /// check for that case.
        /// </summary>
        public static SignedInGamer GetGamer(this PlayerIndex player)
        {
            SignedInGamer sig = Gamer.SignedInGamers[player];
            return sig;
        }
        public static bool IsGuest(this PlayerIndex player)
        {
            SignedInGamer sig = Gamer.SignedInGamers[player];
            if (sig == null)
                return false;
            return sig.IsGuest;
        }
        public static bool IsSignedIn(this PlayerIndex player)
        {
            SignedInGamer sig = Gamer.SignedInGamers[player];
            if (sig == null)
                return false;
            return true;
        }
        public static bool IsSignedIntoLive(this PlayerIndex player)
        {
            SignedInGamer sig = Gamer.SignedInGamers[player];
            if (sig == null)
                return false;
            if (sig.IsSignedInToLive == false)
                return false;

            return true;
        }
        /// <summary>
        /// All three must hold: a profile exists, it is connected to Live, and its privileges allow
        /// content purchase.
        /// </summary>
        public static bool CanBuyGame(this PlayerIndex player)
        {
            SignedInGamer sig = Gamer.SignedInGamers[player];
            if (sig == null)
                return false;
            if (sig.IsSignedInToLive == false)
                return false;

            if (sig.Privileges.AllowPurchaseContent == false)
                return false;

            return true;
        }

        public static string NameFromPlayer(this PlayerIndex player)
        {
            // Returned unchanged when no signed-in gamer has this PlayerIndex.
            string username = "* Not Signed In *";
            foreach (SignedInGamer sig in Gamer.SignedInGamers)
            {
                if (sig.PlayerIndex == player)
                {
                    username = sig.Gamertag;
                    break;
                }
            }
            return username;
        }

        /// <summary>
        /// Checks the same conditions as CanBuyGame, in the same order, and reports the first one
        /// that fails.
        /// </summary>
        public static WhyCantIBuyGame WhyCantIBuyThisGame(this PlayerIndex player)
        {
            SignedInGamer sig = Gamer.SignedInGamers[player];
            if (sig == null)
                return WhyCantIBuyGame.ProfileNotSignedIn;
            if (sig.IsSignedInToLive == false)
                return WhyCantIBuyGame.NotConnectedToLIVE;
            if (sig.Privileges.AllowPurchaseContent == false)
                return WhyCantIBuyGame.DoesNotHavePrivileges;

            return WhyCantIBuyGame.ProfileNotSignedIn;
        }
    }
}
