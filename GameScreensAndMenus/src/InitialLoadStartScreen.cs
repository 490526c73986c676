namespace GameScreensAndMenus
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using QualeTor;

    /// <summary>
    /// A normal-mapped logo fades in and out while loading runs, and the screen moves to the title
    /// screen once loading has finished and four seconds have passed.
    /// </summary>
    class InitialLoadStartScreen : Screen
    {

        Texture2D logo;
        Texture2D logoNormalMap;
        long startTime;
        TimeSpan firstUpdateTime;
        bool haveMadeFirstUpdate;

        long frameCounter;

        Curve fadeCurve;

        CycleFloat reflectionSpeed;

        public InitialLoadStartScreen()
            : base()
        {
            logo = null; // this scrren should be the load game start screen, and once it's loaded, it waits for the first gamer event (initial input) then goes to the main menu
            logoNormalMap = null;
            // Uses contentManager, so Screen.InitialiseGlobals has to run before this constructor.
            LoadLogo();
            startTime = 0;
            fadeCurve = new Curve();
            // A scale of 1 makes each fade take one second; the time axis is in seconds.
            float zero = 1;
            float timeOffset = 0;

            // fade in
            fadeCurve.Keys.Add(new CurveKey(timeOffset + (0f * zero), 0f));  // 0, 0 
            fadeCurve.Keys.Add(new CurveKey(timeOffset + (1f * zero), 1f));  // 1, 1 
            // keep
            float fadeOutDelay = 2.5f;
            fadeCurve.Keys.Add(new CurveKey(timeOffset + fadeOutDelay, 1f));   // 2.5, 1 
            // fade out
            fadeCurve.Keys.Add(new CurveKey(timeOffset + fadeOutDelay + (1f * zero), 0f));  // 3.5, 0 
            // linger
            fadeCurve.Keys.Add(new CurveKey(timeOffset + 10f, 0f));  // 10, 0  - linger


            // Beyond the last key at 10 s the curve holds at 0, so the logo stays hidden.
            fadeCurve.PostLoop = CurveLoopType.Constant;  // when finished we stay faded out

            firstUpdateTime = new TimeSpan();
            haveMadeFirstUpdate = false;

            frameCounter = 0;

            // The light rotates through a full circle at 0.05 rad per update, about 2 s per turn
            // at 60 updates per second.
            reflectionSpeed = new CycleFloat(0, MathHelper.TwoPi, 0.05f, LoopType.Loop);

        }

        void LoadLogo()
        {
            logo = contentManager.Load<Texture2D>("QuataTro");
            logoNormalMap = contentManager.Load<Texture2D>("QuataTroNormalMap");

        }



        /// <summary>
        /// called by ScreenManager's after Reset() - not here, gives a warning about overloading an OVERIDE method that could cause problems
        /// </summary>
        protected override void LoadGraphicsContent(bool loadAllContent)
        {
        }


        /// <summary>
        /// This is more for the inherited classes. handles any additional one time event for a screen that needs to mark the start of the transition in animation of the screen
        /// </summary>
        public override void OnScreenChangeEnterDerived(GameTime gameTime)
        {

        }

        public override void UpdateScreen_AllTransitionStates(GameTime gameTime, ScreenTransitionState transitionState)
        {
            frameCounter++;
            reflectionSpeed.Update();


            if (haveMadeFirstUpdate == false)
            {
                firstUpdateTime = gameTime.TotalGameTime;
                haveMadeFirstUpdate = true;
            }

            // Comparing the field with 0 and writing 0 only over 0 reads it atomically. Frames over
            // 60 must be more than 4, so the earliest exit is frame 241, about 4 s.
            if ((1 == System.Threading.Interlocked.CompareExchange(ref ScreenManager.finishedLoading, 0, 0))
                && ((float)frameCounter / 60 > 4)) // secs to first frames
            {
                ScreenManager.CheckForTrialMode();
                ScreenManager.RemoveBuyOptionIfItHasAlreadyBeenBought();
                // This runs on every update after the condition is met, but it only succeeds once,
                // because a request for the screen that is already current is refused.
                ScreenManager.RequestScreenChange(ScreenNames.TitleScreen, 30);
            }
        }


        /// <summary>
        /// This is more for inherited classes. transition out is usually a function solely of time, 
        //// this tells the inherited some form of things are beginning, and start updating time in progress,
        /// </summary>
        public override void TransitionOutBeginning(GameTime gameTime)
        {
            // Restarts the title cubes at their first cycle, so the title screen always opens the
            // same way.
            ScreenManager.TitleCubes.Director_StartBlocksCycleFromBeginning();
        }

        public override void DrawScreen(GameTime gameTime)
        {
            DrawNormalMappedLogo(gameTime);  // should be here
        }


        public void DrawLogo(GameTime gameTime)
        {
            // draw logo
            float time;

            // This value is overwritten on the next line; the fade is driven by the frame count,
            // which moves at 60 per second.
            time = (gameTime.TotalGameTime - firstUpdateTime).Milliseconds / 100f;
            time = (float)frameCounter / 60; // works!
            float bg = fadeCurve.Evaluate(time);


            graphicsDevice.Clear(Color.Black);  // colour key it against

            float screenX = graphicsDevice.Viewport.Width * 0.5f;
            float screenY = graphicsDevice.Viewport.Height * 0.5f;

            int logoIntWidth = (int)(float)this.logo.Width;
            int logoIntHeight = (int)(float)this.logo.Height;
            float adjustedXPos = logoIntWidth * 0.5f; // if the texture has odd size, we lose a subpixel by rounding when drawing
            float adjustedYPos = logoIntHeight * 0.5f; // if the texture has odd size, we lose a subpixel by rounding when drawing


            Vector4 mycolor = new Vector4(1, 1, 1, bg);
            spriteBatch.Begin();
            spriteBatch.Draw(this.logo, new Rectangle((int)(screenX - adjustedXPos), (int)(screenY - adjustedYPos), logoIntWidth, logoIntHeight), new Color(mycolor));
            spriteBatch.End();
        }

        public void DrawNormalMappedLogo(GameTime gameTime)
        {
            float time;

            time = (gameTime.TotalGameTime - firstUpdateTime).Milliseconds / 100f;
            time = (float)frameCounter / 60; // works!
            float bg = fadeCurve.Evaluate(time);


            graphicsDevice.Clear(Color.Black);  // colour key it against

            float screenX = graphicsDevice.Viewport.Width * 0.5f;
            float screenY = graphicsDevice.Viewport.Height * 0.5f;

            int logoIntWidth = (int)(float)this.logo.Width;
            int logoIntHeight = (int)(float)this.logo.Height;
            float adjustedXPos = logoIntWidth * 0.5f; // if the texture has odd size, we lose a subpixel by rounding when drawing
            float adjustedYPos = logoIntHeight * 0.5f; // if the texture has odd size, we lose a subpixel by rounding when drawing

            float theta = reflectionSpeed.currentValue;
            Matrix worldMatrix = Matrix.CreateRotationZ(theta);

            // The camera normal is tilted 1.7 rad about X and then spun about Z by theta, which
            // sweeps the light direction around the logo.
            Vector3 cameraNormal = Vector3.Transform(new Vector3(0, 0, 1), Matrix.CreateRotationX(1.7f));
            cameraNormal.Normalize();
            Vector3 temp = Vector3.Transform(cameraNormal, worldMatrix);
            temp.Normalize();


            ScreenManager.BlendTransitionsAndLogos.CurrentTechnique = ScreenManager.BlendTransitionsAndLogos.Techniques["NormalMappedLogo"];
            ScreenManager.BlendTransitionsAndLogos.Parameters["ExtraTexture1"].SetValue(logoNormalMap);
            ScreenManager.BlendTransitionsAndLogos.Parameters["LightDirection"].SetValue(temp);
            // The fade value scales brightness in the shader instead of alpha, because the sprite
            // batch here has blending turned off.
            ScreenManager.BlendTransitionsAndLogos.Parameters["ModulateBrightness"].SetValue(bg);

            // SpriteBlendMode.None writes opaque pixels over the black clear, so the fade comes
            // only from ModulateBrightness.
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);
            ScreenManager.BlendTransitionsAndLogos.Begin(SaveStateMode.None);

            ScreenManager.BlendTransitionsAndLogos.CurrentTechnique.Passes[0].Begin();

            spriteBatch.Draw(this.logo, new Rectangle((int)(screenX - adjustedXPos), (int)(screenY - adjustedYPos), logoIntWidth, logoIntHeight), Color.White);


            spriteBatch.End();
            ScreenManager.BlendTransitionsAndLogos.CurrentTechnique.Passes[0].End();
            ScreenManager.BlendTransitionsAndLogos.End();

        }
    }
}
