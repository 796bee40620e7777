using System.IO;

/// <summary>
/// Plain text files read by path (relative paths from the working directory).
/// </summary>
public static class FileManager
{
    public static bool existFile(string path)
    {
        return File.Exists(path);
    }

    /// <summary>
    /// The file's lines.
    /// </summary>
    public static string[] readFile(string path)
    {
        return File.ReadAllLines(path);
    }
}
