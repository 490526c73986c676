/*
 * Draws a circular HUD from a dial sprite, two rotated numeric readouts, a pie mesh split into
 * energy and organism slices, and radar blips, all through one effect using three of its
 * techniques. LoadContent must run once before Draw, and Update runs each frame before Draw.
 * Update advances a short "judder" shake that offsets and scales the orthographic projection, and
 * the sprite draws apply the same offset and scale so the elements shake together. The setters
 * only store values such as scale, opacity, brightness, time and slice counts, and Draw passes
 * them to the effect. HUDStringBuilder keeps fixed-length digit buffers that are overwritten in
 * place each frame.
 */
namespace GameScreensAndMenus.HUD
{
    using System;
    using System.Text;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using QualeTor;

    class HUDPieRenderer
    {
        /// <summary>
        /// Sets the length of radarMarkersPositionList; numberOfRadarMarkersToDraw is handed to
        /// DrawBlips as a count, so whoever writes the public fields must keep it within this
        /// length.
        /// </summary>
        public const int MaximumNumberOfRadarBlips = 5;

        GraphicsDevice graphicsDevice;
        SpriteBatch spriteBatch;
        Effect renderPolygons;
        VertexDeclaration vertexDeclaration;

        Texture2D pieSliceTexture;
        Texture2D dialTexture;

        SpriteFont timeText;

        /// <summary>
        /// Projection-only matrix for the pie techniques, rebuilt on every Update so it follows the
        /// current judder offset and scale.
        /// </summary>
        Matrix ScaleProjection;

        internal HUDPie energyPie;

        /// <summary>
        /// The four master values are stored by the setters and only reach the shader when Draw
        /// pushes them as effect parameters.
        /// </summary>
        float masterScale;
        float masterBrightnessAddition;
        float masterBrightnessModulate;
        float masterOpacity;

        float judderStrength;
        CycleFloat judderHorz;
        CycleFloat judderVert;
        CycleFloat judderScale;
        Counter judderEffectPeriod;

        float levelTimeInSeconds;
        /// <summary>
        /// Holds the value sent to the shader, not the caller's count: 20 minus twice the count,
        /// with Range given bounds 0 and 20.
        /// </summary>
        int activeEnergySlices;
        int activeOrganismSlices;
        /// <summary>
        /// Raw count, kept separately because the organism slice value is inverted and scaled
        /// before it is stored.
        /// </summary>
        int numBaddieBlocksAlive;

        /// <summary>
        /// Fixed-length digit buffers of 3 and 4 characters, overwritten in place by the draw
        /// methods.
        /// </summary>
        HUDStringBuilder hudBaddiesRemainingText;
        HUDStringBuilder hudTimeText;
        
        public HUDPieRenderer()
        {
            graphicsDevice = null;
            renderPolygons = null;
            vertexDeclaration = null;
            spriteBatch = null;
            timeText = null;
            pieSliceTexture = null;
            dialTexture = null;

            SetSensibleDefaults();

            energyPie = new HUDPie();
            masterScale = 1.0f;
            masterBrightnessAddition = 0.0f;
            masterBrightnessModulate = 1.0f;
            masterOpacity = 1.0f;

            
            judderStrength = 0.0f;
            judderHorz = new CycleFloat();
            judderVert = new CycleFloat();
            judderScale  = new CycleFloat(1.0f, 1.1f, 0.01f, LoopType.ReverseAtEnd);
            judderEffectPeriod = new Counter();
            
            levelTimeInSeconds = 0.0f;

            // Builds the unshaken framing so ScaleProjection is valid even if Draw runs before the
            // first Update.
            CreateOrModifyProjectionMatrix();

            activeEnergySlices = 0;
            activeOrganismSlices = 0;
            numBaddieBlocksAlive = 0;

            numberOfRadarMarkersToDraw = 0;
            // Allocated once; callers fill the elements in place and set
            // numberOfRadarMarkersToDraw.
            radarMarkersPositionList = new Vector4[MaximumNumberOfRadarBlips];

            hudBaddiesRemainingText = new HUDStringBuilder(3);
            hudTimeText = new HUDStringBuilder(4);
        }

        /// <summary>
        /// Clears only the blip count; old array contents stay but are ignored while the count is
        /// zero.
        /// </summary>
        public void ResetForStartOfLevel()
        {
            numberOfRadarMarkersToDraw = 0;
        }

        void CreateOrModifyProjectionMatrix()
        {
            CreateOrModifyProjectionMatrix(0.0f, 0.0f, 1.0f);
        }

        /// <summary>
        /// Frames a fixed 1280x720 virtual screen. With offsets 0 and scale 1 this gives left 0,
        /// right 1280, top 0, bottom 720. Scale 1.1 widens the window to 1408 wide, so content
        /// shrinks by 1/1.1. horzOffset 10 moves left to 10, so content shifts 10 pixels left.
        /// </summary>
        void CreateOrModifyProjectionMatrix(float horzOffset, float vertOffset, float scale)
        {
            float CenterX = 0.5f * 1280.0F + horzOffset;
            float CenterY = 0.5f * 720.0F + vertOffset;

            float LeftX = CenterX - 0.5f * 1280 * scale; // Left X
            float RightX = CenterX + 0.5f * 1280 * scale;  // Right X
            float TopY = CenterY - 0.5f * 720 * scale;  // Top Y 
            float BottomY = CenterY + 0.5f * 720 * scale; // Bottom Y

            // Bottom is passed as 720 and top as 0, so y grows downward, matching sprite
            // coordinates used by the text and dial.
            ScaleProjection = Matrix.CreateOrthographicOffCenter(LeftX, RightX, BottomY, TopY, 0.0F, 1.0F);
        }

        void SetSensibleDefaults()
        {
        }

        /// <summary>
        /// Stores the device and the shared sprite batch for use by every draw method;
        /// energyPie.BuiltMulti prepares the vertex buffer that Draw binds later.
        /// </summary>
        public void LoadContent(ContentManager contentManager, GraphicsDevice graphicsdevice, SpriteBatch spritebatch)
        {
            graphicsDevice = graphicsdevice;
            spriteBatch = spritebatch;

            // Layout matches VertexPositionColorTexture, the same stride used when Draw binds the
            // pie vertex buffer.
            vertexDeclaration = new VertexDeclaration(graphicsDevice, VertexPositionColorTexture.VertexElements);
            renderPolygons = contentManager.Load<Effect>("AIGame\\HUDPie");
            pieSliceTexture = contentManager.Load<Texture2D>("AIGame\\HUDPieSliceNoise");
            dialTexture = contentManager.Load<Texture2D>("AIGame\\HUDDial");
            timeText = contentManager.Load<SpriteFont>("AIGame\\HyperionNumbers");

            energyPie.BuiltMulti(graphicsDevice);
        }

        // **** judder code ****

        public void ActivateJudder()
        {
            // Default shake: strength 20, speed 5, lasting 15 Update calls.
            int numFrames = 15;
            float strength = 20.0f;
            float speed = 5.0f;

            ActivateJudder(strength, speed, numFrames);
        }

        public void ActivateJudder(float strength, float speed, int frames)
        {
            // A request made while a judder is running is ignored rather than restarting or
            // strengthening it.
            if (IsJuddering())
                return;

            judderStrength = strength;
            judderEffectPeriod = new Counter(true, frames);
            // Both offset cycles are built with the same values and advanced together, so the
            // horizontal and vertical offsets move in step between 0 and strength.
            judderHorz = new CycleFloat(0, strength, speed, LoopType.ReverseAtEnd);
            judderVert = new CycleFloat(0, strength, speed, LoopType.ReverseAtEnd);
            // Rebuilt so each judder gets a fresh scale cycle between 1.0 and 1.1.
            judderScale = new CycleFloat(1.0f, 1.1f, 0.01f, LoopType.ReverseAtEnd);
        }

        bool IsJuddering()
        {
            // The shake lasts until the period counter reaches its end; ApplyJudderEffect advances
            // it once per Update.
            return !(judderEffectPeriod.IsAtEnd());
        }

        internal void SetMasterScale(float scale)
        {
            masterScale = scale;
        }

        internal void SetMasterOpacity(float opacity)
        {
            masterOpacity = opacity;
        }

        internal void SetMasterBrightnessAddition(float brightnessAdd)
        {
            masterBrightnessAddition = brightnessAdd;
        }

        internal void SetMasterBrightnessModulate(float brightnessMod)
        {
            masterBrightnessModulate = brightnessMod;
        }

        internal void SetTime(float timeSeconds)
        {
            levelTimeInSeconds = timeSeconds;
        }

        /// <summary>
        /// Opacity is forced to 0.7 on every call, so a value given to SetMasterOpacity lasts only
        /// until the next Update.
        /// </summary>
        internal void Update()
        {
            SetMasterOpacity(0.7f);

            ApplyJudderEffect();
        }

        /// <summary>
        /// While juddering, the counter and all three cycles advance one step and the projection is
        /// rebuilt from them. Otherwise the unshaken framing is rebuilt, so the pie snaps back as
        /// soon as the counter ends.
        /// </summary>
        void ApplyJudderEffect()
        {
            if (IsJuddering())
            {
                judderEffectPeriod.Update();
                judderHorz.Update();
                judderVert.Update();
                judderScale.Update();

                CreateOrModifyProjectionMatrix(judderHorz.currentValue, judderVert.currentValue, judderScale.currentValue);
            }
            else
            {
                CreateOrModifyProjectionMatrix(0.0f, 0.0f, 1.0f);
            }
        }

        public void SetNumberActiveEnergySlices(int num)
        {
            activeEnergySlices = num;
            // Inverted mapping: 3 slices gives 20 - 6 = 14.
            activeEnergySlices = GeneralMathsHelpers.Range(20 - (activeEnergySlices * 2), 0, 20);
        }

        /// <summary>
        /// 100 percent gives 1.0 * 10.01 = 10.01, truncated to 10, then 20 - 20 = 0. 50 percent
        /// gives 5 slices, then 10. The factor 10.01 nudges products that fall just under a whole
        /// number so truncation does not drop a slice.
        /// </summary>
        public void SetNumberActiveEnergyPercentage0_100(float percent)
        {
            percent /= 100.0f;
            activeEnergySlices = (int)(10.01f * percent);
            activeEnergySlices = GeneralMathsHelpers.Range(20 - (activeEnergySlices * 2), 0, 20);
        }

        /// <summary>
        /// The raw count drives the remaining-count text. The slice value is 100 minus twice the
        /// count, so 30 gives 40.
        /// </summary>
        public void SetNumberActiveOrganismSlices(int num)
        {
            numBaddieBlocksAlive = num;

            activeOrganismSlices = num;
            activeOrganismSlices = GeneralMathsHelpers.Range(100 - (activeOrganismSlices * 2), 0, 100);
        }

        /// <summary>
        /// Sprite parts are drawn first. SpriteBatch changes device state, so the vertex
        /// declaration, culling and blend states for the pie are set afterwards. DrawHUDDial also
        /// points PieSliceTexture at the dial texture, which the parameter set below replaces with
        /// the noise texture before the pie is drawn.
        /// </summary>
        internal void Draw()
        {
            DrawHUDDial();

            DrawTimeText();
            DrawBaddieOrganimsText();

            graphicsDevice.VertexDeclaration = vertexDeclaration;
            graphicsDevice.RenderState.CullMode = CullMode.None;

            // only project -- no view or world
            renderPolygons.Parameters["ScaleProjection"].SetValue(ScaleProjection);

            renderPolygons.Parameters["PieSliceTexture"].SetValue(pieSliceTexture);

            renderPolygons.Parameters["MasterOpacity"].SetValue(masterOpacity);

            renderPolygons.Parameters["MasterBrightnessAddition"].SetValue(masterBrightnessAddition);
            renderPolygons.Parameters["MasterBrightnessModulate"].SetValue(masterBrightnessModulate);

            Color FullPie_Colour = new Color(255, 234, 255);

            renderPolygons.Parameters["FullPie_Colour"].SetValue(FullPie_Colour.ToVector4());
            renderPolygons.Parameters["Organism_ActiveColour"].SetValue(GUITextColour.Selected().ToVector4());
            renderPolygons.Parameters["Organism_InactiveColour"].SetValue(GUITextColour.SelectedDarkened().ToVector4());
            renderPolygons.Parameters["Energy_ActiveColour"].SetValue(GUITextColour.NotSelected().ToVector4());
            renderPolygons.Parameters["Energy_InactiveColour"].SetValue(GUITextColour.NotSelectedDarkened().ToVector4());

            // Passed as the inverted values computed by the setters, not as the counts the callers
            // gave.
            renderPolygons.Parameters["OrganismSlicesActive"].SetValue(activeOrganismSlices);
            renderPolygons.Parameters["EnergySlicesActive"].SetValue(activeEnergySlices);

            SetBlendStates();

            // Stream 0 stays bound to the pie buffer for both the slice draw and the blip draw
            // below.
            graphicsDevice.Vertices[0].SetSource(energyPie.vertexBuffer, 0, VertexPositionColorTexture.SizeInBytes);

            renderPolygons.CurrentTechnique = renderPolygons.Techniques[0];
            renderPolygons.Begin();
            renderPolygons.CurrentTechnique.Passes[0].Begin();

            energyPie.Draw(graphicsDevice);
            
            renderPolygons.CurrentTechnique.Passes[0].End();
            renderPolygons.End();
            
            // The whole array is uploaded; DrawBlips is told how many entries to use.
            renderPolygons.Parameters["radarBlipDirections"].SetValue(radarMarkersPositionList);

            renderPolygons.CurrentTechnique = renderPolygons.Techniques[1];
            renderPolygons.Begin();
            renderPolygons.CurrentTechnique.Passes[0].Begin();

            energyPie.DrawBlips(graphicsDevice, numberOfRadarMarkersToDraw);

            renderPolygons.CurrentTechnique.Passes[0].End();
            renderPolygons.End();


            // Culling is restored here and again by SetStateBack, which also switches depth back
            // on and blending off for later scene drawing.
            graphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
            
            SetStateBack();
        }

        /// <summary>
        /// Sprites bypass ScaleProjection, so the judder is applied by hand. The offset is
        /// subtracted from the screen centre and the local position is divided by the scale,
        /// roughly matching the shift and shrink of the pie. With scale 1.1, (149, 281) becomes
        /// about (135.5, 255.5) from centre.
        /// </summary>
        void DrawTimeText()
        {
            hudTimeText.SetThreeDigitTime(levelTimeInSeconds);

            // Half the measured size is used as origin so the rotation below turns the text about
            // its own centre.
            Vector2 Origin = timeText.MeasureString(hudTimeText.stringBuilder) * 0.5f;

            float scale = judderScale.currentValue;
            float horzOffset = judderHorz.currentValue;
            float vertOffset = judderVert.currentValue;
            if (!IsJuddering())
            {
                scale = 1.0f;
                horzOffset = 0.0f;
                vertOffset = 0.0f;
            }

            Vector2 ScreenCenterPos = new Vector2(640 - horzOffset, 360 - vertOffset);
            Vector2 textLocation = new Vector2(149, 281);
            Vector2 drawLocationSD = ScreenCenterPos + textLocation / scale;

            spriteBatch.Begin();
            // Rotated -0.495 radians. The glyph scale stays 1, so judder moves the text without
            // resizing it.
            spriteBatch.DrawString(
                timeText, hudTimeText.stringBuilder,
                drawLocationSD, 
                GUITextColour.NotSelected(),
                -0.495f, Origin, 1.0f, SpriteEffects.None, 0.5f);


            spriteBatch.End();
        }

        /// <summary>
        /// Uses technique 2 with the dial texture bound as PieSliceTexture. The batch is immediate
        /// and saves no state, so the effect pass wraps the sprite draw.
        /// </summary>
        void DrawHUDDial()
        {
            renderPolygons.CurrentTechnique = renderPolygons.Techniques[2];
            renderPolygons.Parameters["PieSliceTexture"].SetValue(dialTexture);

            float scale = judderScale.currentValue;
            float horzOffset = judderHorz.currentValue;
            float vertOffset = judderVert.currentValue;
            if (!IsJuddering())
            {
                scale = 1.0f;
                horzOffset = 0.0f;
                vertOffset = 0.0f;
            }

            // The effect's pass is begun after spriteBatch.Begin and ended after spriteBatch.End.
            // The batch is immediate, so the sprite is drawn while technique 2 is applied.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);
            renderPolygons.Begin(SaveStateMode.None);
            renderPolygons.CurrentTechnique.Passes[0].Begin();

            Vector2 ScreenCenterPos = new Vector2(640 - horzOffset, 360 - vertOffset);
            Vector2 CenterOfDial = new Vector2(336, 313);
            // Texture point (336, 313) is placed on the shaken screen centre. Drawing at 1/scale
            // shrinks the dial in step with the projection.
            spriteBatch.Draw(dialTexture, ScreenCenterPos, null, Color.White, 0, CenterOfDial, 1.0f / scale, SpriteEffects.None, 0.5f);
            
            spriteBatch.End();

            renderPolygons.CurrentTechnique.Passes[0].End();
            renderPolygons.End();
        }

        /// <summary>
        /// Mirrors DrawTimeText: placed at x = -149 instead of 149, rotated +0.495 radians and
        /// drawn in the Selected colour.
        /// </summary>
        void DrawBaddieOrganimsText()
        {
            // Only the lowest three digits appear, so 1234 shows as "234".
            hudBaddiesRemainingText.SetThreeDigitInt(numBaddieBlocksAlive);

            Vector2 Origin = timeText.MeasureString(hudBaddiesRemainingText.stringBuilder) * 0.5f;

            float scale = judderScale.currentValue;
            float horzOffset = judderHorz.currentValue;
            float vertOffset = judderVert.currentValue;
            if (!IsJuddering())
            {
                scale = 1.0f;
                horzOffset = 0.0f;
                vertOffset = 0.0f;
            }

            Vector2 ScreenCenterPos = new Vector2(640 - horzOffset, 360 - vertOffset);
            Vector2 textLocation = new Vector2(-149, 281);
            Vector2 drawLocationSD = ScreenCenterPos + textLocation / scale;

            spriteBatch.Begin();
            spriteBatch.DrawString(
                timeText, hudBaddiesRemainingText.stringBuilder,
                drawLocationSD, 
                GUITextColour.Selected(), 
                0.495f, Origin, 1.0f, SpriteEffects.None, 0.5f);
           
            spriteBatch.End();
        }

        public void ResetRadarBlipsToDrawnZero()
        {
            numberOfRadarMarkersToDraw = 0;
        }

        /// <summary>
        /// DrawRadarMarkers reads X and Y as the screen direction of each blip and the sign of Z to
        /// decide whether it is drawn.
        /// </summary>
        public Vector4[] radarMarkersPositionList;
        public int numberOfRadarMarkersToDraw;

        /// <summary>
        /// Each marker direction is rescaled to length 285 from the screen centre. A "&lt;" is
        /// drawn only when the original length exceeds 285 or Z is negative. For example, (570, 0)
        /// with Z 1 is drawn at (925, 360).
        /// </summary>
        private void DrawRadarMarkers()
        {
            float radius = 285.0f;
            Vector2 markerLoc;

            float magnitudeOfMarkerLoc;
            Vector2 Origin = timeText.MeasureString("<") * 0.5f;

            Vector2 ScreenCenterPos = new Vector2(640, 360);

            if (numberOfRadarMarkersToDraw > 0)
            {


                spriteBatch.Begin();

                for (int i = 0; i < numberOfRadarMarkersToDraw; i++)
                {
                    markerLoc = new Vector2(radarMarkersPositionList[i].X, radarMarkersPositionList[i].Y);
                    magnitudeOfMarkerLoc = markerLoc.Length();
                    markerLoc *= radius / magnitudeOfMarkerLoc;

                    if (magnitudeOfMarkerLoc > radius || radarMarkersPositionList[i].Z < 0)
                    {
                        spriteBatch.DrawString(
                        timeText, "<",
                        markerLoc + ScreenCenterPos,
                        GUITextColour.NotSelected(),
                         0, Origin, 1.0f, SpriteEffects.None, 0);
                    }
                }

                spriteBatch.End();
            }
        }

        private void SetBlendStates()
        {
            SetStateCutomMixBlend();
        }

        /// <summary>
        /// Source One with destination InverseSourceAlpha blends colours that are already
        /// multiplied by alpha. Wrap addressing lets the noise texture tile across the slices.
        /// </summary>
        private void SetStateCutomMixBlend()
        {
            graphicsDevice.RenderState.DepthBufferEnable = false;
            graphicsDevice.RenderState.AlphaBlendEnable = true;
            graphicsDevice.RenderState.AlphaTestEnable = true;
            graphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
            graphicsDevice.RenderState.SourceBlend = Blend.One;
            graphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            graphicsDevice.RenderState.DepthBufferWriteEnable = false;
            graphicsDevice.RenderState.SeparateAlphaBlendEnabled = false;
            graphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            graphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

            graphicsDevice.RenderState.CullMode = CullMode.None;
        }

        /// <summary>
        /// Same as the custom mix except the source is scaled by its own alpha.
        /// </summary>
        private void SetStateTransparentBlend()
        {
            graphicsDevice.RenderState.DepthBufferEnable = false;
            graphicsDevice.RenderState.AlphaBlendEnable = true;
            graphicsDevice.RenderState.AlphaTestEnable = true;
            graphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
            graphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            graphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            graphicsDevice.RenderState.DepthBufferWriteEnable = false;
            graphicsDevice.RenderState.SeparateAlphaBlendEnabled = false;
            graphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            graphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

            graphicsDevice.RenderState.CullMode = CullMode.None;
        }

        /// <summary>
        /// Adds source onto destination with both factors One, so the result brightens and alpha
        /// gives no coverage.
        /// </summary>
        private void SetStateAdditiveBlend()
        {
            graphicsDevice.RenderState.DepthBufferEnable = false;
            graphicsDevice.RenderState.AlphaBlendEnable = true;
            graphicsDevice.RenderState.AlphaTestEnable = true;
            graphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
            graphicsDevice.RenderState.SourceBlend = Blend.One;
            graphicsDevice.RenderState.DestinationBlend = Blend.One;
            graphicsDevice.RenderState.DepthBufferWriteEnable = false;
            graphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            graphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

            graphicsDevice.RenderState.CullMode = CullMode.None;
        }

        /// <summary>
        /// Blend factors are left at One/One, but they have no effect because blending is switched
        /// off.
        /// </summary>
        private void SetStateBack()
        {
            graphicsDevice.RenderState.DepthBufferEnable = true;
            graphicsDevice.RenderState.AlphaBlendEnable = false;
            graphicsDevice.RenderState.AlphaTestEnable = false;

            graphicsDevice.RenderState.AlphaBlendEnable = false;
            graphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
            graphicsDevice.RenderState.SourceBlend = Blend.One;
            graphicsDevice.RenderState.DestinationBlend = Blend.One;
            graphicsDevice.RenderState.DepthBufferWriteEnable = true;
            graphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
        }

        private void SetToSpriteBatchRenderstates()
        {
            
            graphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
           graphicsDevice.RenderState.DepthBufferEnable = false;
            graphicsDevice.RenderState.AlphaBlendEnable = true;
            graphicsDevice.RenderState.AlphaBlendOperation = BlendFunction.Add;
            graphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            graphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            graphicsDevice.RenderState.SeparateAlphaBlendEnabled = false;
           graphicsDevice.RenderState.AlphaTestEnable = true;
            graphicsDevice.RenderState.AlphaFunction = CompareFunction.Greater;
            graphicsDevice.RenderState.ReferenceAlpha = 0;
            graphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Clamp;
            graphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Clamp;
            graphicsDevice.SamplerStates[0].MagFilter = TextureFilter.Linear;
            graphicsDevice.SamplerStates[0].MinFilter = TextureFilter.Linear;
            graphicsDevice.SamplerStates[0].MipFilter = TextureFilter.Linear;
            graphicsDevice.SamplerStates[0].MipMapLevelOfDetailBias = 0.0f;
            graphicsDevice.SamplerStates[0].MaxMipLevel = 0;
        }
    }

    /// <summary>
    /// The buffer is pre-filled with '0' so the indexed writes always land inside its length;
    /// capacity equals startingSize, and the limit is startingSize + 10.
    /// </summary>
    class HUDStringBuilder
    {
        public StringBuilder stringBuilder;

        public HUDStringBuilder(int startingSize)
        {
            stringBuilder = new StringBuilder(startingSize, startingSize + 10);

            stringBuilder.Append('0', startingSize);
        }

        /// <summary>
        /// Writes hundreds, tens and units into the first three characters: 47 gives "047".
        /// </summary>
        public void SetThreeDigitInt(int iValue)
        {
            stringBuilder[2] = IntToChar(iValue % 10);
            stringBuilder[1] = IntToChar((iValue % 100) / 10);
            stringBuilder[0] = IntToChar((iValue % 1000) / 100);
        }

        public void SetThreeDigitTime(float seconds)
        {
            // work in centiseconds only
            int iValue = (int)(seconds * 100.001f);

            // Shows two seconds digits, ':' and tenths. 12.34 s gives 1234 centiseconds, giving
            // "12:3". 123.45 s gives 12345, giving "23:4", because whole hundreds of seconds wrap
            // away. The factor 100.001 nudges values that fall just under a whole centisecond so
            // they are not truncated downward.
            stringBuilder[3] = IntToChar((iValue % 100) / 10);
            stringBuilder[2] = ':';
            stringBuilder[1] = IntToChar((iValue % 1000) / 100);
            stringBuilder[0] = IntToChar((iValue % 10000) / 1000);
        }

        /// <summary>
        /// Clamps to 0..9 and adds 48, the code of '0'. A negative remainder from negative input
        /// therefore prints as '0', not as a symbol.
        /// </summary>
        char IntToChar(int val)
        {
            if (val < 0)
                val = 0;
            if (val > 9)
                val = 9;

            val += 48;

            return (char)val;
        }
    }
}
