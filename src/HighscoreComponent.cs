/*
 * Keeps the Hall of Manliness: one table of Highscore entries per board, where a board is a level
 * numbered from 1 as a string. Each table is sorted by Highscore's own CompareTo (best score first)
 * and holds at most TableLength entries. The tables are kept in the player's storage container as
 * text: a line "[board]" starts a board's entries, and each entry is a line of Highscore.Encode.
 * They are read on the first use of the tables once a storage device is selected, and written
 * again after every change. Sharing the tables with other consoles in a network session is not
 * done here: this build has no network peers.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
#endregion

namespace AvatarWrapper
{
    /// <summary>
    /// The high score tables of the game, one per board.
    /// </summary>
    public class HighscoreComponent : GameComponent
    {
        #region Fields
        /// <summary>
        /// The most entries a board's table holds.
        /// </summary>
        public const int TableLength = 10;

        /// <summary>
        /// Gamer shown for a default entry, a free place of a table.
        /// </summary>
        const string DefaultGamer = "---";

        const string HighscoresFileName = "highscores.dat";

        /// <summary>
        /// The one high score component of the game.
        /// </summary>
        public static HighscoreComponent Global;

        string gameName;

        Dictionary<string, List<Highscore>> tables = new Dictionary<string, List<Highscore>>();
        bool isLoaded = false;

        Highscore lastNewScore;
        #endregion

        #region Properties
        /// <summary>
        /// What this console is in the sharing of the tables, printed in the trace lines: "Local",
        /// as this build has no network session.
        /// </summary>
        public static string HostType
        {
            get { return "Local"; }
        }

        /// <summary>
        /// The entry the last SetNewScore made, or null; it may have fallen out of its table.
        /// </summary>
        public Highscore LastNewScore
        {
            get { return lastNewScore; }
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Creates the component and makes it the Global one.
        /// </summary>
        /// <param name="game">The game.</param>
        /// <param name="networkSession">The session whose peers would share the tables; null, as
        /// this build has none.</param>
        /// <param name="gameName">The name of the game the tables belong to.</param>
        public HighscoreComponent(Game game, NetworkSession networkSession, string gameName)
            : base(game)
        {
            this.gameName = gameName;

            Global = this;
        }
        #endregion

        #region Tables
        /// <summary>
        /// The board of a level: the level number from 1, as a string. LevelEndScreen enters
        /// scores under it and HighScoreScreen shows them from it.
        /// </summary>
        public static string BoardOf(LevelEnviron level)
        {
            return ((int)level + 1).ToString();
        }

        /// <summary>
        /// Gets the table of a board, best entry first; an empty table if nobody scored there yet.
        /// </summary>
        public List<Highscore> GetScores(string board)
        {
            LoadIfDeviceSelected();

            return GetTable(board);
        }

        /// <summary>
        /// Enters a score into the table of a board and saves the tables.
        /// </summary>
        /// <param name="player">The player who made the score.</param>
        /// <param name="controlling">The player controlling the game, whose storage device keeps
        /// the tables (this build has one device).</param>
        /// <param name="gamer">The name shown with the score.</param>
        /// <param name="score">The score.</param>
        /// <param name="board">The board: the level number as a string.</param>
        /// <param name="isRemote">Whether the score comes from another console; false for a score
        /// made here.</param>
        /// <param name="when">The date of the new entry.</param>
        public void SetNewScore(PlayerIndex player, PlayerIndex controlling, string gamer, int score,
            string board, bool isRemote, out DateTime when)
        {
            LoadIfDeviceSelected();

            when = DateTime.Now;

            Highscore highscore = new Highscore();
            highscore.When = when;
            highscore.Gamer = gamer;
            highscore.Score = score;
            highscore.Message = string.Empty;
            highscore.IsLocal = !isRemote;

            List<Highscore> table = GetTable(board);
            table.Add(highscore);
            SortAndTrim(table);

            lastNewScore = highscore;

            Save();
        }

        /// <summary>
        /// Sets the default scores: every free place of the boards' tables gets a default entry
        /// (DefaultGamer, score 0, no date). Places already taken are kept, so this may run again.
        /// </summary>
        public void SetDefaultScores(string[] boards)
        {
            LoadIfDeviceSelected();

            foreach (string board in boards)
            {
                List<Highscore> table = GetTable(board);
                while (table.Count < TableLength)
                {
                    Highscore highscore = new Highscore();
                    highscore.When = DateTime.MinValue;
                    highscore.Gamer = DefaultGamer;
                    highscore.Score = 0;
                    highscore.Message = string.Empty;
                    table.Add(highscore);
                }
                SortAndTrim(table);
            }

            Save();
        }

        /// <summary>
        /// Gets the table of a board, making an empty one for a new board.
        /// </summary>
        List<Highscore> GetTable(string board)
        {
            List<Highscore> table;
            if (!tables.TryGetValue(board, out table))
            {
                table = new List<Highscore>();
                tables.Add(board, table);
            }
            return table;
        }

        /// <summary>
        /// Sorts a table with Highscore's CompareTo and drops what is beyond TableLength.
        /// </summary>
        static void SortAndTrim(List<Highscore> table)
        {
            table.Sort();
            if (table.Count > TableLength)
                table.RemoveRange(TableLength, table.Count - TableLength);
        }
        #endregion

        #region Load and Save
        /// <summary>
        /// Reads the tables the first time a storage device is found selected.
        /// </summary>
        void LoadIfDeviceSelected()
        {
            if (!isLoaded && StorageComponent.GetStorageState() == StorageDeviceState.Selected)
                Load();
        }

        /// <summary>
        /// Reads the saved tables into the ones in memory; entries made before the device was
        /// selected are kept beside them.
        /// </summary>
        void Load()
        {
            isLoaded = true;

            try
            {
                bool fileRead = false;

                StorageComponent.UseFile(StorageComponent.DataContainerName, HighscoresFileName, filePath =>
                {
                    if (!File.Exists(filePath))
                        return;

                    using (StreamReader reader = new StreamReader(File.OpenRead(filePath)))
                    {
                        List<Highscore> table = null;
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            if (line.StartsWith("[") && line.EndsWith("]"))
                            {
                                table = GetTable(line.Substring(1, line.Length - 2));
                            }
                            else if (table != null)
                            {
                                Highscore highscore = new Highscore();
                                if (highscore.Decode(line))
                                    table.Add(highscore);
                            }
                        }
                    }
                    fileRead = true;
                });

                // No file: the tables are left as they are, unsorted.
                if (!fileRead)
                    return;

                foreach (List<Highscore> table in tables.Values)
                    SortAndTrim(table);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("{0}: {1}: loading the high scores failed: {2}",
                    HostType, gameName, ex.Message));
            }
        }

        /// <summary>
        /// Writes the tables to the storage device, if one is selected.
        /// </summary>
        void Save()
        {
            try
            {
                StorageComponent.UseFile(StorageComponent.DataContainerName, HighscoresFileName, filePath =>
                {
                    using (StreamWriter writer = new StreamWriter(File.Create(filePath)))
                    {
                        foreach (KeyValuePair<string, List<Highscore>> board in tables)
                        {
                            writer.WriteLine("[" + board.Key + "]");
                            foreach (Highscore highscore in board.Value)
                                writer.WriteLine(highscore.Encode());
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("{0}: {1}: saving the high scores failed: {2}",
                    HostType, gameName, ex.Message));
            }
        }
        #endregion
    }
}
