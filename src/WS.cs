/*
 * Drives one request/response transaction for its subclasses. AsynchronousExecution writes the
 * request, loads optional fake request and response text, stamps the start time, and starts Call
 * on a background thread when CallInThread is true; otherwise Call runs on the first
 * CheckResponse. CheckResponse is then polled until it finds a stored result, parses a response or
 * detects the timeout, and it hands the WSResult to the callback. Every failure becomes
 * ErrorOffset plus one of the fixed codes below. The request, response, fake texts and result are
 * shared between threads through accessors that lock on the instance.
 */
using System;
using UnityEngine;
using System.IO;
using System.Text;
using System.Xml;
using System.Threading;
using TellaDor.Log;
using TellaDor.Exceptions;
using TellaDor.Services;
using TellaDor.Configuration;
using Zenject;

public abstract class WS
{
	#region Protected Fields
    protected static TellaDor.Log.IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();

	/// <summary>
	/// Each code below is added to the subclass's ErrorOffset, except this OK code, which is stored
	/// as-is when IsEnabled returns false. For example, with offset 5200 an XmlException while
	/// reading the response becomes 5210.
	/// </summary>
	private static int m_OkReturnCode = 0;

	private static int m_UnknownErrorReturnCode = 1;

	private static int m_RequestArgumentNullExceptionReturnCode = 2;

	private static int m_RequestInvalidOperationExceptionReturnCode = 3;

	private static int m_RequestEncoderFallbackExceptionReturnCode = 4;

	private static int m_CallArgumentNullExceptionReturnCode = 5;

	private static int m_CallArgumentExceptionReturnCode = 6;

	private static int m_CallArgumentOutOfRangeExceptionReturnCode = 7;

	private static int m_ResponseArgumentNullExceptionReturnCode = 8;

	private static int m_ResponseArgumentExceptionReturnCode = 9;

	private static int m_ResponseXmlExceptionReturnCode = 10;

	private static int m_ResponseInvalidOperationExceptionReturnCode = 11;

	private static int m_ResponseFormatExceptionReturnCode = 12;

	private static int m_ResponseOverflowExceptionReturnCode = 13;

    private static int m_RequestEmptyReturnCode = 14;

    private static int m_CallTimeoutReturnCode = 15;

    private static int m_RequestUnknownErrorReturnCode = 16;

    private static int m_CallUnknownErrorReturnCode = 17;

    private static int m_ResponseUnknownErrorReturnCode = 18;

    private static int m_RequestNullReferenceExceptionReturnCode = 19;

    private static int m_CallNullReferenceExceptionReturnCode = 20;

    private static int m_ResponseNullReferenceExceptionReturnCode = 21;

    private static readonly float m_SleepTime = 200;

    private static readonly float m_MaxWaitingTime = 180 * 1000;

    protected ILocalizationService _localization;

    /// <summary>
    /// Callback for the current run; it is cleared after delivery so each run reports its result
    /// once.
    /// </summary>
    private Action<WSResult> m_ResponseTarget;

    /// <summary>
    /// Set from Time.realtimeSinceStartup just before the call is made; CheckResponse measures the
    /// elapsed time from this value against m_Timeout.
    /// </summary>
    private float m_StartingTime;

    /// <summary>
    /// Seconds, measured against Time.realtimeSinceStartup from the moment the request is sent.
    /// </summary>
    private float m_Timeout = 120;

    /// <summary>
    /// Non-null once the run has an outcome, success or error; CheckResponse resets it to null
    /// after delivery.
    /// </summary>
    private WSResult m_WSResult;

    /// <summary>
    /// RequestWithCodedErrors reads and clears the fake texts, so each lookup feeds exactly one
    /// call.
    /// </summary>
    private string m_FakeRequest = string.Empty;

    private string m_Request = string.Empty;

    private string m_FakeResponse = string.Empty;

    /// <summary>
    /// Filled by Call and consumed by CheckResponse, which clears it after parsing; an empty value
    /// means no reply has arrived yet.
    /// </summary>
    private string m_Response = string.Empty;

    /// <summary>
    /// Receives a state message at each stage of the run and has HasFinished set after the call
    /// step.
    /// </summary>
    private WSPopUpData m_WSPopUpData;

    /// <summary>
    /// Zenject fills these fields after construction, so they are still null while the constructors
    /// run; AsynchronousExecution checks InteropService for null before registering.
    /// </summary>
    [Inject] protected IConfiguration Configuration;

    [Inject] protected IInteropService InteropService;
	#endregion

	#region Constructor
    /// <summary>
    /// Init is called before any derived constructor body runs, so it must not rely on fields that
    /// subclass constructors assign.
    /// </summary>
    public WS()
    {
        m_WSPopUpData = ScriptableObject.CreateInstance<WSPopUpData>();
        m_WSPopUpData.message = GetNotStartedTransactionStateMessage();
        Init();
    }

    /// <summary>
    /// Starts the transaction immediately, while the derived constructor body has not yet run and
    /// the injected fields are still unset.
    /// </summary>
    public WS(Action<WSResult> responseTarget) 
    {
        m_WSPopUpData = ScriptableObject.CreateInstance<WSPopUpData>();
        m_WSPopUpData.message = GetNotStartedTransactionStateMessage();
        Init();
        AsynchronousExecution(responseTarget);
        GetNotStartedTransactionStateMessage();
    }

    public WSPopUpData GetPopUpData()
    {
        return m_WSPopUpData;
    }
   #endregion

    #region Public Methods

    /// <summary>
    /// Blocks the calling thread, polling CheckResponse every 500 ms until
    /// SynchronousExecutionCallBack stores the result. When no reply is stored, the timeout in
    /// CheckResponse ends the loop. The stored result is cleared before returning so the instance
    /// can run again.
    /// </summary>
    public WSResult SynchronousExecution()
    {
        AsynchronousExecution(SynchronousExecutionCallBack);
        
        while (m_SyncrhonousWSResult == null)
        {
            CheckResponse();
            System.Threading.Thread.Sleep(500);
        }
        WSResult returnValue = m_SyncrhonousWSResult;
        m_SyncrhonousWSResult = null;
        return returnValue;

    }
   
    WSResult m_SyncrhonousWSResult = null;
    private void SynchronousExecutionCallBack(WSResult wsResult)
    {
        m_SyncrhonousWSResult = wsResult;
    }
    
    bool firstCheckResponseCalling = true;
    public void AsynchronousExecution(Action<WSResult> responseTarget)
    {
        // Reset so that, when CallInThread is false, the next CheckResponse performs the call
        // exactly once.
        firstCheckResponseCalling = true;
        m_ResponseTarget = responseTarget;
        if (responseTarget != SynchronousExecutionCallBack && InteropService != null)
        {
            //Só registra se for assincrono.
            InteropService.Register(this);
        }
        // A disabled service finishes with the OK code 0 without writing or sending anything, and
        // the next CheckResponse delivers that result.
        if (!IsEnabled())
        {
            SetWSResult(new WSResult(m_OkReturnCode, this));
            return;
        }
        WriteRequestCatchingExceptions();
        
        // A result at this point means WriteRequest threw or returned empty; CheckResponse
        // delivers it and no call is made.
        if (GetWSResult() != null)
        {
            return;
        }
        // Fakes are read after the request is written and before the clock starts, so file and
        // configuration lookups do not count toward the timeout.
        SetFakeRequest(ReadFakeRequest());
        
        SetFakeResponse(ReadFakeResponse());
        m_StartingTime = Time.realtimeSinceStartup;

        logger.Log(this.GetType().ToString() + "[" + this.GetHashCode() + "]" + Censor(GetRequest()) + ": " + RequestSummary());
        logger.Log(this.GetType().ToString() + "[" + this.GetHashCode() + "]" + Censor(GetRequest()) + ": " + RequestSummary());

        // When CallInThread is false, Call runs instead on the thread that first calls
        // CheckResponse.
        if (CallInThread())
        {
            Thread callThread = new Thread(Call);
            callThread.IsBackground = true;
            callThread.Start();
        }
    }

    /// <summary>
    /// Runs the call step; if the call recorded an error result, the response is discarded so that
    /// CheckResponse delivers the error.
    /// </summary>
    protected void Call()
    {
        string response = RequestWithCodedErrors();
        if (GetWSResult() != null)
        {
            return;
        }
        
        SetResponse(response);
    }

    /// <summary>
    /// Returns false while still waiting and true once a result has been delivered. It first
    /// performs the deferred call if needed, then uses an existing result; otherwise it parses a
    /// stored response, and failing that it checks the timeout.
    /// </summary>
    public bool CheckResponse()
    {
        if (!CallInThread() && firstCheckResponseCalling)
        {
            Call();
            firstCheckResponseCalling = false;
        }

        WSResult wsResult = GetWSResult();
        if (wsResult == null)
        {
            string response = GetResponse();
            logger.Log("Response:\n" + Censor(response));
            if (response != string.Empty)
            {
                ReadResponseCatchingExceptions(response);
                logger.Log(Censor(response) + ": " +  ResponseSummary());
                SetResponse(string.Empty);
                wsResult = GetWSResult();
            }
            else if (Time.realtimeSinceStartup - m_StartingTime >= m_Timeout)
            {
                // Example: if the run started at 10 s and the response is still empty at 130 s,
                // the elapsed 120 s reaches m_Timeout and the code is ErrorOffset + 15, which is
                // 5115 for offset 5100.
                wsResult = new WSResult(ErrorOffset() + m_CallTimeoutReturnCode, "Simulator timeout exceded. Timeout: " + m_Timeout + " sec.\nRequest:\n" + GetRequest() + "\nResponse:\n" + GetResponse(), this);
                SetWSResult(wsResult);
            }
            else
            {
                return false;
            }
        }

        // Reached only when ReadResponse returned null, because SetWSResult ignores null and
        // leaves no result stored.
        if (wsResult == null)
        {
            wsResult = new WSResult(ErrorOffset() + m_UnknownErrorReturnCode, "There is no Response neither WSResult after calling WS.GetWSResult at WS.CheckResponse.\nRequest:\n" + GetRequest() + "\nResponse:\n" + GetResponse(), this);
            SetWSResult(wsResult);
        }
        if (m_ResponseTarget != null)
        {
            m_ResponseTarget(wsResult);
            m_ResponseTarget = null;
        }

        // Clearing the result after delivery makes the next CheckResponse wait for a new response
        // instead of reporting this one again.
        lock (this)
        {
            m_WSResult = null;
        }

        return true;
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Any exception becomes ErrorOffset plus a request-stage code: 2, 3, 4 or 19 by type, or 16
    /// for any other type. An empty request becomes 14.
    /// </summary>
    private void WriteRequestCatchingExceptions()
    {
        try
        {
            m_WSPopUpData.message = GetWrittingRequestStateMessage();
            string request = WriteRequest();
            logger.Log("Request:\n" + Censor(request));
            SetRequest(request);
            if (request == string.Empty)
            {
                SetWSResult(new WSResult(ErrorOffset() + m_RequestEmptyReturnCode, this));
            }
        }
        catch (ArgumentNullException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_RequestArgumentNullExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (InvalidOperationException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_RequestInvalidOperationExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (EncoderFallbackException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_RequestEncoderFallbackExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (NullReferenceException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_RequestNullReferenceExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (Exception e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_RequestUnknownErrorReturnCode, GetFormattedException(e), this));
        }
    }

    /// <summary>
    /// The fake request and response are read and cleared so they apply to this call only. A
    /// non-empty fake response skips Request entirely; otherwise Request receives the fake request
    /// if one is set, or else the written request.
    /// </summary>
    private string RequestWithCodedErrors()
    {
        string response = string.Empty;
        string request = GetFakeRequest();
        SetFakeRequest(string.Empty);
        string fakeResponse = GetFakeResponse();
        SetFakeResponse(string.Empty);

        if (fakeResponse != string.Empty)
        {
            response = fakeResponse;
        }
        else
        {
            try
            {
                m_WSPopUpData.message = GetWaitingForResponseStateMessage();
                string reqMessage = string.Empty;
                if (request != string.Empty)
                {
                    reqMessage = request;
                }
                else
                {
                    reqMessage = GetRequest();
                }
                response = Request(reqMessage);
            }
            catch (ArgumentNullException e)
            {
                // ArgumentNullException and ArgumentOutOfRangeException derive from
                // ArgumentException, so their catches must come before it; C# rejects a specific
                // catch placed after a more general one.
                SetWSResult(new WSResult(ErrorOffset() + m_CallArgumentNullExceptionReturnCode, GetFormattedException(e), this));
            }
            catch (ArgumentOutOfRangeException e)
            {
                SetWSResult(new WSResult(ErrorOffset() + m_CallArgumentOutOfRangeExceptionReturnCode, GetFormattedException(e), this));
            }
            catch (ArgumentException e)
            {
                SetWSResult(new WSResult(ErrorOffset() + m_CallArgumentExceptionReturnCode, GetFormattedException(e), this));
            }
            catch (NullReferenceException e)
            {
                SetWSResult(new WSResult(ErrorOffset() + m_CallNullReferenceExceptionReturnCode, GetFormattedException(e), this));
            }
            catch (Exception e)
            {
                SetWSResult(new WSResult(ErrorOffset() + m_CallUnknownErrorReturnCode, GetFormattedException(e), this));
            }
        }
        // Set whether the call succeeded, threw or used a fake response.
        GetPopUpData().HasFinished = true;
        return response;
    }

    /// <summary>
    /// On success the stored request is cleared and the finished message is set. When ReadResponse
    /// throws, those steps are skipped, so GetFormattedException still includes the request. Codes
    /// 8 to 13 and 21 map specific exception types, 18 covers any other type, and each is added to
    /// ErrorOffset.
    /// </summary>
    private void ReadResponseCatchingExceptions(string response)
    {
        try
        {
            m_WSPopUpData.message = GetReadingResponseStateMessage();
            SetWSResult(ReadResponse(response));
            SetRequest(string.Empty);
            m_WSPopUpData.message = GetFinishedTransactionStateMessage();
        }
        catch (ArgumentNullException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_ResponseArgumentNullExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (ArgumentException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_ResponseArgumentExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (XmlException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_ResponseXmlExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (InvalidOperationException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_ResponseInvalidOperationExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (FormatException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_ResponseFormatExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (OverflowException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_ResponseOverflowExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (NullReferenceException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_ResponseNullReferenceExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (Exception e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_ResponseUnknownErrorReturnCode, GetFormattedException(e), this));
        }
    }

    /// <summary>
    /// These accessors lock on the instance because Call may write from a background thread while
    /// CheckResponse reads on another; SystemCheckWS uses the same monitor.
    /// </summary>
    protected void SetRequest(string request)
    {
        lock (this)
        {
            m_Request = request;
        }
    }

    protected string GetRequest()
    {
        string returnValue = string.Empty;

        lock (this)
        {
            returnValue = m_Request;
        }

        return returnValue;
    }

    protected void SetResponse(string response)
    {
        lock (this)
        {
            m_Response = response;
        }
    }

    protected string GetResponse()
    {
        string returnValue = string.Empty;

        lock (this)
        {
            returnValue = m_Response;        
        }
    
        return returnValue;
    }

    protected void SetFakeRequest(string fakeRequest)
    {
        lock (this)
        {
            m_FakeRequest = fakeRequest;
        }
    }

    protected string GetFakeRequest()
    {
        string returnValue = string.Empty;

        lock (this)
        {
            returnValue = m_FakeRequest;
        }

        return returnValue;
    }

    protected void SetFakeResponse(string fakeResponse)
    {
        lock (this)
        {
            m_FakeResponse = fakeResponse;
        }
    }

    protected string GetFakeResponse()
    {
        string returnValue = string.Empty;

        lock (this)
        {
            returnValue = m_FakeResponse;
        }

        return returnValue;
    }

    /// <summary>
    /// A null result is ignored. For an error, as judged by the subclass's IsError, GetError fills
    /// the group code, error code, message and interrupt flag before the result is stored.
    /// </summary>
    protected void SetWSResult(WSResult wsResult)
    {
        if (wsResult == null)
        {
            return;
        }
        
        if (wsResult.IsError())
        {
            string groupErrorCode = null;
            string errorCode = null;
            string errorMessage = null;
            bool hasToInterrupt = false;

            GetError(wsResult.GetReturnCode(), wsResult.GetResultMessage(), out groupErrorCode, out errorCode, out errorMessage, out hasToInterrupt);

            wsResult.SetGroupErrorCode(groupErrorCode);
            wsResult.SetErrorCode(errorCode);
            wsResult.SetErrorMessage(errorMessage);
            wsResult.SetHasToInterrupt(hasToInterrupt);
        }

        lock (this)
        {
            m_WSResult = wsResult;
        }
    }

    protected WSResult GetWSResult()
    {
        WSResult returnValue = null;

        lock (this)
        {
            returnValue = m_WSResult;
        }

        return returnValue;
    }
    
    /// <summary>
    /// For log output, masks in turn the text between the first opening and closing tag of each
    /// listed node name.
    /// </summary>
    private static string Censor(string uncensored)
    {
        string censored = uncensored;
        foreach (string nodeName in m_CensorStrings)
        {
            censored = CensorForNode(censored, nodeName);
        }
        return censored;
    }

    private static readonly string[] m_CensorStrings = new string[] {"STUDENT_PICTURE",
                                                                     "INSTRUCTOR_PICTURE",
                                                                     "STUDENT_FINGERPRINT",
                                                                     "INSTRUCTOR_FINGERPRINT",
                                                                     "ALUMN_BIO",
                                                                     "ALUMN_CPF",
                                                                     "INSTRUCTOR_BIO",
                                                                     "INSTRUCTOR_CPF",
                                                                     "SERIAL_NUMBER",
                                                                     "SVN_EXT_USERNAME",
                                                                     "SVN_EXT_PASSWORD",
                                                                     "TOKEN_ID",
                                                                     "STUDENT_WSQ",
                                                                     "INSTRUCTOR_WSQ"};

    /// <summary>
    /// Example: "&lt;TOKEN_ID&gt;abc&lt;/TOKEN_ID&gt;" gives begin 10 and length 3, producing
    /// "&lt;TOKEN_ID&gt;###(3 characters)###&lt;/TOKEN_ID&gt;". When neither tag is present, both
    /// IndexOf calls return -1, the length is negative and the text comes back unchanged. A null
    /// input throws, is logged, and yields an empty string.
    /// </summary>
    private static string CensorForNode(string uncensored, string nodeName)
    {
        try
        {
            string nodeBeginning = "<" + nodeName + ">";
            string nodeEnd = "</" + nodeName + ">";
            int censoredXmlBegin = uncensored.IndexOf(nodeBeginning) + nodeBeginning.Length;
            int censoredXmlLength = uncensored.IndexOf(nodeEnd) - censoredXmlBegin;
            string censored = string.Empty;
            if (censoredXmlLength > 0)
            {
                censored = uncensored.Substring(0, censoredXmlBegin) + "###(" + censoredXmlLength + " characters)###" + uncensored.Substring(censoredXmlBegin + censoredXmlLength);
                return censored;
            }
            return uncensored;
        }
        catch (Exception exception)
        {
            logger.LogWarning("Warning", "Error censoring log:\n" + exception);
            return string.Empty;
        }
    }

    /// <summary>
    /// Returns at least 1: a configured 0 gives 1 and a configured 3 gives 3.
    /// </summary>
    protected int GetEnableWebServicesLevel()
    {
        int defaultEnableWebservicesLevel = 1;
        return Mathf.Max(defaultEnableWebservicesLevel, Configuration.GetIntValue("Configuration_EnableWebservices"));
    }

    /// <summary>
    /// Used in every exception-based error message; the text includes the stack trace and the
    /// current request and response.
    /// </summary>
    private string GetFormattedException(Exception e)
    {
        return "[" + e.GetType() + "]" + e.Message
               + "\n---------Exception details---------"
               + "\nStackTrace:\n" + e.StackTrace
               + "\nRequest:\n" + GetRequest()
               + "\nResponse:\n" + GetResponse()
               + "\n-------------";
    }

    /// <summary>
    /// An empty key disables the fake. Otherwise the configuration value is used first; an
    /// SMKException from that lookup is only logged, and an empty value falls back to the XML file
    /// named by the key.
    /// </summary>
    protected virtual string ReadFakeRequest()
    {
        string returnValue = string.Empty;

        string fakeRequestKey = GetFakeRequestKey();

        if (!string.IsNullOrEmpty(fakeRequestKey))
        {
            try
            {
                returnValue = Configuration.GetStrValue(fakeRequestKey);
            }
            catch (SMKException e)
            {
                logger.Log(e.ToString());
            }

            if (string.IsNullOrEmpty(returnValue))
            {
                returnValue = ReadFake(fakeRequestKey);
            }
        }        

        return returnValue;
    }

    protected virtual string ReadFakeResponse()
    {
        string returnValue = string.Empty;

        string fakeResponseKey = GetFakeResponseKey();

        if (!string.IsNullOrEmpty(fakeResponseKey))
        {
            try
            {
                returnValue = Configuration.GetStrValue(fakeResponseKey);
            }
            catch (SMKException e)
            {
                logger.Log(e.ToString());
            }

            if (string.IsNullOrEmpty(returnValue))
            {
                returnValue = ReadFake(fakeResponseKey);
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Any exception, including a missing file, leaves the result as an empty string.
    /// </summary>
    public string ReadStringFromFile(string file)
    {
        string responseSourceString = string.Empty;

        try
        {
            StreamReader responseFile = new StreamReader(file);

            StringReader responseTextFile = new StringReader(responseFile.ReadToEnd());

            responseSourceString = responseTextFile.ReadToEnd();

            responseTextFile.Close();

            responseFile.Close();
        }
        catch (Exception)
        {
            //Exception may be thrown when fake file doesn't exist
            //It's a normal exception
        }

        return responseSourceString;
    }

    /// <summary>
    /// Never returns null: on a parse error it logs and returns the empty document.
    /// </summary>
    public XmlDocument ReadXMLDocumentFromString(string xmlSource)
    {
        XmlDocument xmDoc = new XmlDocument();

        try
        {
            xmDoc.LoadXml(xmlSource);
        }
        catch (Exception exception)
        {
            logger.LogError("Error", "WS: ReadXMLDocumentFromString error --> " + exception);
        }

        return xmDoc;
    }

    /// <summary>
    /// Replaces the file completely by deleting it before writing.
    /// </summary>
    public static void WriteFileFromString(string file, string xmlSource)
    {
        if (File.Exists(file))
        {
            File.Delete(file);
        }
        using (StreamWriter responseFile = new StreamWriter(file))
        {
            responseFile.Write(xmlSource);

            responseFile.Close();
        }
    }

    public static string WriteStringFromXMLDocument(XmlDocument xmlDocument)
    {
        return xmlDocument.OuterXml;
    }

    /// <summary>
    /// The file path is two directories above Application.dataPath plus the key and ".xml".
    /// Example: with stored index 2 in a file holding transactions 0 to 2, it reads index 3 and
    /// finds nothing, so it returns transaction 0 and stores 0; the next call then returns
    /// transaction 1. The index is written back only when a transaction was found.
    /// </summary>
    protected string ReadFake(string file)
    {
        //Reads the fake file named after the given key, transaction by transaction
        //If there are more transactions than it should, then goes back to transaction zero
        string returnValue = string.Empty;

        string fileName = Application.dataPath + "/../../" + file + ".xml";

        string fileData = ReadStringFromFile(fileName);
        if (!string.IsNullOrEmpty(fileData))
        {
            XmlDocument xmlDocument = ReadXMLDocumentFromString(fileData);

            if (xmlDocument != null)
            {
                int transaction = WSFakeReader.ReadTransactionIndex(xmlDocument);

                transaction++;

                returnValue = WSFakeReader.ReadTransactionOfIndex(xmlDocument, transaction);

                if (!string.IsNullOrEmpty(returnValue))
                {
                    WSFakeReader.WriteTransactionIndex(ref xmlDocument, transaction);

                    WriteFileFromString(fileName, WriteStringFromXMLDocument(xmlDocument));
                }
                else
                {
                    transaction = 0;

                    returnValue = WSFakeReader.ReadTransactionOfIndex(xmlDocument, transaction);

                    if (!string.IsNullOrEmpty(returnValue))
                    {
                        WSFakeReader.WriteTransactionIndex(ref xmlDocument, transaction);

                        WriteFileFromString(fileName, WriteStringFromXMLDocument(xmlDocument));
                    }
                }
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Each of these texts is stored in the popup data as the run reaches that stage, and
    /// subclasses may override them.
    /// </summary>
    protected virtual string GetNotStartedTransactionStateMessage()
    {
        return "ws_generic_NotStarted";
    }

    protected virtual string GetWrittingRequestStateMessage()
    {
        return "ws_generic_WrittingRequest";
    }

    protected virtual string GetWaitingForResponseStateMessage()
    {
        return "ws_generic_WaitingForResponse";
    }

    protected virtual string GetReadingResponseStateMessage()
    {
        return "ws_generic_ReadingResponse";
    }

    protected virtual string GetFinishedTransactionStateMessage()
    {
        return "ws_generic_Finished";
    }
    #endregion
    
	#region Protected Abstract Methods
    /// <summary>
    /// Called from the base constructors before derived constructor bodies run.
    /// </summary>
    protected abstract void Init();

    /// <summary>
    /// Returning false makes the run finish at once with code 0.
    /// </summary>
    protected abstract bool IsEnabled();

    /// <summary>
    /// An empty key means no fake text is loaded.
    /// </summary>
    protected abstract string GetFakeRequestKey();

    protected abstract string GetFakeResponseKey();

    /// <summary>
    /// An empty return stops the run with code ErrorOffset + 14.
    /// </summary>
    protected abstract string WriteRequest();

    protected abstract bool CallInThread();

    /// <summary>
    /// RequestWithCodedErrors catches exceptions thrown here and maps them to 5, 6, 7, 20 or 17. An
    /// empty return counts as no reply yet, so the timeout then applies.
    /// </summary>
    protected abstract string Request(string request);

    /// <summary>
    /// A null return is reported as ErrorOffset + 1.
    /// </summary>
    protected abstract WSResult ReadResponse(string response);

    /// <summary>
    /// Appended to the log lines for the request and response.
    /// </summary>
    protected abstract string RequestSummary();

    protected abstract string ResponseSummary();

    /// <summary>
    /// Added to every base code except the OK code.
    /// </summary>
    protected abstract int ErrorOffset();
	#endregion
    
	#region Public Abstract Methods
    /// <summary>
    /// Decides whether SetWSResult asks GetError to fill in the error details.
    /// </summary>
    public abstract bool IsError(int errorCode);

    protected abstract void GetError(int internalErrorCode, string internalErrorMessage, out string groupErrorCode, out string errorCode, out string errorMessage, out bool hasToInterrupt);


    #endregion
}
