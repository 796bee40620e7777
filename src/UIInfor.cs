/// <summary>
/// Display item holding a float value, a string named end and a visibility flag.
/// </summary>
public struct UIInfor
{
    public float fvalue;
    public string end;
    public bool show;
}
