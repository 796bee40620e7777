using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// One digit key of the ID-digit entry form.
    /// </summary>
    public class HUD_E_CPFDigit : Button
    {
    }
}
