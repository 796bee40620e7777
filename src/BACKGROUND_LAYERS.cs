/// <summary>
/// Declares a single background layer value, LAYER_LINES, set to 1.
/// </summary>
public enum BACKGROUND_LAYERS
{
    LAYER_LINES = 1
}
