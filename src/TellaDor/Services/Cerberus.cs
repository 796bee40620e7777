using System;
using System.Collections.Generic;
using System.Xml;
using SystemCheckDLL;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Log;

namespace TellaDor.Services
{
    /// <summary>
    /// Client of the licence check of this machine (InitialChecker, over the system check). It
    /// writes the requests, gets the answers and reads them into a return code, a message and
    /// parameters. An answer is a CERBERUS element with RETURN_CODE, RETURN_MESSAGE and PARAMETERS
    /// (one element per parameter); code 0 grants. The parameters of every answer read are kept
    /// together.
    /// </summary>
    public class Cerberus : ICerberus
    {
        #region Constants
        private const string ROOT_NODE = "CERBERUS";
        private const string OPERATION_NODE = "OPERATION";
        private const string MODEL_NODE = "PRODUCT_MODEL";
        private const string RETURN_CODE_NODE = "RETURN_CODE";
        private const string RETURN_MESSAGE_NODE = "RETURN_MESSAGE";
        private const string PARAMETERS_NODE = "PARAMETERS";
        private const string HWID_KEY = "HWID";
        private const string SERIAL_NUMBER_KEY = "SERIAL_NUMBER";
        private const string AUTHENTICATION_TYPE_KEY = "AUTHENTICATION_TYPE";
        private const string BATCH_KEY = "BATCH";
        private const string EXECUTION_ALLOWED_KEY = "EXECUTION_ALLOWED";
        private const string UPDATE_ALLOWED_KEY = "UPDATE_ALLOWED";
        private const int CODE_OK = 0;
        private const int CODE_FAILED_CHECK = 1;
        #endregion

        private IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();
        private readonly string logTag = typeof(Cerberus).Name;

        private readonly IConfiguration configuration;
        private readonly InitialChecker checker;
        private readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

        private string checkSimMessage = string.Empty;
        private string hwidMessage = string.Empty;
        private string serialNumberMessage = string.Empty;

        /// <summary>
        /// Throws SMKException (Cerberus group) when the licence check cannot be made.
        /// </summary>
        public Cerberus(IConfiguration configuration)
        {
            this.configuration = configuration;
            try
            {
                checker = new InitialChecker(configuration);
            }
            catch (Exception e)
            {
                throw new SMKException(ErrorCodes.GROUP_CERBERUS, ErrorCodes.CODE_CEBERUS_CREATION_ERROR, "Cerberus: licence check creation failed.\n" + e.Message);
            }
        }

        #region Requests
        public string WriteCheckSimRequest()
        {
            return WriteRequest("CHECKSIM", configuration.ProductModel.ProductId);
        }

        public string WriteCheckSimLauncherRequest()
        {
            return WriteRequest("CHECKSIM", (int)ProductModel.Simulators.LAUNCHER_TOOL);
        }

        /// <summary>
        /// The licence check's answer for the model the request names.
        /// </summary>
        public string CheckSim(string request)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(request);
            int model = int.Parse(document.SelectSingleNode("/" + ROOT_NODE + "/" + MODEL_NODE).InnerText);

            authStruct result = model == (int)ProductModel.Simulators.LAUNCHER_TOOL
                ? checker.CheckLauncherInstallation()
                : checker.CheckSimulatorInstallation();
            logger.Log(logTag, "CheckSim for model " + model + ": " + result.result + " " + result.message);

            return WriteAnswer(result.result, result.message, null);
        }

        /// <summary>
        /// The hardware id of this machine.
        /// </summary>
        public string GetHWID()
        {
            return WriteAnswer(CODE_OK, "OK", new Dictionary<string, string> { { HWID_KEY, logger.HWID } });
        }

        /// <summary>
        /// The serial number comes with a granted licence; the answer carries the licence check's
        /// code and message (the system check gives no serial number of its own).
        /// </summary>
        public string GetSerial()
        {
            authStruct result = checker.CheckSimulatorInstallation();
            return WriteAnswer(result.result, result.message, null);
        }
        #endregion

        #region Responses
        public int ReadCheckSimResponse(string response)
        {
            return ReadResponse(response, out checkSimMessage);
        }

        public int ReadGetSerialNumberResponse(string response)
        {
            return ReadResponse(response, out serialNumberMessage);
        }

        public int ReadGetHWIDResponse(string response)
        {
            return ReadResponse(response, out hwidMessage);
        }

        public string GetReturnMessagefromCHECKSIM()
        {
            return checkSimMessage;
        }

        public string GetReturnMessagefromHWID()
        {
            return hwidMessage;
        }

        public string GetReturnMessagefromSerialNumber()
        {
            return serialNumberMessage;
        }

        /// <summary>
        /// Code 0 only.
        /// </summary>
        public bool isOK(int errorCode)
        {
            return errorCode == CODE_OK;
        }

        /// <summary>
        /// Also a failed check that is no refusal (1), as the system check's callers let it go on.
        /// </summary>
        public bool isOKNoActive(int errorCode)
        {
            return errorCode == CODE_OK || errorCode == CODE_FAILED_CHECK;
        }
        #endregion

        #region Parameters
        /// <summary>
        /// A parameter no answer gave throws SMKException (Cerberus group).
        /// </summary>
        public string GetStrParameter(string key)
        {
            string value;
            if (!parameters.TryGetValue(key, out value))
            {
                throw new SMKException(ErrorCodes.GROUP_CERBERUS, ErrorCodes.CODE_RETURN_PARAMETER_NOT_FOUND, "Cerberus: parameter [" + key + "] not found");
            }
            return value;
        }

        public bool GetBoolParameter(string key)
        {
            return bool.Parse(GetStrParameter(key));
        }

        public int GetIntParameter(string key)
        {
            return int.Parse(GetStrParameter(key));
        }

        /// <summary>
        /// Empty until an answer gave it.
        /// </summary>
        public string GetHWIDfromHWID()
        {
            string value;
            return parameters.TryGetValue(HWID_KEY, out value) ? value : string.Empty;
        }

        public string GetSerialNumberfromSerialNumber()
        {
            string value;
            return parameters.TryGetValue(SERIAL_NUMBER_KEY, out value) ? value : string.Empty;
        }

        public ContextParamKeys.AuthenticationType GetAuthenticationType()
        {
            return (ContextParamKeys.AuthenticationType)Enum.Parse(typeof(ContextParamKeys.AuthenticationType), GetStrParameter(AUTHENTICATION_TYPE_KEY));
        }

        /// <summary>
        /// The flags below are false unless a licence answer grants them.
        /// </summary>
        public bool isBatch()
        {
            return parameters.ContainsKey(BATCH_KEY) && GetBoolParameter(BATCH_KEY);
        }

        public bool IsExecutionAllowed()
        {
            return parameters.ContainsKey(EXECUTION_ALLOWED_KEY) && GetBoolParameter(EXECUTION_ALLOWED_KEY);
        }

        public bool IsUpdateAllowed()
        {
            return parameters.ContainsKey(UPDATE_ALLOWED_KEY) && GetBoolParameter(UPDATE_ALLOWED_KEY);
        }
        #endregion

        #region Private methods
        private string WriteRequest(string operation, int model)
        {
            return "<" + ROOT_NODE + "><" + OPERATION_NODE + ">" + operation + "</" + OPERATION_NODE + "><"
                + MODEL_NODE + ">" + model + "</" + MODEL_NODE + "></" + ROOT_NODE + ">";
        }

        private string WriteAnswer(int code, string message, Dictionary<string, string> answerParameters)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement(ROOT_NODE);
            document.AppendChild(root);
            root.AppendChild(document.CreateElement(RETURN_CODE_NODE)).InnerText = code.ToString();
            root.AppendChild(document.CreateElement(RETURN_MESSAGE_NODE)).InnerText = message;
            if (answerParameters != null)
            {
                XmlNode parametersNode = root.AppendChild(document.CreateElement(PARAMETERS_NODE));
                foreach (KeyValuePair<string, string> parameter in answerParameters)
                {
                    parametersNode.AppendChild(document.CreateElement(parameter.Key)).InnerText = parameter.Value;
                }
            }
            return document.OuterXml;
        }

        /// <summary>
        /// An answer without its root or its return code throws SMKException (Cerberus group), as
        /// does a parameter an earlier answer gave another value.
        /// </summary>
        private int ReadResponse(string response, out string message)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(response);
            XmlNode root = document.SelectSingleNode("/" + ROOT_NODE);
            if (root == null)
            {
                throw new SMKException(ErrorCodes.GROUP_CERBERUS, ErrorCodes.CODE_XML_READ_NO_MATCHING_NODE_PARENT, "Cerberus: no " + ROOT_NODE + " node in the answer");
            }
            XmlNode codeNode = root.SelectSingleNode(RETURN_CODE_NODE);
            if (codeNode == null)
            {
                throw new SMKException(ErrorCodes.GROUP_CERBERUS, ErrorCodes.CODE_RETURN_CODE_NOT_FOUND, "Cerberus: no " + RETURN_CODE_NODE + " in the answer");
            }
            XmlNode messageNode = root.SelectSingleNode(RETURN_MESSAGE_NODE);
            message = messageNode != null ? messageNode.InnerText : string.Empty;

            XmlNode parametersNode = root.SelectSingleNode(PARAMETERS_NODE);
            if (parametersNode != null)
            {
                foreach (XmlNode parameter in parametersNode.ChildNodes)
                {
                    string value;
                    if (parameters.TryGetValue(parameter.Name, out value) && value != parameter.InnerText)
                    {
                        throw new SMKException(ErrorCodes.GROUP_CERBERUS, ErrorCodes.CODE_XML_READ_TRYING_TO_REPLACE_EXISTING_PARAMETER, "Cerberus: parameter [" + parameter.Name + "] given twice");
                    }
                    parameters[parameter.Name] = parameter.InnerText;
                }
            }
            return int.Parse(codeNode.InnerText);
        }
        #endregion
    }
}
