/*
 * Holds a string-backed parameter value and two managers that store Unity data in binary files
 * through FileWriterUtils and FileReaderUtils. Each Write takes a bare file name, adds its
 * extension and resolves the path through FileUtils.Path. Each Read takes a complete path and
 * returns null when the file cannot be opened. Reads must consume values in exactly the order the
 * matching Write produced them, because the files have no field tags.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using FENVENIA.FileManager;
using FENVENIA.PerformanceDebugger.FileManagers;
using FENVENIA.PerformanceDebugger;
using System;
using UnityEngine.UI;

namespace TellaDor
{
    /// <summary>
    /// Keeps its value as a string and converts it on demand. For example, value "42" with
    /// GetValue&lt;int&gt;() returns 42.
    /// </summary>
    [Serializable]
    public abstract class BasicParameterValue
    {

        public int id;
        public abstract string value { get; set; }

        /// <summary>
        /// The value is stored through the subclass's setter, so where it ends up depends on the
        /// derived type.
        /// </summary>
        public BasicParameterValue(int id, string value)
        {
            this.id = id;
            this.value = value;
        }

        public T GetValue<T>()
        {

            // A null or empty value is converted as "0", so numeric types give zero instead of
            // failing.
            if (string.IsNullOrEmpty(value))
            {
                return (T)Convert.ChangeType("0", Type.GetTypeCode(typeof(T)));
            }

            return (T)Convert.ChangeType(value, Type.GetTypeCode(typeof(T)));
        }

        public void SetValue(object value)
        {
            // Any object is turned into its string form, e.g. 3 becomes "3", before going through
            // the value setter.
            string _value = (string)Convert.ChangeType(value, Type.GetTypeCode(typeof(string)));
            this.value = _value;
        }
    }

}

namespace FENVENIA.PerformanceDebugger.FileManagers
{
    /// <summary>
    /// Each record holds the group name, the LOD count and one transition height per LOD. The file
    /// has no record count, so reading continues until the end of the file.
    /// </summary>
    public class LODGroupFileManager
    {
        /// <summary>
        /// The LOD entries carry only the transition height, and their renderer arrays are null.
        /// </summary>
        public class LODGroupInfo
        {
            public string name;

            public List<LOD> lodsLevels = new List<LOD>();
        }

        public static void Write(string fileName, LODGroup[] groups)
        {
            FileWriterUtils.CreateFile(fileName, FileConsts.LODGroupExtension);

            foreach (LODGroup lodGroup in groups)
            {
                FileWriterUtils.Write(lodGroup.name);

                LOD[] lods = lodGroup.GetLODs();

                // The count is written before the heights so the reader knows how many floats
                // belong to this group.
                FileWriterUtils.Write(lods.Length);

                for (int i = 0; i < lods.Length; ++i)
                {
                    FileWriterUtils.Write(lods[i].screenRelativeTransitionHeight);
                }
            }

            FileWriterUtils.CloseFile();
        }

        /// <summary>
        /// The path is opened as given, not resolved through FileUtils.Path.
        /// </summary>
        public static List<LODGroupInfo> Read(
            string completeFileName)
        {
            if (!FileReaderUtils.OpenFile(completeFileName))
            { return null; }

            List<LODGroupInfo> groupInfos = new List<LODGroupInfo>();
            while (!FileReaderUtils.EndOfFile())
            {
                var groupInfo = new LODGroupInfo();
                groupInfo.name = FileReaderUtils.ReadString();

                int lodCount = FileReaderUtils.ReadInt();

                // The heights are read even for a group that will be dropped, so the stream stays
                // aligned on the next record.
                for (int lod = 0; lod < lodCount; ++lod)
                {
                    groupInfo.lodsLevels.Add(
                        new LOD(FileReaderUtils.ReadFloat(), null));
                }

                // The first record with a given name wins. For example, records Tree, Rock, Tree
                // produce a list of Tree and Rock.
                if (groupInfos.Any(t => t.name == groupInfo.name))
                {
                    continue; // Repeated group name
                }
                else
                {
                    groupInfos.Add(groupInfo);
                }
            }

            FileReaderUtils.CloseFile();

            return groupInfos;
        }
    }

    /// <summary>
    /// Saves and loads a fixed sequence of 16 QualitySettings values, whose order in Write and Read
    /// must stay identical.
    /// </summary>
    public class QualitySettingsFileManager
    {
        /// <summary>
        /// Read fills this object, but does not apply the values back to QualitySettings.
        /// </summary>
        public class QualityInfo
        {
            public AnisotropicFiltering anisotropicFiltering;
            public int antiAliasing;
            public float lodBias;
            public int maximumLODLevel;
            public ShadowQuality shadows;
            public ShadowResolution shadowResolution;
            public ShadowProjection shadowProjection;
            public float shadowDistance;
            public float shadowNearPlaneOffset;
            public int shadowCascades;
            public float shadowCascade2Split;
            public Vector3 shadowCascade4Split;
            public int vSyncCount;
            public int pixelLightCount;
            public bool realtimeReflectionProbes;
            public int maxQueuedFrames;
        }

        public static void Write(string fileName)
        {
            FileWriterUtils.CreateFile(fileName, FileConsts.QualitySettingsExtension);

            // Enums are stored as their int values and cast back to the enum type on read.
            FileWriterUtils.Write((int)QualitySettings.anisotropicFiltering);
            FileWriterUtils.Write(QualitySettings.antiAliasing);
            FileWriterUtils.Write(QualitySettings.lodBias);
            FileWriterUtils.Write(QualitySettings.maximumLODLevel);
            FileWriterUtils.Write((int)QualitySettings.shadows);
            FileWriterUtils.Write((int)QualitySettings.shadowResolution);
            FileWriterUtils.Write((int)QualitySettings.shadowProjection);
            FileWriterUtils.Write(QualitySettings.shadowDistance);
            FileWriterUtils.Write(QualitySettings.shadowNearPlaneOffset);
            FileWriterUtils.Write(QualitySettings.shadowCascades);
            FileWriterUtils.Write(QualitySettings.shadowCascade2Split);
            // The Vector3 is written as three floats, read back by ReadVector3.
            FileWriterUtils.Write(QualitySettings.shadowCascade4Split);
            FileWriterUtils.Write(QualitySettings.vSyncCount);
            FileWriterUtils.Write(QualitySettings.pixelLightCount);
            FileWriterUtils.Write(QualitySettings.realtimeReflectionProbes);
            FileWriterUtils.Write(QualitySettings.maxQueuedFrames);

            FileWriterUtils.CloseFile();
        }

        public static QualityInfo Read(string completeFileName)
        {
            if (!FileReaderUtils.OpenFile(completeFileName))
            { return null; }

            QualityInfo info = new QualityInfo();

            info.anisotropicFiltering = (AnisotropicFiltering)FileReaderUtils.ReadInt();
            info.antiAliasing = FileReaderUtils.ReadInt();
            info.lodBias = FileReaderUtils.ReadFloat();
            info.maximumLODLevel = FileReaderUtils.ReadInt();
            info.shadows = (ShadowQuality)FileReaderUtils.ReadInt();
            info.shadowResolution = (ShadowResolution)FileReaderUtils.ReadInt();
            info.shadowProjection = (ShadowProjection)FileReaderUtils.ReadInt();
            info.shadowDistance = FileReaderUtils.ReadFloat();
            info.shadowNearPlaneOffset = FileReaderUtils.ReadFloat();
            info.shadowCascades = FileReaderUtils.ReadInt();
            info.shadowCascade2Split = FileReaderUtils.ReadFloat();
            info.shadowCascade4Split = FileReaderUtils.ReadVector3();
            info.vSyncCount = FileReaderUtils.ReadInt();
            info.pixelLightCount = FileReaderUtils.ReadInt();
            info.realtimeReflectionProbes = FileReaderUtils.ReadBool();
            info.maxQueuedFrames = FileReaderUtils.ReadInt();

            FileReaderUtils.CloseFile();

            return info;
        }
    }
}
