/*
 * Builds the main menu screen. The constructor adds the menu items by key and label and gives the
 * menu focus. Once content loads, the menu sizes its rows from the font's line spacing and sets
 * its slide-in and slide-out timings. Later calls can add a late entry with its own handler or
 * remove the Buy entry.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameScreensAndMenus
{
    internal class MainMenuGUI : GUI
    {
        internal GUIMenu menu;

        internal MainMenuGUI(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            defaultStringNameAndPath = "HyperionSunset";
            menu = new GUIMenu(100.0f, 220f, 23f);
            AddItem(menu);


            menu.AddMenuTextItem("Play", "Play", null);
            menu.AddMenuTextItem("Highscore", "High Scores", null);
            menu.AddMenuTextItem("Options", "Options", null);


            menu.AddMenuTextItem("HowToPlay", "How to play", null);
            menu.AddMenuTextItem("Credits", "Credits", null);
            menu.AddMenuTextItem("Exit", "Exit Game", null);
            menu.AddMenuTextItem("Buy", "Unlock Game", null);

            SetFocus(menu);

            InitialiseReadyForDisplay();
        }


        protected override void LoadContentDerived()
        {
             


            menu.LoadContent(contentManager);

            // This reads defaultFont.LineSpacing, so it has to run after the font is available,
            // which is why it follows content loading.
            ChangeMenuPosition();
        }

        public void ChangeMenuPosition()        
        {
            
            int yIncrement = defaultFont.LineSpacing;
            float yStart = 100;


            // The menu is positioned with an offset of -400 in X and set to take 0.1 s to
            // transition in and 0.3 s to transition out.
            float extraRegionX = -400f;

            float timeToTakeToTransitionInSeconds = 0.1f;
            float timeToTakeToTransitionOutSeconds = 0.3f;

            menu.SetTransitions(yIncrement, extraRegionX, yStart, timeToTakeToTransitionInSeconds, timeToTakeToTransitionOutSeconds);
          
        }

        public void Hack_ChangeMenuPosition()
        {
            int yIncrement = defaultFont.LineSpacing;
            menu.ResizeAndPosition(yIncrement, 1.5f, Vector2.Zero);
        }

        protected override void DrawDerived()
        {
           

        }

        void ActivateTransitIn(object sender, EventArgs arg)
        {
            StartTransitionIn(40);
        }

        void ActivateTransitOut(object sender, EventArgs arg)
        {
            StartTransitionOut(40);
        }

        internal void Hack_HookUpAmenuWithASound(MenuItemEventHandler eventHandler)
        {
            menu.AddMenuTextItem("LateEntry", eventHandler);
        }

        /// <summary>
        /// The selection is reset to the first entry after the removal, so it does not stay on the
        /// entry that was taken out.
        /// </summary>
        internal void RemoveBuyOption()
        {
            menu.RemoveMenuTextItem("Buy");
            menu.SetMenuPositionToFirst();
        }

      


    }
}
