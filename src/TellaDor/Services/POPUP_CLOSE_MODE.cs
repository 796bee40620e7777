/*
 * Selects how many popups close: none, the last one, or all.
 */
namespace TellaDor.Services
{
    public enum POPUP_CLOSE_MODE {
        NONE,
        LAST,
        ALL
    }
}
