/*
 * Sends an exercise configuration together with its string parameters. Serialize writes the
 * template id, then the configuration's id, title and description, then the parameter count as a
 * decimal string, then each key and value. Deserialize reads the same sequence and rebuilds the
 * configuration around a new template that holds only the id.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class ExerciseParametersNetMessage : BaseNetMessage
    {
        /// <summary>
        /// Starts with an empty dictionary so that Deserialize has somewhere to add entries.
        /// </summary>
        public ExerciseParametersNetMessage() : base()
        {
            if(ExerciseParameters == null)
            {
                ExerciseParameters = new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Chains to the default constructor, then replaces the dictionary with the caller's own
        /// instance rather than a copy.
        /// </summary>
        public ExerciseParametersNetMessage(IExerciseConfiguration exerciseConfiguration,
            Dictionary<string, string> exerciseParameters) : this()
        {
            ExerciseConfiguration = exerciseConfiguration;
            ExerciseParameters = exerciseParameters;
        }

        public IExerciseConfiguration ExerciseConfiguration { get; set; }

        public Dictionary<string, string> ExerciseParameters { get; set; }

        public override void Deserialize(NetworkReader reader)
        {
            IExerciseTemplate template = new ExerciseTemplate();
            template.Id = reader.ReadString();

            this.ExerciseConfiguration = new ExerciseConfiguration(template);

            this.ExerciseConfiguration.Id = reader.ReadString();
            this.ExerciseConfiguration.Title = reader.ReadString();
            this.ExerciseConfiguration.Description = reader.ReadString();

            // The count travels as text; for example, three parameters are sent as the string "3",
            // which int.Parse turns back into a number, and a non-numeric value makes it throw
            // FormatException.
            string mesageSize = reader.ReadString();
            int dectSize = int.Parse(mesageSize);
            for (int i = 0; i < dectSize; i++)
            {
                string key = reader.ReadString();
                string value = reader.ReadString();

                // Assigning through the indexer lets a repeated key overwrite the earlier value
                // instead of throwing, as Add would.
                ExerciseParameters[key] = value;
            }
        }

        public override void Serialize(NetworkWriter writer)
        {
            IExerciseTemplate exerciseTemplate = this.ExerciseConfiguration.ExerciseTemplate;
            writer.Write(exerciseTemplate.Id);

            writer.Write(this.ExerciseConfiguration.Id);
            writer.Write(this.ExerciseConfiguration.Title);
            writer.Write(this.ExerciseConfiguration.Description);

            writer.Write(ExerciseParameters.Keys.Count.ToString());
            foreach (string k in ExerciseParameters.Keys)
            {
                string v = ExerciseParameters[k];

                writer.Write(k);
                writer.Write(v);
            }
        }
    }
}
