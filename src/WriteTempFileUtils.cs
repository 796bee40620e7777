using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class WriteTempFileUtils
{
    /// <summary>
    /// Writes the lines to a file whose path is taken from the application folder (the one above
    /// Application.dataPath), e.g. "Temp/VehicleLights.csv"; missing folders are created and an
    /// existing file is replaced.
    /// </summary>
    public static void WriteFile(string relativePath, List<string> lines)
    {
        string path = Path.GetFullPath(Application.dataPath + "/../" + relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllLines(path, lines);
    }
}
