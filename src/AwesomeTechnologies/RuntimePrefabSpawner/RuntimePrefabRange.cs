/*
 * Three runtime prefab range steps, Normal, Long and VeryLong, from zero.
 */
namespace AwesomeTechnologies.RuntimePrefabSpawner
{
    public enum RuntimePrefabRange
    {
        Normal,
        Long,
        VeryLong
    }
}
