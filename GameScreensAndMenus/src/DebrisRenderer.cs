/*
 * Draws a large cloud of small debris quads through a custom effect. LoadContent loads the
 * particle image and the shader, builds a 128x128 texture of random directions, and fills one
 * vertex buffer with six vertices per particle. All six vertices of a particle share one random
 * position and differ only in their texture coordinates. Draw advances a cycle counter on each
 * call, sets the effect parameters, turns on alpha blending with depth writes off, draws every
 * particle in one triangle-list call, then sets blending and depth writes back. LoadContent must
 * run before Draw, because Draw uses the buffer, declaration and effect it creates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using System;

using QualeTor;

namespace GameScreensAndMenus
{
    class DebrisRenderer
    {
        #region Data

        public Effect debrisEffect;
        VertexBuffer vertexBuffer;
        VertexDeclaration vertexDeclaration;
        Texture2D debrisImage;
        Texture2D debrisMovement;

        /// <summary>
        /// Each particle takes 6 vertices and 2 triangles, so 10000 particles give 60000 vertices
        /// and 20000 triangles in one draw call.
        /// </summary>
        int numDebrisParticles = 10000;

        /// <summary>
        /// Zero until LoadContent sets it from VertexPositionTexture.SizeInBytes; the buffer size
        /// and SetSource both depend on it.
        /// </summary>
        int vertexStride = 0;

        /// <summary>
        /// Advanced by Draw in steps of 0.005 and wrapped back to 0 once it passes 2, so it stays
        /// in the range [0, 2].
        /// </summary>
        float debrisMoveCycle = 0.0f;

        #endregion

        #region Constructors

        public DebrisRenderer()
        {
        }
        #endregion


        public bool LoadContent(GraphicsDevice graphicsDevice, ContentManager contentManager)
        {
            debrisImage = contentManager.Load<Texture2D>("AIGame\\DebrisParticle");
            // Bound to the shader as DebrisMovement in Draw.
            debrisMovement = GraphicsHelpers.CreateTextureFilledRandomDirections(graphicsDevice, 128, 128, false);
            vertexDeclaration = new VertexDeclaration(graphicsDevice, VertexPositionTexture.VertexElements);
            vertexStride = VertexPositionTexture.SizeInBytes;
            // Size in bytes is particles × 6 vertices × stride, so the stride must be set on the
            // line above first.
            vertexBuffer = new VertexBuffer(graphicsDevice, numDebrisParticles * 6 * vertexStride, BufferUsage.None);
            debrisEffect = contentManager.Load<Effect>("AIGame\\DebrisShaders");

            // Must follow the buffer's creation, because it writes into vertexBuffer.
            FillVertexBuffer();

            return true;
        }


        void FillVertexBuffer()
        {
            // Each particle is two triangles with UV corners (0,0),(1,0),(1,1) and
            // (0,0),(1,1),(0,1). All six vertices share one position, so the quad's corners can
            // only be told apart by their texture coordinates.
            VertexPositionTexture[] vertList = new VertexPositionTexture[numDebrisParticles * 6];


            for (int i = 0; i < numDebrisParticles; i++)
            {
                Vector3 position = GenerateRandom.Vec3();
                vertList[i * 6 + 0] = new VertexPositionTexture(position, new Vector2(0, 0));
                vertList[i * 6 + 1] = new VertexPositionTexture(position, new Vector2(1, 0));
                vertList[i * 6 + 2] = new VertexPositionTexture(position, new Vector2(1, 1));

                vertList[i * 6 + 3] = new VertexPositionTexture(position, new Vector2(0, 0));
                vertList[i * 6 + 4] = new VertexPositionTexture(position, new Vector2(1, 1));
                vertList[i * 6 + 5] = new VertexPositionTexture(position, new Vector2(0, 1));
            }

            vertexBuffer.SetData(vertList);
        }


        public void Draw(
            GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch ,
            ref Matrix viewMat,
            ref Matrix ProjMat,
            ref Vector3 cameraPosition)
        {

            // The step is per Draw call, not per unit of time, so the speed follows the frame
            // rate. At 0.005 a step, the counter wraps after about 400 calls.
            debrisMoveCycle += 0.005f;
            if (debrisMoveCycle > 2.0f)
            {
                debrisMoveCycle = 0.0f;
            }


            // This makes a triangle wave: cycle 0 gives 1, cycle 0.5 gives 0.5, cycle 1 gives 0,
            // and cycle 1.5 gives 0.5 again.
            float alpha = (float)Math.Abs(debrisMoveCycle - 1.0f);

            Matrix debrisScale = Matrix.Identity;

            debrisEffect.CurrentTechnique = debrisEffect.Techniques[0];

            debrisEffect.Parameters["View"].SetValue(viewMat);
            debrisEffect.Parameters["Projection"].SetValue(ProjMat);

            debrisEffect.Parameters["DebrisQuadSize"].SetValue(new Vector2(0.001f, 0.001f));

            debrisEffect.Parameters["DebrisImage"].SetValue(debrisImage);
            debrisEffect.Parameters["DebrisMovement"].SetValue(debrisMovement);

            // The shader receives the wave scaled down to at most 0.01.
            debrisEffect.Parameters["debrisMoveCycle"].SetValue(alpha * 0.01f);

            debrisEffect.Parameters["CameraPosition"].SetValue(cameraPosition);
            debrisEffect.Parameters["CameraSpeed"].SetValue(new Vector4(1, 1, 1, 1));

            // Reads the sun from the global world, so that world must exist whenever Draw runs.
            debrisEffect.Parameters["LightViewProjection"].SetValue(Game1.GameGlobal.World.Sun.GetViewProjectionMatrix());

            graphicsDevice.VertexDeclaration = vertexDeclaration;

            // Blend and depth state is set before the effect begins. The effect is begun with
            // SaveStateMode.SaveState.
            SetStateForDebris(graphicsDevice);


            graphicsDevice.Vertices[0].SetSource(vertexBuffer, 0, vertexStride);

            debrisEffect.Begin(SaveStateMode.SaveState);
            debrisEffect.CurrentTechnique.Passes[0].Begin();

            // The primitive count is triangles, not vertices: 2 per particle.
            graphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, 2 * numDebrisParticles);

            debrisEffect.CurrentTechnique.Passes[0].End();
            debrisEffect.End();

            // Sets depth writes on and blending off, whatever they were before Draw was called.
            SetStateBack(graphicsDevice);

        }

        /// <summary>
        /// This is standard alpha blending: result = src × srcAlpha + dst × (1 − srcAlpha). Depth
        /// writes are off, so these translucent quads leave the depth buffer unchanged for later
        /// geometry.
        /// </summary>
        void SetStateForDebris(GraphicsDevice graphicsDevice)
        {
            graphicsDevice.RenderState.AlphaBlendEnable = true;
            graphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
            graphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            graphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;

            graphicsDevice.RenderState.DepthBufferWriteEnable = false;
        }


        /// <summary>
        /// Undoes SetStateForDebris by fixed values rather than saved ones, and also turns point
        /// sprites off.
        /// </summary>
        void SetStateBack(GraphicsDevice graphicsDevice)
        {
            graphicsDevice.RenderState.PointSpriteEnable = false;
            graphicsDevice.RenderState.DepthBufferWriteEnable = true;
            graphicsDevice.RenderState.AlphaBlendEnable = false;
        }
    }
}
