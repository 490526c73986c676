/*
 * Provides a helper that returns a graphics device to opaque, depth-tested drawing. It turns
 * blending and alpha testing off, sets blending to source One and destination Zero, and sets
 * wrapping texture addressing on sampler 0. The static constructor and LoadContent do nothing.
 */
using QualeTor;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace GameScreensAndMenus
{
    static class GraphicsManager
    {
        static GraphicsManager()
        {
        }

        public static void LoadContent()
        {
        }

        public static void SetRenderstatesBack(GraphicsDevice graphics)
        {
            graphics.RenderState.DepthBufferEnable = true;
            graphics.RenderState.AlphaBlendEnable = false;
            graphics.RenderState.SourceBlend = Blend.One;
            graphics.RenderState.DestinationBlend = Blend.Zero;
            graphics.RenderState.AlphaTestEnable = false;
            graphics.RenderState.AlphaFunction = CompareFunction.Always;
            graphics.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            graphics.SamplerStates[0].AddressV = TextureAddressMode.Wrap;
        }
    }
}
