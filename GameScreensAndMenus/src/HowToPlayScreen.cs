/*
 * Shows one full-screen help image and goes back to the menu screen when any joypad presses
 * cancel. The font and image are loaded in the constructor through the inherited content manager.
 * Each draw clears the screen to black and draws the panel at the top-left corner; the transition
 * and screen-change hooks do nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
 
namespace GameScreensAndMenus
{
    class HowToPlayScreen : Screen
    {
        SpriteFont hypFont;
        Texture2D howToPlayPanel;

        public HowToPlayScreen()
        {
            hypFont = contentManager.Load<SpriteFont>("HyperionSunset");
            howToPlayPanel = contentManager.Load<Texture2D>("HelpScreen");
        }

        private void BackToMainMenu()
        {
            // The cancel sound plays before the screen change is requested.
            AudioManager.PlayMenuCancelSound();
            ScreenManager.RequestScreenChange(ScreenNames.MenuScreen);
        }


        public override void OnScreenChangeEnterDerived(GameTime gameTime)
        {
        }

        public override void OnScreenChangeExitDerived(GameTime gameTime)
        {
        }

        public override void TransitionOutBeginning(GameTime gameTime)
        {
        }

        public override void TransitionInEnded(GameTime gameTime)
        {
        }

        public override void UpdateScreen_NotIncludingTransitions(GameTime gameTime)
        {
            // A cancel from any joypad counts, not just one from the active profile's pad.
            if (OrganonInput.AnyJoypad.uiInfo.CancelPressed)
            {
                BackToMainMenu();
            }
        }

        public override void DrawScreen(GameTime gameTime)
        {
            graphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();
            // A white tint draws the image with its own colours.
            spriteBatch.Draw(howToPlayPanel, Vector2.Zero, Color.White);
            spriteBatch.End();
        }
    }
}
