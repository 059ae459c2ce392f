/*
 * Why a player cannot buy the game, as PlayerIndexExtensions.WhyCantIBuyThisGame finds it; the
 * purchase error box names the reason.
 */
namespace AvatarWrapper
{
    /// <summary>
    /// The reason a player cannot purchase the game from the marketplace.
    /// </summary>
    public enum WhyCantIBuyGame
    {
        /// <summary>
        /// No profile is signed in on the player's pad.
        /// </summary>
        ProfileNotSignedIn,
        /// <summary>
        /// The profile is not signed in to LIVE.
        /// </summary>
        NotConnectedToLIVE,
        /// <summary>
        /// The profile may not purchase content.
        /// </summary>
        DoesNotHavePrivileges,
    }
}
