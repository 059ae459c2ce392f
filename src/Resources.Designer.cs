/*
 * Strongly typed access to the strings of Resources.resx, in the form the resource code generator
 * gives it. Kept in step with the .resx by hand: one property per string.
 */
#region Using Statements
using System.Resources;
#endregion

namespace AvatarWrapper
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources
    {
        #region Fields
        private static ResourceManager resourceMan;
        #endregion

        #region Initialization
        internal Resources()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("AvatarWrapper.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Looks up a localized string similar to End Session.
        /// </summary>
        internal static string EndSession
        {
            get { return ResourceManager.GetString("EndSession"); }
        }

        /// <summary>
        /// Looks up a localized string similar to Exit.
        /// </summary>
        internal static string Exit
        {
            get { return ResourceManager.GetString("Exit"); }
        }

        /// <summary>
        /// Looks up a localized string similar to Leave Session.
        /// </summary>
        internal static string LeaveSession
        {
            get { return ResourceManager.GetString("LeaveSession"); }
        }

        /// <summary>
        /// Looks up a localized string similar to Paused.
        /// </summary>
        internal static string Paused
        {
            get { return ResourceManager.GetString("Paused"); }
        }

        /// <summary>
        /// Looks up a localized string similar to Player Match.
        /// </summary>
        internal static string PlayerMatch
        {
            get { return ResourceManager.GetString("PlayerMatch"); }
        }

        /// <summary>
        /// Looks up a localized string similar to Quit Game.
        /// </summary>
        internal static string QuitGame
        {
            get { return ResourceManager.GetString("QuitGame"); }
        }

        /// <summary>
        /// Looks up a localized string similar to Resume Game.
        /// </summary>
        internal static string ResumeGame
        {
            get { return ResourceManager.GetString("ResumeGame"); }
        }

        /// <summary>
        /// Looks up a localized string similar to Return to Lobby.
        /// </summary>
        internal static string ReturnToLobby
        {
            get { return ResourceManager.GetString("ReturnToLobby"); }
        }

        /// <summary>
        /// Looks up a localized string similar to System Link.
        /// </summary>
        internal static string SystemLink
        {
            get { return ResourceManager.GetString("SystemLink"); }
        }
        #endregion
    }
}
