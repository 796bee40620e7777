/*
 * Three collider range steps, ordered Normal, Long and VeryLong from zero.
 */
namespace AwesomeTechnologies.Colliders
{
    public enum ColliderRange
    {
        Normal,
        Long,
        VeryLong
    }
}
