/*
 * Fog presets, Clear at zero through Custom at seven.
 */
namespace DynamicFogAndMist
{
	public enum FOG_PRESET
	{
		Clear,
		Mist,
		WindyMist,
		GroundFog,
		Fog,
		HeavyFog,
		SandStorm,
		Custom
    }
}
