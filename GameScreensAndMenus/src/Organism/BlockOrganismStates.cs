/*
 * Two block states, normal or under threat.
 */
namespace GameScreensAndMenus.Organism
{
    enum BlockOrganismStates
    {
        Normal = 0,
        UnderThreat = 1
    }
}
