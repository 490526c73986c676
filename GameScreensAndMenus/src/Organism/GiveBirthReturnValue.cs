/*
 * Result codes for giving birth: success or one of two refusals.
 */
namespace GameScreensAndMenus.Organism
{
    enum GiveBirthReturnValue
    {
        GaveBirth = 0,
        NoMoreAllowedThisSecond = 1,
        CouldNotFindPlace = 2
    }
}
