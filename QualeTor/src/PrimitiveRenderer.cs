/*
 * Collects coloured, optionally textured quads and line segments into one large vertex array
 * during a frame and then draws them batch by batch with DrawUserPrimitives through a loaded
 * effect. Callers run LoadContent once, set matrices with SetEffectState, then for each group call
 * StartNewBatch followed by Add methods, and finally DrawBatches or DrawCached.
 * RemoveAllPrimitiveBatches rewinds the array for reuse. Each Add method appends at
 * indexNextVertexToWrite, and each batch is only a start index plus a primitive count into that
 * shared array, filled in by EndBatch. When the array is nearly full, Add calls return without
 * writing anything.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;


namespace QualeTor
{
	/// <summary>
	/// Every batch points into the single polygonBuffer, so batches must be started in the same
	/// order as their vertices are written. The array is only reclaimed as a whole, through
	/// RemoveAllPrimitiveBatches; no single batch can be removed.
	/// </summary>
	public class PrimitiveRenderer
	{
		/// <summary>
		/// 1000 * 90 = 90000 vertices, shared by all batches of a frame. Each Add method checks its
		/// full vertex count against this before writing, so a shape is either written completely
		/// or not at all.
		/// </summary>
		const int MaxNumberOfVertices = 1000 * 90;
		
		/// <summary>
		/// Created in LoadContent and used there to load the default texture from compiled
		/// resources.
		/// </summary>
		private ResourceContentManager contentManager = null;

		// Rendering stuff
		private GraphicsDevice graphicsDevice = null;
		
		
		/// <summary>
		/// Loaded in LoadContent. DrawBatches needs it to have View, Projection and ParticleTexture
		/// parameters and at least two techniques: index 0 for textured batches and index 1 for
		/// untextured ones.
		/// </summary>
		private Effect renderSimplePolygons = null;
		
		/// <summary>
		/// Built in LoadContent from VertexPositionColorTexture's elements and set on the device at
		/// the start of DrawBatches, so it must match the element type of polygonBuffer.
		/// </summary>
		private VertexDeclaration vertexDeclaration = null;

		// Default texture.
		private Texture2D defaultParticleTexture = null;

		// Transform matrices.
		private Matrix viewMat = Matrix.Identity;
		/// <summary>
		/// DrawBatches sends this to the effect's Projection parameter, and viewMat to View, once
		/// per call.
		/// </summary>
		private Matrix projectionMat = Matrix.Identity;
		/// <summary>
		/// Stored by both SetEffectState overloads and reset by SetSensibleDefaults.
		/// </summary>
		private Matrix worldMat = Matrix.Identity;
		/// <summary>
		/// Only its Right, Up and Forward vectors are read, by the screen-aligned, line-square and
		/// thick-line Add methods. It stays Identity until the four-matrix SetEffectState is
		/// called, and until then those shapes lie in the world X-Y plane with spin about -Z.
		/// </summary>
		private Matrix cameraAxesMat = Matrix.Identity;

		// A persistent array of primitives.
		
		// Vertices.
		private VertexPositionColorTexture[] polygonBuffer;
		/// <summary>
		/// Holds the next free slot in polygonBuffer, which is also the number of vertices written
		/// so far this frame. It only grows as shapes are added and goes back to zero only in
		/// RemoveAllPrimitiveBatches.
		/// </summary>
		private int indexNextVertexToWrite = 0;

		// The array of batches.
		public ActiveAndInactiveLists<PrimitiveRendererBatch> listOfBatches;

		#region Brush states
		// The current primitive batch.
		public PrimitiveRendererBatch CurrentPrimitiveBatch;
		#endregion

		// Set when the vertex buffer is nearly full; blocks further primitives.
		private bool runOutOfVertices = false;



		/// <summary>
		/// Allocates the whole vertex array up front, so adding shapes never allocates. LoadContent
		/// must still run before anything is drawn, because the device, effect and textures are set
		/// only there.
		/// </summary>
		public PrimitiveRenderer ()
		{
			// Allocate array of vertices.
			polygonBuffer = new VertexPositionColorTexture[MaxNumberOfVertices];

			// Gives usable matrices in case drawing happens before any SetEffectState call.
			SetSensibleDefaults();

			// Distribute initial batches.
			listOfBatches = new ActiveAndInactiveLists<PrimitiveRendererBatch>(PrimitiveRendererBatch.CreateNewInstance, 1000);

			// No batch is open yet. Vertices written before the first StartNewBatch lie below
			// every batch's startIndex and are never drawn.
			CurrentPrimitiveBatch = null;
			runOutOfVertices = false;
		}

		// Default transforms used until SetEffectState is called.
		private void SetSensibleDefaults ()
		{
			worldMat = Matrix.Identity;
			// The camera sits at the origin looking down -Z with Y up. The projection uses a
			// 1-radian field of view and aspect ratio 1, and keeps depths from 0.1 to 10.
			viewMat = Matrix.CreateLookAt(Vector3.Zero, Vector3.Forward, Vector3.Up);
			projectionMat = Matrix.CreatePerspectiveFieldOfView(1.0f, 1.0f, 0.1f, 10.0f);
		}

		/// <summary>
		/// Must run once, after the graphics device exists and before DrawBatches or DrawCached.
		/// Those methods use graphicsDevice, vertexDeclaration, defaultParticleTexture and
		/// renderSimplePolygons, which are set only here.
		/// </summary>
		public void LoadContent(GameServiceContainer gameServices)
		{
			// GetService returns null when no IGraphicsDeviceService is registered; in that case
			// reading GraphicsDevice on the next line throws.
			IGraphicsDeviceService gfxService = (IGraphicsDeviceService)gameServices.GetService(typeof(IGraphicsDeviceService));

			graphicsDevice = gfxService.GraphicsDevice;

			// The default texture comes from compiled resources through Resource1.ResourceManager,
			// while the effect below is loaded from the "Content" folder by a separate
			// ContentManager.
			contentManager = new ResourceContentManager(gameServices,
				Resource1.ResourceManager);

			// Get the default texture.
			defaultParticleTexture = contentManager.Load<Texture2D>("SimpleParticle1XBOX");


			vertexDeclaration = new VertexDeclaration(graphicsDevice, VertexPositionColorTexture.VertexElements);

			ContentManager content = new ContentManager(gameServices, "Content");
			// The loaded effect must provide the parameters and the two techniques that
			// DrawBatches looks up by name and index.
			renderSimplePolygons = content.Load<Effect>("PrimitiveRenderer");

		}

		// Set the rendering state.
		public void SetEffectState (ref Matrix world, ref Matrix view, ref Matrix projection)
		{
			// Set matrices.
			worldMat = world;
			viewMat = view;
			// The camera axes are not touched here. Screen-aligned shapes added after this call
			// still use the axes from the last four-matrix call, or Identity if there was none.
			projectionMat = projection;
		}

		// Set the rendering state, adding camera-alignment info.
		// Use this if you want to use AddScreenAlignedLineSquare,
		// AddScreenAlignedPolygon or AddThickLine.
		public void SetEffectState (ref Matrix world, ref Matrix view, ref Matrix projection, ref Matrix cameraAxes)
		{
			// Set matrices.
			worldMat = world;
			// cameraAxes is stored as given. Only its Right, Up and Forward rows are read later,
			// so these rows should give the camera's directions in world space for the shapes to
			// face the viewer.
			viewMat = view;
			projectionMat = projection;

			// Cache camera up and right directions.
			cameraAxesMat = cameraAxes;
			
		}

		// Set states and send batches to the renderer.
		public void DrawBatches ()
		{
			// Draws every active batch from polygonBuffer in list order. Per batch it switches the
			// blend function and factors, sampler 0 addressing and border colour, the primitive
			// type and the technique. Afterwards it turns depth writes back on, alpha blending off
			// and culling to counter-clockwise.
			PrimitiveType pType = PrimitiveType.TriangleList;
			int technique_i = 0;

			// The device state set before the loop applies to every batch. With culling off,
			// triangles show from both sides whatever their winding.
			graphicsDevice.VertexDeclaration = vertexDeclaration;
			// Turn off backface culling.
			graphicsDevice.RenderState.CullMode = CullMode.None;

			// Set View and Projection matrices of rendering technique.
			renderSimplePolygons.Parameters["View"].SetValue(viewMat);
			// View and Projection are the same for every batch, so they are sent once, before the
			// loop.
			renderSimplePolygons.Parameters["Projection"].SetValue(projectionMat);

			// Turn on alpha blending.
			graphicsDevice.RenderState.AlphaBlendEnable = true;
			
			// Turn off depth writes.
			graphicsDevice.RenderState.DepthBufferWriteEnable = false;

			// Fills in numPrimitives for the still-open current batch. Without this call, the last
			// batch's count would not include the vertices added since it was started.
			EndBatch();
			// Batches are drawn in the order held by listOfBatches.active. Because depth writes
			// are off, a later batch blends over an earlier one wherever they overlap.
			foreach (PrimitiveRendererBatch prB in listOfBatches.active)
			{
				// Skip empty batches.
				if (prB.numPrimitives == 0) { continue; }

				// Set batch states.
				graphicsDevice.RenderState.BlendFunction = prB.BlendFunc;
				// Each batch carries its own blend setup, so additive and alpha-blended batches
				// can alternate within one call.
				graphicsDevice.RenderState.SourceBlend = prB.SourceBlend;
				graphicsDevice.RenderState.DestinationBlend = prB.DestinationBlend;
				graphicsDevice.SamplerStates[0].AddressU = prB.SamplerState0AddressU;
				graphicsDevice.SamplerStates[0].AddressV = prB.SamplerState0AddressV;
				graphicsDevice.SamplerStates[0].BorderColor = prB.SamplerState0BorderColour;

				// Pick a primitive type.
				if (prB.type == PrimitiveRendererType.Line)
				{
					// Line batches hold two vertices per segment. Every other type is drawn as a
					// triangle list, three vertices per triangle.
					pType = PrimitiveType.LineList;
				}
				else // A kind of polygon.
				{
					pType = PrimitiveType.TriangleList;
				}

				// Pick a rendering technique, and a texture for textured batches.
				if (prB.IsTextured)
				{
					// Technique 0 is the textured one. A batch with no texture of its own gets the
					// default texture loaded in LoadContent.
					technique_i = 0;

					// Default?
					if (prB.texture2D == null)
					{
						// Set before Begin so the pass below picks it up.
						renderSimplePolygons.Parameters["ParticleTexture"].SetValue(defaultParticleTexture);
					}
					else
					{
						renderSimplePolygons.Parameters["ParticleTexture"].SetValue(prB.texture2D);
					}
				}
				else
				{
					// Technique 1 is the untextured one, and ParticleTexture is left as it was
					// last set.
					technique_i = 1;
				}

				// Render.
				renderSimplePolygons.CurrentTechnique = renderSimplePolygons.Techniques[technique_i];
				// Each batch gets its own Begin/End pair because its technique and texture can
				// differ from the previous batch's.
				renderSimplePolygons.Begin();
				renderSimplePolygons.CurrentTechnique.Passes[0].Begin();
				// startIndex is the vertex offset into polygonBuffer, and numPrimitives counts
				// lines or triangles. For example, a triangle batch with startIndex 12 and
				// numPrimitives 4 reads vertices 12 to 23.
				graphicsDevice.DrawUserPrimitives(pType, polygonBuffer, prB.startIndex, prB.numPrimitives);
				renderSimplePolygons.CurrentTechnique.Passes[0].End();
				renderSimplePolygons.End();
			}
			
			// Turn on depth writes.
			graphicsDevice.RenderState.DepthBufferWriteEnable = true;
			// Turn off alpha blending.
			graphicsDevice.RenderState.AlphaBlendEnable = false;
			// Turn on backface culling.
			graphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
		}
		
		// Draws the batches already built (if any vertices have been written)
		// and then restores the render states.
		public void DrawCached ()
		{
			// Nothing to do if there are no batches.
			if (indexNextVertexToWrite == 0) { return; }
			
			// Reached only when at least one vertex was written since the last
			// RemoveAllPrimitiveBatches, so an empty frame leaves device state untouched.
			DrawBatches();
			// Runs after DrawBatches' own restore and also resets the blend factors to One/One and
			// sampler 0's U addressing to Wrap. V addressing and border colour keep the last
			// batch's values.
			HackSetStateBack();
		}
		
		#region PRIMITIVE SPAWN METHODS


		/// <summary>
		/// Appends a quad as six triangle-list vertices whose sides may differ. leftLength and
		/// rightLength set the height of each side, and topLength and bottomLength set the width of
		/// each edge. Each length is halved, offset by orientationAxisOffset, rotated by
		/// orientation and then moved to pos. Example: left 2, right 4, top 2 and bottom 2 give
		/// corners (-1,1), (1,2), (-1,-1) and (1,-2) before rotation.
		/// </summary>
		public void AddPolygon (Vector3 pos, float leftLength, float rightLength,
			float topLength, float bottomLength, Color colour, int animFrameIndex,
			ref Matrix orientation, ref Vector3 orientationAxisOffset)
		{
			leftLength = leftLength * 0.5f;
			rightLength = rightLength * 0.5f;
			topLength = topLength * 0.5f;
			bottomLength = bottomLength * 0.5f;

			// Stay in bounds - a degenerate triangle strip is enough to break it up.
			if (indexNextVertexToWrite + 6 > MaxNumberOfVertices || runOutOfVertices)
			{ return; }
			
			// Temp storage.
			Vector3 vectorTemp;

			// Left
			vectorTemp = orientationAxisOffset + new Vector3(-topLength, leftLength, 0.0f);
			// The offset is added before the rotation, so the quad turns about pos while sitting
			// offset from it. For example, offset (2,0,0) under a 90-degree turn about Z puts the
			// quad's centre at pos + (0,2,0).
			Vector3.Transform(ref vectorTemp, ref orientation, out vectorTemp);
			// The UVs run from (0,0) at the top-left corner to (1,1) at the bottom-right, so the
			// texture is mapped straight onto the four corners.
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(0, 0));
			indexNextVertexToWrite++;

			// Right
			vectorTemp = orientationAxisOffset + new Vector3(topLength, rightLength, 0.0f);
			Vector3.Transform(ref vectorTemp, ref orientation, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(1, 0));
			indexNextVertexToWrite++;

			// Left
			vectorTemp = orientationAxisOffset + new Vector3(-bottomLength, -leftLength, 0.0f);
			Vector3.Transform(ref vectorTemp, ref orientation, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(0, 1));
			indexNextVertexToWrite++;

			// Right
			vectorTemp = orientationAxisOffset + new Vector3(bottomLength, -rightLength, 0.0f);
			Vector3.Transform(ref vectorTemp, ref orientation, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(1, 1));
			indexNextVertexToWrite++;

			// Degenerate triangle.
			polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 2];
			// The copies are vertex [-2], the bottom-left, and then, after this increment, vertex
			// [-4], the top-right. The six vertices TL, TR, BL, BR, BL, TR therefore form
			// triangles (TL,TR,BL) and (BR,BL,TR), which together cover the quad.
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 4];
			indexNextVertexToWrite++;
		}


		/// <summary>
		/// Rectangle form of the previous overload: width and height are full sizes halved here,
		/// followed by the same offset, rotate and move steps and the same six-vertex layout.
		/// Example: width 4 and height 2 give corners (±2, ±1) before the offset.
		/// </summary>
		public void AddPolygon (Vector3 pos, float width, float height, Color colour,
			ref Matrix orientation, ref Vector3 orientationAxisOffset)
		{
			height = height * 0.5f;
			width = width * 0.5f;

			// Stay in bounds - a degenerate triangle strip is enough to break it up.
			if (indexNextVertexToWrite + 6 > MaxNumberOfVertices || runOutOfVertices)
			{ return; }

			// Temp storage.
			Vector3 vectorTemp;

			// Left
			vectorTemp = orientationAxisOffset + new Vector3(-width, height, 0.0f);
			Vector3.Transform(ref vectorTemp, ref orientation, out vectorTemp);
			// The UV layout matches the trapezoid overload, with (0,0) at the top-left corner.
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(0, 0));
			indexNextVertexToWrite++;

			// Right
			vectorTemp = orientationAxisOffset + new Vector3(width, height, 0.0f);
			Vector3.Transform(ref vectorTemp, ref orientation, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(1, 0));
			indexNextVertexToWrite++;

			// Left
			vectorTemp = orientationAxisOffset + new Vector3(-width, -height, 0.0f);
			Vector3.Transform(ref vectorTemp, ref orientation, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(0, 1));
			indexNextVertexToWrite++;

			// Right
			vectorTemp = orientationAxisOffset + new Vector3(width, -height, 0.0f);
			Vector3.Transform(ref vectorTemp, ref orientation, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(1, 1));
			indexNextVertexToWrite++;

			// Degenerate triangle.
			polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 2];
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 4];
			indexNextVertexToWrite++;
		}
		

		/// <summary>
		/// Same as the previous overload but with no offset, so orientation turns the rectangle
		/// about its own centre at pos.
		/// </summary>
		public void AddPolygon (Vector3 pos, float width, float height, Color colour,
			ref Matrix orientation)
		{
			height = height * 0.5f;
			width = width * 0.5f;

			// Stay in bounds - a degenerate triangle strip is enough to break it up.
			if (indexNextVertexToWrite + 6 > MaxNumberOfVertices || runOutOfVertices)
			{ return; }

			// Temp storage.
			Vector3 vectorTemp;

			// Left
			vectorTemp = new Vector3(-width, height, 0.0f);
			Vector3.Transform(ref vectorTemp, ref orientation, out vectorTemp);
			// The rotated corner is added to pos, so the rotation never moves the centre.
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(0, 0));
			indexNextVertexToWrite++;

			// Right
			vectorTemp = new Vector3(width, height, 0.0f);
			Vector3.Transform(ref vectorTemp, ref orientation, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(1, 0));
			indexNextVertexToWrite++;

			// Left
			vectorTemp = new Vector3(-width, -height, 0.0f);
			Vector3.Transform(ref vectorTemp, ref orientation, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(0, 1));
			indexNextVertexToWrite++;

			// Right
			vectorTemp = new Vector3(width, -height, 0.0f);
			Vector3.Transform(ref vectorTemp, ref orientation, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(1, 1));
			indexNextVertexToWrite++;

			// Degenerate triangle.
			polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 2];
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 4];
			indexNextVertexToWrite++;
		}


		/// <summary>
		/// The corners are world positions used exactly as given, with UVs 0 to 1. The usual two
		/// copies make the triangles (topLeft, topRight, bottomLeft) and (bottomRight, bottomLeft,
		/// topRight).
		/// </summary>
		public void AddPolygon (Vector3 topLeftCorner, Vector3 topRightCorner,
			Vector3 bottomLeftCorner, Vector3 bottomRightCorner, Color colour)
		{
			// Stay in bounds - a degenerate triangle strip is enough to break it up.
			if (indexNextVertexToWrite + 6 > MaxNumberOfVertices || runOutOfVertices)
			{ return; }

			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				topLeftCorner, colour, new Vector2(0, 0));
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				topRightCorner, colour, new Vector2(1, 0));
			indexNextVertexToWrite++;

			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				bottomLeftCorner, colour, new Vector2(0, 1));
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				bottomRightCorner, colour, new Vector2(1, 1));
			indexNextVertexToWrite++;

			// Degenerate triangle.
			polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 2];
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 4];
			indexNextVertexToWrite++;
		}


		/// <summary>
		/// Writes all six vertices directly, as triangles (topLeft, topRight, bottomLeft) and
		/// (bottomLeft, topRight, bottomRight). U comes from leftU and rightU for each side, and V
		/// is fixed at 0.1 on top and 0.9 at the bottom. Example: leftU 0.25 and rightU 0.5 map the
		/// quad onto the texture area U 0.25 to 0.5, V 0.1 to 0.9.
		/// </summary>
		public void AddPolygon (Vector3 topLeftCorner, Vector3 topRightCorner,
			Vector3 bottomLeftCorner, Vector3 bottomRightCorner, float leftU, float rightU, Color colour)
		{
			float topV = 0.1f;
			float botV = 0.9f;
			
			// Stay in bounds - a degenerate triangle strip is enough to break it up.
			if (indexNextVertexToWrite + 6 > MaxNumberOfVertices || runOutOfVertices)
			{ return; }

			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				topLeftCorner, colour, new Vector2(leftU, topV));
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				topRightCorner, colour, new Vector2(rightU, topV));
			indexNextVertexToWrite++;

			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				bottomLeftCorner, colour, new Vector2(leftU, botV));
			indexNextVertexToWrite++;

			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				bottomLeftCorner, colour, new Vector2(leftU, botV));
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				topRightCorner, colour, new Vector2(rightU, topV));
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				bottomRightCorner, colour, new Vector2(rightU, botV));
			indexNextVertexToWrite++;
		}


		/// <summary>
		/// Writes an axis-aligned square in the world X-Y plane at pos.Z, using no orientation and
		/// no camera axes. size is the half-extent, so size 1 at the origin spans -1 to 1 on X and
		/// Y. The triangles are (TL,TR,BR) and (TL,BR,BL), and V is 1 on the top edge, the reverse
		/// of the orientation-based overloads.
		/// </summary>
		public void AddPolygon (Vector3 pos, float size, Color colour)
		{
			// Stay in bounds - a degenerate triangle strip is enough to break it up.
			if (indexNextVertexToWrite + 6 > MaxNumberOfVertices || runOutOfVertices)
			{ return; }

			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				new Vector3(pos.X - size, pos.Y + size, pos.Z), colour, new Vector2(0, 1));
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				new Vector3(pos.X + size, pos.Y + size, pos.Z), colour, new Vector2(1, 1));
			indexNextVertexToWrite++;

			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				new Vector3(pos.X + size, pos.Y - size, pos.Z), colour, new Vector2(1, 0));
			indexNextVertexToWrite++;

			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				new Vector3(pos.X - size, pos.Y + size, pos.Z), colour, new Vector2(0, 1));
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				new Vector3(pos.X + size, pos.Y - size, pos.Z), colour, new Vector2(1, 0));
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				new Vector3(pos.X - size, pos.Y - size, pos.Z), colour, new Vector2(0, 0));
			indexNextVertexToWrite++;
		}

		
		// Add a polygon aligned to the camera (by using the cached camera info furnished to PrimitiveRenderer
		// by the SetEffectState method).
		public void AddScreenAlignedPolygon (Vector3 pos, float width, float height, Color colour)
		{
			// Corners are built from the cached camera right and up vectors scaled to half the
			// width and height. The quad therefore faces the viewer only if SetEffectState was
			// given the camera axes. The vertex order and UVs match the size-based AddPolygon.
			Vector3 cameraRight = cameraAxesMat.Right * (width * 0.5f);
			Vector3 cameraUp = cameraAxesMat.Up * (height * 0.5f);

			// Stay in bounds - a degenerate triangle strip is enough to break it up.
			if (indexNextVertexToWrite + 6 > MaxNumberOfVertices || runOutOfVertices)
			{ return; }

			// Polygon.
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - cameraRight + cameraUp, colour, new Vector2(0, 1)); indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + cameraRight + cameraUp, colour, new Vector2(1, 1)); indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + cameraRight - cameraUp, colour, new Vector2(1, 0)); indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - cameraRight + cameraUp, colour, new Vector2(0, 1)); indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + cameraRight - cameraUp, colour, new Vector2(1, 0)); indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - cameraRight - cameraUp, colour, new Vector2(0, 0)); indexNextVertexToWrite++;
		}

		public void AddScreenAlignedPolygon (Vector3 pos, float leftLength, float rightLength,
			float topLength, float bottomLength, Color colour, float spin, Vector2 spinOffset)
		{
			// Builds a trapezoid like the first AddPolygon, but in the camera's right/up plane,
			// then spins it by spin radians about the camera forward axis before moving it to pos.
			Vector3 cameraRight = cameraAxesMat.Right;
			Vector3 cameraUp = cameraAxesMat.Up;
			// spinOffset is measured in camera right and up units and is added before the spin, so
			// the quad circles pos as spin changes. For example, spinOffset (1,0) at spin 0
			// centres it one unit to the camera-right of pos.
			Vector3 spinOffsetWorld = cameraAxesMat.Right * spinOffset.X + cameraAxesMat.Up * spinOffset.Y;

			// The rotation axis passes through the origin, which becomes pos once pos is added, so
			// pos is the pivot.
			Matrix spinMatrix = Matrix.CreateFromAxisAngle(cameraAxesMat.Forward, spin);

			leftLength = leftLength * 0.5f;
			rightLength = rightLength * 0.5f;
			topLength = topLength * 0.5f;
			bottomLength = bottomLength * 0.5f;

			// Stay in bounds - a degenerate triangle strip is enough to break it up.
			if (indexNextVertexToWrite + 6 > MaxNumberOfVertices || runOutOfVertices)
			{ return; }

			// Temp storage.
			Vector3 vectorTemp;

			// Left
			vectorTemp = spinOffsetWorld + -topLength * cameraRight + leftLength * cameraUp;
			Vector3.Transform(ref vectorTemp, ref spinMatrix, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(0, 0));
			indexNextVertexToWrite++;

			// Right
			vectorTemp = spinOffsetWorld + topLength * cameraRight + rightLength * cameraUp;
			Vector3.Transform(ref vectorTemp, ref spinMatrix, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(1, 0));
			indexNextVertexToWrite++;

			// Left
			vectorTemp = spinOffsetWorld + -bottomLength * cameraRight + -leftLength * cameraUp;
			Vector3.Transform(ref vectorTemp, ref spinMatrix, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(0, 1));
			indexNextVertexToWrite++;

			// Right
			vectorTemp = spinOffsetWorld + bottomLength * cameraRight + -rightLength * cameraUp;
			Vector3.Transform(ref vectorTemp, ref spinMatrix, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(1, 1));
			indexNextVertexToWrite++;

			// Degenerate triangle.
			polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 2];
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 4];
			indexNextVertexToWrite++;
		}

		public void AddScreenAlignedPolygon (Vector3 pos, float leftLength, float rightLength,
			float topLength, float bottomLength, Color colour)
		{
			// Same trapezoid as the spinning overload with no spin and no offset, so the corners
			// are placed straight around pos with no transform.
			Vector3 cameraRight = cameraAxesMat.Right;
			Vector3 cameraUp = cameraAxesMat.Up;

			leftLength = leftLength * 0.5f;
			rightLength = rightLength * 0.5f;
			topLength = topLength * 0.5f;
			bottomLength = bottomLength * 0.5f;

			// Stay in bounds - a degenerate triangle strip is enough to break it up.
			if (indexNextVertexToWrite + 6 > MaxNumberOfVertices || runOutOfVertices)
			{ return; }

			// Temp storage.
			Vector3 vectorTemp;

			// Left
			vectorTemp = pos + -topLength * cameraRight + leftLength * cameraUp;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp, colour, new Vector2(0, 0));
			indexNextVertexToWrite++;

			// Right
			vectorTemp = pos + topLength * cameraRight + rightLength * cameraUp;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp, colour, new Vector2(1, 0));
			indexNextVertexToWrite++;

			// Left
			vectorTemp = pos + -bottomLength * cameraRight + -leftLength * cameraUp;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp, colour, new Vector2(0, 1));
			indexNextVertexToWrite++;

			// Right
			vectorTemp = pos + bottomLength * cameraRight + -rightLength * cameraUp;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp, colour, new Vector2(1, 1));
			indexNextVertexToWrite++;

			// Degenerate triangle.
			polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 2];
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 4];
			indexNextVertexToWrite++;
		}
		
		public void AddScreenAlignedPolygon (Vector3 pos, float width, float height, Color colour, float spin)
		{
			// Rectangle version with spin but no offset, so it turns about its own centre at pos.
			Vector3 cameraRight = cameraAxesMat.Right;
			Vector3 cameraUp = cameraAxesMat.Up;
			Matrix spinMatrix = Matrix.CreateFromAxisAngle(cameraAxesMat.Forward, spin);

			width = width * 0.5f;
			height = height * 0.5f;

			// Stay in bounds - a degenerate triangle strip is enough to break it up.
			if (indexNextVertexToWrite + 6 > MaxNumberOfVertices || runOutOfVertices)
			{ return; }

			// Temp storage.
			Vector3 vectorTemp;

			// Left
			vectorTemp = -width * cameraRight + height * cameraUp;
			Vector3.Transform(ref vectorTemp, ref spinMatrix, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(0, 0));
			indexNextVertexToWrite++;

			// Right
			vectorTemp = width * cameraRight + height * cameraUp;
			Vector3.Transform(ref vectorTemp, ref spinMatrix, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(1, 0));
			indexNextVertexToWrite++;

			// Left
			vectorTemp = -width * cameraRight + -height * cameraUp;
			Vector3.Transform(ref vectorTemp, ref spinMatrix, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(0, 1));
			indexNextVertexToWrite++;

			// Right
			vectorTemp = width * cameraRight + -height * cameraUp;
			Vector3.Transform(ref vectorTemp, ref spinMatrix, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(1, 1));
			indexNextVertexToWrite++;

			// Degenerate triangle.
			polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 2];
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 4];
			indexNextVertexToWrite++;
		}

		public void AddScreenAlignedPolygon (Vector3 pos, float width, float height, Color colour, float spin, Vector2 spinOffset)
		{
			// Rectangle version with both spin and offset, built like the trapezoid overload. For
			// example, width 2, height 2 and spinOffset (0,1) put the square's centre one unit
			// along camera up before the spin.
			Vector3 cameraRight = cameraAxesMat.Right;
			Vector3 cameraUp = cameraAxesMat.Up;
			Vector3 spinOffsetWorld = cameraAxesMat.Right * spinOffset.X + cameraAxesMat.Up * spinOffset.Y;
			Matrix spinMatrix = Matrix.CreateFromAxisAngle(cameraAxesMat.Forward, spin);

			width = width * 0.5f;
			height = height * 0.5f;

			// Stay in bounds - a degenerate triangle strip is enough to break it up.
			if (indexNextVertexToWrite + 6 > MaxNumberOfVertices || runOutOfVertices)
			{ return; }

			// Temp storage.
			Vector3 vectorTemp;

			// Left
			vectorTemp = spinOffsetWorld + -width * cameraRight + height * cameraUp;
			Vector3.Transform(ref vectorTemp, ref spinMatrix, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(0, 0));
			indexNextVertexToWrite++;

			// Right
			vectorTemp = spinOffsetWorld + width * cameraRight + height * cameraUp;
			Vector3.Transform(ref vectorTemp, ref spinMatrix, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(1, 0));
			indexNextVertexToWrite++;

			// Left
			vectorTemp = spinOffsetWorld + -width * cameraRight + -height * cameraUp;
			Vector3.Transform(ref vectorTemp, ref spinMatrix, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(0, 1));
			indexNextVertexToWrite++;

			// Right
			vectorTemp = spinOffsetWorld + width * cameraRight + -height * cameraUp;
			Vector3.Transform(ref vectorTemp, ref spinMatrix, out vectorTemp);
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(vectorTemp + pos, colour, new Vector2(1, 1));
			indexNextVertexToWrite++;

			// Degenerate triangle.
			polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 2];
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 4];
			indexNextVertexToWrite++;
		}

		#endregion
		
		#region LINE SPAWN METHODS

		/// <summary>
		/// Appends one segment as two vertices, for use in a Line batch, where EndBatch counts two
		/// vertices per line. U is 0 at the start and 1 at the end.
		/// </summary>
		public void AddLine (Vector3 startPosition, Vector3 endPosition, Color colour)
		{
			// Stay in bounds - a degenerate triangle strip is enough to break it up.
			if (indexNextVertexToWrite + 2 > MaxNumberOfVertices || runOutOfVertices)
			{ return; }

			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				startPosition, colour, new Vector2(0, 0));
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				endPosition, colour, new Vector2(1, 0));
			indexNextVertexToWrite++;
		}

		/// <summary>
		/// Same as the previous overload; the ref parameters are read and never changed.
		/// </summary>
		public void AddLine (ref Vector3 startPosition, ref Vector3 endPosition, Color colour)
		{
			// Stay in bounds - a degenerate triangle strip is enough to break it up.
			if (indexNextVertexToWrite + 2 > MaxNumberOfVertices || runOutOfVertices)
			{ return; }

			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				startPosition, colour, new Vector2(0, 0));
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				endPosition, colour, new Vector2(1, 0));
			indexNextVertexToWrite++;
		}

		public void AddScreenAlignedLineSquare (Vector3 pos, float size, Color colour)
		{
			// Draws a square outline facing the camera as four separate line segments (top,
			// bottom, left and right edges), eight vertices in all. size is the half-extent along
			// the cached camera axes, so size 1 gives a square two units across.
			Vector3 cameraRight = cameraAxesMat.Right * size;
			Vector3 cameraUp = cameraAxesMat.Up * size;
			// Every segment runs from texture coordinate (1,0) to (0,1).
			Vector2 u0 = new Vector2(1, 0);
			Vector2 u1 = new Vector2(0, 1);
			
			// Stay in bounds - a degenerate triangle strip is enough to break it up.
			if (indexNextVertexToWrite + 8 > MaxNumberOfVertices || runOutOfVertices)
			{ return; }

			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - cameraRight + cameraUp, colour, u0);
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + cameraRight + cameraUp, colour, u1);
			indexNextVertexToWrite++;

			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - cameraRight - cameraUp, colour, u0);
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + cameraRight - cameraUp, colour, u1);
			indexNextVertexToWrite++;

			
			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - cameraRight + cameraUp, colour, u0);
			indexNextVertexToWrite++;

			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - cameraRight - cameraUp, colour, u1);
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + cameraRight + cameraUp, colour, u0);
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + cameraRight - cameraUp, colour, u1);
			indexNextVertexToWrite++;
		}

		public void AddLineSquare (Vector3 pos, Color colour, float width, float height, ref Matrix orientation)
		{
			// Same outline as AddScreenAlignedLineSquare, but spanned by orientation's Right and
			// Up, scaled by width and height as half-extents. Width 2 and height 1 give a 4 by 2
			// rectangle.
			Vector3 matrixRightVector = orientation.Right * width;
			Vector3 matrixUpVector = orientation.Up * height;
			Vector2 u0 = new Vector2(1, 0);
			Vector2 u1 = new Vector2(0, 1);

			// Stay in bounds - a degenerate triangle strip is enough to break it up.
			if (indexNextVertexToWrite + 8 > MaxNumberOfVertices || runOutOfVertices)
			{ return; }

			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - matrixRightVector + matrixUpVector, colour, u0);
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + matrixRightVector + matrixUpVector, colour, u1);
			indexNextVertexToWrite++;

			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - matrixRightVector - matrixUpVector, colour, u0);
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + matrixRightVector - matrixUpVector, colour, u1);
			indexNextVertexToWrite++;


			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - matrixRightVector + matrixUpVector, colour, u0);
			indexNextVertexToWrite++;

			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - matrixRightVector - matrixUpVector, colour, u1);
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + matrixRightVector + matrixUpVector, colour, u0);
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + matrixRightVector - matrixUpVector, colour, u1);
			indexNextVertexToWrite++;
		}

		public void AddLineBox (Vector3 pos, Color colour, float width, float height, float depth, ref Matrix orientation)
		{
			// Draws the 12 edges of a box as 24 line vertices: four edges of the far face, four of
			// the near face, then four joining them. width, height and depth are half-extents
			// along orientation's Right, Up and Forward, so the box spans 2*width by 2*height by
			// 2*depth around pos.
			Vector3 matRight = orientation.Right * width;
			Vector3 matUp = orientation.Up * height;
			Vector3 matForward = orientation.Forward * depth;
			
			// The same UV pair as the line squares is used for every edge.
			Vector2 u0 = new Vector2(1, 0);
			Vector2 u1 = new Vector2(0, 1);
			
			// Stay in bounds - a degenerate triangle strip is enough to break it up.
			if (indexNextVertexToWrite + 24 > MaxNumberOfVertices || runOutOfVertices)
			{ return; }

			// Far face, top and bottom edges.
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - matRight + matUp + matForward, colour, u0);
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + matRight + matUp + matForward, colour, u1);
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - matRight - matUp + matForward, colour, u0);
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + matRight - matUp + matForward, colour, u1);
			indexNextVertexToWrite++;

			// Far face, side edges.
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - matRight + matUp + matForward, colour, u0);
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - matRight - matUp + matForward, colour, u1);
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + matRight + matUp + matForward, colour, u0);
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + matRight - matUp + matForward, colour, u1);
			indexNextVertexToWrite++;


			// Near face, top and bottom edges.
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - matRight + matUp - matForward, colour, u0);
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + matRight + matUp - matForward, colour, u1);
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - matRight - matUp - matForward, colour, u0);
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + matRight - matUp - matForward, colour, u1);
			indexNextVertexToWrite++;

			// Near face, side edges.
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - matRight + matUp - matForward, colour, u0);
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - matRight - matUp - matForward, colour, u1);
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + matRight + matUp - matForward, colour, u0);
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + matRight - matUp - matForward, colour, u1);
			indexNextVertexToWrite++;

			
			// Top edges joining far and near.
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - matRight + matUp + matForward, colour, u0);
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - matRight + matUp - matForward, colour, u1);
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + matRight + matUp + matForward, colour, u0);
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + matRight + matUp - matForward, colour, u1);
			indexNextVertexToWrite++;

			// Bottom edges joining far and near.
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - matRight - matUp + matForward, colour, u0);
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos - matRight - matUp - matForward, colour, u1);
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + matRight - matUp + matForward, colour, u0);
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				pos + matRight - matUp - matForward, colour, u1);
			indexNextVertexToWrite++;
		}

		public void AddThickLine (Vector3 startPosition, Vector3 endPosition, float thickness, Color colour)
		{
			Vector3 cameraRight = cameraAxesMat.Right;
			Vector3 cameraUp = cameraAxesMat.Up;

			// Widens the segment perpendicular to its direction as seen in the camera's right/up
			// plane, so the quad faces the viewer.
			Vector3 lineVec = endPosition - startPosition;
			float rightComp = -Vector3.Dot(lineVec, cameraRight);
			float upComp = Vector3.Dot(lineVec, cameraUp);
			// Swapping the components and negating one turns the screen direction (r,u) into
			// (u,-r), which is at right angles to it because r*u - u*r = 0. Example: a segment 3
			// units along camera right with thickness 2 gives (0,-3), normalized to (0,-1) and
			// then scaled by 1.
			Vector2 sideVecScreenSpace = new Vector2(upComp, rightComp);
			// If the line points along the camera forward axis, or start equals end, both
			// components are 0; it is left at 0, so the strip has no width.
			if (rightComp != 0 || upComp != 0)
			{ sideVecScreenSpace.Normalize(); }
			sideVecScreenSpace *= thickness * 0.5f;

			// Maps the screen-space side vector back into world space. In the example above the
			// result is -cameraUp, so the quad reaches one unit on each side of the segment.
			Vector3 sideVec = cameraRight * sideVecScreenSpace.X + cameraUp * sideVecScreenSpace.Y;
			
			// Stay in bounds - a degenerate triangle strip is enough to break it up.
			if (indexNextVertexToWrite + 6 > MaxNumberOfVertices || runOutOfVertices)
			{ return; }

			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				startPosition + sideVec, colour, new Vector2(0, 0));
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				endPosition + sideVec, colour, new Vector2(1, 0));
			indexNextVertexToWrite++;

			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				startPosition - sideVec, colour, new Vector2(0, 1));
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				endPosition - sideVec, colour, new Vector2(1, 1));
			indexNextVertexToWrite++;

			// Degenerate triangle.
			polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 2];
			// The same copies as in AddPolygon produce triangles (start+side, end+side,
			// start-side) and (end-side, start-side, end+side).
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 4];
			indexNextVertexToWrite++;
		}

		public void AddThickLine (ref Vector3 startPosition, ref Vector3 endPosition,
			float startPosU, float endPosU, float thickness, Color colour)
		{
			// Same construction as the previous overload, but U runs from startPosU at the start
			// to endPosU at the end, with V 0 on the +side edge and 1 on the -side edge. For
			// example, segments given U 0 to 1 and then 1 to 2 continue the U coordinate across
			// their joint.
			Vector3 matrixRightVector = cameraAxesMat.Right;
			Vector3 matrixUpVector = cameraAxesMat.Up;

			Vector3 lineVec = endPosition - startPosition;
			float rightComp = -Vector3.Dot(lineVec, matrixRightVector);
			float upComp = Vector3.Dot(lineVec, matrixUpVector);
			Vector2 sideVecScreenSpace = new Vector2(upComp, rightComp);
			sideVecScreenSpace.Normalize();
			sideVecScreenSpace *= thickness * 0.5f;

			Vector3 sideVec = matrixRightVector * sideVecScreenSpace.X + matrixUpVector * sideVecScreenSpace.Y;

			// Stay in bounds - a degenerate triangle strip is enough to break it up.
			if (indexNextVertexToWrite + 6 > MaxNumberOfVertices || runOutOfVertices)
			{ return; }

			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				startPosition + sideVec, colour, new Vector2(startPosU, 0));
			// startPosU is used for both start corners and endPosU for both end corners, so U
			// varies only along the segment.
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				endPosition + sideVec, colour, new Vector2(endPosU, 0));
			indexNextVertexToWrite++;

			// Left
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				startPosition - sideVec, colour, new Vector2(startPosU, 1));
			indexNextVertexToWrite++;

			// Right
			polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(
				endPosition - sideVec, colour, new Vector2(endPosU, 1));
			indexNextVertexToWrite++;

			// Degenerate triangle.
			polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 2];
			indexNextVertexToWrite++;
			polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 4];
			indexNextVertexToWrite++;
		}

		#endregion
		
		/// <summary>
		/// Rewinds the shared vertex array and drops every batch. The vertex data is left in place
		/// and overwritten by later Add calls. Call this after drawing, because DrawBatches reads
		/// the ranges it clears. runOutOfVertices keeps its value until the next StartNewBatch
		/// recomputes it.
		/// </summary>
		public void RemoveAllPrimitiveBatches ()
		{
			indexNextVertexToWrite = 0;
			
			listOfBatches.ClearAll();

			// With no open batch, the next EndBatch does nothing and StartNewBatch dispenses a
			// fresh batch.
			CurrentPrimitiveBatch = null;
		}

		// Batch methods.

		// Start a new batch of a primitive type.
		// These must be called in the right order or it will all go pear shaped.
		public void StartNewBatch (PrimitiveRendererType primitiveType)
		{
			// Nearly all jobs in this frame have been cached so the
			// next primitive batch cannot go in this frame even if its empty.
			if (indexNextVertexToWrite >= 89968)
			{ runOutOfVertices = true; } // Stop any more drawing until the next StartNewBatch.
			else
			{ runOutOfVertices = false; }

			// Special case - current batch is empty
			// see if we can reuse it instead of creating a new one.
			if (CurrentPrimitiveBatch != null &&
				CurrentPrimitiveBatch.startIndex == indexNextVertexToWrite)
			{ // No more to do.
				// An open batch that has no vertices yet is retyped in place instead of being
				// replaced. Repeated StartNewBatch calls with nothing added between them therefore
				// use up no extra batches.
				CurrentPrimitiveBatch.ResetToNewInstance(primitiveType);
				// Returning here keeps the batch's existing startIndex, which already equals the
				// write position.
				return;
			}

			// Finish CurrentJob if one has been started.
			EndBatch();
			// Then add the next job to the batches array.
			CurrentPrimitiveBatch = listOfBatches.DispenseNextFree();
			// Once indexNextVertexToWrite reaches 89968, 32 below MaxNumberOfVertices, the flag
			// set above blocks every Add method, and the batch created here stays empty. Only a
			// later StartNewBatch that finds the index below that value clears the flag, and the
			// index only drops in RemoveAllPrimitiveBatches.
			CurrentPrimitiveBatch.ResetToNewInstance(primitiveType);
			// The batch's range starts at the current write position, and every vertex added until
			// the next StartNewBatch or draw belongs to it. The batch type must match the Add
			// methods used, because EndBatch and DrawBatches choose vertices per primitive and the
			// primitive type from it.
			CurrentPrimitiveBatch.startIndex = indexNextVertexToWrite;
		}

		// End the last batch.
		private void EndBatch ()
		{
			// Does nothing when no batch is open. It is called from StartNewBatch before a new
			// batch is dispensed and from DrawBatches before drawing.
			if (CurrentPrimitiveBatch != null)
			{
				// Compute numPrimitives of last job in the list.
				int numVerticesInPrimitive = 6;
				// The divisor is 2 vertices per Line, 3 per triangle for Quadrilateral and
				// ThickLine, and 6 for any other type.
				if (CurrentPrimitiveBatch.type == PrimitiveRendererType.Line)
				{ numVerticesInPrimitive = 2; }
				else if (CurrentPrimitiveBatch.type == PrimitiveRendererType.Quadrilateral)
				{ numVerticesInPrimitive = 3; }
				else if (CurrentPrimitiveBatch.type == PrimitiveRendererType.ThickLine)
				{ numVerticesInPrimitive = 3; }
				// Example: a Quadrilateral batch from startIndex 12 to index 24 holds two quads
				// and gets 12 / 3 = 4 triangles. Integer division drops any leftover vertices.
				CurrentPrimitiveBatch.numPrimitives = (indexNextVertexToWrite - CurrentPrimitiveBatch.startIndex) / numVerticesInPrimitive;
			}
		}

		#region render states

		// Render state methods.
		private void SetStateTransparentBlend ()
		{
			// Turn on alpha blending.
			graphicsDevice.RenderState.AlphaBlendEnable = true;
			// Standard alpha blending: result = source * sourceAlpha + destination * (1 -
			// sourceAlpha). For example, alpha 0.25 keeps 75% of what was behind.
			graphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
			graphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
			graphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
			// Turn off depth writes.
			graphicsDevice.RenderState.DepthBufferWriteEnable = false;
		}

		private void SetStateAdditiveBlend ()
		{
			// Turn on alpha blending.
			graphicsDevice.RenderState.AlphaBlendEnable = true;
			// Additive blending: source and destination are summed at full weight, so overlapping
			// shapes only brighten, and black adds nothing.
			graphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
			graphicsDevice.RenderState.SourceBlend = Blend.One;
			graphicsDevice.RenderState.DestinationBlend = Blend.One;
			// Turn off depth writes.
			graphicsDevice.RenderState.DepthBufferWriteEnable = false;
		}
		
		private void HackSetStateBack ()
		{
			// Returns the device to opaque drawing with depth writes on. The blend factors are
			// left at One/One, which has no effect while alpha blending is off.
			graphicsDevice.RenderState.AlphaBlendEnable = false;
			graphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
			graphicsDevice.RenderState.SourceBlend = Blend.One;
			graphicsDevice.RenderState.DestinationBlend = Blend.One;
			// Turn on depth writes.
			graphicsDevice.RenderState.DepthBufferWriteEnable = true;
			// Only sampler 0's U addressing is reset. AddressV and the border colour keep whatever
			// the last drawn batch set.
			graphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
		}

		#endregion
		
	}
}
