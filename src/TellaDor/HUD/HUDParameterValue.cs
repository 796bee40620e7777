namespace TellaDor.HUD
{
    /// <summary>
    /// A drive session parameter chosen on a HUD button: the button's id, the parameter's literal,
    /// its value and its description.
    /// </summary>
    public class HUDParameterValue
    {
        public int buttonId;
        public string literal;
        public string value;
        public string description;
    }
}
