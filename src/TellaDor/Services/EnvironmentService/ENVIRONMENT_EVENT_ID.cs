/*
 * Explicit, non-sequential ids for environment events; ICY, WIND and DEFAULT share the value 3.
 */
namespace TellaDor.Services.EnvironmentService
{
    public enum ENVIRONMENT_EVENT_ID
    {
        DEGRADED_ASPHALT = 0,
        HAIL = 1,
        RAIN = 2,
        FOGGY = 111,
        AQUAPLANNING = 25,
        OIL = 110,
        ICY = 3,
        WIND = 3,
        DEFAULT = 3,
        SNOW = 4,
        DUST_CLOUD = 117
    }
}
