/*
 * Draws a full-screen texture or a centred logo with SpriteBatch, passing it through a pixel
 * shader effect. LoadContent must run first. It stores the sprite batch and device, loads the
 * effect and three textures, and sizes wholeScreen from the viewport. Update steps glow once per
 * call. Draw renders only the logo, and its Whiten shader parameter follows glow. DrawNormal,
 * DrawMix and DrawSaturate draw texture1 across wholeScreen in three other ways. The effect's
 * current technique is shared state that DrawSaturate and DrawLogo overwrite.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using QualeTor;


namespace CubeRendererForTitles
{
    class CubeRendererMaskOverlay
    {
        internal Effect pixelShaders;
        internal SpriteBatch spriteBatch;
        internal GraphicsDevice graphicsDevice;

        internal Texture2D texture1;
        internal Texture2D texture2;
        internal Rectangle wholeScreen;

        internal Texture2D logoTexture;

        CycleFloat glow;

        internal CubeRendererMaskOverlay()
        {
            //Default values
            pixelShaders = null;
            spriteBatch = null;
            graphicsDevice = null;
            texture1 = null;
            texture2 = null;
            logoTexture = null;
            wholeScreen = new Rectangle();
            
            // Built with 0, 1, 0.01f and LoopType.ReverseAtEnd; Update calls glow.Update, and
            // DrawLogo reads glow.currentValue.
            glow = new CycleFloat(0, 1, 0.01f, LoopType.ReverseAtEnd);
        }

        internal void LoadContent( ContentManager content, SpriteBatch spritebatch, GraphicsDevice graphicsdevice )
        {
            spriteBatch = spritebatch;
            graphicsDevice = graphicsdevice;

            pixelShaders = content.Load<Effect>("LogoPixelShader");
            texture1 = content.Load<Texture2D>("SuperNovaTitleMerge");
            texture2 = content.Load<Texture2D>("CubeShading2");
            logoTexture = content.Load<Texture2D>("OrganonHyperionSunset_GetSomethingDone");
            // Taken from the viewport only here, so a later change of viewport size leaves
            // wholeScreen as it was until LoadContent runs again.
            wholeScreen = new Rectangle(0, 0, graphicsDevice.Viewport.Width, graphicsDevice.Viewport.Height);
            // DrawNormal uses whatever technique is current. It uses Techniques[0] after load, but
            // SaturateToWhite once DrawSaturate or DrawLogo has run.
            pixelShaders.CurrentTechnique = pixelShaders.Techniques[0];
        }

        internal void Update()
        {
            glow.Update();
        }

        internal void Draw()
        {
            DrawLogo();
        }

        internal void DrawNormal()
        {
            // Draw texture
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            // Apply the pixel shader
            pixelShaders.Begin();
            // Immediate sort mode sends each sprite to the device as Draw is called, so the pass
            // begun here is active for that sprite. SaveStateMode.SaveState makes spriteBatch.End
            // restore the device state found at Begin.
            pixelShaders.CurrentTechnique.Passes[0].Begin();
            spriteBatch.Draw(texture1, wholeScreen, Color.White);
            spriteBatch.End();
            pixelShaders.CurrentTechnique.Passes[0].End();
            pixelShaders.End();
        }

        internal void DrawMix()
        {
            float gain = 0.5f;

            // Draw texture
            spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            // A tint of 0.5 with full alpha halves texture1's red, green and blue. Additive
            // blending then adds the result to what is already on screen, so a texel of 200 adds
            // 100. No custom shader is used, so Deferred mode is enough.
            Vector4 c = new Vector4(gain, gain, gain, 1);
            spriteBatch.Draw(texture1, wholeScreen, new Color(c));
            spriteBatch.End();
        }
       
        internal void DrawSaturate()
        {
            float whiten = 0.5f;

            // Draw unprocessed image to texture
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            pixelShaders.Parameters["Whiten"].SetValue(whiten);
            // Apply the pixel shader
            pixelShaders.CurrentTechnique = pixelShaders.Techniques["SaturateToWhite"];
            pixelShaders.Begin();
            pixelShaders.CurrentTechnique.Passes[0].Begin();
            spriteBatch.Draw(texture1, wholeScreen, Color.White);
            spriteBatch.End();
            pixelShaders.CurrentTechnique.Passes[0].End();
            pixelShaders.End();
        }

        private void DrawLogo()
        {
            float whiten = 0.3f;

            int w = logoTexture.Width;
            int h = logoTexture.Height;

            // Draw unprocessed image to texture
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            // With whiten 0.3 the value passed is 0.3 × glow.currentValue − 0.1, so it is −0.1
            // when currentValue is 0 and 0.2 when it is 1.
            pixelShaders.Parameters["Whiten"].SetValue((whiten * glow.currentValue) - 0.1f);
            // Apply the pixel shader
            pixelShaders.CurrentTechnique = pixelShaders.Techniques["SaturateToWhite"];
            pixelShaders.Begin();
            pixelShaders.CurrentTechnique.Passes[0].Begin();
            // The logo keeps its pixel size and is centred on the fixed point (640, 360) rather
            // than on wholeScreen; a 400×200 logo gives Rectangle(440, 260, 400, 200).
            spriteBatch.Draw(logoTexture, new Rectangle(640-(w/2), 360-(h/2), w, h), Color.White);
            spriteBatch.End();
            pixelShaders.CurrentTechnique.Passes[0].End();
            pixelShaders.End();
        }
    }
}
