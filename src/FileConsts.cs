/*
 * File names and extensions that the file managers pass to FileUtils.Path when creating their
 * binary files.
 */
using UnityEngine;

public class FileConsts : MonoBehaviour
{
    public const string LayoutFileName = "PQPerformanceLayout";
    public const string LayoutExtension = "pdlt";

    public const string QualitySettingsExtension = "pdqs";
    public const string LODGroupExtension = "pdlg";

    public const string InputFileName = "InputRecord";
    public const string InputExtension = "pdir";
}
