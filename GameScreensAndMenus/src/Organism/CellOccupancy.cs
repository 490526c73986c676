/*
 * Flag values for a grid cell's occupancy.
 */
using System;

namespace GameScreensAndMenus.Organism
{
    [Flags]
    enum CellOccupancy : byte
    {
        Vacant = 1,
        OccupiedAndLivingThere = 2,
        TakenButNotArrivedYet = 4,
        OccupiedOrAlreadyTaken = OccupiedAndLivingThere | TakenButNotArrivedYet,
        /// <summary>
        /// Value 22: both occupied bits plus an extra bit 16.
        /// </summary>
        NotAllocatable = OccupiedOrAlreadyTaken | 16
    }
}
