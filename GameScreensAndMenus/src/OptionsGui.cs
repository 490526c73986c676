/*
 * Builds the options menu as one focused GUIMenu with two segmented volume sliders, an On/Off
 * rumble slider and a text item for controls. Once the menu's content is loaded, it gets a
 * slide-in transition spaced by the font's line spacing.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using QualeTor;

namespace GameScreensAndMenus
{
    class OptionsGUI : GUI
    {
       internal  GUIMenu   menu;     

        internal OptionsGUI(Game game)
            : base(game)
        {
            defaultStringNameAndPath = @"HyperionSunset";  // key your Menu on this choice

            menu = new GUIMenu(100.0f, 220.0f, 23.0f);
            AddItem(menu);

            // Here's where we add the actual menu items.
            menu.AddMenuSliderWithGraphicalSegments("Volume", "Music Volume", 10, 10, 450);
            menu.AddMenuSliderWithGraphicalSegments("SoundEffects", "FX Volume", 10, 10, 450);
            // Index 0 is "On". OptionsScreen.GetRumbleIsAllowed treats a slider value of 0 as
            // rumble allowed, so this order matters.
            menu.AddMenuSliderWithStringValues("Rumble", "Rumble", 500, new string[] { "On", "Off" });
            menu.AddMenuTextItem("Controls", "Change Controls", null);

            SetFocus(menu);

            InitialiseReadyForDisplay();    // Must be called once everything has been added       
        }

        protected override  void  LoadContentDerived()
        {
            menu.LoadContent(contentManager);
            // This runs after the menu content loads because ChangeMenuPosition reads
            // defaultFont.LineSpacing.
            ChangeMenuPosition();
        }

        public void ChangeMenuPosition()
        {
            int height = defaultFont.LineSpacing;
            float targetX = 100.0f;
            // Items slide horizontally from x = -400 to x = 100. The delay and the duration are
            // given as proportions rather than frame counts.
            float startX = -400.0f;
            float delayProportion = 0.1f;
            float timeProportion = 0.3f;
            menu.SetTransitions(height, startX, targetX, delayProportion, timeProportion);
        }

        public void Hack_ChangeMenuPosition()
        {
            int height = defaultFont.LineSpacing;
            menu.ResizeAndPosition(height, 1.5f, new Vector2());
        }

        protected override  void  DrawDerived()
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
    }
}
