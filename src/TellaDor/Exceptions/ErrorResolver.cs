/*
 * Loads the error descriptions of error_codes.xml, under the application data folder, into a
 * dictionary when an ErrorResolver is built, then answers lookups by group and error code.
 * ErrorDescriptor is one XML entry: group, error, message, log, interrupt and hidden as
 * attributes, and the technical text as a child element. A lookup returns the stored descriptor, a
 * copy carrying the caller's message when the stored message is the placeholder, or a generic
 * descriptor when the key is unknown.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace TellaDor.Exceptions
{
    public class ErrorDescriptor
    {
        public ErrorDescriptor()
        {

        }

        /// <summary>
        /// HiddenError always starts false here, so a copy made through this constructor must set
        /// it itself, as GetErrorDescriptor does.
        /// </summary>
        public ErrorDescriptor(int groupCode, string errorCode, string errorMessage, string techMessage, bool mustLog, bool mustInterrupExecution)
        {
            GroupCode = groupCode;
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
            TechMessage = techMessage;
            MustLog = mustLog;
            MustInterrupExecution = mustInterrupExecution;
            HiddenError = false;
        }

        [System.Xml.Serialization.XmlAttribute("group")]
        public int GroupCode { get; set; }

        [System.Xml.Serialization.XmlAttribute("error")]
        public string ErrorCode { get; set; }

        [System.Xml.Serialization.XmlAttribute("message")]
        public string ErrorMessage { get; set; }

        [System.Xml.Serialization.XmlElement("technical")]
        public string TechMessage { get; set; }

        [System.Xml.Serialization.XmlAttribute("log")]
        public bool MustLog { get; set; }

        [System.Xml.Serialization.XmlAttribute("interrupt")]
        public bool MustInterrupExecution { get; set; }

        [System.Xml.Serialization.XmlAttribute("hidden")]
        public bool HiddenError { get; set; }
    }


    /// <summary>
    /// Easier access to data information of the different error codes from the xml
    /// </summary>
    public class ErrorResolver
    {
        private const string ERROR_ROOT_NODE_NAME = "ErrorDescriptions";

        /// <summary>
        /// Keyed "group_error", e.g. group 2 with error "7" gives "2_7"; both lookups and Load
        /// build keys the same way.
        /// </summary>
        private readonly Dictionary<string, ErrorDescriptor> errors;

        public ErrorResolver()
        {
            // The file is read once, here; a missing file or malformed XML makes construction
            // throw.
            errors = Load(GetErrorDataPath());
        }

        public ErrorDescriptor GetErrorDescriptor(int group, int error, string exceptionMessage)
        {
            // The int is written in plain decimal, so an XML error of "07" would never match error
            // 7.
            string key = group + "_" + error;
            return GetErrorDescriptor(key, exceptionMessage);
        }

        public ErrorDescriptor GetErrorDescriptor(string key, string exceptionMessage)
        {
            if (errors.ContainsKey(key))
            {
                // An XML message of exactly "{returnMessage}" is a placeholder for the caller's
                // exception message; a copy takes it, so the placeholder stays for later callers.
                ErrorDescriptor descriptor = errors[key];
                if (descriptor.ErrorMessage.Equals("{returnMessage}"))
                {
                    descriptor = new ErrorDescriptor(descriptor.GroupCode, descriptor.ErrorCode, exceptionMessage, descriptor.TechMessage, descriptor.MustLog, descriptor.MustInterrupExecution) { HiddenError = descriptor.HiddenError };
                }

                return descriptor;
            }
            else
            {
                // Unknown keys get a fresh descriptor in group 0, code "0", logged and not
                // interrupting, with the caller's message as its technical text.
                return new ErrorDescriptor(0, "0", "Error description not found in errors file", exceptionMessage, true, false);
            }
        }

        private string GetErrorDataPath()
        {
            string dataPath = string.Empty;
            string resourcesPath = "/configuration/errors/error_codes.xml";
            try
            {
                // When Application.dataPath throws ArgumentException, a fixed folder is used
                // instead and both messages are logged.
                dataPath = UnityEngine.Application.dataPath;
            }
            catch (System.ArgumentException e)
            {
                string applicationOFLCPath = @"D:/Users/jdoe/Desktop/Test Build/Output_Data";
                dataPath = applicationOFLCPath;
                UnityEngine.Debug.LogError(e.Message);
                UnityEngine.Debug.LogError("Application.dataPath can not be used in a development build inside a constructor. Hardcoded datapath: " + dataPath + " will be used. Change this value in SMKLogger.GetErrorDataPath() if necessary");
            }
            return dataPath + resourcesPath;
        }

        private Dictionary<string, ErrorDescriptor> Load(string path)
        {
            FileStream openFile = new FileStream(path, FileMode.Open);

            // The root element is ErrorDescriptions and each child ErrorDescriptor element becomes
            // one entry.
            XmlSerializer dataFile = new XmlSerializer(typeof(ErrorDescriptor[]), new XmlRootAttribute() { ElementName = ERROR_ROOT_NODE_NAME });

            var errorsArray = (ErrorDescriptor[])dataFile.Deserialize(openFile);

            // ToDictionary throws on a repeated group and error pair, so a duplicate entry in the
            // file stops loading.
            var load = errorsArray.ToDictionary(item => item.GroupCode + "_" + item.ErrorCode, item => item);

            openFile.Close();

            return load;
        }
    }
}
