/*
 * Holds colour data for horizontal lines of cubes and blends between sets of it.
 * HorizontalCubeLineColours is a value type of three Vector4 colours, left, centre and right. It
 * has factories for random, debug and black sets, and a per-position linear blend.
 * ColoursToInterpolate keeps a start and an end set for a top and a bottom line, and can roll the
 * end set into the start. ColoursGrid holds six line sets, and ColoursGridBlend lerps one
 * ColoursGrid toward another into a third grid that callers read. Because the line colours are
 * structs, each assignment copies all three colours.
 */
using Microsoft.Xna.Framework;
using QualeTor;

namespace CubeRendererForTitles
{
    public struct HorizontalCubeLineColours
    {
        public Vector4 Left; //       ========
        public Vector4 Centre; //    /       /
        public Vector4 Right; //    /_______/

        public HorizontalCubeLineColours( Vector4 left, Vector4 centre, Vector4 right )
        {
            Left = left;
            Centre = centre;
            Right = right;
        }

        public static HorizontalCubeLineColours GenerateRandomHorizontalCubeLineColours_old()
        {
            HorizontalCubeLineColours c = new HorizontalCubeLineColours();
            
            c.Left = GenerateRandom.Vec4OpaqueColour();
            c.Centre = GenerateRandom.Vec4OpaqueColour();
            c.Right = GenerateRandom.Vec4OpaqueColour();

            return c;
        }

        public static HorizontalCubeLineColours GenerateRandomHorizontalCubeLineColours()
        {
            HorizontalCubeLineColours c = new HorizontalCubeLineColours();

            // Each position gets its own call, so the three colours are drawn independently of
            // each other.
            c.Left = GenerateRandom.Vec4PositiveToNegative(2f);
            c.Centre = GenerateRandom.Vec4PositiveToNegative(2f);
            c.Right = GenerateRandom.Vec4PositiveToNegative(2f);

            return c;
        }

        public static HorizontalCubeLineColours GenerateRandomHorizontalCubeLineColours(float min, float max)
        {
            HorizontalCubeLineColours c = new HorizontalCubeLineColours();

            c.Left = GenerateRandom.Vec4PositiveToNegative(min, max);
            c.Centre = GenerateRandom.Vec4PositiveToNegative(min, max);
            c.Right = GenerateRandom.Vec4PositiveToNegative(min, max);

            return c;
        }

        public static HorizontalCubeLineColours GenerateRandomHorizontalCubeLineColours( float minR, float maxR, float minG, float maxG, float minB, float maxB )
        {
            HorizontalCubeLineColours c = new HorizontalCubeLineColours();

            // Each channel has its own range and alpha is fixed at 1; the three positions take
            // nine separate GenerateRandom.Float calls in all.
            c.Left = new Vector4 ( GenerateRandom.Float(minR, maxR), GenerateRandom.Float(minG, maxG), GenerateRandom.Float(minB, maxB), 1f );
            c.Centre = new Vector4(GenerateRandom.Float(minR, maxR), GenerateRandom.Float(minG, maxG), GenerateRandom.Float(minB, maxB), 1f);
            c.Right = new Vector4(GenerateRandom.Float(minR, maxR), GenerateRandom.Float(minG, maxG), GenerateRandom.Float(minB, maxB), 1f);

            return c;
        }

        public static HorizontalCubeLineColours GenerateDebug1()
        {
            HorizontalCubeLineColours c = new HorizontalCubeLineColours();

            // Black left and centre with pure red on the right; GenerateDebug2 and GenerateDebug3
            // differ only in putting green or blue on the right.
            c.Left = new Vector4 (0, 0, 0, 1);
            c.Centre = new Vector4(0, 0, 0, 1);
            c.Right = new Vector4(1, 0, 0, 1);

            return c;
        }

        public static HorizontalCubeLineColours GenerateDebug2()
        {
            HorizontalCubeLineColours c = new HorizontalCubeLineColours();

            c.Left = new Vector4(0, 0, 0, 1);
            c.Centre = new Vector4(0, 0, 0, 1);
            c.Right = new Vector4(0, 1, 0, 1);

            return c;
        }

        public static HorizontalCubeLineColours GenerateDebug3()
        {
            HorizontalCubeLineColours c = new HorizontalCubeLineColours();

            c.Left = new Vector4(0, 0, 0, 1);
            c.Centre = new Vector4(0, 0, 0, 1);
            c.Right = new Vector4(0, 0, 1, 1);

            return c;
        }

        public static HorizontalCubeLineColours Black()
        {
            HorizontalCubeLineColours c = new HorizontalCubeLineColours();

            c.Left = new Vector4(0, 0, 0, 1);
            c.Centre = new Vector4(0, 0, 0, 1);
            c.Right = new Vector4(0, 0, 0, 1);

            return c;
        }

        public static HorizontalCubeLineColours InterpolateBetween( HorizontalCubeLineColours c1, HorizontalCubeLineColours c2, float t )
        {
            // Vector4.Lerp blends every component, including alpha. t = 0 returns c1 and t = 1
            // returns c2. For right colours (0,0,0,1) and (1,0,0,1), t = 0.25 gives (0.25,0,0,1).
            // t is not clamped, so values outside 0 to 1 extrapolate past the end colours.
            HorizontalCubeLineColours interpolated = new HorizontalCubeLineColours(
                Vector4.Lerp(c1.Left, c2.Left, t),
                Vector4.Lerp(c1.Centre, c2.Centre, t),
                Vector4.Lerp(c1.Right, c2.Right, t) );

            return interpolated;
        }
    }

    public struct ColoursToInterpolate
    {
        /// <summary>
        /// topNew and bottomNew are the t = 0 end of each blend and topOld and bottomOld the t = 1
        /// end; the constructor fills them in the order top1, top2, bottom1, bottom2.
        /// </summary>
        HorizontalCubeLineColours topNew;
        HorizontalCubeLineColours topOld;
        HorizontalCubeLineColours bottomNew;
        HorizontalCubeLineColours bottomOld;

        public ColoursToInterpolate( HorizontalCubeLineColours top1, HorizontalCubeLineColours top2,
            HorizontalCubeLineColours bottom1, HorizontalCubeLineColours bottom2 )
        {
            topNew = top1;
            topOld = top2;
            bottomNew = bottom1;
            bottomOld = bottom2;
        }

        public static ColoursToInterpolate GenerateRandom()
        {
            // The object initialiser sets the private fields on a default value, giving four
            // separately generated random sets.
            return new ColoursToInterpolate()
            {
                topNew = HorizontalCubeLineColours.GenerateRandomHorizontalCubeLineColours(),
                topOld = HorizontalCubeLineColours.GenerateRandomHorizontalCubeLineColours(),
                bottomNew = HorizontalCubeLineColours.GenerateRandomHorizontalCubeLineColours(),
                bottomOld = HorizontalCubeLineColours.GenerateRandomHorizontalCubeLineColours()
            };
        }

        public HorizontalCubeLineColours InterpolateTop( float t )
        {
            // Blends from topNew at t = 0 to topOld at t = 1; InterpolateBottom does the same with
            // the bottom pair.
            HorizontalCubeLineColours lc = HorizontalCubeLineColours.InterpolateBetween(topNew, topOld, t);
            return lc;
        }

        public HorizontalCubeLineColours InterpolateBottom(float t)
        {
            HorizontalCubeLineColours lc = HorizontalCubeLineColours.InterpolateBetween(bottomNew, bottomOld, t);
            return lc;
        }

        public void ReplaceFrontWithBackAndGenerateNewBackColours()
        {
            // The t = 1 colours become the t = 0 colours before fresh t = 1 colours are drawn, so
            // a blend run from 0 to 1 and restarted at 0 after this call shows no jump. This is a
            // struct method, so calling it on a copy, such as one returned by a property, leaves
            // the original unchanged.
            topNew = topOld;
            bottomNew = bottomOld;
            topOld = HorizontalCubeLineColours.GenerateRandomHorizontalCubeLineColours();
            bottomOld = HorizontalCubeLineColours.GenerateRandomHorizontalCubeLineColours();
        }
    }

    //This is a class that contains the whole 3x2 (6 horizontal lines) grid of colours
    // it also has a "double" of this class (see ColoursGridBlend) so that if we want to animate it fading in different 
    // colours than those that are initialised when the screen is launched, we have a class that blends
    // from the default colours to any randomly generated ones that we want to transition into.

    class ColoursGrid
    {
        /// <summary>
        /// Each row index 0 to 2 pairs a bottom and a top line; the fields hold copies, so later
        /// changes to a set passed in do not reach the grid.
        /// </summary>
        public HorizontalCubeLineColours BottomLine0;
        public HorizontalCubeLineColours TopLine0;
        public HorizontalCubeLineColours BottomLine1;
        public HorizontalCubeLineColours TopLine1;
        public HorizontalCubeLineColours BottomLine2;
        public HorizontalCubeLineColours TopLine2;

        public ColoursGrid()
        {
            // Every line starts black, so a fresh grid, and any blend between two fresh grids, is
            // all black.
            BottomLine0 = HorizontalCubeLineColours.Black();
            TopLine0 = HorizontalCubeLineColours.Black();
            BottomLine1 = HorizontalCubeLineColours.Black();
            TopLine1 = HorizontalCubeLineColours.Black();
            BottomLine2 = HorizontalCubeLineColours.Black();
            TopLine2 = HorizontalCubeLineColours.Black();
        }

        public ColoursGrid( HorizontalCubeLineColours BottomL0,
            HorizontalCubeLineColours TopL0,
            HorizontalCubeLineColours BottomL1,
            HorizontalCubeLineColours TopL1,
            HorizontalCubeLineColours BottomL2,
            HorizontalCubeLineColours TopL2)
        {
            BottomLine0 = BottomL0;
            TopLine0 = TopL0;
            BottomLine1 = BottomL1;
            TopLine1 = TopL1;
            BottomLine2 = BottomL2;
            TopLine2 = TopL2;
        }

        /// <summary>
        /// Arguments go bottom then top for each row, in the same order as the constructor.
        /// </summary>
        public void SetColours( HorizontalCubeLineColours BottomL0,
            HorizontalCubeLineColours TopL0,
            HorizontalCubeLineColours BottomL1,
            HorizontalCubeLineColours TopL1,
            HorizontalCubeLineColours BottomL2,
            HorizontalCubeLineColours TopL2 )
        {
            BottomLine0 = BottomL0;
            TopLine0 = TopL0;
            BottomLine1 = BottomL1;
            TopLine1 = TopL1;
            BottomLine2 = BottomL2;
            TopLine2 = TopL2;
        }

        public void GenerateRandom()
        {
            // Replaces all six lines with separately generated random sets.
            BottomLine0 = HorizontalCubeLineColours.GenerateRandomHorizontalCubeLineColours();
            TopLine0 = HorizontalCubeLineColours.GenerateRandomHorizontalCubeLineColours();
            BottomLine1 = HorizontalCubeLineColours.GenerateRandomHorizontalCubeLineColours();
            TopLine1 = HorizontalCubeLineColours.GenerateRandomHorizontalCubeLineColours();
            BottomLine2 = HorizontalCubeLineColours.GenerateRandomHorizontalCubeLineColours();
            TopLine2 = HorizontalCubeLineColours.GenerateRandomHorizontalCubeLineColours();
        }
    }

    class ColoursGridBlend
    {
        /// <summary>
        /// blendFromGrid is the t = 0 end, blendToGrid the t = 1 end, and blendedGrid receives the
        /// output of BlendColours; all three start black.
        /// </summary>
        ColoursGrid blendToGrid;
        ColoursGrid blendFromGrid;
        public ColoursGrid blendedGrid;

        public ColoursGridBlend()
        {
            blendToGrid = new ColoursGrid();
            blendFromGrid = new ColoursGrid();
            blendedGrid = new ColoursGrid();
        }

        public void SetBlendFromColours()
        {
            
        }

        public void SetBlendFromColours(
            HorizontalCubeLineColours BottomL0,
            HorizontalCubeLineColours TopL0,
            HorizontalCubeLineColours BottomL1,
            HorizontalCubeLineColours TopL1,
            HorizontalCubeLineColours BottomL2,
            HorizontalCubeLineColours TopL2 )
        {
            // Only the fields of the existing from grid change, and the grid object itself is
            // kept.
            blendFromGrid.SetColours(BottomL0,
             TopL0,
             BottomL1,
             TopL1,
             BottomL2,
             TopL2);
        }

        public void RandomiseBlendToColours()
        {
            blendToGrid.GenerateRandom();
        }

        public void BlendColours( float t )
        {
            // Rewrites all six lines of blendedGrid from the matching from and to lines, so t =
            // 0.5 gives the midpoint of every channel. blendedGrid keeps its old values until this
            // runs, so new from or to colours show only after the next call.
            blendedGrid.BottomLine0 = HorizontalCubeLineColours.InterpolateBetween(blendFromGrid.BottomLine0, blendToGrid.BottomLine0, t);
            blendedGrid.BottomLine1 = HorizontalCubeLineColours.InterpolateBetween(blendFromGrid.BottomLine1, blendToGrid.BottomLine1, t);
            blendedGrid.BottomLine2 = HorizontalCubeLineColours.InterpolateBetween(blendFromGrid.BottomLine2, blendToGrid.BottomLine2, t);

            blendedGrid.TopLine0 = HorizontalCubeLineColours.InterpolateBetween(blendFromGrid.TopLine0, blendToGrid.TopLine0, t);
            blendedGrid.TopLine1 = HorizontalCubeLineColours.InterpolateBetween(blendFromGrid.TopLine1, blendToGrid.TopLine1, t);
            blendedGrid.TopLine2 = HorizontalCubeLineColours.InterpolateBetween(blendFromGrid.TopLine2, blendToGrid.TopLine2, t);
        }
    }
}
