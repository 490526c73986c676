using System.Linq;
using DashboardAndStorage;

namespace GameScreensAndMenus
{
    public class GameFlowState
    {        
        public int         ScoreOLD_WAY_OF_SCORING;
        public int         currentGamesScore = 0;
        public float       currentGamesTime  = 0.0f;
        
        bool paused;
        public GameLevelFlowState gameLevelState;

        // 'Game Play' scores and times from end of last games
        public bool         didFinishLevel = false;
        public bool         didDie = false;
        public long         FramesPlayedThisGo = 0;
        public long         FramesCounter = 0;
        public long         FramesPlayedLastGo = 0;
        public long LeastFramesPlayedAndEndedLevel = 0;
        public int         HighestScore = 0;
        public ScoreBoard scoreBoard;
        public UserSettings userSettings;

        public int g_level_number;
        public int g_time_bonus;
        public int g_energy_bonus;
        public int g_baddie_bonus;
        public int g_goodie_penalty;
        public int g_total_score;

        int levelWeWillPlay;
        public int LevelWeWillPlay
        {
             get { return levelWeWillPlay; }
        }

        public bool IsPaused { get { return paused; } }

        public void TogglePauseLevel()
        {
            if (paused)
            {
                UnPauseLevel();
            }
            else
            {
                PauseLevel();
            }
        }

        public void PauseLevel()
        {
            paused = true;
        }

        public void UnPauseLevel()
        {
            paused = false;
        }

        /// <summary>
        /// get the flag
        /// </summary>
        /// <param name="isAnon">Current game mode "Anonymous" or "Gamertag"</param>
        /// <param name="gamerName">Gamertag of the current player</param>
        /// <returns></returns>
        public bool HasCompletedTheFirstLevel(bool isAnon, string gamerName)
        {
            return scoreBoard.HasCompletedLevel1(isAnon, gamerName);
        }

        /// <summary>
        /// Call this before you go into the level. It will tell the game logic what level you want to play, or are on.
        /// </summary>
        /// <param name="level">Level number wea re about to play. 1 is the start of the game "1-XX", level 36 being the final level of a game playthrough "1-36".</param>
        public void SetLevelToPlay(int level)
        {
            // this way sets the scene how you asked
            if (level <= 0)
            {
                level = 1;
            }
            // Clamps into 1..numLevels. If no levels are loaded (numLevels 0), the result becomes
            // 0.
            int numLevels = Game1.GameGlobal.World.blockWorld.GetNumberOfLevelsLoaded();
            if (level >= numLevels)
            {
                level = numLevels;
            }
            levelWeWillPlay = level;
        }

        /// <summary>
        /// Call this when you are taking the level from the user, or loading the level from storage
        /// </summary>
        /// <returns>Level number we are about to play. or 'are playing' level 1= start, 36 = end (1-36)</returns>
        public int GetLevelToPlay()
        {
            return levelWeWillPlay;
        }

        /// <summary>
        /// Takes Volume and SFX values from the menus and places them in the GameFlowState repository.
        /// </summary>
        public void GetAllUserSettingsFromMenus()
        {
            userSettings.GetAllUserSettingsFromMenus();
        }

        public void LoadProgressFromGameSave()
        {
        }

        public void SaveGame(SaveGameLevelProgress whatHappended)
        {
            bool havejustFinished;
            SaveGame(whatHappended, out havejustFinished);
        }

        /// <summary>
        /// Only LevelComplete_MoveToNextLevel does any work. It records the score under the current
        /// level before moving on.
        /// </summary>
        public void SaveGame(SaveGameLevelProgress whatHappended, out bool have_just_finished_game)
        {
            have_just_finished_game = false;
            if (whatHappended == SaveGameLevelProgress.LevelComplete_MoveToNextLevel)
            {
                Game1.GameGlobal.World.CalculateScore(out  g_time_bonus, out  g_energy_bonus, out  g_baddie_bonus,
                    out  g_goodie_penalty, out  g_total_score);
                g_level_number = levelWeWillPlay;
                currentGamesTime = Game1.GameGlobal.GameState.GetTimeSinceLevelStart();
                scoreBoard.AddScore(OrganonInput.IsAnonymous, OrganonInput.GetGamertagOfActiveProfile(), levelWeWillPlay, g_total_score);

                int numberOfLevels =  Game1.GameGlobal.World.blockWorld.GetNumberOfLevelsLoaded();
                // Moving past the last level sets the finished flag and holds the level at the
                // last one. For example, with 36 levels, 36 would become 37, which is clamped back
                // to 36.
                levelWeWillPlay++; // go to next level
                if (levelWeWillPlay > numberOfLevels)
                {
                    have_just_finished_game = true;
                    levelWeWillPlay = numberOfLevels;
                }
            }
        }

        public void SaveGameToDisk()
        {
            SaveGamesManager.SaverFunction saverFunc = new SaveGamesManager.SaverFunction(Game1.GameGlobal.GameState.scoreBoard.SaverFunction);
            Game1.GameGlobal.saveGames.SaveFile(saverFunc);
        }

        //*----------
        //* What backdrop and scene are we playing
        //*----------
        public bool  IsPlayingOutro
        {
            get
            {
                // The third check reads the global GameState rather than this instance, so it only
                // agrees when this object is that global.
                return (gameLevelState == GameLevelFlowState.OutroDied 
                    || gameLevelState == GameLevelFlowState.OutroLevelComplete 
                    || Game1.GameGlobal.GameState.gameLevelState == GameLevelFlowState.OutroLevelComplete_GameComplete);
            }
        }

        public bool IsPlayingOutroBecauseOfDeath
        {
            get
            {
                return (gameLevelState == GameLevelFlowState.OutroDied);
            }
        }

        public bool IsPlayingIntro
        {
            get
            {
                return (gameLevelState == GameLevelFlowState.Intro);
            }
        }

        public bool IsPlayingLevel
        {
            get 
            {
                return ( gameLevelState == GameLevelFlowState.PlayingLevel);
            }
        }

        //*----------
        //* Intro and outro timings... such as outro panning
        //*----------
        public int GetOutroDuration()
        {
            // Both durations are in frames; at 60 per second, the outro lasts 1 s and the intro 3
            // s.
            return 60;
        }

        public int GetIntroDuration()
        {
            return 180;
        }

        public float GetOutroTransitionAmount()
        {
            // get the duration of the wait
            float outroDuration = GetOutroDuration();
            float amount = 0; 

            // get a value between 0 and 1. slow out
            amount = (((float)FramesPlayedThisGo - GetIntroDuration() - FramesCounter) / outroDuration);
            if (amount < 0)
            {
                amount = 0;
            }
            if (amount > 1)
            {
                amount = 1;
            }
            return amount;
        }

        public float GetTimeSinceGameOverOrLevelComplete()
        {
            // Same frame offset in seconds, never negative: 30 frames gives 0.5 s.
            float time = ( ( (float)FramesPlayedThisGo - GetIntroDuration() - FramesCounter ) / 60.0f);
            if (time < 0)
            {
                time = 0;
            }
            return time;
        }

        public float GetTimeSinceLevelStart()
        {
            float time = ( FramesCounter / 60.0f);
            if (time < 0)
            {
                time = 0;
            }
            return time;
        }

        public GameFlowState()
        {
            ScoreOLD_WAY_OF_SCORING = 0;
            currentGamesScore = 0;
            currentGamesTime = 0.0f;

            paused = false;

            didFinishLevel = false;
            didDie = false;
            FramesPlayedThisGo = 0;
            FramesCounter = 0;
            FramesPlayedLastGo = 0;
            LeastFramesPlayedAndEndedLevel = 0;
            HighestScore = 0;

            gameLevelState = GameLevelFlowState.Intro;

            scoreBoard = new ScoreBoard();
            userSettings = new UserSettings();
            levelWeWillPlay = 0;
            g_level_number = 0;
            g_time_bonus = 0;
            g_energy_bonus = 0;
            g_baddie_bonus = 0;
            g_goodie_penalty = 0;
            g_total_score = 0;
    }

        /// <summary>
        /// Clears only per-attempt values; the best-score fields, the scoreboard, the settings and
        /// the level are kept.
        /// </summary>
        public void ResetCurrentScoresAndTimes()
        {
            UnPauseLevel();
            ScoreOLD_WAY_OF_SCORING = 0;
            currentGamesScore = 0;
            currentGamesTime = 0.0f;
            FramesPlayedThisGo = 0;
            FramesCounter = 0;

            didFinishLevel = false;
            didDie = false;

            gameLevelState = GameLevelFlowState.Intro;
        }

        internal void OldPauseWasHere()
        {
        }
    }
}
