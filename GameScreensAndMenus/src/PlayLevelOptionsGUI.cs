using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using GameScreensAndMenus;

namespace GameScreensAndMenus
{
    /// <summary>
    /// The options menu panel: one vertical menu holding two volume sliders, a rumble on/off slider
    /// and two text rows.
    /// </summary>
    class PlayLevelOptionsGUI  : GUI
    {
        internal GUIMenu menu;

        internal PlayLevelOptionsGUI(Game game)
            : base(game)
        {
            // This font path is what makes the base load defaultFont, which LoadContentDerived and
            // ChangeMenuPosition need.
            defaultStringNameAndPath = "HyperionSunset";

            menu = new GUIMenu(100, 220, 23);

            this.AddItem(menu);
        
            // Add the items to the menu
            menu.AddMenuSliderWithGraphicalSegments("Volume", "Music Volume", 10, 10, 450);
            menu.AddMenuSliderWithGraphicalSegments("SoundEffects", "FX Volume", 10, 10, 450);
            // The order "On", "Off" fixes the slider values the screen reads: 0 is On.
            menu.AddMenuSliderWithStringValues("Rumble", "Rumble", 500, "On", "Off");
			menu.AddMenuTextItem("Controls", "Change Controls", null);
            menu.AddMenuTextItem("ReturnToMainMenu", "Exit to main menu", null);
            
            // The menu is the only item and takes focus, so all joypad input goes to it.
            SetFocus(menu);

            // Everything has been initialised to the 'off-screen'
            // so get them ready to be transitioned in
            InitialiseReadyForDisplay();

         
        }

        protected override void LoadContentDerived()
        {
            // Positions are set only after content loads, since they use the font's line spacing
            // as row height.
            menu.LoadContent(contentManager);

            ChangeMenuPosition();
        }

        public void ChangeMenuPosition()
        {
            int cellHeight = defaultFont.LineSpacing;
            float startingX = 100;

            int transitionOutFinalX = 400;
            // The menu moves in from x = -400 to x = 100; the transition speeds are times per
            // screen width, the way out being three times as slow as the way in.
            float startingX2 = -transitionOutFinalX;

            float transInSpeed = 0.1f; // number of seconds it should take to travel 1 screen
            float transOutSpeed = 0.3f; // number of seconds it should take to travel 1 screen

            menu.SetTransitions(cellHeight, startingX2, startingX, transInSpeed, transOutSpeed);
        }

        public void Hack_ChangeMenuPosition()
        {
            int cellHeight = defaultFont.LineSpacing;
            menu.ResizeAndPosition(cellHeight, 1.5f, Vector2.Zero);
        }

        public void SetMenuPositionToFirstItem()
        {
            menu.SetMenuPositionToFirst();
        }

        protected override void DrawDerived()
        {
       
        }

        // impementations of the events the menu can raise
        private void ActivateTransitIn(Object sender, EventArgs arg)
        {
            StartTransitionIn(40);
        }

        private void ActivateTransitOut(Object sender, EventArgs arg)
        {
            StartTransitionOut(40);
        }

    }
}
