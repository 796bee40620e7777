/*
 * Five fog rendering variants for desktop and mobile, numbered zero to four.
 */
namespace DynamicFogAndMist
{
	public enum FOG_TYPE
	{
		DesktopFogWithSkyHaze,
		MobileFogWithSkyHaze,
		MobileFogOnlyGround,
		DesktopFogPlusWithSkyHaze,
		MobileFogSimple,
	}
}
