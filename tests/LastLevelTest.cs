/*
 * Runs the whole game in this process against a scripted console, after saving a winning score for
 * each of levels 1 to 14 and freshly building the level pack. It then checks the text printed for
 * the screens the script marks: level select offers level 15, the win ends on the congratulations,
 * and the title and main menu follow. Trial mode is switched off only for the run, and afterwards
 * the game's starting baddie count is read back by reflection.
 */
using System;
using System.IO;
using System.Reflection;
using GameScreensAndMenus;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game run in this process, as Program.Main runs it, so that the test itself can set the
    /// stand-in's trial mode off (the only way the unpaid game gets past level select's limit).
    /// </summary>
    public class LastLevelTest
    {
        [Fact]
        public void WinningTheLastLevelShowsTheCongratulationsThenTheTitle()
        {
            // Only a fresh path is returned here; the folder itself comes into being when the
            // nested save folder below is created.
            string saves = ProgramRunner.NewSaveFolder();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", saves);
            string saveFolder = Path.Combine(saves, "SavedGames", Assembly.GetEntryAssembly().GetName().Name, "OrganonGameSaves");
            Directory.CreateDirectory(saveFolder);
            ScoreBoard board = new ScoreBoard();
            // One winning score of 1000 for each of levels 1 to 14, so the select screen below is
            // expected to offer level 15.
            for (int level = 1; level <= 14; level++)
                board.AddScore(true, "Anon", level, 1000);
            using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(saveFolder, "OrganonGameSaves.sav"))))
                board.SaverFunction(writer);
            // The level pack is built into Content beside the test binaries before Game1 starts.
            ContentBuild.Build(Path.Combine(AppContext.BaseDirectory, "OrganonMulitLevelFileImporter.dll"),
                Path.Combine(LevelPipelineTests.RepoRoot(), "GameScreensAndMenus", "Content", "LevelsMegaFile.orm"),
                Path.Combine(AppContext.BaseDirectory, "Content", "LevelsMegaFile.xnb"));

            Guide.SimulateTrialMode = false;
            // Kept so the finally block can give the console back even if Run throws.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // The @ lines in the script line up with the keys read from the captured output below:
            // select, won, title and menu.
            Console.SetIn(new StringReader(GameTests.Script("300\nA\n60\nA\n60\n@select\nA\n190\nRightTrigger 300\n@won\n300\n@title\nA\n60\n@menu\n")));
            Console.SetOut(output);
            try
            {
                using (Game1 game = new Game1())
                {
                    game.Run();
                }
            }
            finally
            {
                Console.SetOut(console);
                // Set back to true so later tests in this process run with trial mode on again.
                Guide.SimulateTrialMode = true;
            }
            System.Collections.Generic.Dictionary<string, string> shown = GameTests.Screens(output.ToString());

            Assert.Equal("Level\n15\n", shown["select"]);
            Assert.EndsWith("CONGRATULATIONS\n", shown["won"]);
            Assert.Equal("", shown["title"]);
            Assert.Equal("Play\nHigh Scores\nOptions\nHow to play\nCredits\nExit Game\n", shown["menu"]);
            // The level's own starting baddie count, which the spawn rate is measured against.
            object settings = typeof(Game1).Assembly.GetType("GameScreensAndMenus.World.GameWorld").GetField("GameplaySettings").GetValue(null);
            // The reflected field is static, hence GetValue(null).
            Assert.Equal(18, ((GameScreensAndMenus.World.GameplayTweakables)settings).StartingNumberOfBaddieBlocks);
        }
    }
}
