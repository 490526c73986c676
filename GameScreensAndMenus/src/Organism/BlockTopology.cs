/*
 * Labels a block's place in a cube: centre, one face, or one of eight corners.
 */
namespace GameScreensAndMenus.Organism
{
    enum BlockTopology
    {
        Face_PosX_PosY_PosZ = 0,
        Centre = 1,
        Corner_NegX_NegY_NegZ = 2,
        Corner_NegX_NegY_PosZ = 3,
        /// <summary>
        /// These take the next values after 3, running on to 9.
        /// </summary>
        Corner_NegX_PosY_NegZ,
        Corner_NegX_PosY_PosZ,
        Corner_PosX_PosY_NegZ,
        Corner_PosX_PosY_PosZ,
        Corner_PosX_NegY_NegZ,
        Corner_PosX_NegY_PosZ
    }
}
