/*
 * Shows the player's best score and the overall best score for each level, fifteen rows per page,
 * with a one-slider GUI that picks the page. Entering the screen rebuilds the displayable list
 * from the global scoreboard, sizes the slider to the page count and starts the GUI transition.
 * Each draw clears to black, draws the title cubes, the current page of rows and then the GUI. The
 * page shown is read back from the slider named "HighscorePageNum" on every draw, so the screen
 * and HighScoreQuickGUI must use the same name. Cancel on any joypad plays the cancel sound and
 * requests the main menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameScreensAndMenus
{
    internal class HighScoreScreen :Screen
    {
        //fields
        const int NumberOfRecordsThatFitOnTheScreen = 15;
        bool canGetScores = false;
        SpriteFont font = null;
        HighScoreQuickGUI gui;
        List<DisplayHighScoresRecord> compiledHighScores = null;

     
        
        //constructor
        public HighScoreScreen()
        {
            // Uses the contentManager and spriteBatch from the Screen base; the GUI is loaded with
            // that same spriteBatch.
            font = contentManager.Load<SpriteFont>("HyperionSunset");
            gui = new HighScoreQuickGUI(Game1.globalGame);
            gui.LoadContent(spriteBatch);
        }

        public override void UpdateScreen_AllTransitionStates(GameTime gameTime, ScreenTransitionState transitionState)
        {
            // The GUI takes joypad input only while this screen holds focus and has fully arrived,
            // so the page slider cannot move during a transition.
            bool has_transit_in = (transitionState == ScreenTransitionState.Arrived);
            gui.UpdateFromMultipleJoypads(HasControlFocus && has_transit_in);
        }

        private void HaveChosenExit(object o, EventArgs ea)
        {
            ScreenManager.EndGame();
        }

        void BackToMainMenu()
        {
            AudioManager.PlayMenuCancelSound();
            ScreenManager.RequestScreenChange(ScreenNames.MenuScreen);
        }

        /// <summary>
        /// Called when switching to this screen.
        /// </summary>  
        public override void OnScreenChangeEnterDerived(GameTime gameTime)
        {
            float angle = MathHelper.ToRadians(10);
            // Tilts the title cube camera by minus 10 degrees, with a sixtieth of that angle as
            // the second argument.
            ScreenManager.TitleCubes.Director_ChangeCameraAngle(-angle, angle / 60f);

            int number_of_transitions = NumberOfTransitionInFrames;

            this.canGetScores = !Game1.GameGlobal.GameState.scoreBoard.IsEmpty;
            this.compiledHighScores = GetHighScoresFromScoreBoard();
            // Pages are rounded up: 31 records give 31 / 15 = 2 with remainder 1, so 3 pages. An
            // empty list gives 0 pages.
            int number_of_pages = this.compiledHighScores.Count / NumberOfRecordsThatFitOnTheScreen;
            if (this.compiledHighScores.Count % NumberOfRecordsThatFitOnTheScreen != 0)
            {
                number_of_pages++;
            }
            GUIMenuSlider sliderHighScorePageNum = gui.menu.GetSlider("HighscorePageNum");
            if (sliderHighScorePageNum != null)
            {
                // The slider is reset to the page count with value 1 on every entry, so the first
                // page shows each time.
                sliderHighScorePageNum.Hack_SetSliderRangeAndCurrentValue(number_of_pages, 1);
            }

            // The GUI transition is given twice the screen's transition-in frame count;
            // TransitionOutBeginning doubles the out count the same way.
            gui.StartTransitionIn(number_of_transitions * 2);
        }

        /// <summary>
        /// Called when leaving this screen.
        /// </summary>
        public override void OnScreenChangeExitDerived(GameTime gameTime)
        {

        }

        /// <summary>
        /// Called when beginnning transition out to spawn a new screen
        /// </summary>
        public override void TransitionOutBeginning(GameTime gameTime)
        {
            int number_of_trans_frames = NumberOfTransitionOutFrames;
            gui.StartTransitionOut(number_of_trans_frames * 2);
        }

        /// <summary>
        /// Allows the screen to run logic, such as updating the world,
        /// processing input, etc.
        /// </summary>
        public override void UpdateScreen_NotIncludingTransitions(GameTime gameTime)
        {
            if (OrganonInput.AnyJoypad.uiInfo.CancelPressed)
            {
                BackToMainMenu();
            }
        }

        /// <summary>
        /// This is called when the screen should draw itself.
        /// </summary>
        public override void DrawScreen(GameTime gameTime)
        {
            graphicsDevice.Clear(Color.Black);

            ScreenManager.TitleCubes.Draw(graphicsDevice);

            Hack_DrawScoreboard();

            gui.Draw();
        }

        private void Hack_DrawScoreboard()
        {
            string gamer_name = OrganonInput.GetGamertagOfActiveProfile();
            Color col = GUITextColour.NotSelected();
            int page = GetHighscorePageNumber();

            if (OrganonInput.IsAnonymous)
            {
                gamer_name = "Anon";
            }
            float scale = 0.6f;
            // The column offsets already include x and are added to x again when drawn. The level
            // label therefore sits at 96 and the other columns at 297, 627 and 1062.
            float x = 96f;
            float y = 140f;
            float x_offset1 = 105f + x;
            float x_offset2 = 435f + x;
            float x_offset3 = 870f + x;
            float recordHeight = 60;

            spriteBatch.Begin();
            Hack_DrawCompiledHighScoresHeading(gamer_name, x, y, scale, x_offset1, x_offset2, col);
            int num_of_crecords = Hack_GetNumberOfCompiledHighScoresRecords();
            for (int i = 0; i < NumberOfRecordsThatFitOnTheScreen; i++)
            {
                // Maps the on-screen row to an index in the compiled list; on page index 1, row 0
                // is record 15. Rows past the end of the list are not drawn, so the last page can
                // be short.
                int i_add = i + page * NumberOfRecordsThatFitOnTheScreen;
                if (i_add < num_of_crecords)
                {
                    // Rows start one recordHeight below the heading and step by 50 * scale = 30
                    // pixels, so row i sits at y = 200 + 30i.
                    Hack_DrawCompiledHighScoresRecord(i_add, x, y + recordHeight + 50f * scale * i, scale, x_offset1, x_offset2, x_offset3, col);
                }
            }
            spriteBatch.End();
        }

        private int GetHighscorePageNumber()
        {
            int result = 0;
            GUIMenuSlider sliderHighScorePageNum = gui.menu.GetSlider("HighscorePageNum");
            if (sliderHighScorePageNum != null)
            {
                // The slider counts pages from 1. Subtracting 1 gives the zero-based page, and a
                // missing slider or a value below 1 falls back to page 0.
                result = sliderHighScorePageNum.GetNumericSliderValue() - 1;
            }
            if (result < 0)
            {
                result = 0;
            }
            return result;
        }

        private int Hack_GetNumberOfCompiledHighScoresRecords()
        {
            if (compiledHighScores == null) { return 0; }
            else { return compiledHighScores.Count; }
        }

        private void Hack_DrawCompiledHighScoresHeading(string gamerName, float x, float y, float scale, float x_offset1, float x_offset2, Color col)
        {
            // The player's heading sits at x, and the overall heading at x + x_offset2, above each
            // row's overall gamertag column.
            spriteBatch.DrawString(font, gamerName + "'s Best", new Vector2(x, y), col,
                0f, Vector2.Zero, scale, SpriteEffects.None, 0.5f);
            spriteBatch.DrawString(font, "Overall Best And Gamertag", new Vector2(x + x_offset2, y), col,
                0f, Vector2.Zero, scale, SpriteEffects.None, 0.5f);
        }

        private void Hack_DrawCompiledHighScoresRecord(int i, float x, float y, float scale, float x_offset1, float x_offset2, float x_offset3, Color col)
        {
            if (compiledHighScores == null)
            {
                return;
            }
            // Out-of-range indices are clamped to the nearest end of the list.
            if (i < 0) { i = 0; }
            if (i >= compiledHighScores.Count) { i = compiledHighScores.Count - 1; }

            string gamer_name = compiledHighScores[i].overallGamerName;
            // Anonymous overall record holders are shown as "Anon", as the anonymous local player
            // is in the heading.
            if (compiledHighScores[i].overallGamerIsAnon) { gamer_name = "Anon"; }

            // The level label comes from the list index, so record i is shown as level i + 1.
            spriteBatch.DrawString(font, "Level " + (i + 1).ToString(), new Vector2(x, y), col,
                0f, Vector2.Zero, scale, SpriteEffects.None, 0.5f);
            spriteBatch.DrawString(font, compiledHighScores[i].yourScore.ToString(), new Vector2(x + x_offset1, y), col,
                0f, Vector2.Zero, scale, SpriteEffects.None, 0.5f);
            spriteBatch.DrawString(font, gamer_name, new Vector2(x + x_offset2, y), col,
                0f, Vector2.Zero, scale, SpriteEffects.None, 0.5f);
            spriteBatch.DrawString(font, compiledHighScores[i].overallTopScore.ToString(), new Vector2(x + x_offset3, y), col,
                0f, Vector2.Zero, scale, SpriteEffects.None, 0.5f);

        }

        private List<DisplayHighScoresRecord> GetHighScoresFromScoreBoard()
        {
            // Passes whether the active profile is anonymous and its gamertag into the scoreboard
            // compilation.
            var v = Game1.GameGlobal.GameState.scoreBoard.CompileScoreboardsIntoDisplayableList(OrganonInput.IsAnonymous, OrganonInput.GetGamertagOfActiveProfile());
            return v;
        }
    }



    //----------
    internal class HighScoreQuickGUI : GUI
    {
        /// <summary>
        /// The only menu in this GUI, exposed so HighScoreScreen can find the page slider by name.
        /// </summary>
        internal GUIMenu menu;
        internal HighScoreQuickGUI(Game game)
            : base(game)
        {
            defaultStringNameAndPath = "HyperionSunset";
            menu = new GUIMenu(96, 60, 23);
            this.AddItem(menu);
            // HighScoreScreen looks up the name "HighscorePageNum". The 1-to-10 range set here is
            // replaced by the real page count each time the screen is entered.
            menu.AddMenuSliderWithNumericValues("HighscorePageNum", "Highscores      Page ", 1, 10, 1, 780);
            this.SetFocus(menu);
            this.InitialiseReadyForDisplay();
        }

        protected override void LoadContentDerived()
        {
            menu.LoadContent(this.contentManager);
            // Runs after the menu has loaded its content, and reads defaultFont.LineSpacing, so it
            // needs the default font loaded first.
            ChangeMenuPosition();
        }

        public void ChangeMenuPosition()
        {
            int LineSpacing = defaultFont.LineSpacing;
            float xAdd = 100;
            float xSub = -400;
            float startSlideInLine = 0.1f;
            float startSlideOutLine = 0.3f;
            // Line spacing comes from the default font; the offsets and slide start values are
            // passed to the menu unchanged.
            menu.SetTransitions(LineSpacing, xSub, xAdd, startSlideInLine, startSlideOutLine);
        }

        public void Hack_ChangeMenuPosition()
        {
            int LineSpacing = defaultFont.LineSpacing;
            menu.ResizeAndPosition(LineSpacing, 1.5f, new Vector2());
        }

        void ActivateTransitIn(object sender, EventArgs arg)
        {
            // The event-handler signature lets these be attached to events; each one starts a
            // 40-frame transition.
            this.StartTransitionIn(40);
        }

        void ActivateTransitOut(object sender, EventArgs arg)
        {
            this.StartTransitionOut(40);
        }
    }
}
