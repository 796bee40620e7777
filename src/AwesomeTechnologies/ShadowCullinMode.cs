/*
 * Five shadow culling steps, from None at zero up to Max at four.
 */
namespace AwesomeTechnologies
{
    public enum ShadowCullinMode
    {
        None,
        Normal,
        Long,
        VeryLong,
        Max
    }
}
