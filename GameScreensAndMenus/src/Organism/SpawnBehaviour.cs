/*
 * Spawn policies: what to do when a cell is taken, which way spawning heads, and when to spawn.
 */
namespace GameScreensAndMenus.Organism
{
    enum CellAlreadyOccupiedBehaviour
    {
        RemoveAndReplace = 0,
        FindNearestSuitable = 1
    }
    enum SpawnDirectionBehaviour : byte
    {
        TowardsDangerAtShip = 0,
        TowardsAndPastShip = 1,
        TowardsHeat = 2,
        TowardsUnusedLand = 3,
        TowardsAndIntoAnotherBlockPassingEnergyAndMixingDNA = 4
    }

    enum SpawnBehaviour : byte
    {
        OftenAsPossible = 0,
        WaitForTheEnergyToSpawnMany = 1,
        PassAllOnAndDie = 2,
        NeverInCalmState = 3
    }

}
