/*
 * Keeps per-player level scores, finds top scores across players for display, and saves and loads
 * them with a BinaryWriter and BinaryReader. Entry 0 of gamertagScoreboards is the anonymous board
 * created by ClearAll, and named boards follow in the order they were first created. Lookups,
 * score adds and controller-scheme calls go through GetPerGamerScoreBoard, and AddScore and
 * SetControllerScheme create a board on first use. LoaderFunction reads fields in exactly the
 * order SaverFunction writes them, so the two must change together.
 */
using System.Collections.Generic;
using System.IO;

namespace GameScreensAndMenus
{
    public class ScoreBoard
    {
        /// <summary>
        /// Becomes false once any score is added or loaded; ClearAll resets it to true.
        /// </summary>
        private bool isEmpty;

        //List of each gamer with a scoreboard
        private List<PerGamerScoreBoard> gamertagScoreboards;

        public static int NumberOfLevelsInGame
        {
            get { return 20; }
        }

        public bool IsEmpty
        {
            get { return isEmpty; }
        }

        /// <summary>
        /// Anonymous requests get entry 0 whatever the name. Named requests search from entry 1 by
        /// exact name and return the first match, or null when none matches.
        /// </summary>
        private PerGamerScoreBoard GetPerGamerScoreBoard(bool isAnon, string gamerName)
        {
            if (isAnon)
            {
                return gamertagScoreboards[0];
            }
            else
            {
                for (int i = 1; i < gamertagScoreboards.Count; i++)
                {
                    if (gamertagScoreboards[i].gamertagName == gamerName)
                    {
                        return gamertagScoreboards[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// For anonymous players no board is added and entry 0 is returned. Otherwise a new board
        /// is appended without checking for an existing one with that name, so callers look up
        /// first.
        /// </summary>
        private PerGamerScoreBoard CreateGamerScoreBoard(bool isAnon, string gamerName)
        {
            if (isAnon)
            {
                return gamertagScoreboards[0];
            }

            PerGamerScoreBoard newList = new PerGamerScoreBoard(isAnon, gamerName);
            gamertagScoreboards.Add(newList);

            return newList;
        }

        private bool HasAScoreBoard(bool isAnon, string gamerName)
        {
            PerGamerScoreBoard scoreboard = GetPerGamerScoreBoard(isAnon, gamerName);

            return scoreboard != null;
        }

        /// <summary>
        /// Returns 0 when the player has no board; otherwise returns the board's score count.
        /// </summary>
        public int GetNumberOfLevelsCompleted(bool isAnon, string gamerName)
        {
            PerGamerScoreBoard scoreboard = GetPerGamerScoreBoard(isAnon, gamerName);

            if (scoreboard == null)
                return 0;
            else
                return scoreboard.GetNumberOfLevelScores();
        }

        /// <summary>
        /// True once the player has at least one level score, since the last level reached is the
        /// score count plus one.
        /// </summary>
        public bool HasCompletedLevel1(bool isAnon, string gamerName)
        {
            return GetLastLevelReached(isAnon, gamerName) > 1;
        }

        /// <summary>
        /// ClearAll replaces the list made here with one holding the anonymous board.
        /// </summary>
        public ScoreBoard()
        {
            isEmpty = true;
            gamertagScoreboards = new List<PerGamerScoreBoard>();

            ClearAll();
        }

        public void ClearAll()
        {
            isEmpty = true;
            gamertagScoreboards = new List<PerGamerScoreBoard>();
            gamertagScoreboards.Add(new PerGamerScoreBoard(true, "Anon"));
        }

        private bool ValidateLevelNumber(int level)
        {
            if ((level <= 0) || (level > 100))
                return false;

            return true;
        }

        /// <summary>
        /// Maps levels 1 to 100 to indexes 0 to 99, so level 3 becomes index 2. Callers use the
        /// result only after ValidateLevelNumber has accepted the level.
        /// </summary>
        private int GetLevelScoreBoardsIndex(int level)
        {
            if ((level > 0) && (level <= 100))
                return level - 1;
            else
                return 1;
        }

        /// <summary>
        /// For a level outside 1 to 100 it returns false and changes nothing. Otherwise it passes
        /// the score for index level minus one to the player's board, creating that board if
        /// needed, and marks the set as non-empty.
        /// </summary>
        public bool AddScore(bool isAnon, string gamerName, int level, int score)
        {
            //For the higher scores given levels can be completed out of order 
            // need to establish the index into the arrays
            int levelIndex = GetLevelScoreBoardsIndex(level);

            if (ValidateLevelNumber(level))
            {
                PerGamerScoreBoard scoreboard = GetPerGamerScoreBoard(isAnon, gamerName);

                if (scoreboard == null)
                    scoreboard = CreateGamerScoreBoard(isAnon, gamerName);

                scoreboard.AddScore(levelIndex, score);
                this.isEmpty = false;

                return true;
            }

            return false;
        }

        #region Compiling into a Displayable format

        /// <summary>
        /// Returns the highest score at that level across all boards. It returns 0 for an invalid
        /// level or when no board has a positive score.
        /// </summary>
        public int GetOverallTopScore(int level)
        {
            int levelIndex = GetLevelScoreBoardsIndex(level);

            int iTopScore = 0;
            if (ValidateLevelNumber(level))
            {
                foreach (PerGamerScoreBoard scoreboard in gamertagScoreboards)
                {
                    int iScore = scoreboard.GetScore(levelIndex);

                    if (iScore > iTopScore)
                        iTopScore = iScore;
                }
            }

            return iTopScore;
        }

        /// <summary>
        /// Returns the longest score count over all boards, which sets how many rows the display
        /// list has.
        /// </summary>
        private int CompileScoreboardGetListLength()
        {
            int length = 0;
            foreach (PerGamerScoreBoard scoreboard in gamertagScoreboards)
            {
                int iNumberLevels = scoreboard.GetNumberOfLevelScores();

                if (iNumberLevels > length)
                    length = iNumberLevels;
            }

            return length;
        }

        /// <summary>
        /// Returns an empty list when the requesting player has no board. Otherwise each row pairs
        /// the best score at that level, taken from any board, with the requester's own score. Ties
        /// keep the earlier board because only a strictly higher score replaces the leader. A level
        /// with no positive score gets an empty leader name, a score of 0 and a false anonymous
        /// flag.
        /// </summary>
        public List<DisplayHighScoresRecord> CompileScoreboardsIntoDisplayableList(bool isAnon, string gamerName)
        {
            List<DisplayHighScoresRecord> completeList = new List<DisplayHighScoresRecord>();
            int iCompleteListLength = CompileScoreboardGetListLength();
            PerGamerScoreBoard yourScoreboard = GetPerGamerScoreBoard(isAnon, gamerName);

            if (yourScoreboard == null)
                return completeList;

            for (int level = 0; level < iCompleteListLength; level++)
            {
                int iTopScore = 0;
                string sTopGamer = "";
                bool bAnon = false;

                foreach (PerGamerScoreBoard scoreboard in gamertagScoreboards)
                {
                    int iScore = scoreboard.GetScore(level);

                    if (iScore > iTopScore)
                    {
                        iTopScore = iScore;
                        sTopGamer = scoreboard.gamertagName;
                        bAnon = scoreboard.isAnon;
                    }
                }

                DisplayHighScoresRecord record = new DisplayHighScoresRecord();
                record.overallGamerIsAnon = bAnon;
                record.overallGamerName = sTopGamer;
                record.overallTopScore = iTopScore;

                record.youAreAnon = isAnon;
                record.yourGamertag = gamerName;
                record.yourScore = yourScoreboard.GetScore(level);

                completeList.Add(record);
            }

            return completeList;
        }

        #endregion 
       
        internal void AddBogusData()
        {
        }

        /// <summary>
        /// Writes nothing when writer is null. The layout is the board count, then for each board
        /// its score count, controllerSetup, isAnon flag, name, and each score in level order.
        /// </summary>
        public void SaverFunction(System.IO.BinaryWriter writer)
        {
            if (writer == null)
                return;

            //How many scoreboards.
            int numberOfScoreboards = gamertagScoreboards.Count;
            writer.Write(numberOfScoreboards);

            foreach (PerGamerScoreBoard scoreboard in gamertagScoreboards)
            {
                int numberScoresRecorded = scoreboard.GetNumberOfLevelScores();

                //How many scores there are
                writer.Write(numberScoresRecorded);
                //What their controlle scheme was
                writer.Write(scoreboard.controllerSetup);
                //The gamers details
                writer.Write(scoreboard.isAnon);
                writer.Write(scoreboard.gamertagName);

                //Each score in turn
                for (int i = 0; i < numberScoresRecorded; i++)
                {
                    int score = scoreboard.GetScore(i);
                    writer.Write(score);
                }
            }
        }

        /// <summary>
        /// Returns with the current data intact when reader is null. Otherwise it clears everything
        /// first, so the loaded data replaces rather than merges with what was there.
        /// </summary>
        public void LoaderFunction(System.IO.BinaryReader reader)
        {
            if (reader == null)
                return;

            ClearAll();
            
            //How many scoreboards.
            int numberOfScoreboards = reader.ReadInt32();
            
            for (int i = 0; i < numberOfScoreboards; i++)
            {
                int numberScoresRecorded = reader.ReadInt32();
                int controllerScheme = reader.ReadInt32();
                bool isAnonScoreboard = reader.ReadBoolean();
                string name = reader.ReadString();

                
                // An anonymous record fills the existing entry 0 rather than adding one. Named
                // records are appended, so a name that appears twice in the data yields two
                // boards, and lookups find only the first.
                PerGamerScoreBoard scoreboard = CreateGamerScoreBoard(isAnonScoreboard, name);
                scoreboard.controllerSetup = controllerScheme;
                
                //Each score in turn
                for (int j = 0; j < numberScoresRecorded; j++)
                {
                    int iScore = reader.ReadInt32();
                    // Scores go to consecutive indexes 0, 1, 2 and so on, matching the order
                    // SaverFunction wrote them.
                    scoreboard.AddScore(j,iScore);
                    // Set only when at least one score is read, so data holding boards with no
                    // scores leaves the set empty.
                    this.isEmpty = false;
                }
            }
        }

        /// <summary>
        /// Returns the score count plus one, or 1 for a player with no board; three recorded scores
        /// give level 4.
        /// </summary>
        internal int GetLastLevelReached(bool isAnon, string gamerName)
        {
            PerGamerScoreBoard scoreboard = GetPerGamerScoreBoard(isAnon, gamerName);

            if (scoreboard == null)
                return 1;

            int level = scoreboard.GetNumberOfLevelScores() + 1;

            return level;
        }

        /// <summary>
        /// Returns 0 for a player with no board.
        /// </summary>
        internal int GetControllerScheme(bool isAnon, string gamerName)
        {
            PerGamerScoreBoard scoreboard = GetPerGamerScoreBoard(isAnon, gamerName);

            if (scoreboard == null)
                return 0;

            int iController = scoreboard.controllerSetup;
            return iController;
        }

        /// <summary>
        /// Creates the board if needed, so a scheme can be stored before any score.
        /// </summary>
        internal void SetControllerScheme(bool isAnon, string gamerName, int controllerScheme)
        {
            PerGamerScoreBoard scoreboard = GetPerGamerScoreBoard(isAnon, gamerName);

            if (scoreboard == null)
            {
                scoreboard = CreateGamerScoreBoard(isAnon, gamerName);
            }

            scoreboard.controllerSetup = controllerScheme;
        }
    }
}
