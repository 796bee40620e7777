/*
 * Texture mask rule kinds numbered from one, so zero names no member.
 */
namespace AwesomeTechnologies
{
    public enum TextureMaskRuleType
    {
        Include = 1,
        Exclude = 2,
        Density = 3,
        Scale = 4
    }
}
