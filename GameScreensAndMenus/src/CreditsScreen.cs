/*
 * Shows a credits screen: three names centred horizontally over the title cubes, and a return to
 * the main menu when any joypad presses cancel. On entry, a camera angle change is handed to the
 * shared title cubes. The update that runs in every transition state does nothing, so input is
 * checked only outside transitions.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace GameScreensAndMenus
{
    class CreditsScreen : Screen
    {
        private SpriteFont hypFont;
    

        public CreditsScreen()
        {
            hypFont = contentManager.Load<SpriteFont>("HyperionSunset");
           
        }
        
       public override void UpdateScreen_AllTransitionStates(GameTime gameTime, ScreenTransitionState transitionState)
        {
          
        }

        private void BackToMainMenu()
        {
            // Plays the cancel sound, then asks the screen manager for the main menu.
            AudioManager.PlayMenuCancelSound();
            ScreenManager.RequestScreenChange(ScreenNames.MenuScreen);
            return;
        }
    
        public override void OnScreenChangeEnterDerived(GameTime gameTime)
        {
            float iAngleDegrees360 = MathHelper.ToRadians(20.0f);
            float iAngleRadian = iAngleDegrees360 / 60.0f;
            float iTransitionChangeCameraAngleAmountTimePeriod = 0;
            iAngleDegrees360 = iTransitionChangeCameraAngleAmountTimePeriod;
       
            ScreenManager.TitleCubes.Director_ChangeCameraAngle(-iAngleDegrees360, iAngleRadian);
        }
        public override void OnScreenChangeExitDerived(GameTime gameTime)
        {
           
        }

        public override void TransitionOutBeginning(GameTime gameTime)
        {
        }

        public override void UpdateScreen_NotIncludingTransitions(GameTime gameTime)
        {
            // AnyJoypad returns the first of the four pads with any button or direction pressed,
            // or pad one if none is, so cancel on any pad leaves this screen.
            Joypad joypad = OrganonInput.AnyJoypad;
            if (joypad.uiInfo.CancelPressed)
            {
                BackToMainMenu();

            }
        }


        public override void DrawScreen(GameTime gameTime)
        {
            // The cubes are drawn before the sprite batch begins, so the text lands over them.
            Screen.graphicsDevice.Clear(Color.Black);
            ScreenManager.TitleCubes.Draw(
                           graphicsDevice);

  
            float centreX = Screen.graphicsDevice.Viewport.Width * 0.5f;
            string line1 = "Alan Example";
            string line2 = "Brian Example";
            string line3 = "Carl Example";
            // Half of each line's measured size becomes its origin, so each line is centred on the
            // viewport's horizontal middle whatever its length.
            Vector2 origin1 =  this.hypFont.MeasureString(line1) * 0.5f;
            Vector2 origin2 = this.hypFont.MeasureString(line2) * 0.5f;
            Vector2 origin3 = this.hypFont.MeasureString(line3) * 0.5f;


            spriteBatch.Begin();
            // Rows sit at y = 205, 260 and 315, that is 205 plus 55 per row.
            float yStart = 205.0f;
            float lineSpacing = 55.0f;
            float scaling = 1.0f;
            spriteBatch.DrawString(this.hypFont, line1,
                    new Vector2(centreX, yStart + lineSpacing*0),
                    GUITextColour.Selected(), 0.0f,
                    origin1, scaling,
                    SpriteEffects.None, 0.5f);

            spriteBatch.DrawString(this.hypFont, line2,
                    new Vector2(centreX, yStart + lineSpacing*1),
                    GUITextColour.Selected(), 0.0f,
                    origin2, scaling,
                    SpriteEffects.None, 0.5f);

            spriteBatch.DrawString(this.hypFont, line3,
                    new Vector2(centreX, yStart + lineSpacing*2),
                    GUITextColour.Selected(), 0.0f,
                    origin3, scaling,
                    SpriteEffects.None, 0.5f);

            spriteBatch.End();
        }

    }
}
