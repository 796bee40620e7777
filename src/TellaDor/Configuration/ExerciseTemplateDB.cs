/*
 * Provides the same id-keyed template store as the generic ExerciseDB, fixed to ExerciseTemplate,
 * with file handling that branches on Application.isEditor. In the editor the file is read and
 * written as plain XML rooted at ExercisesDB. Outside the editor, loading first gets the XML text
 * from Encryption.ReadEncryptedFile_ToString, and saving writes plain XML and then passes that
 * path to Encryption.CreateEncryptedFile. Loading and saving test the same flag, so a file saved
 * in one mode is read back by the matching branch.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
	/// <summary>
	/// Contains a dictionary of available exercise Templates for the simulator
	/// </summary>
	public class ExerciseTemplateDB
	{
		private readonly Dictionary<string, ExerciseTemplate> _exerciseTemplates;

		public ExerciseTemplateDB()
		{
			_exerciseTemplates = new Dictionary<string, ExerciseTemplate>();
		}

		public ExerciseTemplateDB(Dictionary<string, ExerciseTemplate> _exerciseTemplates)
		{
			this._exerciseTemplates = _exerciseTemplates;
		}

		public ExerciseTemplate GetTemplate(string id)
		{
			// Returns null rather than throwing when the id is unknown.
			return _exerciseTemplates.ContainsKey(id) ? _exerciseTemplates[id] : null;
		}

		public void AddTemplate(ExerciseTemplate template)
		{
			_exerciseTemplates.Add(template.Id, template);
		}

		public bool RemoveTemplate(string id)
		{
			return _exerciseTemplates.Remove(id);
		}

		public bool RemoveTemplate(ExerciseTemplate template)
		{
			return _exerciseTemplates.Remove(template.Id);
		}

		public static ExerciseTemplateDB LoadExerciseTemplateFile(string exerciseTemplateFilePath)
		{
			ExerciseTemplate[] exerciseTempArray;
			// Both branches deserialize the same root and element type; they differ only in where
			// the XML text comes from.
			if (Application.isEditor) // For load file in edtor-mode, not ecrypted
			{
				FileStream dataReader = new FileStream(exerciseTemplateFilePath, FileMode.Open);
				XmlSerializer xmls = new XmlSerializer(typeof(ExerciseTemplate[]), new XmlRootAttribute()
				{
					ElementName = "ExercisesDB"
				});
				exerciseTempArray = (ExerciseTemplate[])xmls.Deserialize(dataReader);
				dataReader.Close();
			}
			else // For load encrypted file
			{
				string xmlExerciseDB = Encryption.ReadEncryptedFile_ToString(exerciseTemplateFilePath);
				StringReader dataReader = new StringReader(xmlExerciseDB);
				XmlSerializer xmls = new XmlSerializer(typeof(ExerciseTemplate[]), new XmlRootAttribute()
				{
					ElementName = "ExercisesDB"
				});
				exerciseTempArray = (ExerciseTemplate[])xmls.Deserialize(dataReader);
				dataReader.Close();
			}
			Dictionary<string, ExerciseTemplate> newBaseExerciseConfiguration = new Dictionary<string, ExerciseTemplate>(exerciseTempArray.Length);
			for (int i = 0; i < exerciseTempArray.Length; i++)
			{
				ExerciseTemplate template = exerciseTempArray[i];
				// Duplicate Ids in the file make Add throw, so the load fails instead of keeping
				// either template.
				newBaseExerciseConfiguration.Add(template.Id, exerciseTempArray[i]);
			}
			return new ExerciseTemplateDB(newBaseExerciseConfiguration);
		}

		public static void SaveExerciseTemplateFile(ExerciseTemplateDB db, string configFilePath)
		{
			FileStream dataWriter = new FileStream(configFilePath, FileMode.Create);
			XmlSerializer xmls = new XmlSerializer(typeof(ExerciseTemplate[]), new XmlRootAttribute()
			{
				ElementName = "ExercisesDB"
			});
			xmls.Serialize(dataWriter, db._exerciseTemplates.Select(obj => obj.Value).ToArray());
			dataWriter.Flush();
			dataWriter.Close();

			// This runs only after the stream is flushed and closed, so the full plain XML is on
			// disk before the same path is passed as both source and destination.
			if (!Application.isEditor) // Encrypt the file only if the app is building
			{
				Encryption.CreateEncryptedFile(configFilePath, configFilePath);
			}
		}

	}
}
