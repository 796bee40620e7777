/// <summary>
/// Two enums: three ambience states and two reverb settings.
/// </summary>
public enum T_Env
{
    Amb1_On,
    Amb2_On,
    Amb3_On
}

public enum T_Reverb
{
    Room,
    Container
}
