/*
 * Flag options for searching the grid, and flag results reported back.
 */
using System;

namespace GameScreensAndMenus.Organism
{
    [Flags]
    enum SearchMatrixBehaviour : byte
    {
        CanReturnInvalidPosition = 1,
        FailInvalidPosition = 2,
        FindAlternativeIfRequestedIsInvalid = 4,
        FindAlternativeIfRequestedIsOccupied = 8
    }
    [Flags]
    enum SearchMatrixReturnValues : byte
    {
        Occupied = 1,
        InvalidPosition = 2,
        /// <summary>
        /// Zero, with no flag set, means success.
        /// </summary>
        Success = 0
    }
}
