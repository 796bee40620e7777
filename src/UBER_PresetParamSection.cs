/// <summary>
/// Preset parameter sections.
/// </summary>
public enum UBER_PresetParamSection
{
  /// <summary>
  /// All is 0 and is a separate value, not a combination of the others.
  /// </summary>
  All = 0,
  Wetness = 1,
  Glitter = 2,
  Translucency = 3,
  Snow = 4
}
