/*
 * Numbering starts at 1 (Pirate is 5), so default 0 names none.
 */
namespace Telsafen.Kepler.Client.Storage
{
    public enum Skin
    {
        Zombie = 1,
        Xmas,
        Hipster,
        Vampire,
        Pirate,
    }
}
