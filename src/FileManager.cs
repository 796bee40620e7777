using System.IO;

/// <summary>
/// Plain text files read whole: whether one exists and its lines.
/// </summary>
public static class FileManager
{
	public static bool existFile(string path)
	{
		return File.Exists(path);
	}

	/// <summary>
	/// The file's lines, without their line ends.
	/// </summary>
	public static string[] readFile(string path)
	{
		return File.ReadAllLines(path);
	}
}
