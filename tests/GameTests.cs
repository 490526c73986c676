using System;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game, started as the README starts it, with a scripted pad on standard input.
    /// </summary>
    public class GameTests
    {
        internal static string GameDll()
        {
            // The tests are built in the same configuration as the game: .../bin/<Configuration>/net10.0/
            string configuration = Path.GetFileName(Path.GetDirectoryName(AppContext.BaseDirectory.TrimEnd('/')));
            return Path.Combine(LevelPipelineTests.RepoRoot(), "004_GameScreensAndMenus", "bin", configuration, "net10.0", "GameScreensAndMenus.dll");
        }

        [Fact]
        public void StartsThroughLogoAndTitleToTheMainMenuAndEndsAtTheEndOfInput()
        {
            string output = ProgramRunner.Run(GameDll(), "300\nA\n60\n?\n", ProgramRunner.NewSaveFolder());

            Assert.Equal("Play\nHigh Scores\nOptions\nHow to play\nCredits\nExit Game\nUnlock Game\n", output);
        }
    }
}
