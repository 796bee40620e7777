// Stand-in for the keyboard simulator's key codes (WindowsInput.VirtualKeyCode): the keys the project
// names, with their Windows virtual-key values.
namespace WindowsInput
{
    public enum VirtualKeyCode
    {
        RETURN = 0x0D,
        ESCAPE = 0x1B,
        LEFT = 0x25,
        UP = 0x26,
        RIGHT = 0x27,
        DOWN = 0x28,
        NUMPAD5 = 0x65,
    }
}
