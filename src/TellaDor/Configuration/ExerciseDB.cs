/*
 * Keeps exercise templates of a generic type keyed by their Id, and loads or saves the whole set
 * as one XML file with an ExercisesDB root holding an array of templates. Loading deserializes the
 * array, fills a dictionary sized to its length and wraps it in a new database; saving writes the
 * dictionary's values back as an array, replacing any file at that path.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace TellaDor.Configuration
{
	/// <summary>
	/// Contains a dictionary of available exercise Templates for the simulator
	/// </summary>
	public class ExerciseDB<T> where T : IExerciseTemplate
	{
		private readonly Dictionary<string, T> _exerciseTemplates;

		public ExerciseDB()
		{
			_exerciseTemplates = new Dictionary<string, T>();
		}

		public ExerciseDB(Dictionary<string, T> _exerciseTemplates)
		{
			// Keeps the caller's dictionary itself rather than copying it, so later changes
			// through either reference show in both.
			this._exerciseTemplates = _exerciseTemplates;
		}

		public T GetTemplate(string id)
		{
			// A missing id yields default(T), which is null when T is a class.
			return _exerciseTemplates.ContainsKey(id) ? _exerciseTemplates[id] : default(T);
		}

		public void AddTemplate(T template)
		{
			// Dictionary.Add throws if another template already uses this Id, or if the Id is
			// null.
			_exerciseTemplates.Add(template.Id, template);
		}

		public bool RemoveTemplate(string id)
		{
			return _exerciseTemplates.Remove(id);
		}

		public bool RemoveTemplate(T template)
		{
			return _exerciseTemplates.Remove(template.Id);
		}

		public static ExerciseDB<T0> LoadExerciseTemplateFile<T0>(string exerciseTemplateFilePath) where T0 : IExerciseTemplate
		{
			FileStream dataReader = new FileStream(exerciseTemplateFilePath, FileMode.Open);

			XmlSerializer xmls = new XmlSerializer(typeof(T0[]), new XmlRootAttribute()
            {
				ElementName = "ExercisesDB"
			});
			T0[] exerciseTempArray = (T0[])xmls.Deserialize(dataReader);
			dataReader.Close();
			Dictionary<string, T0> newBaseExerciseConfiguration = new Dictionary<string, T0>(exerciseTempArray.Length);
			
            for (int i = 0; i < exerciseTempArray.Length; i++)
			{
                IExerciseTemplate template = (IExerciseTemplate) exerciseTempArray[i];
                // Duplicate Ids in the file make Add throw, which aborts the whole load.
                newBaseExerciseConfiguration.Add(template.Id, exerciseTempArray[i]);
			}
            
			return new ExerciseDB<T0>(newBaseExerciseConfiguration);
		}

		public static void SaveExerciseTemplateFile<T0>(ExerciseDB<T0> db, string configFilePath) where T0 : IExerciseTemplate
		{
			FileStream dataWriter = new FileStream(configFilePath, FileMode.Create);
			XmlSerializer xmls = new XmlSerializer(typeof(T0[]), new XmlRootAttribute()
            {
				ElementName = "ExercisesDB"
			});
			xmls.Serialize(dataWriter, db._exerciseTemplates.Select(obj => obj.Value).ToArray());

			dataWriter.Flush();
			dataWriter.Close();
		}

	}
}
