/*
 * Pop-up data type that adds nothing, distinguished from PopUpData only by its type.
 */
namespace TellaDor.HUD
{

    public class InterludeData : PopUpData
    {

    }
}
