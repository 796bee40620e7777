/// <summary>
/// Text helpers for names of types, assets, objects and signals. Each can be called as
/// StringUtils.X(text) or text.X().
/// </summary>
public static class StringUtils
{
    private const string CLONE_SUFFIX = "(Clone)";
    private const string PREFAB_EXTENSION = ".prefab";

    /// <summary>
    /// The part after the last dot: "TellaDor.Services.ContextService" gives "ContextService".
    /// </summary>
    public static string RemoveNamespaceFromClassName(this string className)
    {
        return className.Substring(className.LastIndexOf('.') + 1);
    }

    /// <summary>
    /// The text without the suffix if it ends with it, else the text unchanged.
    /// </summary>
    public static string RemoveSuffix(this string text, string suffix)
    {
        return text.EndsWith(suffix, System.StringComparison.Ordinal) ? text.Substring(0, text.Length - suffix.Length) : text;
    }

    /// <summary>
    /// The name of an instantiated object without the "(Clone)" the engine appends.
    /// </summary>
    public static string RemoveCloneSuffix(string name)
    {
        return name.RemoveSuffix(CLONE_SUFFIX);
    }

    /// <summary>
    /// "file" and "csv" give "file.csv".
    /// </summary>
    public static string AddExtension(this string fileName, string extension)
    {
        return fileName + "." + extension;
    }

    /// <summary>
    /// The asset name as bundles list it, with its extension: "truck" and "prefab" give
    /// "truck.prefab". The case is left as given.
    /// </summary>
    public static string ToBundleStringWithExtension(this string assetName, string extension)
    {
        return assetName.AddExtension(extension);
    }

    public static bool HasPrefabExtension(string assetName)
    {
        return assetName.EndsWith(PREFAB_EXTENSION, System.StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Signal names of the hardware box are upper case: "SteerPos" gives "STEERPOS".
    /// </summary>
    public static string ToBabelSignalString(string name)
    {
        return name.ToUpperInvariant();
    }
}
