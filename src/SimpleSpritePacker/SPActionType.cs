/*
 * Serializable sprite actions, explicitly Sprite_Add zero and Sprite_Remove one.
 */
namespace SimpleSpritePacker
{
    [System.Serializable]
    public enum SPActionType
    {
        Sprite_Add = 0,
        Sprite_Remove = 1
    }
}
