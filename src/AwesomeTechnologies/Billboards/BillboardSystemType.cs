/*
 * Two billboard system modes, Realtime at zero and Baked at one.
 */
namespace AwesomeTechnologies.Billboards
{
    public enum BillboardSystemType
    {
        Realtime,
        Baked
    }
}
