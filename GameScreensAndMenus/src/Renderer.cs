#region File Description
//-----------------------------------------------------------------------------
// Renderer.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using QualeTor;

using GameScreensAndMenus.World;
using GameScreensAndMenus.HUD;

#endregion

namespace GameScreensAndMenus
{
    /// <summary>
    /// Gathers the camera matrices, the loaded content and the per-frame drawing for the game
    /// world, its background, effects, HUD and 2D overlay text. Callers set the camera with
    /// SetViewAndProjectionMatrix and then call Draw, which renders in a fixed order: block world,
    /// background, effects sphere, debris, cached primitives, HUD, screen fade and then the
    /// end-of-level text. LoadContent must run before Draw, because the sprite batch, font,
    /// background effect and white texture all come from it. Overlay text is drawn only in frames
    /// where a SetState_ method has raised a flag, and each draw method clears its flag again.
    /// ResetForNewLevel clears those flags and the score fields between levels.
    /// </summary>
    public class Renderer
    {
        // View and Projection matrices
        private Matrix viewMatrix = Matrix.Identity;
        /// <summary>
        /// Set together with viewMatrix in SetViewAndProjectionMatrix and passed by reference to
        /// the background, effects sphere and debris draws.
        /// </summary>
        private Matrix projectionMatrix = Matrix.Identity;
        /// <summary>
        /// Cached product of view and projection, recomputed only in SetViewAndProjectionMatrix; it
        /// stays identity until that is first called.
        /// </summary>
        private Matrix viewProjectionMatrix = Matrix.Identity;
        /// <summary>
        /// Camera position, direction and the up and right axes are copied from the last
        /// SetViewAndProjectionMatrix call and passed unchanged to blockWorldRenderer.Draw.
        /// </summary>
        private Vector3 cameraPosition;
        private Vector3 cameraDirection;
        private Vector3 cameraUp;
        private Vector3 cameraRight;

        // Text display stuff
        private SpriteBatch spriteBatch;
        /// <summary>
        /// Sprite font used by every text drawing method; it is null until LoadContent runs.
        /// </summary>
        private SpriteFont kootenay;
        // We will draw a number!
        private string[] levelNumberStrings = {
            "00", "01", "02", "03", "04", "05", "06", "07", "08", "09", "10",
            "11", "12", "13", "14", "15", "16", "17", "18", "19", "20",
            "21", "22", "23", "24", "25", "26", "27", "28", "29", "30",
            "31", "32", "33", "34", "35", "36", "37", "38", "39", "40",
            "41", "42", "43", "44", "45", "46", "47", "48", "49", "50"
        };

        // Other renderers for bits and pieces
        public BlockWorldRenderer blockWorldRenderer;
        /// <summary>
        /// Drawn each frame after the effects sphere, using the same sprite batch and camera
        /// matrices.
        /// </summary>
        private DebrisRenderer debrisRenderer;
        public PrimitiveRenderer polygonRenderer;
        public SpecialEffectsSphere specialEffectsSphere;
        /// <summary>
        /// The HUD pie is drawn after the start-level text but before the screen fade, so the fade
        /// covers it.
        /// </summary>
        internal HUDPieRenderer HudPieRenderer;

        // Debug drawing
        public Model debugSphere;

        // Background
        public Model background;
        /// <summary>
        /// The background effect is attached to this sphere's first mesh part in LoadContent, so
        /// Meshes[0].Draw renders it with that effect.
        /// </summary>
        public Model backgroundSphere;
        /// <summary>
        /// Shared by both background sphere passes and by the grid pass over the cube;
        /// DrawBackground switches its technique and World matrix between them.
        /// </summary>
        private Effect backgroundEffect;
        float rotateSun1;
        /// <summary>
        /// Assigned in LoadContent and reassigned at the start of every Draw call, so it always
        /// refers to the device passed to the latest Draw.
        /// </summary>
        GraphicsDevice graphicsDevice;
        public Texture3D noise3DTexture;
        /// <summary>
        /// Starts at 2.0; DrawBackground gives it a new random target every frame and uses its
        /// current value as the X and Z scale of the second background sphere.
        /// </summary>
        private BlendFloat bgVar1 = new BlendFloat(2.0f);
        /// <summary>
        /// Built with 0.1, 0.9, 1/60 and LoopType.ReverseAtEnd; DrawBackground advances it once per
        /// frame and sends its current value to the shader's TweakableA parameter.
        /// </summary>
        private CycleFloat bgSphereDistort = new CycleFloat(0.1f, 0.9f, 1.0f / 60.0f, LoopType.ReverseAtEnd);


        // Screen fade
        private Color screenFadeColour = Color.Black;
        /// <summary>
        /// A value above zero turns the full-screen overlay on. The opacity itself is carried in
        /// the alpha of screenFadeColour.
        /// </summary>
        private float screenFadeAmount;
        private Effect screenFadeEffect;
        /// <summary>
        /// A 32x32 solid white texture made in CreateWhiteTexture; SpriteBatch stretches it and
        /// tints it with the fade colour.
        /// </summary>
        public Texture2D whiteTexture;


        // Text to draw this frame
        private bool willDrawStartLevelTextThisFrame = false;
        /// <summary>
        /// Its alpha channel holds the opacity passed to SetState_DrawStartLevelTextThisFrame.
        /// </summary>
        private Color startLevelTextColour;
        private bool willDrawEndLevelCompleteTextThisFrame = false;
        private float endLevelYourTime;
        private float endLevelBestTime;
        private bool willDrawEndLevelDiedTextThisFrame = false;
        /// <summary>
        /// Shared by the game over, congratulations and level complete text, so whichever of those
        /// SetState_ methods runs last before Draw sets the colour for all three.
        /// </summary>
        private Color endLevelTextColour;
        private bool willDrawCongratulationsTextThisFrame = false;
        /// <summary>
        /// Values shown on the level complete screen, stored by
        /// SetState_DrawLevelCompleteTextThisFrame. r_goodie_penalty is held already negated.
        /// </summary>
        private int r_level_num;
        private int r_time_bonus;
        private int r_energy_bonus;
        private int r_baddie_bonus;
        private int r_goodie_penalty;
        private int r_total_score;
        private int r_best_score;

        /// <summary>
        /// Creates the sub-renderers only; none of them has graphics resources until LoadContent is
        /// called.
        /// </summary>
        public Renderer(int BlockWorldDimensions)
        {
            // The block world size given to the constructor goes straight to the block world
            // renderer.
            blockWorldRenderer = new BlockWorldRenderer(BlockWorldDimensions);
            debrisRenderer = new DebrisRenderer();
            HudPieRenderer = new HUDPieRenderer();
            polygonRenderer = new PrimitiveRenderer();
            specialEffectsSphere = new SpecialEffectsSphere();
        }


        /// <summary>
        /// Reset all sorts of things between levels
        /// </summary>
        public void ResetForNewLevel()
        {
            EmitterManager.Reset();

            // Clears the cached primitive batches so that DrawCached stops drawing the previous
            // level's polygons.
            polygonRenderer.RemoveAllPrimitiveBatches();

            willDrawStartLevelTextThisFrame = false;
            // A default Color is all zeros, meaning transparent black, until
            // SetState_DrawStartLevelTextThisFrame sets a new colour.
            startLevelTextColour = new Color();
            willDrawEndLevelCompleteTextThisFrame = false;
            endLevelYourTime = 0;
            endLevelBestTime = 0;
            willDrawEndLevelDiedTextThisFrame = false;
            willDrawCongratulationsTextThisFrame = false;
            // Sea green is the fallback end-of-level colour; any of the SetState_ methods that
            // write endLevelTextColour replaces it.
            endLevelTextColour = Color.SeaGreen;

            r_level_num = 0;
            r_time_bonus = 0;
            r_energy_bonus = 0;
            r_baddie_bonus = 0;
            r_goodie_penalty = 0;
            r_total_score = 0;
            r_best_score = 0;

            HudPieRenderer.ResetForStartOfLevel();
        }


        /// <summary>
        /// Load any game content that needs to be loaded.
        /// </summary>
        internal void LoadContent(GraphicsDevice graphics_Device, ContentManager contentManager, SpriteBatch gamesSpriteBatch)
        {
            // The sprite batch is shared with the game. Every method here that uses it opens and
            // closes its own Begin and End pair.
            graphicsDevice = graphics_Device;
            spriteBatch = gamesSpriteBatch;

            // The primitive renderer is handed the game's service container, not a graphics
            // device.
            polygonRenderer.LoadContent(Game1.GameGlobal.Services);

            kootenay = contentManager.Load<SpriteFont>("AIGame\\HyperionSunsetSwitchover");
            debugSphere = contentManager.Load<Model>("AIGame\\UnitSphere");
            noise3DTexture = contentManager.Load<Texture3D>("AIGame\\TurbulenceVolumeL8c");
            background = contentManager.Load<Model>("AIGame\\UnitCubeReversedFaces");
            backgroundSphere = contentManager.Load<Model>("AIGame\\TexturedUnitSphereReversedFaces");
            backgroundEffect = contentManager.Load<Effect>("AIGame\\BackgroundEffect");
            // Only the sphere gets the background effect attached this way. The cube model keeps
            // its own effect, so DrawBackground draws the cube's buffers by hand.
            this.backgroundSphere.Meshes[0].MeshParts[0].Effect = this.backgroundEffect;
            // Textures are bound once at load. The parameter names must match the shader, or the
            // indexer returns no parameter for that name.
            this.backgroundEffect.Parameters["BackgroundImage"].SetValue(contentManager.Load<Texture2D>("AIGame\\BoxBackground1"));
            this.backgroundEffect.Parameters["BackgroundSphereTexture"].SetValue(contentManager.Load<Texture2D>("AIGame\\EffectSphereTexture"));
            this.backgroundEffect.Parameters["Noise3DTexture"].SetValue(this.noise3DTexture);

            // The block world renderer loads its own content by the asset name passed here.
            blockWorldRenderer.LoadContent(this.graphicsDevice, contentManager, "AIGame\\RenderBlocks1");
            debrisRenderer.LoadContent(this.graphicsDevice, contentManager);

            specialEffectsSphere.LoadContent(contentManager);

            HudPieRenderer.LoadContent(contentManager, graphicsDevice, spriteBatch);

            // These emitter types load content through static methods, so this must happen before
            // any such emitter is used.
            EnergyBoltParticleProcessorEmitter.LoadContent(contentManager);
            BlockExplosionEmitter.LoadContent(contentManager);
            NewOrganismEffect.LoadContent(contentManager);

            // This must come after graphicsDevice is assigned above, because the texture is
            // created on that device.
            CreateWhiteTexture();
        }


        private void CreateWhiteTexture()
        {
            // 32 * 32 = 1024 texels, all set to white.
            Color[] data = new Color[32 * 32];
            for (int i = 0; i < (32 * 32); i++)
            {
                data[i] = Color.White;
            }
            // One mip level in Color format, matching the Color[] array written by SetData.
            whiteTexture = new Texture2D(graphicsDevice, 32, 32, 1, TextureUsage.None, SurfaceFormat.Color);
            whiteTexture.SetData(data);
        }


        /// <summary>
        /// Called to set the current view and projection matrices that the renderer
        /// will use when called to update the render items.
        /// </summary>
        public void SetViewAndProjectionMatrix(Matrix view, Matrix projection,
            Vector3 cameraPos, Vector3 cameraDir, Matrix cameraAxis)
        {
            viewMatrix = view;
            projectionMatrix = projection;

            // XNA uses row vectors, so view comes first and projection second in the product.
            viewProjectionMatrix = viewMatrix * projectionMatrix;

            cameraPosition = cameraPos;
            cameraDirection = cameraDir;

            // An identity world is passed by reference, along with the same view and projection,
            // so primitives are given in world space.
            Matrix worldTransform = Matrix.Identity;
            cameraUp = cameraAxis.Up;
            // Up and Right are read from the camera axis matrix and later passed to the block
            // world renderer.
            cameraRight = cameraAxis.Right;
            this.polygonRenderer.SetEffectState(
                ref worldTransform, ref view, ref projection, ref cameraAxis);
        }


        /// <summary>
        /// Pass this out to interested parties!
        /// </summary>
        public Matrix GetViewProjectionMatrix()
        {
            // Returns the cached product from the last SetViewAndProjectionMatrix call.
            return (viewProjectionMatrix);
        }


        /// <summary>
        /// Check if the screen fade is active and draw over everything with
        /// transparent effect
        /// </summary>
        private void ApplyScreenFade()
        {
            // A fade amount of zero or less skips the overlay completely.
            if (screenFadeAmount > 0)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                // The rectangle is a fixed 1280x720 in screen pixels, whatever size the back
                // buffer is.
                Rectangle r = new Rectangle(0, 0, 1280, 720);
                // The white texture tinted by screenFadeColour blends by its alpha. For example,
                // Red at 0.25 gives red*0.25 + scene*0.75.
                spriteBatch.Draw(this.whiteTexture, r, this.screenFadeColour);
                spriteBatch.End();
            }
        }


        /// <summary>
        /// Sets the fade as black and sets the opacity to mix amount
        /// </summary>
        public void SetScreenFadeBlack(float mixAmount)
        {
            SetScreenFade(Color.Black, mixAmount);
        }

        /// <summary>
        /// Sets the fade as white and sets the opacity to mix amount
        /// </summary>
        public void SetScreenFadeWhite(float mixAmount)
        {
            SetScreenFade(Color.White, mixAmount);
        }


        public void SetScreenFadeOff()
        {
            // Only the amount is cleared. The colour keeps its old alpha, but ApplyScreenFade will
            // not draw it while the amount is zero.
            screenFadeAmount = 0;
        }

        /// <summary>
        /// Sets the screen fade to the specified colour with an opacity level of mixAmount
        /// </summary>
        public void SetScreenFade(Color fadeColour, float mixAmount)
        {
            Vector4 col = fadeColour.ToVector4();
            // The colour's own alpha is replaced, so Color.Black with mixAmount 0.6 becomes (0, 0,
            // 0, 0.6).
            col.W = mixAmount;
            screenFadeColour = new Color(col);
            // The amount is stored separately so that ApplyScreenFade can test whether the fade is
            // active.
            screenFadeAmount = mixAmount;
        }


        /// <summary>
        /// Update the game's visual bits and pieces
        /// </summary>
        public void Update()
        {
        }


        /// <summary>
        /// Draw the game's visual bits and pieces
        /// </summary>
        public void Draw(GraphicsDevice graphics_Device)
        {
            // The device passed here replaces the stored reference, so later helpers in this frame
            // use it.
            this.graphicsDevice = graphics_Device;

            // Block world data is copied into the renderer every frame before any block world
            // draw.
            Game1.GameGlobal.World.blockWorld.Hack_CopyDataToRenderer(blockWorldRenderer);


            // The world is drawn only while playing, during the intro or during the outro. In any
            // other state the background, effects, HUD and text are still drawn.
            if (Game1.GameGlobal.GameState.gameLevelState == GameLevelFlowState.PlayingLevel)
            {
                this.blockWorldRenderer.Draw(graphicsDevice, 
                    viewProjectionMatrix, cameraPosition, 
                    cameraDirection, cameraUp, cameraRight);
            }
            else if (Game1.GameGlobal.GameState.gameLevelState == GameLevelFlowState.Intro)
            {
                // The intro draw also passes true and elapsed seconds from the frame count at 60
                // per second; for example, 90 frames gives 1.5.
                this.blockWorldRenderer.Draw(graphicsDevice, viewProjectionMatrix, cameraPosition, cameraDirection,
                    cameraUp, cameraRight, true, Game1.GameGlobal.GameState.FramesPlayedThisGo / 60.0f);
            }
            else if (Game1.GameGlobal.GameState.IsPlayingOutro)
            {
                this.blockWorldRenderer.Draw(graphicsDevice, viewProjectionMatrix, cameraPosition, cameraDirection,
                    cameraUp, cameraRight);
            }

            // The background is drawn after the block world, and its alpha-blended layers leave
            // depth writes off.
            DrawBackground();

            this.specialEffectsSphere.Draw(graphics_Device, ref this.viewMatrix, ref this.projectionMatrix);

            this.debrisRenderer.Draw(this.graphicsDevice, this.spriteBatch, ref this.viewMatrix, 
                ref this.projectionMatrix, ref this.cameraPosition);

            this.polygonRenderer.DrawCached();

            // The start-level text and the HUD are drawn before the fade and are dimmed by it. The
            // game over, complete and congratulations text comes after it and stays unfaded.
            DrawLevelText();

            HudPieRenderer.Draw();

            ApplyScreenFade();

            DrawLevelOverYouDiedText();
            DrawLevelCompleteText();
            DrawLevelCongratulationsText();

            // Render state is set back to opaque with depth writes on, so the next frame and any
            // other drawing start from known state.
            SetStateAlphaBlending_Off(graphics_Device);
            return;
        }


        /// <summary>
        /// Draw the background effects.
        /// </summary>
        private void DrawBackground()
        {
            // A fixed step of 1/600 (about 0.00167) is used every frame, whatever the real frame
            // time.
            float timeUpdateMs = (1.0f / 600.0f);

            bgSphereDistort.Update(timeUpdateMs);

            this.backgroundEffect.CurrentTechnique =
            this.backgroundEffect.Techniques["TechniqueDistortSpheres"];

            // The first sphere uses the cycling value as its distortion strength.
            this.backgroundEffect.Parameters["TweakableA"].SetValue(bgSphereDistort.currentValue);
            // The sphere is scaled by 4.3 and moved to centre on (0.5, 0.5, 0.5), the same offset
            // used by the second sphere and the grid.
            this.backgroundEffect.Parameters["World"].SetValue(Matrix.CreateScale(4.3f) * Matrix.CreateTranslation(0.5f, 0.5f, 0.5f));
            this.backgroundEffect.Parameters["View"].SetValue(viewMatrix);
            this.backgroundEffect.Parameters["Projection"].SetValue(projectionMatrix);

            // This first sphere pass draws with whatever blend state is current; blending is not
            // switched on for it here.
            this.backgroundSphere.Meshes[0].Draw();


            // The target is changed every frame to a random width between 2.0 and 4.2, so the
            // second sphere's X and Z scale keeps moving while Y stays at 4.0.
            bgVar1.HackSetTargetValue(GenerateRandom.Float(2.0f, 4.2f), 0.01f);
            bgVar1.Update();

            Matrix scaleXZMatrix = Matrix.CreateScale(bgVar1.currentValue, 4.0f, bgVar1.currentValue);
            this.backgroundEffect.Parameters["World"].SetValue(scaleXZMatrix * 
                Matrix.CreateTranslation(0.5f, 0.5f, 0.5f));

            // Blending is on and depth writes are off, so the wider second sphere blends over the
            // first. Blending is switched off again right after.
            SetStateAlphaBlending_On(graphicsDevice);
            this.backgroundSphere.Meshes[0].Draw();
            SetStateAlphaBlending_Off(graphicsDevice);

            // The same effect is then used for the grid technique on the background cube.
            this.backgroundEffect.CurrentTechnique =
            this.backgroundEffect.Techniques["TechniqueRenderGrid"];

            this.backgroundEffect.Parameters["World"].SetValue(Matrix.CreateTranslation(0.5f, 0.5f, 0.5f));
            this.backgroundEffect.Parameters["View"].SetValue(viewMatrix);
            this.backgroundEffect.Parameters["Projection"].SetValue(projectionMatrix);
            // The grid pass also needs the sun's view-projection matrix, fetched fresh each frame
            // from the world.
            this.backgroundEffect.Parameters["LightViewProjection"].SetValue(Game1.GameGlobal.World.Sun.GetViewProjectionMatrix());

            // Wrap addressing on sampler 0 lets texture coordinates outside 0 to 1 repeat.
            graphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            graphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

            // A fixed brightness of 0.3 is sent to the shader for the grid pass.
            float Brightness = 0.3f;
            this.backgroundEffect.Parameters["Brightness"].SetValue(Brightness);

            SetStateAlphaBlending_On(graphicsDevice);
            // The XNA 3 effect API needs Begin on the effect and on pass 0 before the draw call,
            // and End on both afterwards.
            backgroundEffect.Begin();
            backgroundEffect.CurrentTechnique.Passes[0].Begin();
            // The vertex declaration, vertex stream and index buffer of the cube's first mesh part
            // are bound by hand, because that part is not drawn through this effect by Mesh.Draw.
            graphicsDevice.VertexDeclaration = this.background.Meshes[0].MeshParts[0].VertexDeclaration;
            graphicsDevice.Vertices[0].SetSource(this.background.Meshes[0].VertexBuffer, 0,
                            this.background.Meshes[0].MeshParts[0].VertexStride);
            graphicsDevice.Indices = this.background.Meshes[0].IndexBuffer;
            // Only the first mesh part is drawn, as a triangle list using that part's own vertex
            // range and index range.
            graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, this.background.Meshes[0].MeshParts[0].BaseVertex,
                            0, this.background.Meshes[0].MeshParts[0].NumVertices,
                            this.background.Meshes[0].MeshParts[0].StartIndex, this.background.Meshes[0].MeshParts[0].PrimitiveCount);
            backgroundEffect.CurrentTechnique.Passes[0].End();
            backgroundEffect.End();
            SetStateAlphaBlending_Off(graphicsDevice);
        }


        /// <summary>
        /// Helper functions to set up render states when using alpha blending
        /// </summary>
        private void SetStateAlphaBlending_On(GraphicsDevice graphicsDevice)
        {
            {
                // Standard blending gives src*alpha + dest*(1 - alpha). Depth writes are off so
                // transparent surfaces do not hide what is drawn after them.
                graphicsDevice.RenderState.AlphaBlendEnable = true;
                graphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
                graphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
                graphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
                graphicsDevice.RenderState.DepthBufferWriteEnable = false;
            }
        }
        private void SetStateAlphaBlending_On_Sub(GraphicsDevice graphicsDevice)
        {
            {
                graphicsDevice.RenderState.AlphaBlendEnable = true;
                // ReverseSubtract gives dest*(1 - alpha) - src*alpha, which darkens instead of
                // adding colour.
                graphicsDevice.RenderState.BlendFunction = BlendFunction.ReverseSubtract;
                graphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
                graphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
                graphicsDevice.RenderState.DepthBufferWriteEnable = false;
            }
        }
        private void SetStateAlphaBlending_Off(GraphicsDevice graphicsDevice)
        {
            // Blending is turned off, depth testing and writes are turned on, and alpha test is
            // turned off. The blend factors are still set to the standard pair, so a later enable
            // that sets nothing else blends normally.
            graphicsDevice.RenderState.AlphaBlendEnable = false;
            graphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
            graphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            graphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            graphicsDevice.RenderState.DepthBufferWriteEnable = true;
            graphicsDevice.RenderState.DepthBufferEnable = true;
            graphicsDevice.RenderState.AlphaTestEnable = false;
        }
        private void SetStateForSun(GraphicsDevice graphicsDevice)
        {
            // Uses the same settings as SetStateAlphaBlending_On.
            graphicsDevice.RenderState.AlphaBlendEnable = true;
            graphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
            graphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            graphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            graphicsDevice.RenderState.DepthBufferWriteEnable = false;
        }
        private void SetStateBackFromSun(GraphicsDevice graphicsDevice)
        {
            // Turns depth writes back on and blending off, and leaves the blend function and
            // factors as they were.
            graphicsDevice.RenderState.DepthBufferWriteEnable = true;
            graphicsDevice.RenderState.AlphaBlendEnable = false;
        }


        // Return a string for a given number
        private string GetLevelNumberString(int i)
        {
            // An index out of range falls back to "00". For example, 7 gives "07", while 51 or -1
            // gives "00".
            if (i < 0 || i >= levelNumberStrings.Length) return levelNumberStrings[0];
            return levelNumberStrings[i]; 
        }


        /// <summary>
        /// Render level names and so on
        /// </summary>
        private void DrawLevelText()
        {
            // Check if we want to draw text this frame
            if (!willDrawStartLevelTextThisFrame) return;
            // The flag is cleared once it has been read, so callers must call
            // SetState_DrawStartLevelTextThisFrame every frame they want the text shown.
            willDrawStartLevelTextThisFrame = false;

            Color col = startLevelTextColour;
            // 640 is half of the 1280 pixel width used for centring.
            float widthHalf = 640.0f;

            string levelsString;
            string levelString = "LEVEL";
            string startString = "START";

            // Get the game level string here!
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            // The level number shown is the one about to be played.
            levelsString = GetLevelNumberString(Game1.GameGlobal.GameState.LevelWeWillPlay);

            //  Calculate the centre based on the measured string width...
            Vector2 centreLevel = new Vector2((kootenay.MeasureString(levelString).X * 0.5f), 0);
            // The origin is half the unscaled string width. DrawString scales the origin with
            // fontScale, so each line is centred on its X position at any scale.
            Vector2 centreLevels = new Vector2((kootenay.MeasureString(levelsString).X * 0.5f), 0);
            Vector2 centreStart = new Vector2((kootenay.MeasureString(startString).X * 0.5f), 0);
            float fontScale = 2.2f;
            float posY = 230.0f;
            float extraJapanese = 0.0f;
            // Lines are 74 pixels apart. With posY 230 + 28 = 258, LEVEL is drawn at y 258, the
            // number at 332 and START at 406, all at x 650.
            float characterSpacing = 74;

            fontScale = 0.9f;


            float adjust = 28.0f;
            float centreX = 10.0f;
            posY += adjust;
            spriteBatch.DrawString(kootenay, levelString, new Vector2(widthHalf + centreX, posY + characterSpacing * 0), col, 
                0.0f, centreLevel, fontScale, SpriteEffects.None, 0.0f);
            spriteBatch.DrawString(kootenay, levelsString, new Vector2(widthHalf + centreX, posY + characterSpacing*1 + extraJapanese), col, 
                0.0f, centreLevels, fontScale, SpriteEffects.None, 0.0f);
            spriteBatch.DrawString(kootenay, startString, new Vector2(widthHalf + centreX, posY + characterSpacing * 2), col,
                0.0f, centreStart, fontScale, SpriteEffects.None, 0.0f);

            // SaveStateMode.SaveState restores device render state after End, so this text leaves
            // the 3D state unchanged.
            spriteBatch.End();
        }


        /// <summary>
        /// Draw game over text
        /// </summary>
        private void DrawLevelOverYouDiedText()
        {
            if (!willDrawEndLevelDiedTextThisFrame) return;
            // This is a one-shot flag, like the start-level text.
            willDrawEndLevelDiedTextThisFrame = false;

            Color col = endLevelTextColour;
            float widthHalf = 640.0f;

            string theString;
            theString = "Game Over";

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            Vector2 centreString = new Vector2((kootenay.MeasureString(theString).X * 0.5f), 0);
            float fontScale = 3.0f;
            float posY = 262.0f;

            fontScale = 1.6f;

            // Drawn at y 262 + 22 = 284, centred on x 640, at scale 1.6.
            float adjust = posY + 22.0f;
            spriteBatch.DrawString(kootenay, theString, new Vector2(widthHalf, adjust), col, 0.0f, centreString, fontScale, SpriteEffects.None, 0.0f);

            spriteBatch.End();
        }


        /// <summary>
        /// Draw congratulations text (finished is all levels!)
        /// </summary>
        private void DrawLevelCongratulationsText()
        {
            if (!willDrawCongratulationsTextThisFrame) return;
            // This is a one-shot flag; it is cleared before drawing.
            willDrawCongratulationsTextThisFrame = false;

            Color col = endLevelTextColour;
            float widthHalf = 640.0f;
            float heightHalf = 360.0f;


            string theString;
            theString = "CONGRATULATIONS";

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            // Halving the whole measured size centres the string on both axes at (640, 342), scale
            // 0.9.
            Vector2 centreString = kootenay.MeasureString(theString) * 0.5f;
            float fontScale = 0.9f;
            float adjustThird = -18.0f;

            spriteBatch.DrawString(kootenay, theString, new Vector2(widthHalf, heightHalf + adjustThird), col, 0.0f, centreString, fontScale, SpriteEffects.None, 0.0f);

            spriteBatch.End();
        }


        /// <summary>
        /// Draw level complete screen with scores
        /// </summary>
        private void DrawLevelCompleteText()
        {
            if (!willDrawEndLevelCompleteTextThisFrame) return;
            // This is a one-shot flag; the scores it shows come from the r_ fields stored with it.
            willDrawEndLevelCompleteTextThisFrame = false;

            Color col = endLevelTextColour;

            int hiScKey = Game1.GameGlobal.GameState.LevelWeWillPlay - 1;
            // The key is the previous level number, clamped to at least 1. For example,
            // LevelWeWillPlay 5 gives 4, and 1 or 0 gives 1.
            if (hiScKey < 1) hiScKey = 1;

            int hiScore = Game1.GameGlobal.GameState.scoreBoard.GetOverallTopScore(hiScKey);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            Vector2 origin = new Vector2(0, 0) ;
            // Row height is the font's line spacing times fontScale, so rows step by half a line
            // at scale 0.5.
            float theHeight = kootenay.LineSpacing;
            float fontScale = 0.8f;

            // The labels and values use scale 0.5; the heading below passes 0.8 directly.
            fontScale = 0.5f;

            float x_shift_start = 285.0f;
            float y_shift_start = 160.0f;
            float x_shift = 20.0f;
            float y_shift = 100.0f;

            // Labels sit at x 285 + 20 = 305, and values at 305 + 465 = 770. The first row is at y
            // 160 + 100 = 260.
            float x_scores_shift = 465.0f;
            float y_scores_shift = 24.0f;


            // The heading is drawn at (285, 160) and reads, for example, "Level 3 Complete".
            spriteBatch.DrawString(
                kootenay, "Level " + r_level_num.ToString() + " Complete", 
                new Vector2(x_shift_start, y_shift_start), col, 0.0f, 
                origin, 0.8f, SpriteEffects.None, 0.0f);

            spriteBatch.DrawString(kootenay, "Time Bonus", 
                new Vector2(x_shift_start + x_shift, y_shift_start + y_shift + theHeight * fontScale * 0), col, 0.0f, origin, 
                fontScale, SpriteEffects.None, 0.0f);

            spriteBatch.DrawString(kootenay, r_time_bonus.ToString(),
                new Vector2(x_shift_start + x_shift + x_scores_shift, y_shift_start + y_shift + theHeight * fontScale * 0), col, 0.0f, 
                origin,
                fontScale, SpriteEffects.None, 0.0f);

            spriteBatch.DrawString(kootenay, "Energy Bonus", 
                new Vector2(x_shift_start + x_shift, y_shift_start + y_shift + theHeight * fontScale * 1), col, 0.0f, origin, 
                fontScale, SpriteEffects.None, 0.0f);

            spriteBatch.DrawString(kootenay, r_energy_bonus.ToString(),
                new Vector2(x_shift_start + x_shift + x_scores_shift, y_shift_start + y_shift + theHeight * fontScale * 1), col, 0.0f, 
                origin,
                fontScale, SpriteEffects.None, 0.0f);

            spriteBatch.DrawString(kootenay, "Baddie Bonus", 
                new Vector2(x_shift_start + x_shift, y_shift_start + y_shift + theHeight * fontScale * 2), col, 0.0f, origin, 
                fontScale, SpriteEffects.None, 0.0f);

            spriteBatch.DrawString(kootenay, r_baddie_bonus.ToString(),
                new Vector2(x_shift_start + x_shift + x_scores_shift, y_shift_start + y_shift + theHeight * fontScale * 2), col, 0.0f,
                origin, fontScale, SpriteEffects.None, 0.0f);

            spriteBatch.DrawString(kootenay, "Goodie Penalty", 
                new Vector2(x_shift_start + x_shift, y_shift_start + y_shift + theHeight * fontScale * 3), col, 0.0f, origin, 
                fontScale, SpriteEffects.None, 0.0f);

            spriteBatch.DrawString(kootenay, r_goodie_penalty.ToString(),
                new Vector2(x_shift_start + x_shift + x_scores_shift, y_shift_start + y_shift + theHeight * fontScale * 3), col, 0.0f,
                origin,
                fontScale, SpriteEffects.None, 0.0f);

            // The two totals rows add a 24 pixel gap, so Your Score is at 260 + 24 + 4 rows of
            // half line spacing.
            spriteBatch.DrawString(kootenay, "Your Score", 
                new Vector2(x_shift_start + x_shift, y_shift_start + y_shift + y_scores_shift + theHeight * fontScale * 4), col, 0.0f, 
                origin, 
                fontScale, SpriteEffects.None, 0.0f);

            spriteBatch.DrawString(kootenay, r_total_score.ToString(),
                new Vector2(x_shift_start + x_shift + x_scores_shift, y_shift_start + y_shift + y_scores_shift + theHeight * fontScale * 4), 
                col, 0.0f,
                origin,
                fontScale, SpriteEffects.None, 0.0f);

            // High Score shows the best score passed to SetState_DrawLevelCompleteTextThisFrame.
            spriteBatch.DrawString(kootenay, "High Score", 
                new Vector2(x_shift_start + x_shift, y_shift_start + y_shift + y_scores_shift + theHeight * fontScale * 5), col, 0.0f,
                origin, 
                fontScale, SpriteEffects.None, 0.0f);

            spriteBatch.DrawString(kootenay, r_best_score.ToString(),
                new Vector2(x_shift_start + x_shift + x_scores_shift, y_shift_start + y_shift + y_scores_shift + theHeight * fontScale * 5), 
                col, 0.0f,
                origin,
                fontScale, SpriteEffects.None, 0.0f);


            spriteBatch.End();
        }


        /// <summary>
        /// Draw the organisms in transit used to create new structures or emit tunes
        /// </summary>
        private void DrawOrganismsInTransit()
        {
        }


        /// <summary>
        /// Sets a flag telling the renderer to draw this text at the end of the 
        /// rendering (for now - to make it easier to write these 2D elements on top)
        /// </summary>
        public void SetState_DrawStartLevelTextThisFrame(Color col)
        {
            // Full opacity is used when no opacity is given.
            SetState_DrawStartLevelTextThisFrame(col, 1.0f);
        }


        /// <summary>
        /// Sets a flag telling the renderer to draw this text at the end of the 
        /// rendering (for now - to make it easier to write these 2D elements on top)
        /// </summary>
        public void SetState_DrawStartLevelTextThisFrame(Color col, float opacity)
        {
            Vector4 col4 = col.ToVector4();
            // The opacity replaces the colour's alpha and becomes the text's blend factor.
            col4.W = opacity;

            willDrawStartLevelTextThisFrame = true;
            startLevelTextColour = new Color(col4);
        }


        /// <summary>
        /// Sets a flag telling the renderer to draw this text at the end of the
        /// rendering (for now - to make it easier to write these 2D elements on top)
        /// </summary>
        public void SetState_DrawGameOverTextThisFrame(Color col, float opacity)
        {
            Vector4 col4 = col.ToVector4();
            col4.W = opacity;

            willDrawEndLevelDiedTextThisFrame = true;
            // This overwrites the colour shared with the congratulations and level complete text.
            endLevelTextColour = new Color(col4);
        }


        /// <summary>
        /// Sets a flag telling the renderer to draw this congratulations text at the end of the 
        /// rendering (for now - to make it easier to write these 2D elements on top)
        /// </summary>
        public void SetState_DrawCongratulationsTextThisFrame(Color col, float opacity)
        {
            Vector4 col4 = col.ToVector4();
            col4.W = opacity;

            willDrawCongratulationsTextThisFrame = true;
            // This writes the same shared colour as the game over and level complete setters.
            endLevelTextColour = new Color(col4);
        }


        /// <summary>
        /// Sets a flag telling the renderer to draw this text at the end of the 
        /// rendering (for now - to make it easier to write these 2D elements on top)
        /// </summary>
        public void SetState_DrawLevelCompleteTextThisFrame(Color col, float opacity,
            int level_num, int time_bonus, int energy_bonus, int baddie_bonus, int goodie_penalty, int total_score, int best_score)
        {
            r_level_num = level_num;
            r_time_bonus = time_bonus;
            r_energy_bonus = energy_bonus;
            r_baddie_bonus = baddie_bonus;
            // The penalty is negated for display, so a penalty of 150 is shown as "-150".
            r_goodie_penalty = -goodie_penalty;
            r_total_score = total_score;
            r_best_score = best_score;

            Vector4 col4 = col.ToVector4();
            col4.W = opacity;

            willDrawEndLevelCompleteTextThisFrame = true;
            // The flag and colour are set together, so the level complete screen is drawn on the
            // next Draw only.
            endLevelTextColour = new Color(col4);
        }
    }
}
