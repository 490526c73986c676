namespace GameScreensAndMenus
{
    // stores the level high scores and the control scheme for one gamertag
    internal class PerGamerScoreBoard
    {
        /// <summary>
        /// Indexes outside 0..99 are clamped, so an index of 150 reads and writes slot 99.
        /// </summary>
        public const int LevelScoreArrayLength = 100;
        public string gamertagName;
        public bool isAnon;
        public int controllerSetup;
        public int[] levelScore;
        
        // constructors
        public PerGamerScoreBoard()
        {
            gamertagName = "";
            // An anonymous board with an empty name is the default before a profile is known.
            isAnon = true;
            controllerSetup = 0;   // 0 - D pad, 1 - left stick
            levelScore = new int[LevelScoreArrayLength];
        }
        public PerGamerScoreBoard(bool anon, string name)
        {
            gamertagName = name;
            isAnon = anon;
            controllerSetup = 0;   // 0 - D pad, 1 - left stick
            levelScore = new int[LevelScoreArrayLength];
        }


        internal void AddScore(int i, int score)
        {
            if (i < 0) i = 0;
            if (i >= LevelScoreArrayLength) i = LevelScoreArrayLength - 1;

            // Only a higher score replaces the stored one, which is the player's best.
            if (score > levelScore[i]) levelScore[i] = score;
        }

        public int GetNumberOfLevelScores()
        {
            int count = 0;
            for (int i = 0; i < LevelScoreArrayLength; i++)
            {
                // A score of 0 counts as an unplayed level, so a real score of 0 is not counted
                // either.
                if (levelScore[i] != 0) count++; // count this as a level that has been ranked
            }
            return count;
        }

        internal int GetScore(int i)
        {
            if (i < 0) i = 0;
            if (i >= LevelScoreArrayLength) i = LevelScoreArrayLength - 1;

            return levelScore[i];
        }
    }
}
