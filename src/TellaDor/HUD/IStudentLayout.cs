/*
 * Exposes one read-only flag on whether the student panel background shows.
 */
namespace TellaDor.HUD
{
    public interface IStudentLayout
    {
        bool showStudentPanelBackground { get; }
    }
}
