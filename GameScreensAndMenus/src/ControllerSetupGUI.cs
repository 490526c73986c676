/*
 * Builds the menu panel for the controller-setup screen: the constructor creates one GUIMenu with
 * a single slider that steps through six scheme labels, gives it focus and readies the GUI for
 * display. When content loads, the menu's slide-in transition is set up. The owning screen finds,
 * hooks and reads the slider by its key string.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GameScreensAndMenus
{
    class ControllerSetupGUI : GUI
    {
        internal GUIMenu menu;

        internal ControllerSetupGUI(Game game) : base(game)
        {
            defaultStringNameAndPath = "HyperionSunset";

            menu = new GUIMenu(100.0f, 100.0f,23.0f);
            this.AddItem(menu);

            // The key "ControlScheme" is how the screen later looks this slider up; the label
            // order gives slider values 0 to 5, which the screen decodes to schemes in the same
            // order.
            menu.AddMenuSliderWithStringValues("ControlScheme", "Scheme",300, true, new string[] { "Simple A", "Simple B", "Advanced A", "Advanced B", "Advanced C", "Advanced D" });
         
            SetFocus(menu);

            InitialiseReadyForDisplay();
        }

        protected override void LoadContentDerived()
        {
            menu.LoadContent(contentManager);

            this.ChangeMenuPosition();
            
        }

        public void ChangeMenuPosition()
        {
            // Reads the font's line spacing, so this only works after content is loaded; the menu
            // starts offset by -400, slides to x = 100, begins after 0.1 and takes 0.3, in the
            // units SetTransitions uses.
            int lineSpacing = defaultFont.LineSpacing;
            float finalDestinationX = 100.0f;
            float startingPointXFactor = -400.0f;
            float animationStartDelay = 0.1f;
            float animationTakesThisLong = 0.3f;

            menu.SetTransitions(lineSpacing, startingPointXFactor, finalDestinationX, animationStartDelay, animationTakesThisLong);  
        }

        public void Hack_ChangeMenuPosition()
        {
            int lineSpacing = defaultFont.LineSpacing;
            Vector2 centre = new Vector2();
            menu.ResizeAndPosition(lineSpacing, 1.5f, centre);

        }

        protected override void DrawDerived()
        {
           
        }

        void ActivateTransitIn(object sender, EventArgs arg)
        {
            int iNumberOfTransitionInFrames = 40;
            StartTransitionIn(iNumberOfTransitionInFrames);
        }
        void ActivateTransitOut(object sender, EventArgs arg)
        {
            int iNumberOfTransitionOutFrames = 40;
            StartTransitionOut(iNumberOfTransitionOutFrames);
        }
    }
}
