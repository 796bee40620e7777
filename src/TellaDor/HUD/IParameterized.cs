/*
 * Lets a HUD type hand out its drive session parameters through GetParameters.
 */
namespace TellaDor.HUD
{
    public interface IParameterized
    {
        IDriveSessionParameters GetParameters();
    }
}
