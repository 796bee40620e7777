using System;

namespace TellaDor.Services
{
    /// <summary>
    /// Global localisation service; Get turns a key into text using the files under
    /// LocalizationPath.
    /// </summary>
    public interface ILocalizationService : IGlobalService, IDisposable
    {
        string LocalizationPath { get; set; }

        string Get(string key);
        
        /// <summary>
        /// Adds one exercise-specific file on top of the loaded localisation.
        /// </summary>
        void AddExerciseLocalizationFile(string file);
        
    }
}
