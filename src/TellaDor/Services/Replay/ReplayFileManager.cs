/*
 * Writes and reads replay files. WriteFile writes the mark, version, session header and exercise,
 * then appends the recording bytes. ReadTop and ReadExercise read the same fields in the same
 * order. ReadHeaderAndClose reads only the header, for a listing.
 * ReadExerciseConfigurationAndKeepOpen stores the reader, version and session only after the whole
 * top information has been read, and CloseFile releases the reader and clears the session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using TellaDor.Configuration;
using TellaDor.Log;
using Zenject;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Reads and writes replay files. A file starts with its top information: the HEADER mark and
    /// the version as shorts, the session header (date, hour, student name, scenery, vehicle), then
    /// the exercise (whether it has a configuration, the configuration, and the exercise's
    /// parameters as a count and key and value pairs). The recording follows (see the record and
    /// replay services). A file opened to replay stays open, its reader standing at the recording.
    /// </summary>
    public class ReplayFileManager
    {
        [Inject]
        private IConfiguration configuration;

        private readonly IExtendedLogger logger = LogManager.Instance.GetLogger();
        private readonly string logTag = "ReplayFileManager";

        public BinaryReader Reader { get; private set; }

        public bool IsOpen
        {
            // A file counts as open exactly while a reader is held.
            get { return ObjectUtil.IsNotNull(Reader); }
        }

        /// <summary>
        /// Not reset by CloseFile, so it keeps the last opened file's version.
        /// </summary>
        public ReplayVersion Version { get; private set; }

        /// <summary>
        /// Header of the open file; null while none is open.
        /// </summary>
        public SessionInfo Session { get; private set; }

        /// <summary>
        /// Raised once the header of a file opened to replay has been read.
        /// </summary>
        public event Action OnSessionInfoLoaded;

        public static bool Exists(string path)
        {
            return File.Exists(path);
        }

        public void WriteFile(string path, ReplayTopInformation information, MemoryStream recording)
        {
            // GetFullPath keeps a bare file name from producing an empty directory name, which
            // CreateDirectory rejects. An existing directory is left as it is.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));

            // File.Create overwrites an existing file of the same name.
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write((short)RecorderID.HEADER);
                writer.Write((short)information.version);
                WriteHeader(writer, information.header);
                WriteExercise(writer, information.exercise);
                // Flushes so that all top information has reached the file before the recording is
                // written straight to the base stream behind the writer.
                writer.Flush();
                // MemoryStream.WriteTo copies the whole buffer, whatever the stream's current
                // position.
                recording.WriteTo(writer.BaseStream);
            }
            logger.Log(logTag, string.Format("Replay file [{0}] written", path));
        }

        /// <summary>
        /// False, with an empty header, when the file is missing or is no replay file.
        /// </summary>
        public bool ReadHeaderAndClose(string path, out SessionInfo header)
        {
            // The header starts empty so the out value is set even when an exception is thrown.
            header = new SessionInfo();
            try
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
                {
                    ReplayVersion version;
                    // ReadTop stops after the session header; the exercise and recording are never
                    // read here.
                    return ReadTop(reader, out version, out header);
                }
            }
            catch (Exception e)
            {
                // A missing file or a truncated header ends up here as false instead of an
                // exception.
                logger.LogError(logTag, string.Format("Replay file [{0}] not read: {1}", path, e.Message));
                return false;
            }
        }

        /// <summary>
        /// Reads the top information and keeps the file open for the replay; any file open before
        /// is closed.
        /// </summary>
        public bool ReadExerciseConfigurationAndKeepOpen(string path, out ReplayExercise exercise)
        {
            // Any file already open is closed first, even if this open fails.
            CloseFile();
            exercise = new ReplayExercise();

            BinaryReader reader = null;
            try
            {
                reader = new BinaryReader(File.OpenRead(path));

                ReplayVersion version;
                SessionInfo header;
                if (!ReadTop(reader, out version, out header))
                {
                    // The file is not a replay file, so it is closed instead of kept.
                    reader.Close();
                    return false;
                }
                exercise = ReadExercise(reader);

                // The state is set only after the exercise has been read in full, so a failure
                // leaves nothing open. The reader now stands at the first byte of the recording.
                Reader = reader;
                Version = version;
                Session = header;
                if (OnSessionInfoLoaded != null) OnSessionInfoLoaded();
                return true;
            }
            catch (Exception e)
            {
                // reader is still null if File.OpenRead itself threw.
                if (ObjectUtil.IsNotNull(reader)) reader.Close();
                logger.LogError(logTag, string.Format("Replay file [{0}] not read: {1}", path, e.Message));
                return false;
            }
        }

        public void CloseFile()
        {
            if (IsOpen)
                Reader.Close();

            Reader = null;
            Session = null;
        }

        private bool ReadTop(BinaryReader reader, out ReplayVersion version, out SessionInfo header)
        {
            version = ReplayVersion.v0;
            header = new SessionInfo();

            // A file whose first short is not the HEADER mark is rejected, with version v0 and an
            // empty header.
            if (reader.ReadInt16() != (short)RecorderID.HEADER)
                return false;

            version = (ReplayVersion)reader.ReadInt16();
            // C# evaluates arguments left to right, so the five strings are read in WriteHeader's
            // order: date, hour, student name, scenery, vehicle.
            header = new SessionInfo(reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString());
            return true;
        }

        private void WriteHeader(BinaryWriter writer, SessionInfo header)
        {
            writer.Write(header.Date);
            writer.Write(header.Hour);
            writer.Write(header.StudentName);
            writer.Write(header.Scenery);
            writer.Write(header.Vehicle);
        }

        /// <summary>
        /// The configuration's values, its parameters as XML, and its template's id: the template
        /// itself is taken back from the configuration's templates on reading.
        /// </summary>
        private void WriteExercise(BinaryWriter writer, ReplayExercise exercise)
        {
            IExerciseConfiguration exerciseConfiguration = exercise.exerciseConfiguration;
            // The flag comes first so the reader knows whether configuration fields follow.
            writer.Write(ObjectUtil.IsNotNull(exerciseConfiguration));
            if (ObjectUtil.IsNotNull(exerciseConfiguration))
            {
                // BinaryWriter.Write(string) throws on null, so null strings are stored as empty
                // and come back as empty, not null.
                writer.Write(exerciseConfiguration.Id ?? string.Empty);
                writer.Write(exerciseConfiguration.Title ?? string.Empty);
                writer.Write(exerciseConfiguration.Description ?? string.Empty);
                writer.Write(exerciseConfiguration.Scenery ?? string.Empty);
                // Each array must be non-null, because WriteStrings reads its Length.
                WriteStrings(writer, exerciseConfiguration.EnvironmentPresets);
                WriteStrings(writer, exerciseConfiguration.Infractions);
                WriteStrings(writer, exerciseConfiguration.IgnoredParameters);
                WriteStrings(writer, exerciseConfiguration.IgnoredInfractions);

                // A count followed by id and value pairs; ReadExercise reads them back through
                // AddIgnoredParameterValue.
                writer.Write(exerciseConfiguration.IgnoredParametersValues.Length);
                foreach (IgnoredParam ignored in exerciseConfiguration.IgnoredParametersValues)
                {
                    writer.Write(ignored.ParamId ?? string.Empty);
                    writer.Write(ignored.ParamValue ?? string.Empty);
                }

                // The parameters are serialized as XML under the root "parameters" and stored as
                // one string.
                using (StringWriter xml = new StringWriter())
                {
                    ParametersSerializer().Serialize(xml, exerciseConfiguration.Parameters);
                    writer.Write(xml.ToString());
                }

                // Only the template id is stored, empty when there is no template; ReadExercise
                // looks the template up again.
                writer.Write(ObjectUtil.IsNotNull(exerciseConfiguration.ExerciseTemplate) ? exerciseConfiguration.ExerciseTemplate.Id : string.Empty);
            }

            // A null dictionary is written as a count of zero.
            Dictionary<string, string> parameters = exercise.ExerciseParams ?? new Dictionary<string, string>();
            writer.Write(parameters.Count);
            foreach (KeyValuePair<string, string> parameter in parameters)
            {
                writer.Write(parameter.Key);
                writer.Write(parameter.Value ?? string.Empty);
            }
        }

        private ReplayExercise ReadExercise(BinaryReader reader)
        {
            ReplayExercise exercise = new ReplayExercise();

            // Reads exactly in WriteExercise's order, so a change to either method needs the same
            // change in the other.
            if (reader.ReadBoolean())
            {
                ExerciseConfiguration exerciseConfiguration = new ExerciseConfiguration();
                exerciseConfiguration.Id = reader.ReadString();
                exerciseConfiguration.Title = reader.ReadString();
                exerciseConfiguration.Description = reader.ReadString();
                exerciseConfiguration.Scenery = reader.ReadString();
                exerciseConfiguration.EnvironmentPresets = ReadStrings(reader);
                exerciseConfiguration.Infractions = ReadStrings(reader);
                exerciseConfiguration.IgnoredParameters = ReadStrings(reader);
                exerciseConfiguration.IgnoredInfractions = ReadStrings(reader);

                int ignoredValues = reader.ReadInt32();
                for (int i = 0; i < ignoredValues; i++)
                {
                    exerciseConfiguration.AddIgnoredParameterValue(reader.ReadString(), reader.ReadString());
                }

                using (StringReader xml = new StringReader(reader.ReadString()))
                {
                    exerciseConfiguration.Parameters = (Param[])ParametersSerializer().Deserialize(xml);
                }

                ExerciseTemplate template;
                string templateId = reader.ReadString();
                // An empty id, or one missing from the configuration's templates, leaves the
                // template unset without failing the read.
                if (!string.IsNullOrEmpty(templateId) && configuration.ExerciseTemplatesDB.TryGetValue(templateId, out template))
                {
                    exerciseConfiguration.ExerciseTemplate = template;
                }
                exercise.exerciseConfiguration = exerciseConfiguration;
            }

            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Pairs are read in written order, so if a key repeats, the later value wins.
                exercise.ExerciseParams[reader.ReadString()] = reader.ReadString();
            }
            return exercise;
        }

        private static XmlSerializer ParametersSerializer()
        {
            // WriteExercise and ReadExercise both build their serializer here, so they use the
            // same root name.
            return new XmlSerializer(typeof(Param[]), new XmlRootAttribute { ElementName = "parameters" });
        }

        private static void WriteStrings(BinaryWriter writer, string[] values)
        {
            // Writes an Int32 count followed by the strings: ["a", null] is written as 2, "a", "".
            writer.Write(values.Length);
            foreach (string value in values)
            {
                writer.Write(value ?? string.Empty);
            }
        }

        private static string[] ReadStrings(BinaryReader reader)
        {
            // A negative count makes the array allocation throw an OverflowException, which the
            // callers' catch blocks turn into a failed read.
            string[] values = new string[reader.ReadInt32()];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = reader.ReadString();
            }
            return values;
        }
    }
}
