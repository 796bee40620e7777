using System.Collections.Generic;
using System.IO;
using System.Xml;
using TellaDor.Configuration;
using TellaDor.Log;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Texts by key in the configured language, read from the file LANGUAGE.xml under
    /// LocalizationPath (a localization element holding text elements with a key attribute).
    /// LocalizationPath is the data folder's localization folder unless set before the global
    /// initialisation. An exercise file adds its texts on top, replacing those with the same key.
    /// </summary>
    public class LocalizationService : ILocalizationService
    {
        #region Constants
        private const string LOCALIZATION_FOLDER = "/localization";
        private const string TEXT_NODES = "/localization/text";
        private const string KEY_ATTRIBUTE = "key";
        #endregion

        [Inject]
        private IConfiguration configuration;

        private IExtendedLogger logger = LogManager.Instance.GetLogger();
        private readonly string logTag = typeof(LocalizationService).Name;

        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public string ServiceName
        {
            get { return GetType().ToString(); }
        }

        public bool IsServiceReady { get; private set; }

        public string LocalizationPath { get; set; }

        /// <summary>
        /// Reads the language's file; without it the service fails (localisation group, file not
        /// found) and stays not ready.
        /// </summary>
        public void GlobalInitialization()
        {
            if (string.IsNullOrEmpty(LocalizationPath))
            {
                LocalizationPath = Application.dataPath + LOCALIZATION_FOLDER;
            }

            string file = configuration.Language + ".xml";
            if (!File.Exists(Path.Combine(LocalizationPath, file)))
            {
                string message = "Localization file [" + Path.Combine(LocalizationPath, file) + "] not found";
                logger.LogError(logTag, message);
                if (OnServiceFailed != null)
                {
                    OnServiceFailed(this, ErrorCodes.GROUP_LOCALIZATION, ErrorCodes.CODE_LOCALIZATION_FILE_NOT_FOUND, message);
                }
                return;
            }

            AddExerciseLocalizationFile(file);
            logger.Log(logTag, texts.Count + " texts in " + configuration.Language);

            IsServiceReady = true;
            if (OnServiceReady != null)
            {
                OnServiceReady(this);
            }
        }

        /// <summary>
        /// A key with no text gives the key itself.
        /// </summary>
        public string Get(string key)
        {
            string text;
            return key != null && texts.TryGetValue(key, out text) ? text : key;
        }

        /// <summary>
        /// The file's path is relative to LocalizationPath.
        /// </summary>
        public void AddExerciseLocalizationFile(string file)
        {
            XmlDocument document = new XmlDocument();
            document.Load(Path.Combine(LocalizationPath, file));
            foreach (XmlNode text in document.SelectNodes(TEXT_NODES))
            {
                texts[text.Attributes[KEY_ATTRIBUTE].Value] = text.InnerText;
            }
        }

        public void Dispose()
        {
            texts.Clear();
            IsServiceReady = false;
        }
    }
}
