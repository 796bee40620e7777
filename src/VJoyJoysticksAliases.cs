/// <summary>
/// Cabin controls that drive the menus, as the input service's action ids: the enter and escape
/// buttons, the left and right buttons, and the rotary encoder turned left (up) or right (down).
/// </summary>
public enum VJoyJoysticksAliases
{
    Enter = RewiredActions.Menu_Menu_Accept,
    Esc = RewiredActions.Menu_Previous_Menu,
    C_Left = RewiredActions.Menu_Menu_Left,
    C_Right = RewiredActions.Menu_Menu_Right,
    Enc_A_L = RewiredActions.Menu_Menu_Up,
    Enc_A_R = RewiredActions.Menu_Menu_Down
}
