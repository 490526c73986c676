/*
 * Runs the separate debug console example program through ProgramRunner and checks the text it
 * prints. Each standard input line is one key press or a '?', and each '?' adds what the console
 * showed on the last frame. Space moves through the console's pages, and the arrow, digit and
 * letter keys act on the selected variable. The save test gives two runs the same folder, so the
 * second run reads what the first wrote.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The engine's debug console, driven through the stand-in's keyboard in the example program.
    /// </summary>
    public class DebugConsoleTests
    {
        static string Example()
        {
            // The example is looked for beside the test assembly, so it has to be in the test
            // output folder.
            return Path.Combine(AppContext.BaseDirectory, "DebugConsoleExample.dll");
        }

        [Fact]
        public void SpaceCyclesThePagesAndEnterRunsTheCommand()
        {
            string output = ProgramRunner.Run(Example(),
                "Keys.Space\n?\nKeys.Space\n?\nKeys.Enter\nKeys.Space\n?\nKeys.Space\n?\nKeys.Space\n?\n", ProgramRunner.NewSaveFolder());

            // Four headings give five pieces: an empty one before the first heading, then one per
            // page. Profiling is matched without its newline, so that piece starts with one. The
            // Output piece holds only the command's lines, so the last Space added nothing more.
            string[] pages = output.Split(new string[] { "Variables\n", "Commands\n", "Profiling", "Output\n" }, StringSplitOptions.None);
            Assert.Equal(5, pages.Length);
            Assert.Equal("Speed = 1.5\nLives = 3\nInvincible = False\n", pages[1]);
            Assert.Equal("CountRuns\n", pages[2]);
            Assert.Contains("Update Avg = ", pages[3]);
            Assert.Equal("Player: speed 1.5, lives 3\nCountRuns: ran 1 times\n", pages[4]);
        }

        [Fact]
        public void VariablesStepEditAndRevert()
        {
            string output = ProgramRunner.Run(Example(),
                "Keys.Space\nKeys.Right\nKeys.Right\nKeys.Down\nKeys.Left\n?\n" +
                "Keys.D1\nKeys.D2\nKeys.D3\nKeys.Back\nKeys.OemMinus\nKeys.D7\n?\nKeys.Enter\n?\n" +
                "Keys.D9\nKeys.Delete\nKeys.Down\nKeys.Right\nKeys.Q\nKeys.R\nKeys.Up\nKeys.D0\nKeys.OemPeriod\nKeys.D5\nKeys.Enter\n?\n",
                ProgramRunner.NewSaveFolder());

            // Right twice steps Speed from 1.5 to 1.7, and Down then Left takes Lives from 3 to 2.
            // Typed text shows with a trailing underscore, Back having removed the 3, and Enter on
            // 12-7 leaves Lives at 2.
            Assert.Equal("Variables\nSpeed = 1.7\nLives = 2\nInvincible = False\n" +
                         "Variables\nSpeed = 1.7\nLives = 12-7_\nInvincible = False\n" +
                         "Variables\nSpeed = 1.7\nLives = 2\nInvincible = False\n" +
                         "Variables\nSpeed = 0.5\nLives = 3\nInvincible = True\n", output);
        }

        [Fact]
        public void SaveWritesTheVariablesAndLoadGetsThemBack()
        {
            string saves = ProgramRunner.NewSaveFolder();
            ProgramRunner.Run(Example(), "Keys.Space\nKeys.Right\nKeys.Down\nKeys.D7\nKeys.Enter\nKeys.S\nKeys.Up\nKeys.R\n", saves);
            Assert.True(File.Exists(Path.Combine(saves, "SavedGames", "DebugConsoleExample", "DebugConsoleExample", "DebugConsoleVariables.xml")));

            // This run only opens the page, so Speed 1.6 and Lives 7 come from the file the first
            // run saved with S.
            string output = ProgramRunner.Run(Example(), "Keys.Space\n?\n", saves);

            Assert.Equal("Variables\nSpeed = 1.6\nLives = 7\nInvincible = False\n", output);
            Directory.Delete(saves, true);
        }
    }
}
