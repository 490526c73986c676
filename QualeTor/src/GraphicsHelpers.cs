using System;
using System.Text;               // For virtual data type string
using Microsoft.Xna.Framework; // For XNA Matrix type etc.
using Microsoft.Xna.Framework.Graphics; // For XNA Texture Type 
using Microsoft.Xna.Framework.Graphics.PackedVector; // For NormalizedByte4.
using Microsoft.Xna.Framework.Content; // For XNA ContentManager Type.

namespace QualeTor
{
    /// <summary>
    /// FillTexture and FillTextureWithNoise do nothing, and CreateTextureFilledWithNoise returns an
    /// unfilled texture.
    /// </summary>
    public static class GraphicsHelpers
    {
        static GraphicsHelpers()
        {}

        private delegate float TextureFunction();


        private static void FillTexture(Texture2D texture, TextureFunction texFunc)
        {}

        private static void FillTextureWithNoise(Texture2D texture)
        {}


        //-------------------------------------------------------
        // Create/Fill a Texture2D with 3RGB or 4RGBA.
        //-------------------------------------------------------
        //
        // Experimental, untested code:
        //
        // For creating textures filled with data such as Perlin Noise,
        // Random directions, and anything else which can be useful to create 
        // dynamically.
        //

        #region MAKING DATA TYPE FLOAT/DOUBLE?

        private static Texture2D CreateTextureFilledWithNoise(GraphicsDevice graphicsDevice, int width, int height, bool mipmap, SurfaceFormat surfaceFormat)
        {
            // Level count 0 asks XNA to build the full mipmap chain; 1 means the top level only.
            Texture2D texture = new Texture2D(graphicsDevice, width, height, mipmap ? 0 : 1, TextureUsage.None, surfaceFormat);
            if (texture == null) return null;

            return texture;
        }

        #endregion

        public static Texture2D CreateTextureFilledRandomDirections(GraphicsDevice graphicsDevice, int width, int height, bool mipmap)
        {
            // As those below don't have an overloaded SetData() implementation for float2
            // We have to use this inefficient format instead of just setting a big
            // array of floats!  
            // Can't set 8bits in X so stop using mipmaping (popping effect w/bilinear).
            // Can't use nonCompressed format (float2), whch would be ideal.
            mipmap = false;

            Texture2D texture = new Texture2D(graphicsDevice, width, height, mipmap ? 0 : 1, TextureUsage.None, SurfaceFormat.NormalizedByte4);
            if (texture == null)
                return null;

            // Row-major: texel (i, j) is at i + j * width, e.g. (2, 1) in a width of 4 is index 6.
            NormalizedByte4[] randomDirections = new NormalizedByte4[width * height]; // DEFAULT TYPE.

            Vector4 direction;

            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    // W is 0 so only the direction's xyz is stored, each packed into a signed byte
                    // in -1..1.
                    direction = new Vector4(GenerateRandom.DirectionVector(), 0);
                    randomDirections[i + (j * width)] = new NormalizedByte4(direction);
                }
            }
            texture.SetData<NormalizedByte4>(randomDirections);
            return texture;
        }

    }
}
