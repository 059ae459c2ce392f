#region Using Statements
using System;
using System.IO;
using Microsoft.Xna.Framework;
#endregion

namespace AvatarWrapper
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application. Content is looked up relative to the
        /// program's folder, wherever it is started from.
        /// </summary>
        static void Main(string[] args)
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Run(() => new NetworkStateManagementGame());
        }

        /// <summary>
        /// Runs the game; when it throws, the crash log screen shows the exception instead.
        /// </summary>
        internal static void Run(Func<Game> createGame)
        {
            try
            {
                using (Game game = createGame())
                {
                    game.Run();
                }
            }
            catch (Exception exception)
            {
                using (CrashDebugGame game = new CrashDebugGame(exception))
                {
                    game.Run();
                }
            }
        }
    }
}
