/*
 * Draws up to 16384 identical small cubes in one draw call. Each vertex carries only two numbers:
 * which cube it belongs to and which of the 24 face corners it is. Corner positions, texture
 * coordinates and normals sit in small arrays handed to the effect. Per-cube colour lives in a
 * 128×128 texture with one pixel per cube, and a second 128×128 texture holds two seeded random
 * values per cube. The constructor builds the corner arrays, LoadContent must run once to create
 * the buffer, textures and effect, and Draw then renders the first numberOfCubesToRender cubes.
 * The update and debug methods rewrite PerCubePixelBuffer and re-upload it, so they rely on
 * LoadContent having allocated it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using QualeTor;

namespace GameScreensAndMenus
{
    public class BlockWorldRenderer
    {
        // It's up to the other object to setup these variables
        // Usually at least these variables
        // - CubeDataTexture (which is filled it with a simple per cube value)
        // - numberOfCubesToRender


        const int numCubes = 128 * 128;         //128 * 128 = 16384          // How many cubes are there?
        /// <summary>
        /// Each cube takes 36 vertices (12 triangles × 3), laid out back to back in the vertex
        /// buffer, so cube i uses vertices 36·i to 36·i+35.
        /// </summary>
        const int numTrianglesForCube = 12;     // Each Cube is 6 planes = 12 Triangles
        /// <summary>
        /// Matches the size of one Vector2 (two 4-byte floats), the only element in the vertex
        /// declaration; both the buffer size and SetSource use it.
        /// </summary>
        const int vertexStride = 8;             // How large is each index (aka how many bytes to skip through the Vertex Buffer)

        /// <summary>
        /// One texel per cube, which is why both per-cube textures are 128×128, exactly numCubes
        /// pixels.
        /// </summary>
        const int NumPixelsPerCube = (1);       // How many Pixels are used to perform specialisation for each cube?
        public const int CubeDataTextureWidth = 128;
        public const int CubeDataTextureHeight = 128;


        VertexBuffer CubesVertexBuffers;    //This Vertex Buffer stores the Base Geometry of our units
        VertexDeclaration CubesVertexDeclaration; // Define the structure of said Vertex Buffers

        Effect RenderCubeEffect;   // This effect will draw our units

        /// <summary>
        /// Twenty-four corners, four per face in face order; the W component is always 0.
        /// </summary>
        Vector4[] cubeVertices;
        Vector2[] cubeVertexTextureCoords;
        Vector3[] cubeVertexNormals;    //Shouldn't be per cube, but it helps me debug...

        /// <summary>
        /// CPU copy of the per-cube texture, one packed Rgba1010102 value per cube; the fill,
        /// update and debug methods edit it and then re-upload it whole.
        /// </summary>
        public uint[] PerCubePixelBuffer;

        float cycleColour;
        public Texture2D TextureForPerCubeData; //Per Cube Texture. Not per vertex! Could it contains a lot more than position. Things that are per pixel lighting...

        public Texture2D TextureForPerCubeRandomValue;  //Quick fix stops shimmering!


        /// <summary>
        /// The cubes drawn are always the first ones in buffer order; keep this between 0 and
        /// numCubes, since Draw asks for 12 triangles per cube from a buffer sized for numCubes.
        /// </summary>
        public int numberOfCubesToRender;       // How large should the cube field be in this frame..

        RenderTarget2D shadowmapRenderTarget;

        CycleFloat testBigBang;

        public BlockWorldRenderer(int dimensions)
        {
            // GPU resources stay null until LoadContent; with numberOfCubesToRender at 0, Draw
            // returns before it touches any of them.
            numberOfCubesToRender = 0;
            CubesVertexBuffers = null;
            CubesVertexDeclaration = null;
            RenderCubeEffect = null;
            TextureForPerCubeData = null;
            TextureForPerCubeRandomValue = null;
            PerCubePixelBuffer = null;
            cycleColour = 0;

            // dimensions should be nonzero: float division by zero does not throw, so a zero would
            // give an infinite corner value.
            BuildCubeModel(dimensions);

            testBigBang = new CycleFloat(0f, 3.0f, 0.0166666675f, LoopType.ReverseAtEnd);
        }

        private void BuildCubeModel(int dimensions)
        {
            // Far edge of the cube, which spans 0 to this value on each axis; for dimensions 128
            // that is 0.0078125.
            float cubeCenterValue = 1.0f / dimensions;

            float cubeMin = 0;

            const int numberOfFacesOnCube = 6;
            const int numberOfVertsPerFace = 4;
            const int numberOfTrianglesPerFace = 2;

            // Faces are stored in the order +Z, +X, −Z, −X, +Y, −Y with four corners each, and the
            // normals below follow that order; the triangle list in FillVertexBuffer depends on
            // this layout.
            cubeVertices = new Vector4[numberOfFacesOnCube * numberOfVertsPerFace];

            //****************************************************
            // Need to add all normals of all facets of the cube!!
            // And that means that the cube (24 values) isn't the smallest element anymore, it's a face! (6 values)
            // And that means that the index buffer will have to work out which face of the cube to use. When drawing...
            //****************************************************

            // Full face
            cubeVertices[0] = new Vector4(cubeMin, cubeCenterValue, cubeCenterValue, 0);
            cubeVertices[1] = new Vector4(cubeCenterValue, cubeCenterValue, cubeCenterValue, 0);
            cubeVertices[2] = new Vector4(cubeCenterValue, cubeMin, cubeCenterValue, 0);
            cubeVertices[3] = new Vector4(cubeMin, cubeMin, cubeCenterValue, 0);

            cubeVertices[4] = new Vector4(cubeCenterValue, cubeCenterValue, cubeCenterValue, 0);
            cubeVertices[5] = new Vector4(cubeCenterValue, cubeCenterValue, cubeMin, 0);
            cubeVertices[6] = new Vector4(cubeCenterValue, cubeMin, cubeMin, 0);
            cubeVertices[7] = new Vector4(cubeCenterValue, cubeMin, cubeCenterValue, 0);

            cubeVertices[8] = new Vector4(cubeCenterValue, cubeCenterValue, cubeMin, 0);
            cubeVertices[9] = new Vector4(cubeMin, cubeCenterValue, cubeMin, 0);
            cubeVertices[10] = new Vector4(cubeMin, cubeMin, cubeMin, 0);
            cubeVertices[11] = new Vector4(cubeCenterValue, cubeMin, cubeMin, 0);

            cubeVertices[12] = new Vector4(cubeMin, cubeCenterValue, cubeMin, 0);
            cubeVertices[13] = new Vector4(cubeMin, cubeCenterValue, cubeCenterValue, 0);
            cubeVertices[14] = new Vector4(cubeMin, cubeMin, cubeCenterValue, 0);
            cubeVertices[15] = new Vector4(cubeMin, cubeMin, cubeMin, 0);

            cubeVertices[16] = new Vector4(cubeMin, cubeCenterValue, cubeCenterValue, 0);
            cubeVertices[17] = new Vector4(cubeMin, cubeCenterValue, cubeMin, 0);
            cubeVertices[18] = new Vector4(cubeCenterValue, cubeCenterValue, cubeMin, 0);
            cubeVertices[19] = new Vector4(cubeCenterValue, cubeCenterValue, cubeCenterValue, 0);

            cubeVertices[20] = new Vector4(cubeCenterValue, cubeMin, cubeCenterValue, 0);
            cubeVertices[21] = new Vector4(cubeCenterValue, cubeMin, cubeMin, 0);
            cubeVertices[22] = new Vector4(cubeMin, cubeMin, cubeMin, 0);
            cubeVertices[23] = new Vector4(cubeMin, cubeMin, cubeCenterValue, 0);


            // Texture coords! Same order as cube verts above
            float texMin = 0;
            float texMax = 1;

            cubeVertexTextureCoords = new Vector2[numberOfFacesOnCube * numberOfVertsPerFace];

            // Each face's corners get (0,0), (1,0), (1,1), (0,1) in turn, so every face maps the
            // whole texture once.
            for (int faceIndex = 0; faceIndex < 6; faceIndex += 1)
            {
                int baseIndex = faceIndex * 4;

                cubeVertexTextureCoords[baseIndex + 0] = new Vector2(texMin, texMin);
                cubeVertexTextureCoords[baseIndex + 1] = new Vector2(texMax, texMin);
                cubeVertexTextureCoords[baseIndex + 2] = new Vector2(texMax, texMax);
                cubeVertexTextureCoords[baseIndex + 3] = new Vector2(texMin, texMax);
            }


            // Normals! Same order as cube verts above
            float norMin = 1;
            // norMin is +1 and norMax is −1, so each face's normal points away from the cube: face
            // 0 at z = far edge gets +Z, while face 2 at z = 0 gets −Z.
            float norMax = -1;

            cubeVertexNormals = new Vector3[numberOfFacesOnCube * numberOfVertsPerFace];

            #region Write Normals (
            cubeVertexNormals[0] = new Vector3(0, 0, norMin);
            cubeVertexNormals[1] = new Vector3(0, 0, norMin);
            cubeVertexNormals[2] = new Vector3(0, 0, norMin);
            cubeVertexNormals[3] = new Vector3(0, 0, norMin);

            cubeVertexNormals[4] = new Vector3(norMin, 0, 0);
            cubeVertexNormals[5] = new Vector3(norMin, 0, 0);
            cubeVertexNormals[6] = new Vector3(norMin, 0, 0);
            cubeVertexNormals[7] = new Vector3(norMin, 0, 0);

            cubeVertexNormals[8] = new Vector3(0, 0, norMax);
            cubeVertexNormals[9] = new Vector3(0, 0, norMax);
            cubeVertexNormals[10] = new Vector3(0, 0, norMax);
            cubeVertexNormals[11] = new Vector3(0, 0, norMax);

            cubeVertexNormals[12] = new Vector3(norMax, 0, 0);
            cubeVertexNormals[13] = new Vector3(norMax, 0, 0);
            cubeVertexNormals[14] = new Vector3(norMax, 0, 0);
            cubeVertexNormals[15] = new Vector3(norMax, 0, 0);

            cubeVertexNormals[16] = new Vector3(0, norMin, 0);
            cubeVertexNormals[17] = new Vector3(0, norMin, 0);
            cubeVertexNormals[18] = new Vector3(0, norMin, 0);
            cubeVertexNormals[19] = new Vector3(0, norMin, 0);

            cubeVertexNormals[20] = new Vector3(0, norMax, 0);
            cubeVertexNormals[21] = new Vector3(0, norMax, 0);
            cubeVertexNormals[22] = new Vector3(0, norMax, 0);
            cubeVertexNormals[23] = new Vector3(0, norMax, 0);
            #endregion Normals
        }

        /// <summary>
        /// Seeded with 100, so its 16384 single-channel values are the same on every run.
        /// </summary>
        private bool CreateTextureForPerCubeRandomNumber_old(GraphicsDevice graphicsDevice)
        {
            TextureForPerCubeRandomValue = new Texture2D(graphicsDevice, CubeDataTextureWidth, CubeDataTextureHeight, 1, TextureUsage.None, SurfaceFormat.Alpha8);
            Alpha8[] ColoursToFillTexture = new Alpha8[numCubes];

            Random randomBigBangEvents = new Random(100);
            for (int i = 0; i < numCubes; i++)
            {
                ColoursToFillTexture[i] = new Alpha8((float)randomBigBangEvents.NextDouble());
            }

            TextureForPerCubeRandomValue.SetData<Alpha8>(ColoursToFillTexture);

            return true;
        }
        /// <summary>
        /// Fills a two-channel half-float texture with one seeded pair per cube; this is the
        /// version LoadContent calls.
        /// </summary>
        private bool CreateTextureForPerCubeRandomNumber(GraphicsDevice graphicsDevice)
        {
            
            float randomValueA=0;
            float randomValueB=0;

            TextureForPerCubeRandomValue = new Texture2D(graphicsDevice, CubeDataTextureWidth, CubeDataTextureHeight, 1, TextureUsage.None, SurfaceFormat.HalfVector2);
            HalfVector2[] ColoursToFillTexture = new HalfVector2[numCubes];

            Random randomBlockScale = new Random(100);
            float blockDensity = 3;
            float blockDensityInverse = 1.0f / blockDensity;    //Max of 3 and min of 0.33f


            for (int i = 0; i < numCubes; i++)
            {
                // A lies in [1/3, 2): NextDouble is in [0,1), scaled by 2 − 1/3 and then shifted
                // by 1/3. For a draw of 0.5, A = 0.5 × 1.6667 + 0.3333 ≈ 1.1667.
                randomValueA = (((float)randomBlockScale.NextDouble()) *(2.0f-blockDensityInverse))+ blockDensityInverse; //Random range 3 to 0.3333 roughly 
                float inverseRandomValue = 1.0f / randomValueA;
                // B lies in [0, 3 − 1/A), so its ceiling depends on A: with A ≈ 1.1667, 1/A ≈
                // 0.857 and B < 2.143; at the lowest A of 1/3, 1/A is 3 and B is 0.
                randomValueB = ((float)randomBlockScale.NextDouble()* (blockDensity-inverseRandomValue));  
                // reducing max density to 1.8f (3f-(1.666666f)) because it was too much at a block density of 17 compared to average of 10ish.
                
                ColoursToFillTexture[i] = new HalfVector2(randomValueA, randomValueB);
            }

            TextureForPerCubeRandomValue.SetData<HalfVector2>(ColoursToFillTexture);

            return true;
        }

        public bool LoadContent(GraphicsDevice graphicsDevice, ContentManager contentManager, string contentName)
        {
            // Each vertex is a single Vector2 tagged as position, holding the cube number and
            // corner number written by FillVertexBuffer.
            CubesVertexDeclaration = new VertexDeclaration(graphicsDevice,
                new[] { // first define what each vertex (or index)  will actually look like
                            new VertexElement(0, 0, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.Position, 0)
                });

            // Size in bytes is 8 × 12 × 3 × 16384 = 4,718,592, exactly room for 36 Vector2
            // vertices per cube.
            CubesVertexBuffers = new VertexBuffer(graphicsDevice,
               vertexStride * numTrianglesForCube * 3 * numCubes, // this should be the equivalent of the  number of faces for this iteration
                BufferUsage.None); // store the value of what each (maximum number of possible) vertex of the index will look like

            // The effect file for drawing the units
            RenderCubeEffect = contentManager.Load<Effect>(contentName);

            // Both textures must exist before the fill steps below, which write into them; the
            // effect must be loaded before any of its parameters are set.
            TextureForPerCubeData = new Texture2D(graphicsDevice, CubeDataTextureWidth, CubeDataTextureHeight, 1, TextureUsage.Linear, SurfaceFormat.Rgba1010102);
            CreateTextureForPerCubeRandomNumber(graphicsDevice);

            FillPerCubeTextureData();//Any values that don't change are in the Model
            FillVertexBuffer();

            // The corner, texture-coordinate and normal arrays are set here; Draw sets CubeVerts
            // again on each call but not the other two.
            RenderCubeEffect.Parameters["CubeVerts"].SetValue(cubeVertices);
            RenderCubeEffect.Parameters["CubeVertexTexCoords"].SetValue(cubeVertexTextureCoords);
            RenderCubeEffect.Parameters["CubeVertexNormals"].SetValue(cubeVertexNormals);

            RenderCubeEffect.Parameters["VeinsTexture"].SetValue(contentManager.Load<Texture2D>(@"AIGame\Veins"));
            RenderCubeEffect.Parameters["OrganismGlowTexture"].SetValue(contentManager.Load<Texture2D>(@"AIGame\CubeShading"));
            RenderCubeEffect.Parameters["CubeDataTexture"].SetValue(TextureForPerCubeData);
            RenderCubeEffect.Parameters["CubeDataRandomNumberTexture"].SetValue(TextureForPerCubeRandomValue);

            // Every path that reaches the end returns true; load problems surface as exceptions
            // rather than as false.
            return true;
        }




        /// <summary>
        /// Allocates PerCubePixelBuffer, gives every cube random red, green and blue in [0,1) with
        /// alpha 0, then uploads it; the generator is unseeded, so colours differ each run.
        /// </summary>
        private void FillPerCubeTextureData()
        {
            Random random = new Random();

            PerCubePixelBuffer = new uint[numCubes];
            float maxVal = 1.0f;
            for (int i = 0; i < numCubes; i++)
            {
                // I can now control colour for different per organism stuff. Like ribosomes and different cells!

                PerCubePixelBuffer[i] = new Rgba1010102((float)(random.NextDouble()) * maxVal,
                                                        (float)(random.NextDouble()) * maxVal,
                                                        (float)(random.NextDouble()) * maxVal,
                                                            0).PackedValue;
            }

            TextureForPerCubeData.SetData<uint>(PerCubePixelBuffer);
        }

        /// <summary>
        /// Builds 36 vertices per cube: X is the cube number and Y is a corner number from 0 to 23
        /// picked by the triangle list, each nudged up by 0.0001.
        /// </summary>
        private void FillVertexBuffer()
        {
            //Number of triangle corners for each cube * numCubes
            Vector2[] indexCornerIndexes = new Vector2[numTrianglesForCube * 3 * numCubes];
            float[] cubeSubTriangles = new float[] {0,1,3,
                            1,2,3,
                            0,4,1,
                            4,5,1,
                            1,5,6,
                            1,6,2,
                            4,0,7,
                            0,3,7,
                            5,4,7,
                            5,7,6,
                            3,2,7,
                            2,6,7};

            // Two triangles per face over that face's four corners; for example face 1 uses
            // corners 4,5,6 and 4,6,7.
            cubeSubTriangles = new float[] {0,1,2,
                            0,2,3,
                            4,5,6,
                            4,6,7,
                            8,9,10,
                            8,10,11,
                            12,13,14,
                            12,14,15,
                            16,17,18,
                            16,18,19,
                            20,21,22,
                            20,22,23};

            //16384 numCubes
            for (int i = 0; i < numCubes; i++)
            {
                for (int s = 0; s < numTrianglesForCube * 3; s++)
                {

                    // Example: cube 2 with s = 4 writes element 76, first set to (2,2) by the
                    // single-value constructor, then (2.0001, 2.0001) because cubeSubTriangles[4]
                    // is 2.
                    indexCornerIndexes[(i * 36) + s] = new Vector2(i);

                    indexCornerIndexes[(i * 36) + s].X += 0.0001f;
                    indexCornerIndexes[(i * 36) + s].Y = cubeSubTriangles[s]+ 0.0001f;

                    // Move the corner out from the exact location as it will get distorted by movement in some vendors.
                }
            }
            Short2[] shortstuff = new Short2[numTrianglesForCube * 3 * numCubes];

            for (int i = 0; i < shortstuff.Length; i++)
            {
                shortstuff[i] = new Short2(indexCornerIndexes[i]);
            }

            // Uploads the float pairs; the Vector2 layout and 8-byte stride match the declaration
            // made in LoadContent.
            CubesVertexBuffers.SetData<Vector2>(indexCornerIndexes);
        }


        /// <summary>
        /// Unbinds the per-cube texture from the effect; Draw binds it again on its next call, so
        /// the unbinding only lasts until then.
        /// </summary>
        public void HackRemoveDataTexture()
        {
            RenderCubeEffect.Parameters["CubeDataTexture"].SetValue((Texture)null);
        }

        public void Draw(GraphicsDevice graphicsDevice,
            Matrix mat,
            Vector3 eyePosition, Vector3 eyeDirection, Vector3 cameraUp, Vector3 cameraRight)
        {
            // Shorthand for normal play: the playing technique and an intro scale of 0.
            Draw(graphicsDevice, mat, eyePosition, eyeDirection, cameraUp, cameraRight, false, 0.0f);
        }

        public void Draw(GraphicsDevice graphicsDevice, 
            Matrix mat, 
            Vector3 eyePosition, 
            Vector3 eyeDirection, 
            Vector3 cameraUp, 
            Vector3 cameraRight, 
            bool Intro,
            float introTransitionAmountSeconds)
        {
            // This check also keeps Draw away from the buffer and effect before LoadContent, as
            // long as no cubes were requested.
            if (numberOfCubesToRender == 0)
                return;                                             //There's nothing to draw!


            Matrix meshMatrix = Matrix.Identity;

            // Both animations advance once per Draw call rather than per unit of time, so their
            // speed follows the frame rate.
            testBigBang.Update();
            cycleColour += .2f;
            if (cycleColour > 2f)
            {
                cycleColour = 0f;
            }

            // cycleColour climbs 0.2 per call and drops to 0 once above 2, so colour = |1 −
            // cycleColour| goes 1, 0.8, … down to 0 at 1.0, then back up toward 1; the first and
            // last components stay at 1.
            float colour = Math.Abs(1f - cycleColour);
            Vector4 v4 = new Vector4(1f, colour, colour, 1f);

            // The intro technique is picked when Intro is true, and introTransitionAmountSeconds
            // goes to ScaleCubesForLevelIntro; the short overload passes 0 there.
            if (Intro == true)
            {
                RenderCubeEffect.CurrentTechnique = RenderCubeEffect.Techniques["ExpandCubesIntroTechnique"];
            }
            else
            {
                RenderCubeEffect.CurrentTechnique = RenderCubeEffect.Techniques["PlayingLevelTechnique"];
            }

            
            RenderCubeEffect.Parameters["WorldViewProj"].SetValue(mat);
            RenderCubeEffect.Parameters["CubeVerts"].SetValue(cubeVertices);
            RenderCubeEffect.Parameters["CubeDataTexture"].SetValue(TextureForPerCubeData);
            RenderCubeEffect.Parameters["CubeDataRandomNumberTexture"].SetValue(TextureForPerCubeRandomValue);

            RenderCubeEffect.Parameters["CycleColour"].SetValue(v4);

            RenderCubeEffect.Parameters["eyePosition"].SetValue(eyePosition);
            RenderCubeEffect.Parameters["eyeUp"].SetValue(cameraUp);
            RenderCubeEffect.Parameters["eyeRight"].SetValue(cameraRight);

            RenderCubeEffect.Parameters["ScaleCubesForLevelIntro"].SetValue(introTransitionAmountSeconds);


            // The declaration, culling and stream source are set before the pass begins; the
            // stream steps by the 8-byte size of one Vector2.
            graphicsDevice.VertexDeclaration = CubesVertexDeclaration;

            graphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;

            graphicsDevice.Vertices[0].SetSource(CubesVertexBuffers, 0, vertexStride); //Don't need to offset VBuffers, IBuffers, or add vertexStride.


            RenderCubeEffect.Begin(SaveStateMode.SaveState);
            RenderCubeEffect.CurrentTechnique.Passes[0].Begin();
            // Primitive count is 12 per cube, so 5 cubes draw 60 triangles from vertices 0 to 179;
            // cubes past numberOfCubesToRender are left out because each cube's vertices are
            // contiguous.
            graphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, numTrianglesForCube * numberOfCubesToRender); //Max = (numCubes-1)

            RenderCubeEffect.CurrentTechnique.Passes[0].End();

            RenderCubeEffect.End();
        }

        /// <summary>
        /// Needs PerCubePixelBuffer and the texture from LoadContent; re-randomises all 16384 cubes
        /// and re-uploads the whole texture.
        /// </summary>
        public void UpdatePerCubeTextureData()
        {
            Random random = new Random();

            for (int i = 0; i < numCubes; i++)
            {
                // I can now control colour for different per organism stuff. Like ribosomes and different cells!

                PerCubePixelBuffer[i] = new Rgba1010102((float)random.NextDouble(),
                                                        (float)random.NextDouble(),
                                                        (float)random.NextDouble(),
                                                            0).PackedValue;
            }

            TextureForPerCubeData.SetData<uint>(PerCubePixelBuffer);
        }
        /// <summary>
        /// Randomises every cube, then overrides cubes 0 to 3 with red only at 0, 1/128, 2/128 and
        /// 4/128, and limits drawing to those four.
        /// </summary>
        public void DebugTest_SetCubes()
        {
            Random random = new Random();

            int i;
            for (i = 0; i < numCubes; i++)
            {
                // I can now control colour for different per organism stuff. Like ribosomes and different cells!

                PerCubePixelBuffer[i] = new Rgba1010102((float)random.NextDouble(),
                                                        (float)random.NextDouble(),
                                                        (float)random.NextDouble(),
                                                            0).PackedValue;
            }

            // 1/(32×4) = 1/128 = 0.0078125; in the 10-bit red channel, 4 × that comes to about 32
            // of 1023.
            float mDN = (1.0f/ (32f * 4f));

            PerCubePixelBuffer[0] = new Rgba1010102(0, 0, 0, 0).PackedValue;
            PerCubePixelBuffer[1] = new Rgba1010102(mDN*1, 0, 0, 0).PackedValue;
            PerCubePixelBuffer[2] = new Rgba1010102(mDN*2, 0, 0, 0).PackedValue;
            PerCubePixelBuffer[3] = new Rgba1010102(mDN*4, 0, 0, 0).PackedValue;

            numberOfCubesToRender = 4;

            TextureForPerCubeData.SetData<uint>(PerCubePixelBuffer);

            
        }
        /// <summary>
        /// Overwrites only cubes 0 to 6 with red values from 0 up to 50/128 and draws those seven;
        /// the other entries keep their earlier contents but are not drawn.
        /// </summary>
        public void DebugTest_SetCubes2()
        {

            float mDN = (1.0f / (32f * 4f));

            PerCubePixelBuffer[0] = new Rgba1010102(0, 0, 0, 0).PackedValue;
            PerCubePixelBuffer[1] = new Rgba1010102(mDN * 1, 0, 0, 0).PackedValue;
            PerCubePixelBuffer[2] = new Rgba1010102(mDN * 3, 0, 0, 0).PackedValue;
            PerCubePixelBuffer[3] = new Rgba1010102(mDN * 10, 0, 0, 0).PackedValue;
            PerCubePixelBuffer[4] = new Rgba1010102(mDN * 20, 0, 0, 0).PackedValue;
            PerCubePixelBuffer[5] = new Rgba1010102(mDN * 22, 0, 0, 0).PackedValue;
            PerCubePixelBuffer[6] = new Rgba1010102(mDN * 50, 0, 0, 0).PackedValue;
            numberOfCubesToRender = 7;

            TextureForPerCubeData.SetData<uint>(PerCubePixelBuffer);
        }
    }
}
