/*
 * Builds a HUD gauge as one batch of coloured, textured triangles. The first part is an arc of
 * slices between two radii, each slice cut into equal segments. It is followed by a row of flat
 * rectangular blips. BuiltMulti drives the sequence: InitialiseHUDPie stores radii, angles and
 * colours, and CalcAnglePerSliceInRadians sizes the slices. BuildNotFullCircleType and
 * BuildRadarBlips then fill the shared vertex array through AddSlice, AddSegment and AddBlip, and
 * Initialise uploads it. Draw renders the pie triangles from the start of the buffer, and
 * DrawBlips renders the blips stored right after them.
 */
namespace GameScreensAndMenus.HUD
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// All geometry lives in one fixed array of 4950 vertices (1650 triangles), and every segment
    /// and blip takes six of them. Building must finish before Initialise, which copies the array
    /// into vertexBuffer and releases it.
    /// </summary>
    internal class HUDPie
    {
        /// <summary>
        /// Upper bound applied in DrawBlips; BuiltMulti also builds exactly five blips.
        /// </summary>
        private const int MaximumNumberOFBlips = 5;

        //! Define the number of primitives we need keep around
        private const int MaxNumPrimitives = 550 * 3;

        //! Define the max numbe of verts we need
        private const int maxNumVertices = MaxNumPrimitives * 3;

        //! Define the max number of segments
        private const int MaxNumSegments = MaxNumPrimitives / 2;

        //! no of bars used to indicate amount of energy
        public const int NumberOfEnergySegments = 10;

        //! holds the number of primitives drawn this frame
        internal int numPrimsToDraw;

        //! The next available vertex index
        private int iNextAvailableVertex;

        //! The vertex array
        internal VertexPositionColorTexture[] vertices;

        private float tempAngle;

        //! The centre point
        internal Vector3 centrePoint;

        //! The inner radius
        private float innerRadius;

        //! The outer radius
        private float outerRadius;

        //! The absolute angles
        private float startAngle;
        private float endAngle;

        //! The amount of angle we leave between each bit
        private float gapAngle;

        //! The active colour
        private Color activeColour;

        //! The inactive colour
        private Color inactiveColour;

        private bool isMirrored;

        /// <summary>
        /// Selects the sizing rule in CalcAnglePerSliceInRadians: true divides the sweep among
        /// numberOfActiveSlices, false among maxNumberOfSlices.
        /// </summary>
        private bool fullCircleType;

        /// <summary>
        /// Slices per side; in the mirrored builds each one is added twice.
        /// </summary>
        private int maxNumberOfSlices;

        //! The number of segments to actually draw
        private int numberOfActiveSlices;
        /// <summary>
        /// Counts AddSlice calls and becomes each segment's Z depth; RestartPie leaves it
        /// unchanged.
        /// </summary>
        private int sliceNumber;

        /// <summary>
        /// Null until Initialise runs; Draw and DrawBlips treat null as not ready and draw nothing.
        /// </summary>
        public VertexBuffer vertexBuffer;

        /// <summary>
        /// These defaults are stored as given, not converted to radians; both setup methods
        /// overwrite angles, radii and colours before anything is built.
        /// </summary>
        internal HUDPie()
        {
            vertices = new VertexPositionColorTexture[maxNumVertices];
            centrePoint = new Vector3();
            innerRadius = 0.0f;
            outerRadius = 100.0f;
            startAngle = 0.0f;
            endAngle = 180.0f;
            gapAngle = 3.0f;
            activeColour = Color.Red;
            inactiveColour = Color.Yellow;
            isMirrored = true;
            fullCircleType = false;

            this.numPrimsToDraw = 0;
            this.iNextAvailableVertex = 0;
            this.maxNumberOfSlices = 1;
            this.numberOfActiveSlices = 1;
            this.sliceNumber = 0;
            vertexBuffer = null;
        }

        public void Initialise(GraphicsDevice graphicsDevice)
        {
            // Sized to full capacity rather than to the used vertices, so the unused tail is
            // uploaded as default vertices; the draw calls only reach the filled prefix.
            vertexBuffer = new VertexBuffer(graphicsDevice, typeof(VertexPositionColorTexture), maxNumVertices, BufferUsage.WriteOnly);
            vertexBuffer.SetData(vertices);

            // From here on AddSegment and AddBlip would index a null array, so all geometry has to
            // be built first, as BuiltMulti does.
            vertices = null;
        }

        //! Builds the content for a full circle HUD
        internal void InitialiseHUDPieFull(
        float centreX, float centreY,          
        float inner_radius, float outer_radius,
        int maximumNumberOfSlices,             
        float end_angle,                       
        float gap_angle,                       
        Color active)                          
        {
            centrePoint = new Vector3(centreX, centreY, 0.0f);
            innerRadius = inner_radius;
            outerRadius = outer_radius;
            // The arc is symmetric about zero: end_angle 180 gives a sweep from -180° to 180°, one
            // whole turn.
            startAngle = MathHelper.ToRadians(-(end_angle));
            endAngle = MathHelper.ToRadians(end_angle);
            gapAngle = MathHelper.ToRadians(gap_angle);
            activeColour = active;
            // Default Color is transparent black; BuildFullCircleType takes its colour from
            // GUITextColour.Selected() and reads neither stored colour.
            inactiveColour = new Color();
            maxNumberOfSlices = maximumNumberOfSlices;
            numberOfActiveSlices = maximumNumberOfSlices;
            isMirrored = true;
            fullCircleType = true;
        }

        //! Sets up the pie.
        //! The idea is that you specifiy the radii of the two circles, the angle that the pie spans, the amount of gap between each bit
        //! and the number of slices.
        internal void InitialiseHUDPie(
        float centreX, float centreY,                  
        float inner_radius, float outer_radius,        
        float start_angle, float end_angle,  
        int numSlices,                                 
        float gap_angle,                    
        Color active,                        
        Color inactive)                    
        {
            centrePoint = new Vector3(centreX, centreY, 0.0f);
            innerRadius = inner_radius;
            outerRadius = outer_radius;
            // Degrees are converted once here; GetVertices and CalcAnglePerSliceInRadians work in
            // radians.
            startAngle = MathHelper.ToRadians(start_angle);
            endAngle = MathHelper.ToRadians(end_angle);
            gapAngle = MathHelper.ToRadians(gap_angle);
            activeColour = active;
            inactiveColour = inactive;
            maxNumberOfSlices = numSlices;
            numberOfActiveSlices = numSlices;
            isMirrored = true;
            fullCircleType = false;
        }

        //! Helper function to get the inner and out vertices from an angle
        private void GetVertices(float angle, out Vector3 inner, out Vector3 outer)
        {
            // The downward vector (0, -r) is rotated about Z by angle, so angle 0 lies on the
            // negative Y axis and a slice and its negated copy mirror each other across that axis.
            Matrix mat = Matrix.CreateRotationZ(angle);

            Vector3 inv = new Vector3(0.0f, -innerRadius, 0.0f);
            Vector3 outv = new Vector3(0.0f, -outerRadius, 0.0f);

            Vector3.Transform(ref inv, ref mat, out inner);
            Vector3.Transform(ref outv, ref mat, out outer);
            // Z is zeroed here; AddSegment supplies the depth through centrePoint.
            inner.Z = 0.0f;
            outer.Z = 0.0f;
        }

        //! Add a slice to this pie chart
        internal void AddSlice(
        float absoluteStartAngle,   
        float segmentArcRotation,   
        int numberOfSegments,       
        Color col)                  
        {
            // Example: a 9.55° slice with 5 segments yields 1.91° segments, and u steps by 0.2, so
            // the texture spans the slice once from 0 to 1. A negative arc walks the angle the
            // other way while u still rises.
            float segmentAngle = segmentArcRotation / numberOfSegments;
            float absoluteAngleStart = absoluteStartAngle;

            float uStart = 0.0f;
            float uWidth = 1.0f / numberOfSegments;

            // With zero segments the loop never runs, yet sliceNumber still advances.
            for (int i = 0; i < numberOfSegments; ++i)
            {
                AddSegment(absoluteAngleStart, absoluteAngleStart + segmentAngle, uStart, uStart + uWidth, col);
                absoluteAngleStart += segmentAngle;
                uStart += uWidth;
            }
            // Advancing after the segments gives each slice its own depth layer in AddSegment.
            sliceNumber++;
        }

        //! Helper function to add a single segment
        private void AddSegment(
        float absoluteAngleStart,   
        float absoluteAngleEnd,     
        Color col)                  
        {
            // Untextured variant: u stays 0 across the whole segment.
            AddSegment(absoluteAngleStart, absoluteAngleEnd, 0.0f, 0.0f, col);
        }

        private void AddSegment(
        float absoluteAngleStart,   
        float absoluteAngleEnd,     
        float uStart,
        float uEnd,
        Color col)                  
        {
            // When the array is full the segment is dropped and both counters stay unchanged.
            if ((iNextAvailableVertex + 6) > maxNumVertices)
            {
                return;
            }
            int i = iNextAvailableVertex;

            //! Get our inner and out vertices
            Vector3 inner;
            Vector3 outer;
            GetVertices(absoluteAngleStart, out inner, out outer);

            // Depth is sliceNumber + 0.01, so the third slice added (sliceNumber 2) sits at Z
            // 2.01. The Z is reset below so centrePoint stays in the plane.
            centrePoint.Z = sliceNumber + 0.01f;

            //! Setup the colour and correct vertices
            vertices[i] = new VertexPositionColorTexture(inner + centrePoint, col, new Vector2(uStart, 1.0f));
            // First triangle is inner-start, outer-start, outer-end; V is 1 on the inner edge and
            // 0 on the outer.
            vertices[i + 1] = new VertexPositionColorTexture(outer + centrePoint, col, new Vector2(uStart, 0.0f));
            // inner and outer are reused for the end angle, so the start points now exist only in
            // the first two vertices.
            GetVertices(absoluteAngleEnd, out inner, out outer);
            vertices[i + 2] = new VertexPositionColorTexture(outer + centrePoint, col, new Vector2(uEnd, 0.0f));

            // The second triangle, inner-start, outer-end, inner-end, completes the quad.
            // Inner-start is copied from vertices[i] because inner now holds the end point.
            vertices[i + 3] = new VertexPositionColorTexture(vertices[i].Position, col, new Vector2(uStart, 1.0f));
            vertices[i + 4] = new VertexPositionColorTexture(outer + centrePoint, col, new Vector2(uEnd, 0.0f));
            vertices[i + 5] = new VertexPositionColorTexture(inner + centrePoint, col, new Vector2(uEnd, 1.0f));

            centrePoint.Z = 0.0f;

            //! Increment out array
            iNextAvailableVertex += 6;
            // Only pie segments add to numPrimsToDraw and blips do not, so numPrimsToDraw * 3 is
            // the vertex where blips begin.
            numPrimsToDraw += 2;
        }

        /// <summary>
        /// Rewinds both counters so the next build overwrites from vertex 0.
        /// </summary>
        private void RestartPie()
        {
            //! Clear up and restart
            iNextAvailableVertex = 0;
            numPrimsToDraw = 0;
        }

        private void UpdateAddSegmentsNotFullCircleType(int nSeg, float currentAng, float angleInSlice)
        {
            bool mirrored = false; 
            Color col = new Color();
            for (int i = 0; i < maxNumberOfSlices; ++i)
            {
                if(mirrored)
                {
                    if (i < numberOfActiveSlices)
                    {
                        col = activeColour;
                    }
                    else
                    {
                        col = inactiveColour;
                    }
                }else
                {
                    // With mirrored false, this branch decides the colour: slices from index
                    // maxNumberOfSlices - numberOfActiveSlices upward are active. For example,
                    // with 10 slices and 3 active, indices 7 to 9 are active and 0 to 6 inactive.
                    if (i >= (maxNumberOfSlices - numberOfActiveSlices))
                    {
                        col = activeColour;
                    }
                    else
                    {
                        col = inactiveColour;
                    }
                }

                // Each slice is added forward from currentAng and again backward from -currentAng,
                // giving a copy mirrored across the zero-angle axis.
                AddSlice(currentAng, angleInSlice, nSeg, col);
                AddSlice(-currentAng, -angleInSlice, nSeg, col);

                // Steps by slice plus gap; a negative gap makes neighbouring slices overlap.
                currentAng += angleInSlice + gapAngle;
            }
        }

        /// <summary>
        /// For BuiltMulti's values this adds 10 slices × 2 sides × 5 segments = 100 segments, which
        /// is 200 triangles and 600 vertices.
        /// </summary>
        private void BuildNotFullCircleType(int nSeg, float currentAng, float angleInSlice)
        {
            //! Add our slices

            bool mirrored = false; 
            Color col = new Color();
            for (int i = 0; i < maxNumberOfSlices; ++i)
            {
                if (mirrored)
                {
                    if (i < numberOfActiveSlices)
                    {
                        col = activeColour;
                    }
                    else
                    {
                        col = inactiveColour;
                    }
                }
                else
                {
                    if (i >= (maxNumberOfSlices - numberOfActiveSlices))
                    {
                        col = activeColour;
                    }
                    else
                    {
                        col = inactiveColour;
                    }
                }

                AddSlice(currentAng, angleInSlice, nSeg, col);
                AddSlice(-currentAng, -angleInSlice, nSeg, col);
                // Example from BuiltMulti: 9.55° slices with a -3.5° gap advance 6.05° each, so
                // the tenth slice starts at 109.45° and ends exactly at 119°.
                currentAng += angleInSlice + gapAngle;
            }
        }

        /// <summary>
        /// Adds slices in one direction only, with no mirrored copy, all in one colour.
        /// </summary>
        private void BuildFullCircleType(int numSlicesToDraw, int nSeg, float currentAng, float angleInSlice)
        {
            //! Add our slices
            Color colourToDrawIn = GUITextColour.Selected();
            for (int i = 0; i < numSlicesToDraw; ++i)
            {
                AddSlice(currentAng, angleInSlice, nSeg, colourToDrawIn);
                currentAng += angleInSlice + gapAngle;
            }
        }

        /// <summary>
        /// innerRadius here is the parameter, not the field; each blip's index sets its Y position.
        /// </summary>
        private void BuildRadarBlips(int numBlips, float innerRadius, float angleInBlip)
        {
            //! Add our slices
            Color colourToDrawIn = GUITextColour.Selected();
            for (int i = 0; i < numBlips; ++i)
            {
                AddBlip(i, innerRadius, angleInBlip, colourToDrawIn);
            }
        }

        private void AddBlip(
        int blipIndex,          
        float blip_InnerRadius,
        float angleInBlip,       
        Color col)               
        {
            // Same capacity rule as AddSegment; a blip that does not fit is skipped.
            if ((iNextAvailableVertex + 6) > maxNumVertices)
            {
                return;
            }
            int i = iNextAvailableVertex;

            //! Setup uv mapping for the 4 corners of the blip
            Vector2 uv00 = new Vector2(0.0f, 1.0f);
            // U follows Z (0 at -width, 1 at +width), and V follows X (1 at +radius, 0 at
            // -radius).
            Vector2 uv11 = new Vector2(0.0f, 0.0f);
            Vector2 uv01 = new Vector2(1.0f, 1.0f);
            Vector2 uv10 = new Vector2(1.0f, 0.0f);

            float side1 = -1.0f, side2 = 1.0f;

            // Half-width in Z: with radius 255 and 5°, sin(5°) × 255 ≈ 22.2, so each blip is 510
            // by about 44.4 units.
            float max_z_width = (float)System.Math.Sin(MathHelper.ToRadians(angleInBlip)) * blip_InnerRadius;
            // Y is the blip index plus 0.001, so blips stack one unit apart; the quad lies in the
            // XZ plane, unlike the pie's XY plane.
            float z_pos = blipIndex + 0.001f;
            float fixedX = -blip_InnerRadius;

            //! Setup the colour and correct vertices
            vertices[i] = new VertexPositionColorTexture(new Vector3(blip_InnerRadius, z_pos, (side1 * max_z_width)), col, uv00);
            vertices[i + 1] = new VertexPositionColorTexture(new Vector3(fixedX, z_pos, (side1 * max_z_width)), col, uv11);
            vertices[i + 2] = new VertexPositionColorTexture(new Vector3(fixedX, z_pos, (side2 * max_z_width)), col, uv10);

            // The second triangle reuses the (+r, -w) and (-r, +w) corners and adds (+r, +w) to
            // close the rectangle.
            vertices[i + 3] = new VertexPositionColorTexture(new Vector3(blip_InnerRadius, z_pos, (side1 * max_z_width)), col, uv00);
            vertices[i + 4] = new VertexPositionColorTexture(new Vector3(fixedX, z_pos, (side2 * max_z_width)), col, uv10);
            vertices[i + 5] = new VertexPositionColorTexture(new Vector3(blip_InnerRadius, z_pos, (side2 * max_z_width)), col, uv01);

            //! Increment out array
            iNextAvailableVertex += 6;
        }

        /// <summary>
        /// Order matters: setup, slice sizing, mirrored segments, five blips, then the upload.
        /// Blips must follow the segments, and Initialise releases the array.
        /// </summary>
        public void BuiltMulti(GraphicsDevice graphics)
        {
            int numSegments;
            float startAng, anglePerSlice;

            float stAng = 55.0f;
            float eAng = 125.0f;
            float gAng = 0.5f;

            float inRad = 200.0f;
            float outRad = 240.0f;

            // These overwrite the values above: inner radius 289 and outer radius 329 give a
            // 40-unit band.
            inRad = 289.0f;
            outRad = inRad + 40.0f;

            eAng = 119.0f;
            // A negative gap widens slices: the sweep is 64° with 9 gaps, so each slice is (64 +
            // 31.5) / 10 = 9.55°.
            gAng = -3.5f;

            InitialiseHUDPie(640.0f, 360.0f, inRad, outRad, stAng, eAng, NumberOfEnergySegments, gAng, new Color(170, 190, 255), new Color(58, 96, 218));

            numSegments = 5;
            // Read after InitialiseHUDPie, so the value is already in radians.
            startAng = this.startAngle;

            anglePerSlice = CalcAnglePerSliceInRadians();

            BuildNotFullCircleType(numSegments, startAng, anglePerSlice);

            // Called after the pie so the blip vertices start right after the 600 segment
            // vertices, where DrawBlips looks.
            BuildRadarBlips(5, 255.0f, 5.0f);

            Initialise(graphics);
        }


        private float CalcAnglePerSliceInRadians()
        {
            // Calc the angle tween the top of the arc and the bottom
            float pieChartSweepAngle = this.endAngle - this.startAngle;

            if (this.fullCircleType)
            {
                // Example: InitialiseHUDPieFull with end_angle 180, 4 slices and a 3° gap gives
                // (360 - 9) / 4 = 87.75° per slice. One or fewer active slices take the whole
                // sweep.
                if (this.numberOfActiveSlices <= 1)
                {
                    return pieChartSweepAngle;
                }

                float angleIncludingTheGaps = pieChartSweepAngle - (this.gapAngle * (this.numberOfActiveSlices - 1));
                float anglePerSlice = angleIncludingTheGaps / this.numberOfActiveSlices;
                return anglePerSlice;
            }

            // Prevents dividing by zero when there are no slices.
            if (this.maxNumberOfSlices == 0)
            {
                return 0.0f;
            }

            float adjustedSweepAngle = pieChartSweepAngle - (this.gapAngle * (this.maxNumberOfSlices - 1));
            float nonFullCirclesAnglePerSlice = adjustedSweepAngle / this.maxNumberOfSlices;
            return nonFullCirclesAnglePerSlice;
        }


        //! Draw 
        internal void Draw(GraphicsDevice graphics)
        {
            if(null == vertexBuffer)
            {
                return;
            }

            // DrawPrimitives reads the vertex buffer bound on the device, and nothing here binds
            // vertexBuffer or an effect. Only the first numPrimsToDraw triangles, the pie, are
            // drawn.
            graphics.DrawPrimitives(PrimitiveType.TriangleList, 0, numPrimsToDraw);
            return;
        }


        //! Draw 
        internal void DrawBlips(GraphicsDevice graphics,
        int numBlipsWeHave)
        {
            if(null == vertexBuffer)
            {
                return;
            }

            // Clamped to five; zero or negative counts draw nothing.
            int nBlips = (Math.Min(numBlipsWeHave, MaximumNumberOFBlips));

            if (nBlips <= 0)
            {
                return;
            }

            // Starts at vertex numPrimsToDraw * 3, right after the pie, and draws two triangles
            // per blip.
            graphics.DrawPrimitives(PrimitiveType.TriangleList, numPrimsToDraw * 3, nBlips * 2);
        }
    }
}
