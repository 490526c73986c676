/*
 * Plays the built game as a separate process through ProgramRunner, with a script of pad controls
 * on standard input, and checks the text shown at marked points. Script turns each marker into a
 * control the game rejects, followed by a '?'. Screens cuts the output at those rejections into
 * named screens, and Play chains Script and Screens. Each run starts from a new save folder or one
 * that SaveWithLevelsCompleted fills with a written ScoreBoard. LoadSave reads the file back to
 * check what the game stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameScreensAndMenus;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game, started as the README starts it, with a scripted pad on standard input. In a
    /// script, "@name" shows the last frame's text under that name (see Screens).
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Runs past the logo to the title, where A leads on to the main menu; the first test walks
        /// the same steps with a '?' at each.
        /// </summary>
        const string ToMenu = "300\nA\n60\n";
        /// <summary>
        /// Main menu entries from top to bottom. Counting DPadDown presses from Play gives the
        /// target: two reach Options, three How to play, five Exit Game and six Unlock Game.
        /// </summary>
        const string MenuItems = "Play\nHigh Scores\nOptions\nHow to play\nCredits\nExit Game\nUnlock Game\n";

        internal static string GameDll()
        {
            // The tests are built in the same configuration as the game: .../bin/<Configuration>/net10.0/
            string configuration = Path.GetFileName(Path.GetDirectoryName(AppContext.BaseDirectory.TrimEnd('/')));
            // A base directory of .../bin/Release/net10.0/ gives Release, so the Release build of
            // the game is the one run.
            return Path.Combine(LevelPipelineTests.RepoRoot(), "GameScreensAndMenus", "bin", configuration, "net10.0", "GameScreensAndMenus.dll");
        }

        /// <summary>"@name" lines become an unknown control, whose message marks the place, then '?'.</summary>
        internal static string Script(string script)
        {
            // Multiline makes ^ and $ match at each line, so "@hud" alone on a line becomes "@hud"
            // and then "?". A marker sharing its line with other text is left unchanged.
            return System.Text.RegularExpressions.Regex.Replace(script, "^(@\\w+)$", "$1\n?", System.Text.RegularExpressions.RegexOptions.Multiline);
        }

        /// <summary>What each "@name" showed.</summary>
        internal static Dictionary<string, string> Screens(string output)
        {
            Dictionary<string, string> shown = new Dictionary<string, string>();
            // parts[0] is the text before the first marker and is skipped. Each later part holds
            // the marker name up to its first newline, then the frame text up to the next marker.
            // A repeated name keeps the later screen, and a part with no newline would make
            // Substring throw.
            string[] parts = output.Split(new string[] { "Unknown control: @" }, StringSplitOptions.None);
            for (int i = 1; i < parts.Length; i++)
            {
                int end = parts[i].IndexOf('\n');
                shown[parts[i].Substring(0, end)] = parts[i].Substring(end + 1);
            }
            return shown;
        }

        static Dictionary<string, string> Play(string script, string saves)
        {
            return Screens(ProgramRunner.Run(GameDll(), Script(script), saves));
        }

        static string SaveFile(string saves)
        {
            return Path.Combine(saves, "SavedGames", "GameScreensAndMenus", "OrganonGameSaves", "OrganonGameSaves.sav");
        }

        static string SaveWithLevelsCompleted(int levels)
        {
            string saves = ProgramRunner.NewSaveFolder();
            Directory.CreateDirectory(Path.GetDirectoryName(SaveFile(saves)));
            ScoreBoard board = new ScoreBoard();
            for (int level = 1; level <= levels; level++)
                board.AddScore(true, "Anon", level, 1000 + level);
            using (BinaryWriter writer = new BinaryWriter(File.Create(SaveFile(saves))))
                board.SaverFunction(writer);
            return saves;
        }

        static ScoreBoard LoadSave(string saves)
        {
            // Reads the file with the same ScoreBoard format, so scores the game stored can be
            // checked directly and not only on screen.
            ScoreBoard board = new ScoreBoard();
            using (BinaryReader reader = new BinaryReader(File.OpenRead(SaveFile(saves))))
                board.LoaderFunction(reader);
            return board;
        }

        [Fact]
        public void StartsThroughLogoAndTitleToTheMainMenuAndEndsAtTheEndOfInput()
        {
            // The '?' at the title adds no text, and the run ends when the script does, so the
            // output is only the menu.
            string output = ProgramRunner.Run(GameDll(), "300\n?\nA\n60\n?\n", ProgramRunner.NewSaveFolder());

            Assert.Equal(MenuItems, output);
        }

        [Fact]
        public void PlayWithNoScoreStartsLevelOneWithItsIntroThenTheHud()
        {
            Dictionary<string, string> shown = Play(ToMenu + "A\n100\n@intro\n100\n@hud\n", ProgramRunner.NewSaveFolder());

            // With no level completed, Play goes straight into level 1 rather than to the level
            // select that later tests reach.
            Assert.StartsWith("LEVEL\n01\nSTART\n", shown["intro"]);
            // the time played and the baddies left
            Assert.Equal("00:3\n001\n", shown["hud"]);
        }

        [Fact]
        public void HoldingFireWinsLevelOneScoresItSavesItAndTheNextRunGetsItBack()
        {
            string saves = ProgramRunner.NewSaveFolder();
            // A starts level 1, and "RightTrigger 30" holds fire until its one baddie is
            // destroyed.
            Dictionary<string, string> shown = Play(ToMenu + "A\n190\nRightTrigger 30\n@won\n200\n@next\n", saves);

            string[] won = shown["won"].Split('\n');
            // won[2] is the level line and won[7] to won[11] are the bonus and penalty lines.
            // won[12] is the total, the sum of won[4], won[6] and the 300 bonus; with 500 and 200
            // it would be 1000.
            Assert.Equal("Level 1 Complete", won[2]);
            // one baddie, destroyed once
            Assert.Equal(new string[] { "Baddie Bonus", "300", "Goodie Penalty", "0", "Your Score" }, new ArraySegment<string>(won, 7, 5).ToArray());
            int score = int.Parse(won[12]);
            Assert.Equal(int.Parse(won[4]) + int.Parse(won[6]) + 300, score);
            Assert.Equal(new string[] { "High Score", score.ToString() }, new ArraySegment<string>(won, 13, 2).ToArray());
            // The next level's intro follows the result screen without further input.
            Assert.StartsWith("LEVEL\n02\nSTART\n", shown["next"]);
            ScoreBoard loaded = LoadSave(saves);
            Assert.Equal(score, loaded.GetOverallTopScore(1));
            Assert.False(loaded.IsEmpty);

            // Second run: DPadDown and A open High Scores, B goes back, and DPadUp and A on Play
            // now open the level select at level 2, one past the completed level.
            shown = Play(ToMenu + "DPadDown\n10\nA\n60\n@scores\nB\n60\nDPadUp\n10\nA\n60\n@select\n", saves);

            Assert.Equal("Anon's Best\nOverall Best And Gamertag\nLevel 1\n" + score + "\nAnon\n" + score + "\nHighscores      Page \n1\n", shown["scores"]);
            Assert.Equal("Trial Mode level limit is 12\nUnlock game to play all 15\nLevel\n2\n", shown["select"]);
        }

        [Fact]
        public void CrashingThroughLevelTwoIsGameOverThenTheTitle()
        {
            // With level 1 completed, Play opens the select, A starts level 2, and with no
            // controls it ends in Game Over within 400.
            Dictionary<string, string> shown = Play(ToMenu + "A\n60\nA\n400\n@over\n300\n@title\nA\n60\n@menu\n", SaveWithLevelsCompleted(1));

            Assert.EndsWith("Game Over\n", shown["over"]);
            // After Game Over the title shows no text, as it does at start.
            Assert.Equal("", shown["title"]);
            Assert.Equal(MenuItems, shown["menu"]);
        }

        [Fact]
        public void LevelSelectPicksUpToTheFurthestLevelCappedAtTwelveInTrialMode()
        {
            Dictionary<string, string> shown = Play(ToMenu + "A\n60\n@select\nDPadRight\n10\n@right\nDPadLeft\n10\nDPadLeft\n10\n@left\n" +
                "B\n60\n@back\nA\n60\nDPadLeft\n10\nA\n100\n@level\n", SaveWithLevelsCompleted(13));

            // With 13 levels completed the select opens at 12, not 14, and Right cannot pass it,
            // while Left twice gives 10.
            Assert.Equal("Trial Mode level limit is 12\nUnlock game to play all 15\nLevel\n12\n", shown["select"]);
            Assert.EndsWith("Level\n12\n", shown["right"]);
            Assert.EndsWith("Level\n10\n", shown["left"]);
            Assert.Equal(MenuItems, shown["back"]);
            // A second Play from the menu opens at 12 again, so one Left and A start level 11.
            Assert.StartsWith("LEVEL\n11\nSTART\n", shown["level"]);
        }

        [Fact]
        public void StartPausesALevelAndBResumesIt()
        {
            // Four DPadDown presses go from Music Volume past FX Volume, Rumble and Change
            // Controls to Exit to main menu. "On" is Rumble's value line, not an item.
            Dictionary<string, string> shown = Play(ToMenu + "A\n200\nStart\n60\n@paused\nB\n60\n@resumed\n" +
                "Start\n60\nDPadDown\n10\nDPadDown\n10\nDPadDown\n10\nDPadDown\n10\nA\n200\n@exited\n", ProgramRunner.NewSaveFolder());

            Assert.Equal("Music Volume\nFX Volume\nRumble\nOn\nChange Controls\nExit to main menu\n", shown["paused"]);
            // After B the HUD is back, with the baddie still to destroy.
            Assert.Equal("00:8\n001\n", shown["resumed"]);
            Assert.Equal("", shown["exited"]);
        }

        [Fact]
        public void OptionsChangeRumbleAndBGoesBack()
        {
            // Two DPadDown presses reach Options in the main menu and two more reach Rumble inside
            // it, where DPadRight turns On to Off.
            Dictionary<string, string> shown = Play(ToMenu + "DPadDown\n10\nDPadDown\n10\nA\n60\n@options\n" +
                "DPadDown\n10\nDPadDown\n10\nDPadRight\n10\n@off\nB\n60\n@menu\n", ProgramRunner.NewSaveFolder());

            Assert.Equal("Music Volume\nFX Volume\nRumble\nOn\nChange Controls\n", shown["options"]);
            Assert.Equal("Music Volume\nFX Volume\nRumble\nOff\nChange Controls\n", shown["off"]);
            Assert.Equal(MenuItems, shown["menu"]);
        }

        [Fact]
        public void ControllerSetupSavesTheChosenSchemeTheFighterFliesWithItAndTheNextRunGetsItBack()
        {
            string saves = ProgramRunner.NewSaveFolder();
            // Options, then three DPadDown presses to Change Controls and A, open the controller
            // setup at its current scheme.
            string toSetup = ToMenu + "DPadDown\n10\nDPadDown\n10\nA\n60\nDPadDown\n10\nDPadDown\n10\nDPadDown\n10\nA\n60\n";
            // DPadRight moves Simple A to Simple B. Two B presses leave setup and options, two
            // DPadUp presses return to Play, and the right stick and trigger are then held in
            // level 1.
            Dictionary<string, string> shown = Play(toSetup + "@first\nDPadRight\n30\n@chosen\nB\n60\n@options\n" +
                "B\n60\nDPadUp\n10\nDPadUp\n10\nA\n190\nRightStickUp 60\nRightTrigger 60\n@flown\n", saves);

            Assert.EndsWith("Scheme\nSimple A\n", shown["first"]);
            Assert.EndsWith("Scheme\nSimple B\n", shown["chosen"]);
            Assert.StartsWith("Music Volume\n", shown["options"]);
            // In Simple B the right stick pitches the fighter (in Simple A it is the throttle that
            // takes it into level 1's baddie), so the fire misses and the baddie is left.
            Assert.EndsWith("\n001\n", shown["flown"]);
            using (BinaryReader reader = new BinaryReader(File.OpenRead(SaveFile(saves))))
            {
                // one board, with no scores, and then its scheme
                Assert.Equal(new int[] { 1, 0, (int)ControlScheme.SimpleB }, new int[] { reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32() });
            }

            // Only the save file carries the scheme into this run, so setup opening at Simple B
            // shows it was stored and read back.
            shown = Play(toSetup + "@again\n", saves);

            Assert.EndsWith("Scheme\nSimple B\n", shown["again"]);
        }

        [Fact]
        public void HowToPlayAndCreditsShowAndBGoesBack()
        {
            string down3 = "DPadDown\n10\nDPadDown\n10\nDPadDown\n10\n";
            // B returns with the cursor still on How to play, so one DPadDown reaches Credits.
            Dictionary<string, string> shown = Play(ToMenu + down3 + "A\n60\n@howto\nB\n60\n@menu\nDPadDown\n10\nA\n60\n@credits\nB\n60\n@back\n",
                ProgramRunner.NewSaveFolder());

            Assert.Equal("", shown["howto"]);
            Assert.Equal(MenuItems, shown["menu"]);
            Assert.Equal("Alan Example\nBrian Example\nCarl Example\n", shown["credits"]);
            Assert.Equal(MenuItems, shown["back"]);
        }

        [Fact]
        public void ExitGameEndsTheProgram()
        {
            Dictionary<string, string> shown = Play(ToMenu + "DPadDown\n10\nDPadDown\n10\nDPadDown\n10\nDPadDown\n10\nDPadDown\n10\n@exit\nA\n60\n@after\n",
                ProgramRunner.NewSaveFolder());

            Assert.Equal(MenuItems, shown["exit"]);
            // A on Exit Game ends the program before the @after marker, so no screen is recorded
            // under that name.
            Assert.False(shown.ContainsKey("after"));
        }

        [Fact]
        public void UnlockGameIsOfferedInTrialModeAndBuysNothing()
        {
            string down6 = "DPadDown\n10\nDPadDown\n10\nDPadDown\n10\nDPadDown\n10\nDPadDown\n10\nDPadDown\n10\n";
            // Unlock Game leaves the menu as it was, and six DPadUp presses back to Play show the
            // trial limit still applies.
            Dictionary<string, string> shown = Play(ToMenu + down6 + "A\n60\n@bought\nDPadUp\n10\nDPadUp\n10\nDPadUp\n10\nDPadUp\n10\nDPadUp\n10\nDPadUp\n10\nA\n60\n@play\n",
                SaveWithLevelsCompleted(13));

            Assert.Equal(MenuItems, shown["bought"]);
            Assert.StartsWith("Trial Mode level limit is 12\n", shown["play"]);
        }

        [Fact]
        public void ScoreBoardKeepsTheBestScoreOfALevel()
        {
            ScoreBoard board = new ScoreBoard();
            board.AddScore(true, "Anon", 3, 5000);
            // The lower second score for level 3 must not replace the 5000.
            board.AddScore(true, "Anon", 3, 4000);

            Assert.Equal(5000, board.GetOverallTopScore(3));
        }
    }
}
