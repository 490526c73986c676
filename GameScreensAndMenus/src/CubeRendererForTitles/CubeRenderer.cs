/*
 * Draws a large field of small cubes in one draw call. Each vertex holds only a cube number and a
 * corner number. The effect is given the shared 24-corner arrays and a per-cube data texture to
 * build each cube from those. The constructor sets up camera, projection and colours, and
 * LoadContent must run before Draw to create the GPU resources and fill the buffers. Update moves
 * a cycle position and the colour lines, which DrawCubes then pushes to the effect. The first Draw
 * after an Update renders the cubes and resolves the back buffer into a texture; later Draws until
 * the next Update only redraw that texture.
 */
using System;
using QualeTor;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace CubeRendererForTitles
{
    public class CubeRenderer
    {
        /// <summary>
        /// Capacity of the vertex buffer in cubes; numberOfCubesToRender, set to 100000 by
        /// FillPerCubeTextureData, is how many of them hold per-cube data.
        /// </summary>
        private const int numCubes = 200000;
        private const int numTrianglesForCube = 12;
        /// <summary>
        /// Size in bytes of one vertex: a single Vector2 of two 4-byte floats, matching the
        /// one-element declaration built in LoadContent.
        /// </summary>
        private const int vertexStride = 8;
        private const int NumPixelsPerCube = 1;
        private const int CubeDataTextureWidth = 512;
        private const int CubeDataTextureHeight = 512;
        /// <summary>
        /// 512 * 512 = 262,144 pixels. FillPerCubeTextureData uses two pixels per cube, so 100000
        /// cubes take the first 200,000.
        /// </summary>
        private const int TotalPixelsInCubeTexture = CubeDataTextureWidth * CubeDataTextureHeight;

        private GraphicsDevice graphicsDevice;
        private SpriteBatch spriteBatch;
        private VertexBuffer CubesVertexBuffers;
        private VertexDeclaration CubesVertexDeclaration;
        private Effect RenderCubeEffect;
        /// <summary>
        /// Holds the resolved back buffer. While gotCopyOfCurrentFrame is true, Draw only redraws
        /// this texture and sends no geometry.
        /// </summary>
        private ResolveTexture2D copyOfCurrentFrameTexture;
        private bool gotCopyOfCurrentFrame;
        private Vector4[] cubeVertices;
        private Vector2[] cubeVertexTextureCoords;
        private Vector3[] cubeVertexNormals;
        /// <summary>
        /// Runs from 0 down to just below -1, dropping 0.001 per unpaused Update, and is passed to
        /// the effect as a z offset.
        /// </summary>
        private float cyclePosition;
        public Rgba1010102[] PerCubePixelBuffer;
        public Texture2D TextureForPerCubeData;
        public int numberOfCubesToRender;
        private Matrix viewMatrix;
        private Vector3 viewPosition;
        private Vector3 viewDirection;
        private float viewAngle;
        /// <summary>
        /// Smooths camera turns: Director_ChangeCameraAngle sets its target and DrawCubes reads
        /// SmoothedValue each frame.
        /// </summary>
        private BlendFloat viewAngleBlend;
        private bool updatePaused;
        private Matrix projectionMatrix;
        private int cyclesThrough;
        /// <summary>
        /// Six colour lines, a bottom and a top for each of three indexes. Only their Left and
        /// Right values reach the effect, and cycling moves index 2 toward index 0.
        /// </summary>
        private HorizontalCubeLineColours BottomLine0;
        private HorizontalCubeLineColours TopLine0;
        private HorizontalCubeLineColours BottomLine1;
        private HorizontalCubeLineColours TopLine1;
        private HorizontalCubeLineColours BottomLine2;
        private HorizontalCubeLineColours TopLine2;
        private ColoursToInterpolate FrontWallColours;
        private Counter FrontWallChangeFrequency;
        /// <summary>
        /// Drives the colour blend: while it is counting, each Update overwrites all six lines with
        /// values blended by blendColoursGrid.
        /// </summary>
        private Counter isBlendingColours;
        private ColoursGridBlend blendColoursGrid;
        /// <summary>
        /// 3x3x3 colour volume used only by the settings-window technique; it is created in
        /// LoadContent.
        /// </summary>
        private Texture3D MenuCubeColours;

        /// <summary>
        /// Graphics objects stay null until LoadContent, so only Update and the Director_ methods
        /// can be called before it.
        /// </summary>
        public CubeRenderer()
        {
            graphicsDevice = null;
            spriteBatch = null;
            numberOfCubesToRender = 0;
            CubesVertexBuffers = null;
            CubesVertexDeclaration = null;
            RenderCubeEffect = null;
            TextureForPerCubeData = null;
            PerCubePixelBuffer = null;
            cyclePosition = 0.0f;
            copyOfCurrentFrameTexture = null;
            gotCopyOfCurrentFrame = false;

            // 128 gives each cube an edge of 1/128 in world units.
            BuildCubeModel(128);
            viewDirection = Vector3.Backward;
            viewPosition = new Vector3(0.5f, 0.5f, 0);
            // Vector3.Backward is (0,0,1), so the camera starts at (0.5,0.5,0) looking down +z.
            viewMatrix = Matrix.CreateLookAt(viewPosition, viewPosition + viewDirection, new Vector3(0, 1, 0));
            viewAngle = 0.0f;
            viewAngleBlend = new BlendFloat();
            updatePaused = false;
            
            const float fov = MathHelper.PiOver4;
            // The aspect ratio is fixed at 16:9 whatever the back buffer size is.
            float ratio = 16.0f/9.0f;
            const float nearPlane = 0.01f;
            const float farPlane = 10.0f;
            projectionMatrix = Matrix.CreatePerspectiveFieldOfView(fov, ratio, nearPlane, farPlane);
            
            SetInitialCornerColours();
            cyclesThrough = 0;
            isBlendingColours = new Counter(false, 30);
            blendColoursGrid = new ColoursGridBlend();
            MenuCubeColours = null;
            // Repeats the camera and colour setup above and clears the pause flag.
            Director_StartBlocksCycleFromBeginning();
        }

        /// <summary>
        /// Builds the 24-corner cube shared by every instance: six faces of four corners each.
        /// Corners 0-3 lie on z=ddd, 4-7 on x=ddd, 8-11 on z=0, 12-15 on x=0, 16-19 on y=ddd and
        /// 20-23 on y=0. The normals below follow that same order (+z, +x, -z, -x, +y, -y), and
        /// each face maps the full 0..1 texture square.
        /// </summary>
        void BuildCubeModel(int dimensions)
        {
            float ddd = 1.0f / dimensions;
            float a = 0.0f;
            cubeVertices = new[] { 
	            new Vector4(a,ddd,ddd,0), //0
	            new Vector4(ddd,ddd,ddd,0), //1
	            new Vector4(ddd,a,ddd,0), //2
	            new Vector4(a,a,ddd,0), //3
	            new Vector4(ddd,ddd,ddd,0), //4
	            new Vector4(ddd,ddd,a,0), //5
	            new Vector4(ddd,a,a,0),// 6
	            new Vector4(ddd,a,ddd,0),//7
	            new Vector4(ddd,ddd,a,0),//8
	            new Vector4(a,ddd,a,0),//9
	            new Vector4(a,a,a,0), //10
	            new Vector4(ddd,a,a,0), //11
	            new Vector4(a,ddd,a,0), //12
	            new Vector4(a,ddd,ddd,0), //13
	            new Vector4(a,a,ddd,0), //14
	            new Vector4(a,a,a,0), //15
	            new Vector4(a,ddd,ddd,0), //16
	            new Vector4(a,ddd,a,0), //17
	            new Vector4(ddd,ddd,a,0), //18
	            new Vector4(ddd,ddd,ddd,0), //19
	            new Vector4(ddd,a,ddd,0), //20
	            new Vector4(ddd,a,a,0), //21
	            new Vector4(a,a,a,0), //22
	            new Vector4(a,a,ddd,0), //23
		        };

            float zero = 0.0f;
            float one = 1.0f;
            cubeVertexTextureCoords = new[]{ 
	            new Vector2(zero,zero), new Vector2(one,zero), new Vector2(one,one), new Vector2(zero,one),
	            new Vector2(zero,zero), new Vector2(one,zero), new Vector2(one,one), new Vector2(zero,one),
	            new Vector2(zero,zero), new Vector2(one,zero), new Vector2(one,one), new Vector2(zero,one),
	            new Vector2(zero,zero), new Vector2(one,zero), new Vector2(one,one), new Vector2(zero,one),
	            new Vector2(zero,zero), new Vector2(one,zero), new Vector2(one,one), new Vector2(zero,one),
	            new Vector2(zero,zero), new Vector2(one,zero), new Vector2(one,one), new Vector2(zero,one),
	        };

            float normal_positive = 1.0f;
            float normal_negative = -1.0f;
            cubeVertexNormals = new[] { 
	            new Vector3(0,0,normal_positive),
	            new Vector3(0,0,normal_positive),
	            new Vector3(0,0,normal_positive),
	            new Vector3(0,0,normal_positive),

	            new Vector3(normal_positive,0,0),
	            new Vector3(normal_positive,0,0),
	            new Vector3(normal_positive,0,0),
	            new Vector3(normal_positive,0,0),

	            new Vector3(0,0,normal_negative),
	            new Vector3(0,0,normal_negative),
	            new Vector3(0,0,normal_negative),
	            new Vector3(0,0,normal_negative),

	            new Vector3(normal_negative,0,0),
	            new Vector3(normal_negative,0,0),
	            new Vector3(normal_negative,0,0),
	            new Vector3(normal_negative,0,0),

	            new Vector3(0,normal_positive,0),
	            new Vector3(0,normal_positive,0),
	            new Vector3(0,normal_positive,0),
	            new Vector3(0,normal_positive,0),

	            new Vector3(0,normal_negative,0),
	            new Vector3(0,normal_negative,0),
	            new Vector3(0,normal_negative,0),
	            new Vector3(0,normal_negative,0),
	        };
        }

        /// <summary>
        /// Order matters: the device, the texture and the vertex buffer must exist before the two
        /// Fill calls write into them, and the effect must be loaded before its parameters are set.
        /// It returns true in every path shown.
        /// </summary>
        public bool LoadContent(GraphicsDevice graphicsdevice, SpriteBatch spritebatch, ContentManager contentManager, string contentName)
        {
            graphicsDevice = graphicsdevice;
            spriteBatch = spritebatch;

            // The only vertex element is a Vector2 tagged as position: X carries the cube number
            // and Y the corner number, as written by FillVertexBuffer.
            VertexElement[] vertexElements =
			{
				new VertexElement(0, 0, VertexElementFormat.Vector2,
					VertexElementMethod.Default, VertexElementUsage.Position, 0),
			};

            CubesVertexDeclaration = new VertexDeclaration(graphicsDevice, vertexElements);
            // 200000 cubes * 12 triangles * 3 vertices * 8 bytes = 57,600,000 bytes.
            CubesVertexBuffers = new VertexBuffer(graphicsDevice, numCubes * numTrianglesForCube * 3 * vertexStride, BufferUsage.None);
            RenderCubeEffect = contentManager.Load<Effect>(contentName);
            TextureForPerCubeData = new Texture2D(graphicsDevice, CubeDataTextureWidth, CubeDataTextureHeight, 1, TextureUsage.Linear, SurfaceFormat.Rgba1010102);
            // Sized to the back buffer when LoadContent runs, so the resolve in CopyBackbuffer
            // fits it.
            copyOfCurrentFrameTexture = new ResolveTexture2D(graphicsDevice, graphicsDevice.PresentationParameters.BackBufferWidth, graphicsDevice.PresentationParameters.BackBufferHeight, 1, graphicsDevice.PresentationParameters.BackBufferFormat);

            FillPerCubeTextureData();
            FillVertexBuffer();

            // These arrays and the data texture are set once here; per-frame values such as the
            // camera and colours are set in the draw methods.
            RenderCubeEffect.Parameters["CubeVerts"].SetValue(cubeVertices);
            RenderCubeEffect.Parameters["CubeVertexTexCoords"].SetValue(cubeVertexTextureCoords);
            RenderCubeEffect.Parameters["CubeVertexNormals"].SetValue(cubeVertexNormals);
            RenderCubeEffect.Parameters["CubeDataTexture"].SetValue(TextureForPerCubeData);
            RenderCubeEffect.Parameters["CubeDataTextureWidth"].SetValue(CubeDataTextureWidth);
            RenderCubeEffect.Parameters["CubeDataTextureHeight"].SetValue(CubeDataTextureHeight);

            FillMenuCubeColours(graphicsDevice);

            return true;
        }

        /// <summary>
        /// Fixed seed, so the menu colours are the same each run. Random.Next(n) returns 0..n-1, so
        /// red stays below 55, green below 60 and blue below 120, giving dark, blue-leaning
        /// colours. The 27 values fill the 3*3*3 volume.
        /// </summary>
        private void FillMenuCubeColours(GraphicsDevice graphics)
        {
            MenuCubeColours = new Texture3D(graphics, 3, 3, 3, 1, TextureUsage.None, SurfaceFormat.Color);

            var pixels = new Color[27];

            var random = new Random(112345);
            for(int i = 0; i < 27; i++)
            {
                pixels[i] = new Color((byte)random.Next(55), (byte)random.Next(60), (byte)random.Next(120));
            }

            MenuCubeColours.SetData(pixels);
        }

        /// <summary>
        /// Seed 1 makes the cube data repeat between runs. For each of 100000 cubes, the first of
        /// its two pixels gets three small random channel values: Next(128) gives at most 127, and
        /// 127*0.0009775171 is about 0.124. The second pixel is set to (1,1,1,0). For example, cube
        /// 5 uses pixels 10 and 11.
        /// </summary>
        private void FillPerCubeTextureData()
        {
            var random = new Random(1);
            PerCubePixelBuffer = new Rgba1010102[TotalPixelsInCubeTexture];
            for (int i = 0; i < 100000; i++)
            {
                int startPos = i*NumPixelsPerCube*2;
                PerCubePixelBuffer[startPos] = new Rgba1010102(0.0009775171f*random.Next(128), 0.0009775171f*random.Next(128), 0.0009775171f*random.Next(128), 0.3f);
                PerCubePixelBuffer[startPos + 1] = new Rgba1010102(1, 1, 1, 0);
            }
            numberOfCubesToRender = 100000;
            // Uploads the whole 262,144-pixel buffer; pixels past 200,000 keep their default
            // value.
            TextureForPerCubeData.SetData(PerCubePixelBuffer);
        }

        /// <summary>
        /// Fills all 200000 cubes in the buffer, although the draws read fewer.
        /// </summary>
        void FillVertexBuffer()
        {
            var vertices = new Vector2[numCubes*numTrianglesForCube*3];
            //xVal.Y is the cube vertice index pointing to the Y value of cubeVertices;

            //dual triangle strip
            var vertIndexForCubeModel = new[] { 0f, 1f, 2f, 0f, 2f, 3f, 4f, 5f, 6f, 4f, 6f, 7f, 8f, 9f, 10f, 8f, 10f, 11f, 12f, 13f, 14f, 12f, 14f, 15f, 16f, 17f, 18f, 16f, 18f, 19f, 20f, 21f, 22f, 20f, 22f, 23f};

            //12 triangles of 3 vertices per cube
            for (int i = 0; i < numCubes; i++)
            {
                // Each quad k becomes triangles (4k,4k+1,4k+2) and (4k,4k+2,4k+3). For example,
                // face 1 gives corners 4,5,6 and 4,6,7, which is 36 entries for six faces.
                for (int j = 0; j < 36; j++)
                {
                    vertices[i*36+j] = Vector2.Zero;
                    // Both values are raised by 0.0001 so that each whole-number index sits
                    // slightly above the integer. For example, cube 3, entry 4 is stored as
                    // (3.0001, 2.0001).
                    vertices[i*36+j].X = (i+0.0001f);
                    vertices[i*36+j].Y = (vertIndexForCubeModel[j]) + 0.0001f;
                }
            }
            CubesVertexBuffers.SetData(vertices);
        }

        #region update loop
        /// <summary>
        /// Does nothing while paused. Since it is also the only place that clears
        /// gotCopyOfCurrentFrame, Draw keeps showing the last resolved frame during a pause.
        /// </summary>
        public void Update()
        {
            if (updatePaused)
                return;
            
            gotCopyOfCurrentFrame = false;

            viewAngleBlend.Update();

            const float cyclePositionIncrement = 0.001f;
            // After about a thousand calls the position passes -1. It then wraps to 0, the count
            // goes up and the colour lines move one index along.
            cyclePosition -= cyclePositionIncrement;
            if (cyclePosition < -1.0f)
            {
                cyclesThrough++;
                cyclePosition = 0;
                UpdateContinuousColour();
            }

            // This runs after the cycle step, so while a blend is running it overwrites the lines
            // that the cycle step just shifted.
            UpdateBlendGrid();
        }

        private void UpdateContinuousColour()
        {
            CycleTheColoursAndGenerateMoreEndOnes();
        }

        /// <summary>
        /// A counter at its end is reset before Update. The blend is applied only while IsCounting
        /// reports true, which Director_ChangeColoursSmoothBlendToRandomColours starts.
        /// </summary>
        private void UpdateBlendGrid()
        {
            if (isBlendingColours.IsAtEnd())
                isBlendingColours.Reset();

            isBlendingColours.Update();
            if (isBlendingColours.IsCounting)
                BlendColoursUsingColourGrid();
        }

        private void UpdateColourBaseOnPosition()
        {
            if (FrontWallChangeFrequency.IsAtEnd())
                FrontWallColours.ReplaceFrontWithBackAndGenerateNewBackColours();
            FrontWallChangeFrequency.Update();

            BottomLine0 = FrontWallColours.InterpolateBottom(FrontWallChangeFrequency.GetPositionBetweenStartAndEnd());
            TopLine0 = FrontWallColours.InterpolateTop(FrontWallChangeFrequency.GetPositionBetweenStartAndEnd());
            BottomLine1 = HorizontalCubeLineColours.Black();
            TopLine1 = HorizontalCubeLineColours.Black();
            BottomLine2 = HorizontalCubeLineColours.Black();
            TopLine2 = HorizontalCubeLineColours.Black();
        }
        #endregion

        #region colouring

            /// <summary>
            /// Fixed start-up colours. Their components go below 0 as well as above, for example
            /// -0.93, so the values sent to the effect are not limited to 0..1. It also picks
            /// random front-wall colours and a new 120-length counter.
            /// </summary>
            private void SetInitialCornerColours()
        {
            BottomLine0 = new HorizontalCubeLineColours(new Vector4(-0.4f, -0.77f, -0.17f, 1), Color.Black.ToVector4(), new Vector4(0.04f, 0.7f, -0.1f, 1));
            TopLine0 = new HorizontalCubeLineColours(new Vector4(0.34f, 0.3f, 0.35f, 1), Color.Black.ToVector4(), new Vector4(0.21f, 0.08f, 0.83f, 1));
            BottomLine1 = new HorizontalCubeLineColours(new Vector4(-0.93f, 0.66f, -0.55f, 1), Color.Black.ToVector4(), new Vector4(0.69f, 0.22f, 0.91f, 1));
            TopLine1 = new HorizontalCubeLineColours(new Vector4(-0.45f, 0.13f, 0.55f, 1), Color.Black.ToVector4(), new Vector4(-0.81f, 0.43f, 0.02f, 1));
            BottomLine2 = new HorizontalCubeLineColours(new Vector4(0.62f, -0.17f, -0.35f, 1), Color.Black.ToVector4(), new Vector4(0.62f, 0.39f, 0.64f, 1));
            TopLine2 = new HorizontalCubeLineColours(new Vector4(-0.71f, 0.58f, 0.75f, 1), Color.Black.ToVector4(), new Vector4(-0.31f, -0.45f, -0.81f, 1));
            isBlendingColours.Reset();

            FrontWallColours = ColoursToInterpolate.GenerateRandom();
            FrontWallChangeFrequency = new Counter(true, 120);
        }

        /// <summary>
        /// Like SetInitialCornerColours, but with random values for all six lines and no
        /// blend-counter reset.
        /// </summary>
        private void GenerateCornerColours()
        {
            BottomLine0 = HorizontalCubeLineColours.GenerateRandomHorizontalCubeLineColours();
            TopLine0 = HorizontalCubeLineColours.GenerateRandomHorizontalCubeLineColours();
            BottomLine1 = HorizontalCubeLineColours.GenerateRandomHorizontalCubeLineColours();
            TopLine1 = HorizontalCubeLineColours.GenerateRandomHorizontalCubeLineColours();
            BottomLine2 = HorizontalCubeLineColours.GenerateRandomHorizontalCubeLineColours();
            TopLine2 = HorizontalCubeLineColours.GenerateRandomHorizontalCubeLineColours();
            FrontWallColours = ColoursToInterpolate.GenerateRandom();
            FrontWallChangeFrequency = new Counter(true, 120);
        }

        private void CycleTheColoursAndGenerateMoreEndOnes()
        {
            BottomLine0 = BottomLine1;
            BottomLine1 = BottomLine2;

            TopLine0 = TopLine1;
            TopLine1 = TopLine2;

            float minFloat = -1;
            float maxFloat = 1;
            float min = -1;
            float max = 1;
            float minTwo = -1;
            float maxTwo = 1;
            BottomLine2 = HorizontalCubeLineColours.GenerateRandomHorizontalCubeLineColours(minFloat, maxFloat, min, max, minTwo, maxTwo);
            TopLine2 = HorizontalCubeLineColours.GenerateRandomHorizontalCubeLineColours(minFloat, maxFloat, min, max, minTwo, maxTwo);
        }

        /// <summary>
        /// Samples the blend at the counter's current position and copies all six blended lines
        /// over the live ones.
        /// </summary>
        private void BlendColoursUsingColourGrid()
        {
            blendColoursGrid.BlendColours(isBlendingColours.GetPositionBetweenStartAndEnd());

            BottomLine0 = blendColoursGrid.blendedGrid.BottomLine0;
            TopLine0 = blendColoursGrid.blendedGrid.TopLine0;

            BottomLine1 = blendColoursGrid.blendedGrid.BottomLine1;
            TopLine1 = blendColoursGrid.blendedGrid.TopLine1;

            BottomLine2 = blendColoursGrid.blendedGrid.BottomLine2;
            TopLine2 = blendColoursGrid.blendedGrid.TopLine2;
        }

        /// <summary>
        /// Stores the current six lines as the blend's starting colours;
        /// Director_ChangeColoursSmoothBlendToRandomColours calls it before choosing random
        /// targets.
        /// </summary>
        private void CopyColoursToColourGrid()
        {
            blendColoursGrid.SetBlendFromColours(BottomLine0, TopLine0, BottomLine1, TopLine1, BottomLine2, TopLine2);
        }

    	/// <summary>
    	/// Only the Left and Right values of each line are sent; To_ names take the top lines and
    	/// Bo_ names the bottom lines, one group per index 0..2.
    	/// </summary>
    	private void SetColoursToEffect(Effect effect)
        {
            effect.Parameters["To_Wa0_Left"].SetValue(TopLine0.Left);
            effect.Parameters["To_Wa0_Right"].SetValue(TopLine0.Right);
            effect.Parameters["Bo_Wa0_Left"].SetValue(BottomLine0.Left);
            effect.Parameters["Bo_Wa0_Right"].SetValue(BottomLine0.Right);
            
            effect.Parameters["To_Wa1_Left"].SetValue(TopLine1.Left);
            effect.Parameters["To_Wa1_Right"].SetValue(TopLine1.Right);
            effect.Parameters["Bo_Wa1_Left"].SetValue(BottomLine1.Left);
            effect.Parameters["Bo_Wa1_Right"].SetValue(BottomLine1.Right);
             
            effect.Parameters["To_Wa2_Left"].SetValue(TopLine2.Left);
            effect.Parameters["To_Wa2_Right"].SetValue(TopLine2.Right);
            effect.Parameters["Bo_Wa2_Left"].SetValue(BottomLine2.Left);
            effect.Parameters["Bo_Wa2_Right"].SetValue(BottomLine2.Right);
        }

        private void SetCyclInfoToEffect(Effect effect)
        {
            float cpos = cyclePosition;
            // Only z moves, running from 0 to just below -1 over each cycle.
            effect.Parameters["CubeMatrixPosition"].SetValue(new Vector3(0,0,cpos));
        }
        #endregion

        public void Draw(GraphicsDevice graphicsdevice)
        {
            //if we've already got a copy of the current framebuffer, just draw that and don't generate any new geometry
            //this is to save fillrate
            if (gotCopyOfCurrentFrame)
            {
                CopyResolvedCopyBackToRenderTarget();
                return;
            }
            DrawCubes();
        }

        /// <summary>
        /// Technique 0 path. It rebuilds the view from the smoothed angle, sets camera, colour and
        /// cycle parameters, draws, then resolves the frame so that later Draws can reuse it.
        /// </summary>
        private void DrawCubes()
        {
            if (numberOfCubesToRender == 0)
                return;

            RenderCubeEffect.CurrentTechnique = RenderCubeEffect.Techniques[0];
            viewAngle = viewAngleBlend.SmoothedValue;
            var roty = Matrix.CreateRotationY(viewAngle);
            // Turns Backward about the y axis. roty.Backward below is the matrix's third row, (sin
            // a, 0, cos a), the same vector, so eyeDirection matches the view direction.
            viewDirection = Vector3.Transform(Vector3.Backward, roty);
            viewMatrix = Matrix.CreateLookAt(viewPosition, viewPosition + viewDirection, new Vector3(0, 1, 0));
            // There is no world matrix, so cube positions go straight through view and projection.
            var worldViewProjection = viewMatrix * projectionMatrix;
            RenderCubeEffect.Parameters["WorldViewProj"].SetValue(worldViewProjection);
            RenderCubeEffect.Parameters["eyePosition"].SetValue(viewPosition);
            RenderCubeEffect.Parameters["eyeDirection"].SetValue(roty.Backward);
            SetColoursToEffect(RenderCubeEffect);
            SetCyclInfoToEffect(RenderCubeEffect);

            graphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
            graphicsDevice.VertexDeclaration = CubesVertexDeclaration;
            graphicsDevice.Vertices[0].SetSource(CubesVertexBuffers, 0, vertexStride);
            SetRenderstatesBack(graphicsDevice);
            // SaveState makes the effect restore the device states it changes when End is called.
            RenderCubeEffect.Begin(SaveStateMode.SaveState);
            RenderCubeEffect.CurrentTechnique.Passes[0].Begin();

            int numVerticesToDraw = 699996;

            // DrawPrimitives takes a triangle count, not a vertex count, starting at vertex 0 of
            // the buffer.
            graphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, numVerticesToDraw);

            RenderCubeEffect.CurrentTechnique.Passes[0].End();
            RenderCubeEffect.End();

            CopyBackbuffer();
        }

        /// <summary>
        /// Technique 1 path, using a camera passed in by the caller, the 3x3x3 menu colour volume
        /// and a brightness fade. It sets no colour lines or cycle offset and does not resolve the
        /// back buffer, so it does not touch the cached-frame state.
        /// </summary>
        public void DrawCubes_ControlPadSettingsWindow(GraphicsDevice graphicsDevice, CubeRendererViewFrustumAndCamera cubesfrustum, float brightness)
        {
            if (numberOfCubesToRender == 0)
                return;

            SetRenderstatesBack(graphicsDevice);
            RenderCubeEffect.CurrentTechnique = RenderCubeEffect.Techniques[1];
            RenderCubeEffect.Parameters["WorldViewProj"].SetValue(cubesfrustum.viewMatrix * projectionMatrix);
            RenderCubeEffect.Parameters["eyePosition"].SetValue(cubesfrustum.eyePosition);
            RenderCubeEffect.Parameters["eyeDirection"].SetValue(cubesfrustum.eyeDirection);
            RenderCubeEffect.Parameters["CSM_CycleMinBoundary"].SetValue(cubesfrustum.CSMenu_CycleMinBoundary);
            RenderCubeEffect.Parameters["CSM_ColourVolumeTexture"].SetValue(MenuCubeColours);
            RenderCubeEffect.Parameters["CSM_FadeIn"].SetValue(brightness);

            graphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
            graphicsDevice.VertexDeclaration = CubesVertexDeclaration;
            graphicsDevice.Vertices[0].SetSource(CubesVertexBuffers, 0, vertexStride);
            RenderCubeEffect.Begin(SaveStateMode.SaveState);
            RenderCubeEffect.CurrentTechnique.Passes[0].Begin();

            // This is a triangle count: 12 * 100000 = 1,200,000 triangles, which is 3,600,000
            // vertices, covering the first 100000 cubes of the buffer.
            var numVerticesToDraw = numTrianglesForCube * numberOfCubesToRender;
            graphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, numVerticesToDraw);

            RenderCubeEffect.CurrentTechnique.Passes[0].End();
            RenderCubeEffect.End();
        }

        /// <summary>
        /// Sets the flag first, so any further Draw before the next Update takes the cheap path.
        /// The resolved copy is then drawn straight back, as those later Draws do.
        /// </summary>
        private void CopyBackbuffer()
        {
            gotCopyOfCurrentFrame = true;
            graphicsDevice.ResolveBackBuffer(copyOfCurrentFrameTexture);
            CopyResolvedCopyBackToRenderTarget();
        }

        private void CopyResolvedCopyBackToRenderTarget()
        {
            // SpriteBlendMode.None writes the copy opaquely over whatever is in the target. The
            // texture is back-buffer sized and drawn at the origin, so it covers the whole screen.
            spriteBatch.Begin(SpriteBlendMode.None);
            spriteBatch.Draw(copyOfCurrentFrameTexture, Vector2.Zero, Color.White);
            spriteBatch.End();
        }

        /// <summary>
        /// Needs LoadContent first, since it writes into PerCubePixelBuffer. The Random is
        /// unseeded, so results differ per call. It overwrites all 262,144 pixels with random
        /// colours in 0..1 and alpha 0, replacing the two-pixel pattern from
        /// FillPerCubeTextureData.
        /// </summary>
        public void UpdatePerCubeTextureData()
        {
            var random = new Random();
            for (int i = 0; i < TotalPixelsInCubeTexture; i++)
            {
                PerCubePixelBuffer[i] = new Rgba1010102((float)random.NextDouble(), (float)random.NextDouble(), (float)random.NextDouble(), 0);
            }
            TextureForPerCubeData.SetData(PerCubePixelBuffer);
        }

        #region DirectorFunctions

        /// <summary>
        /// Returns the camera, cycle position, cycle count and colours to their start-up state,
        /// cancels the blend counter and resumes Update.
        /// </summary>
        public void Director_StartBlocksCycleFromBeginning()
        {
            cyclePosition = 0.0f;
            viewDirection = Vector3.Backward;
            viewPosition = new Vector3(0.5f, 0.5f, 0);
            viewMatrix = Matrix.CreateLookAt(viewPosition, viewPosition + viewDirection, new Vector3(0, 1, 0));
            viewAngle = 0;
            viewAngleBlend = new BlendFloat();
            cyclesThrough = 0;
            SetInitialCornerColours();
            isBlendingColours.Reset();
            Director_Play();
        }

        /// <summary>
        /// Freezes cycling, camera smoothing and blending, and also the per-Update clearing of the
        /// cached frame.
        /// </summary>
        public void Director_Pause()
        {
            updatePaused = true;
        }

        public void Director_Play()
        {
            updatePaused = false;
        }

        public void Director_SetToStartupColours()
        {
            SetInitialCornerColours();
            isBlendingColours.Reset();
        }

        /// <summary>
        /// Reset is called before Start so the blend always begins at its start position. The
        /// current lines are copied as the blend's starting colours before random targets are
        /// chosen, so the blend begins from what is on screen.
        /// </summary>
        public void Director_ChangeColoursSmoothBlendToRandomColours()
        {
            isBlendingColours.Reset();
            isBlendingColours.Start();
            CopyColoursToColourGrid();
            blendColoursGrid.RandomiseBlendToColours();
        }

        public void Director_ChangeCameraAngle(float angle, float rotationSpeed)
        {
            // Only sets the target; the angle moves toward it as viewAngleBlend updates in Update
            // and is read in DrawCubes.
            viewAngleBlend.SetTargetValue(angle, rotationSpeed);
        }

        public void Director_ChangeCameraAngleLeft()
        {
            // 0.3 radians is about 17 degrees.
            Director_ChangeCameraAngle(0.3f, 0.005f);
        }

        public void Director_ChangeCameraAngleCentre()
        {
            Director_ChangeCameraAngle(0, 0.005f);
        }

        #endregion

        /// <summary>
        /// Called before Effect.Begin in both draw paths. It turns on depth testing, turns off
        /// alpha blending and alpha testing, and sets sampler 0 to wrap in both directions.
        /// </summary>
        private void SetRenderstatesBack(GraphicsDevice graphics)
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
