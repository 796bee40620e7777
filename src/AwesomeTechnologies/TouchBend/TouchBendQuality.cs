/*
 * Three touch bend quality levels, Low at zero through High at two.
 */
namespace AwesomeTechnologies.TouchBend
{
    public enum TouchBendQuality
    {
        Low,
        Normal,
        High
    }
}
