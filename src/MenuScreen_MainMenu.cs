/*
 * The base of the main menu. The menu itself (entries, selection, input, drawing) is MenuScreen's;
 * this class only picks MenuScreen's logo header, and gives the loader thread its hook for the main
 * menu's shared content.
 */
#region Using Statements
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace AvatarWrapper
{
    /// <summary>
    /// A MenuScreen with the game's logo in place of a title, as the main menu shows it.
    /// </summary>
    abstract class MenuScreen_MainMenu : MenuScreen
    {
        #region Initialization
        /// <summary>
        /// Constructs the menu with the logo drawn as its header.
        /// </summary>
        protected MenuScreen_MainMenu(Texture2D logo)
            : base(logo)
        {
        }
        #endregion

        #region Loads
        /// <summary>
        /// Called by the game's loader thread with the other static loads. The main menu's shared
        /// content is its logo, which MainMenuScreen.LoadMoreStaticContent loads before this call;
        /// everything else the menu draws MenuScreen loads with each screen, so there is nothing
        /// more to load here.
        /// </summary>
        public static void LoadStaticContent(ContentManager content)
        {
        }
        #endregion
    }
}
