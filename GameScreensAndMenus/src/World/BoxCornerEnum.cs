/*
 * The eight corners of a box. Each value reads as three bits, Pos being 1, with the first axis as
 * the high bit.
 */
namespace GameScreensAndMenus.World
{
    enum BoxCornerEnum
    {
        NegNegNeg = 0,
        NegNegPos = 1,
        NegPosNeg = 2,
        NegPosPos = 3,
        PosNegNeg = 4,
        PosNegPos = 5,
        PosPosNeg = 6,
        PosPosPos = 7
    }
}
