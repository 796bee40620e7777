using UnityEngine;

/// <summary>
/// Folders the program finds its files in.
/// </summary>
public static class FileNamesPaths
{
    /// <summary>
    /// The application folder, the one holding the data folder, ending with '/' so a file name
    /// can be appended directly.
    /// </summary>
    public static string GetApplicationPath()
    {
        return Application.dataPath.Substring(0, Application.dataPath.LastIndexOf('/') + 1);
    }

    /// <summary>
    /// Folder of the recorded training-server replies read when the interop service runs without
    /// a server, beside the fake login of the fake interop service; no trailing '/'.
    /// </summary>
    public static string GetFakesPath()
    {
        return Application.dataPath + "/configuration/fakes";
    }
}
