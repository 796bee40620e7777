/*
 * Enumerates four button sprite positions with explicit values 0 to 3, so stored numbers keep
 * their meaning if the members are reordered.
 */
namespace TellaDor.HUD
{
    public enum BUTTON_POSITION_SPRITE
    {
        FIRST = 0,
        LAST = 1,
        MIDDLE = 2,
        ALONE = 3
    }
}
