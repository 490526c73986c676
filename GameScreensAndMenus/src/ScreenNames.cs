/*
 * Identifies each screen the game can switch to; zero means none is chosen yet.
 */
namespace GameScreensAndMenus
{
    enum ScreenNames
    {
        NoScreenSetYet = 0,
        InitialLoadStartScreen = 1,
        TitleScreen = 2,
        MenuScreen = 3,
        OptionsScreen = 4,
        OptionsControllerSetupScreen = 5,
        PlayLevelScreen = 6,
        PlayLevelOptionsScreen = 7,
        HighScoreScreen = 8,
        EndCreditsScreen = 9,
        HowToPlayScreen = 10,
        LevelSelectScreen = 11
    }
}
