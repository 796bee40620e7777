namespace TellaDor.HUD
{
    /// <summary>
    /// Bus container; its stop request and travellers waiting buttons send their actions through
    /// their own HCOM_PI_Value, so it adds no behaviour beyond the base instructor component.
    /// </summary>
    public class HCOM_PI_Bus : InstructorHComponent
    {
    }
}
