/*
 * Sends login, logout and exercise-session requests as XML through a SOAP sender, and turns each
 * reply into an IInterOpResult raised through OnInteropResult. In real mode each call records the
 * operation with RegisterExecution and passes a response callback to the sender. In fake mode,
 * chosen from configuration when dependencies are injected, it parses a canned XML file from the
 * fakes folder and notifies at once. The callbacks and Tick share the in-progress and timeout
 * flags: Tick reports one timeout per request, and the login and logout callbacks then drop the
 * late reply. The session ID from a begin reply is kept in the context so the end request can read
 * it back.
 */
using System;
using Rewired;
using Zenject;
using UnityEngine;
using TellaDor.Services.Statistics;
using TellaDor.Services.Interop;
using TellaDor.Log;
using TellaDor.Services;
using TellaDor.Exceptions;
using TellaDor.Configuration;

namespace TellaDor.Services
{
	/// <summary>
	/// Timeouts are detected only inside Tick, so the instance has to be ticked for a timeout
	/// result ever to be sent.
	/// </summary>
	public class LegacyProInteropService : IInteropService, ITickable
    {
		
        const string SERVICE_NAME = "TellaDor.Services.LegacyProInteropService";
        private static IExtendedLogger logger = LogManager.Instance.GetLogger();
        private readonly string logTag = typeof(LegacyProInteropService).ToString();
		
		#region Dependency Injections

		[Inject]
        private IConfiguration _configuration;

        [Inject]
        private IContextService _context;

        [Inject]
        private ErrorResolver _errorResolver;

		#endregion

        /// <summary>
        /// Set by RegisterExecution and cleared at the end of every response callback; Tick looks
        /// for a timeout only while it is true.
        /// </summary>
        private bool isOperationInProgress;
		/// <summary>
		/// Set by Tick once the deadline passes and cleared by the next RegisterExecution. While it
		/// is set, the initial-login, login and logout callbacks skip parsing and notification, so
		/// a late reply does not produce a second result.
		/// </summary>
		private bool isOperationTimeout;

		/// <summary>
		/// Time.time in seconds at registration; Tick subtracts it from the current time and
		/// compares the difference with operationsTimeOut.
		/// </summary>
		private float lastOperationTimeStamp;
		/// <summary>
		/// Cast to int in Tick and used as the error code of the timeout result.
		/// </summary>
		private INTEROP_EXECUTION_TYPE lastOperationType;
        /// <summary>
        /// True when configuration disables web services. Requests are then answered from files and
        /// never registered for timeout.
        /// </summary>
        private bool fakeExecution;
        private float operationsTimeOut;

        /// <summary>
        /// Created on the first InitialLogin or Login from context variables and reused afterwards,
        /// so later changes to those variables are not sent.
        /// </summary>
        private SimulatorInfo sm;

		#region IInteropService Members

        public event InteropOperationResult OnInteropResult;

        #region ISERVICE
        public event ServiceReady OnServiceReady;

        public event ServiceInitializationFailed OnServiceFailed;

		/// <summary>
		/// Always null; this service offers no connection manager.
		/// </summary>
		public IConnectionManager ConnectionManager {
			get { return null; }
		}
        #endregion
        public void CheckSystem()
        {
        }

        //LOGIN INICIAL
        public void InitialLogin()
        {
            LoginMessage loginInitialMessage = new LoginMessage();

            if (sm == null)
            {
                sm = ScriptableObject.CreateInstance<SimulatorInfo>();
                sm.SerialNumber = _context.GetVariableValue<string>("Simulator_Serial_Number");
                sm.HWID = _context.GetVariableValue<string>("Simulator_HWID");
                sm.IP = _context.GetVariableValue<string>("Simulator_IP");
            }

            loginInitialMessage.simInfo = sm;

            string requestMessage = XMLUtils.ConvertToString(loginInitialMessage);

            logger.Log(ServiceName, string.Format("Initial Login Request [{0}]", requestMessage));

            if (!fakeExecution)
            {
                // Registering before sending starts the timeout clock; the reply then arrives
                // later through HandleInitialLoginResponse.
                RegisterExecution(INTEROP_EXECUTION_TYPE.LOGIN);

                SMKsocratesCOMDLL.socratesSOAP sender = new SMKsocratesCOMDLL.socratesSOAP();
                sender.sendSOAPMessage(requestMessage, HandleInitialLoginResponse);
            }
            else
            {
                try
                {
                    // In fake mode the canned reply is handled synchronously within this call,
                    // with no timeout tracking.
                    LoginResponse response = XMLUtils.ParseMessageFromFile<LoginResponse>(FileNamesPaths.GetFakesPath() + "/initialLoginResponse.xml");

					BuildAndSentInitialLoginInteropResult(response);
                }
                catch (Exception ex)
                {
					// An InvalidOperationException maps to RESPONSE_FAULT. Any other exception,
					// including a FormatException from int.Parse of a non-numeric ReturnCode
					// inside the builder, maps to GENERAL_EXCEPTION. The resolver supplies the
					// message text and whether execution must be interrupted.
					ErrorDescriptor ed = _errorResolver.GetErrorDescriptor((int) INTEROP_CONTROLLER.ID, 
						(ex is InvalidOperationException) ? (int) INTEROP_LOGIN.RESPONSE_FAULT
						: (int) INTEROP_LOGIN.GENERAL_EXCEPTION
					, ex.Message);
					
					// The message reads "Error [group.code]" followed by the resolver text, and
					// ErrorCode and ErrorGroup repeat the same code and controller ID.
					IInterOpResult result = new LoginInteropResult(((ex is InvalidOperationException) ? (int) INTEROP_LOGIN.RESPONSE_FAULT
						: (int) INTEROP_LOGIN.GENERAL_EXCEPTION),
						string.Format("Error [{0}.{1}] \n {2}",  (int) INTEROP_CONTROLLER.ID, 
						(ex is InvalidOperationException) ? (int) INTEROP_LOGIN.RESPONSE_FAULT
							: (int) INTEROP_LOGIN.GENERAL_EXCEPTION,
							ed.ErrorMessage),
						ed.MustInterrupExecution);
						result.ErrorCode = (int) ((ex is InvalidOperationException) ? (int) INTEROP_LOGIN.RESPONSE_FAULT
						: (int) INTEROP_LOGIN.GENERAL_EXCEPTION);
						result.ErrorGroup = (int) INTEROP_CONTROLLER.ID;
					SendNotification(result);
                }
            }
        }

        /// <summary>
        /// Callback for the real-mode initial login. A reply arriving after a timeout is ignored,
        /// but the in-progress flag is cleared in every case so Tick stops watching.
        /// </summary>
        private void HandleInitialLoginResponse(string response)
        {
			if(!isOperationTimeout)
			{
				logger.Log(ServiceName, string.Format("Initial Login Response [{0}]", response));
				try
				{
					LoginResponse loginInitialResult = XMLUtils.ParseMessage<LoginResponse>(response);

					logger.Log(loginInitialResult);

					BuildAndSentInitialLoginInteropResult(loginInitialResult);
				}
				catch(Exception ex)
				{
					// Errors while parsing or building are reported with the exception type and
					// message and always request interruption, without consulting the error
					// resolver.
					IInterOpResult result = new InitialLoginInteropResult(((ex is InvalidOperationException) ? (int) INTEROP_LOGIN.RESPONSE_FAULT
						: (int) INTEROP_LOGIN.GENERAL_EXCEPTION), ex.GetType() + " " + ex.Message, true);
						result.ErrorCode = (int) ((ex is InvalidOperationException) ? (int) INTEROP_LOGIN.RESPONSE_FAULT
						: (int) INTEROP_LOGIN.GENERAL_EXCEPTION);
						result.ErrorGroup = (int) INTEROP_CONTROLLER.ID;

					SendNotification(result);
				}
			}
	
			isOperationInProgress = false;           
        }

        /// <summary>
        /// ErrorGroup is 0 only for a zero code. For example, ReturnCode "3" gives ErrorCode 3 and
        /// ErrorGroup INTEROP_CONTROLLER.ID, while "0" gives 0 and 0. The parsed response travels
        /// along as PayLoad.
        /// </summary>
        private void BuildAndSentInitialLoginInteropResult(LoginResponse lr)
        {
            IInterOpResult inioResult =
                new InitialLoginInteropResult(int.Parse(lr.ReturnCode), lr.ReturnMessage, false);
			inioResult.ErrorCode = int.Parse(lr.ReturnCode);
			inioResult.ErrorGroup = (inioResult.ErrorCode != 0)?(int) INTEROP_CONTROLLER.ID : 0;
			inioResult.PayLoad = lr;
            SendNotification(inioResult);
        }

		/// <summary>
		/// Same code-to-group mapping as the initial login builder, producing a
		/// LogoutInteropResult.
		/// </summary>
		private void BuildAndSentLogoutInteropResult(LogoutResponse lr)
        {
            IInterOpResult inioResult =
                new LogoutInteropResult(int.Parse(lr.ReturnCode), lr.ReturnMessage, false);
			inioResult.ErrorCode = int.Parse(lr.ReturnCode);
			inioResult.ErrorGroup = (inioResult.ErrorCode != 0)?(int) INTEROP_CONTROLLER.ID : 0;
			inioResult.PayLoad = lr;
            SendNotification(inioResult);
        }



        /// <summary>
        /// Student and instructor data are taken from the context's current student and instructor.
        /// If either is null, a NullReferenceException is thrown before any request is built.
        /// </summary>
        public void Login(IStudent astudent, IInstructor ainstructor)
        {
			LoginMessage loginMessage = new LoginMessage();

			if(sm == null){
				sm = ScriptableObject.CreateInstance<SimulatorInfo>();
				sm.SerialNumber = _context.GetVariableValue<string>("Simulator_Serial_Number");
				sm.HWID =_context.GetVariableValue<string>("Simulator_HWID");
				sm.IP = _context.GetVariableValue<string>("Simulator_IP");
			}

			loginMessage.simInfo = sm;

			IStudent student = _context.CurrentStudent;
			IInstructor instructor = _context.CurrentInstructor;

			// Each person contributes the FIR text, the ID, and the base-64 JPG and WSQ
			// fingerprint forms.
			loginMessage.StudentFingerprint = student.FingerprintTextFIR;
			loginMessage.StudentCIP = student.ID;
			loginMessage.StudentBiometry = student.FingerprintBase64JPG;
			loginMessage.StudentWSQ = student.FingerprintBase64WSQ;
			loginMessage.InstructorFingerprint =  instructor.FingerprintTextFIR;
			loginMessage.InstructorCIP  = instructor.ID;
			loginMessage.InstructorBiometry  = instructor.FingerprintBase64JPG;
			loginMessage.InstructorWSQ  = instructor.FingerprintBase64WSQ;

            string requestMessage = XMLUtils.ConvertToString(loginMessage);

			logger.Log(ServiceName, string.Format("Login Request [{0}]", requestMessage));

            if (!fakeExecution)
            {
				// Starts the timeout clock; the reply is handled by HandleLoginResponse.
				RegisterExecution(INTEROP_EXECUTION_TYPE.LOGIN);
                SMKsocratesCOMDLL.socratesSOAP sender = new SMKsocratesCOMDLL.socratesSOAP();
                sender.sendSOAPMessage(requestMessage, HandleLoginResponse);
            }
			else
			{
				try
                {
                    LoginResponse response = XMLUtils.ParseMessageFromFile<LoginResponse>(FileNamesPaths.GetFakesPath() + "/loginResponse.xml");

                    // Notification
                    BuildAndSentLoginInteropResult(response);
                }
                catch (Exception ioex)
                {
					// Fake-mode failures are mapped exactly as in InitialLogin: RESPONSE_FAULT for
					// InvalidOperationException, otherwise GENERAL_EXCEPTION.
					ErrorDescriptor ed = _errorResolver.GetErrorDescriptor((int) INTEROP_CONTROLLER.ID, 
						(ioex is InvalidOperationException) ? (int) INTEROP_LOGIN.RESPONSE_FAULT
						: (int) INTEROP_LOGIN.GENERAL_EXCEPTION
					, ioex.Message);
					
					IInterOpResult result = new LoginInteropResult(((ioex is InvalidOperationException) ? (int) INTEROP_LOGIN.RESPONSE_FAULT
						: (int) INTEROP_LOGIN.GENERAL_EXCEPTION),
						string.Format("Error [{0}.{1}] \n {2}",  (int) INTEROP_CONTROLLER.ID, 
						(ioex is InvalidOperationException) ? (int) INTEROP_LOGIN.RESPONSE_FAULT
							: (int) INTEROP_LOGIN.GENERAL_EXCEPTION,
							ed.ErrorMessage),
						ed.MustInterrupExecution);
						result.ErrorCode = (int) ((ioex is InvalidOperationException) ? (int) INTEROP_LOGIN.RESPONSE_FAULT
						: (int) INTEROP_LOGIN.GENERAL_EXCEPTION);
						result.ErrorGroup = (int) INTEROP_CONTROLLER.ID;
					SendNotification(result);
                }


			}
        }

        /// <summary>
        /// Callback for the real-mode login. A reply after a timeout is dropped, and the
        /// in-progress flag is cleared afterwards so Tick stops watching.
        /// </summary>
        private void HandleLoginResponse(string response)
        {
			if(!isOperationTimeout)
			{
				logger.Log(ServiceName, string.Format("Login Response [{0}]", response));
				// If parsing yields null, the builder reports it as an error result with code -99.
				LoginResponse loginResult = XMLUtils.ParseMessage<LoginResponse>(response);
				logger.Log(loginResult);
				
				BuildAndSentLoginInteropResult(loginResult);

			}
			isOperationInProgress = false;
        }

		/// <summary>
		/// Maps the reply to a login code: a zero code with a scheduled exercise gives
		/// LOGIN_SCHEDULED, and a zero code without one gives LOGIN_CONTINUE. Anything else gives
		/// LOGIN_ERROR with ErrorCode and ErrorGroup filled in.
		/// </summary>
		private void BuildAndSentLoginInteropResult(LoginResponse lr)
		{
			LoginInteropResult inioResult = null;
			// A null response gets code -99 with interruption requested. Being non-zero, it takes
			// the error branch, so lr is dereferenced only on the zero-code path.
			if ( lr == null ) {
				inioResult =new LoginInteropResult( -99, "Error parsing response", true);
			} else {
				inioResult =new LoginInteropResult( int.Parse(lr.ReturnCode), lr.ReturnMessage, false);
			}
			inioResult.PayLoad = lr;
			logger.Log(ServiceName, "response.GetReturnCode() == " + ((lr != null) ? lr.ReturnCode : "null"));
			if (inioResult.ReturnCode == 0 /*- No Error*/)
			{
				logger.Log(ServiceName, "Login confirmed");

				if (lr.scheduledExercise != null)
				{
					inioResult.loginCodes = LOGIN_CODES.LOGIN_SCHEDULED;
				}
				else
				{
					inioResult.loginCodes =  LOGIN_CODES.LOGIN_CONTINUE;
				}
			}
			else
			{
				logger.LogError(ServiceName, "Error " + inioResult.ReturnCode + ": " + inioResult.Message);
				inioResult.ErrorCode = inioResult.ReturnCode;
				inioResult.ErrorGroup = (int) INTEROP_CONTROLLER.ID;
				inioResult.loginCodes = LOGIN_CODES.LOGIN_ERROR;
			}

			SendNotification(inioResult);
		}

        /// <summary>
        /// The request carries no user data. The reply goes to HandleLogoutResponse or, in fake
        /// mode, comes from logoutResponse.xml.
        /// </summary>
        public void Logout()
        {
			LogoutRequest logoutRequest = new LogoutRequest();
			string  requestMessage = XMLUtils.ConvertToString(logoutRequest);
			
			logger.Log(ServiceName, string.Format("Logout Request [{0}]", requestMessage));

            if (!fakeExecution)
            {
				RegisterExecution( INTEROP_EXECUTION_TYPE.LOGOUT);
                SMKsocratesCOMDLL.socratesSOAP soap = new SMKsocratesCOMDLL.socratesSOAP();
                soap.sendSOAPMessage(requestMessage, HandleLogoutResponse);
            }
			else
			{
				try
                {
                    LogoutResponse response = XMLUtils.ParseMessageFromFile<LogoutResponse>(FileNamesPaths.GetFakesPath() + "/logoutResponse.xml");
                    // Notification
					BuildAndSentLogoutInteropResult(response);
                }
                catch (Exception ex)
                {
					// Fake-mode failures are mapped like the login errors, using the INTEROP_LOGIN
					// codes and a LoginInteropResult.
					ErrorDescriptor ed = _errorResolver.GetErrorDescriptor((int) INTEROP_CONTROLLER.ID, 
						(ex is InvalidOperationException) ? (int) INTEROP_LOGIN.RESPONSE_FAULT
						: (int) INTEROP_LOGIN.GENERAL_EXCEPTION
					, ex.Message);
					
					IInterOpResult result = new LoginInteropResult(((ex is InvalidOperationException) ? (int) INTEROP_LOGIN.RESPONSE_FAULT
						: (int) INTEROP_LOGIN.GENERAL_EXCEPTION),
						string.Format("Error [{0}.{1}] \n {2}",  (int) INTEROP_CONTROLLER.ID, 
						(ex is InvalidOperationException) ? (int) INTEROP_LOGIN.RESPONSE_FAULT
							: (int) INTEROP_LOGIN.GENERAL_EXCEPTION,
							ed.ErrorMessage),
						ed.MustInterrupExecution);
						result.ErrorCode = (int) ((ex is InvalidOperationException) ? (int) INTEROP_LOGIN.RESPONSE_FAULT
						: (int) INTEROP_LOGIN.GENERAL_EXCEPTION);
						result.ErrorGroup = (int) INTEROP_CONTROLLER.ID;
					SendNotification(result);
                }
			}


        }

        /// <summary>
        /// The reply text is only logged. A response with code "0" and an empty message is built
        /// and notified, so a logout reply that arrives in time is always reported as success.
        /// </summary>
        private void HandleLogoutResponse(string response)
        {
			if(!isOperationTimeout)
			{
				logger.Log(ServiceName, string.Format("Logout Response [{0}]", response));

				LogoutResponse logoutResult = new LogoutResponse();
				logoutResult.ReturnCode = "0";
				logoutResult.ReturnMessage = string.Empty;
				logger.Log(ServiceName, logoutResult);
				BuildAndSentLogoutInteropResult(logoutResult);

			}

			isOperationInProgress = false;
        }

        public void SendUserPhoto(IStudent student)
        {
        }

        /// <summary>
        /// The first call marks the service ready and raises OnServiceReady; any later call does
        /// nothing.
        /// </summary>
        public void GlobalInitialization()
        {
            if (!IsServiceReady)
            {
                IsServiceReady = true;

                if (OnServiceReady != null)
                {
                    OnServiceReady(this);
                }
            }
        }

        /// <summary>
        /// An asynchronous call is handed to the WS manager, which polls it until its result is
        /// delivered.
        /// </summary>
        public void Register(WS ws)
        {
            WSManager.Instance.Register(ws);
        }

        public string ServiceName
        {
            get { return SERVICE_NAME; }
        }

        private bool _IsServiceReady;
        public bool IsServiceReady
        {
            get { return _IsServiceReady; }
            private set { _IsServiceReady = value; }
        }

        #endregion

        #region auxiliar methods

        /// <summary>
        /// With no subscribers, the result is discarded without error.
        /// </summary>
        private void SendNotification(IInterOpResult result)
        {
            if (OnInteropResult != null)
            {
                OnInteropResult(result);
            }
        }

		#endregion


		#region Exercise Session 

		/// <summary>
		/// Builds the session-begin request from the context with an empty session ID and a
		/// free-exercise configuration taken from the current exercise parameters. The session ID
		/// in the reply is saved to the context variable SessionID, which EndExercise reads back.
		/// </summary>
		public void BeginExercise()
		{
			SessionBeginRequestMessage sessionBeginMessage = new SessionBeginRequestMessage();
			sessionBeginMessage.SimulatorInfo = _context.CurrentSimulatorInfo;
			sessionBeginMessage.SessionID = string.Empty;
			sessionBeginMessage.StudentID =_context.CurrentStudent.ID;  
			sessionBeginMessage.StudentFingerprint = _context.CurrentStudent.FingerprintTextFIR;

			sessionBeginMessage.InstructorFingerprint = _context.CurrentInstructor.FingerprintTextFIR;

			sessionBeginMessage.AlumBio = string.Empty;
			sessionBeginMessage.AlumCPF = _context.CurrentStudent.ID;

			sessionBeginMessage.InstructorBio = string.Empty;
			sessionBeginMessage.InstructorCPF = _context.CurrentInstructor.ID;
			sessionBeginMessage.StudentWSQ = _context.CurrentStudent.FingerprintBase64WSQ;
			sessionBeginMessage.InstructorWSQ = _context.CurrentInstructor.FingerprintBase64WSQ;
			sessionBeginMessage.SimulationType = string.Empty;
			sessionBeginMessage.FreeExercise = new FreeExerciseConfig(_context.CurrentExerciseParameteres);
			sessionBeginMessage.LectureExercise = null;



			string requestMessage = XMLUtils.ConvertToString(sessionBeginMessage);

            // In real mode the request text is logged only after it has been handed to the sender.
            if (!fakeExecution)
            {
				RegisterExecution( INTEROP_EXECUTION_TYPE.SESSION_BEGIN);
                SMKsocratesCOMDLL.socratesSOAP soap = new SMKsocratesCOMDLL.socratesSOAP();
                soap.sendSOAPMessage(requestMessage, SocratesBeginSessionResponse);
				logger.Log(requestMessage);
            }
            else
            {
                try
                {
                    // Fake mode stores the canned session ID just as the real callback does; a
                    // failure here is only logged and no result is notified.
                    SessionBeginResponseMessage response = XMLUtils.ParseMessageFromFile<SessionBeginResponseMessage>(FileNamesPaths.GetFakesPath() + "/SessionBeginResponse.xml");
					_context.SetVariableValue<string>("SessionID",response.SessionID);
                    SendNotification(new
                        BeginExerciseInteropResult(
							int.Parse(response.ReturnCode),
							response.ReturnMessage,
                            false));
                }
                catch (Exception ex)
                {
                    logger.LogException(ex);
                }
            }
		}

        

		/// <summary>
		/// Session ID, status and begin time are read from context variables, and the end time is
		/// the local clock formatted as yyyy-MM-dd HH:mm:ss.
		/// </summary>
		public void EndExercise(IExerciseResult exerciseResults)
		{
			SessionEndRequestMessage sessionEndMessage = new SessionEndRequestMessage();
			sessionEndMessage.SimulatorInfo = _context.CurrentSimulatorInfo;
			sessionEndMessage.StudentID = _context.CurrentStudent.ID;
			sessionEndMessage.StudentFingerprint = _context.CurrentStudent.FingerprintTextFIR;
			sessionEndMessage.InstructorFingerprint = _context.CurrentInstructor.FingerprintTextFIR;

			sessionEndMessage.AlumBio = string.Empty;
			sessionEndMessage.AlumCPF = _context.CurrentStudent.ID;

			sessionEndMessage.InstructorBio = string.Empty;
			sessionEndMessage.InstructorCPF = _context.CurrentInstructor.ID;
			sessionEndMessage.StudentWSQ = _context.CurrentStudent.FingerprintBase64WSQ;
			sessionEndMessage.InstructorWSQ = _context.CurrentInstructor.FingerprintBase64WSQ;


			sessionEndMessage.SessionID = _context.GetVariableValue<string>("SessionID");
			sessionEndMessage.Status = _context.GetVariableValue<string>("Session_Status");
			
            sessionEndMessage.BeginTime= _context.GetVariableValue<string>("SessionBeginTime");
            sessionEndMessage.EndTime = string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now);

            // With null results, no FreeExerciseResults is attached. Each statistic missing from
            // the dictionary is sent as null instead of failing the lookup.
            if (ObjectUtil.IsNotNull(exerciseResults))
            {
                sessionEndMessage.FreeExerciseResults = new FreeExerciseResults();
                sessionEndMessage.FreeExerciseResults.DistanceTraveled = (exerciseResults.Statistics.ContainsKey(StatisticId.DistanceTraveled.Header)) ? exerciseResults.Statistics[StatisticId.DistanceTraveled.Header] : null;
                sessionEndMessage.FreeExerciseResults.DrivingTime = (exerciseResults.Statistics.ContainsKey(StatisticId.DrivingTime.Header)) ? exerciseResults.Statistics[StatisticId.DrivingTime.Header] : null;
                sessionEndMessage.FreeExerciseResults.Speed = (exerciseResults.Statistics.ContainsKey(StatisticId.AverageSpeed.Header)) ? exerciseResults.Statistics[StatisticId.AverageSpeed.Header] : null;
                sessionEndMessage.FreeExerciseResults.Emissions = (exerciseResults.Statistics.ContainsKey(StatisticId.AccumulateEmissions.Header)) ? exerciseResults.Statistics[StatisticId.AccumulateEmissions.Header] : null;
                sessionEndMessage.FreeExerciseResults.Fuel = (exerciseResults.Statistics.ContainsKey(StatisticId.AverageFuelConsumption.Header)) ? exerciseResults.Statistics[StatisticId.AverageFuelConsumption.Header] : null;
                sessionEndMessage.FreeExerciseResults.Range = (exerciseResults.Statistics.ContainsKey(StatisticId.Range.Header)) ? exerciseResults.Statistics[StatisticId.Range.Header] : null;
                sessionEndMessage.FreeExerciseResults.Gears = (exerciseResults.Statistics.ContainsKey(StatisticId.GearNumberOfChanges.Header)) ? exerciseResults.Statistics[StatisticId.GearNumberOfChanges.Header] : null;
                sessionEndMessage.FreeExerciseResults.Clutches = (exerciseResults.Statistics.ContainsKey(StatisticId.Clutches.Header)) ? exerciseResults.Statistics[StatisticId.Clutches.Header] : null;
                sessionEndMessage.FreeExerciseResults.GasTime = (exerciseResults.Statistics.ContainsKey(StatisticId.GasTime.Header)) ? exerciseResults.Statistics[StatisticId.GasTime.Header] : null;
                sessionEndMessage.FreeExerciseResults.ClutchTime = (exerciseResults.Statistics.ContainsKey(StatisticId.ClutchTime.Header)) ? exerciseResults.Statistics[StatisticId.ClutchTime.Header] : null;
                sessionEndMessage.FreeExerciseResults.BrakeTime = (exerciseResults.Statistics.ContainsKey(StatisticId.BrakeTime.Header)) ? exerciseResults.Statistics[StatisticId.BrakeTime.Header] : null;
                sessionEndMessage.FreeExerciseResults.WrongGearShifts = (exerciseResults.Statistics.ContainsKey(StatisticId.WrongGearShifts.Header)) ? exerciseResults.Statistics[StatisticId.WrongGearShifts.Header] : null;
                sessionEndMessage.FreeExerciseResults.GearTimeB2 = (exerciseResults.Statistics.ContainsKey(StatisticId.GearBack2Time.Header)) ? exerciseResults.Statistics[StatisticId.GearBack2Time.Header] : null;
                sessionEndMessage.FreeExerciseResults.GearTimeB1 = (exerciseResults.Statistics.ContainsKey(StatisticId.GearBack1Time.Header)) ? exerciseResults.Statistics[StatisticId.GearBack1Time.Header] : null;
                sessionEndMessage.FreeExerciseResults.GearTime0 = (exerciseResults.Statistics.ContainsKey(StatisticId.Gear0Time.Header)) ? exerciseResults.Statistics[StatisticId.Gear0Time.Header] : null;
                sessionEndMessage.FreeExerciseResults.GearTime1 = (exerciseResults.Statistics.ContainsKey(StatisticId.Gear1Time.Header)) ? exerciseResults.Statistics[StatisticId.Gear1Time.Header] : null;
                sessionEndMessage.FreeExerciseResults.GearTime2 = (exerciseResults.Statistics.ContainsKey(StatisticId.Gear2Time.Header)) ? exerciseResults.Statistics[StatisticId.Gear2Time.Header] : null;
                sessionEndMessage.FreeExerciseResults.GearTime3 = (exerciseResults.Statistics.ContainsKey(StatisticId.Gear3Time.Header)) ? exerciseResults.Statistics[StatisticId.Gear3Time.Header] : null;
                sessionEndMessage.FreeExerciseResults.GearTime4 = (exerciseResults.Statistics.ContainsKey(StatisticId.Gear4Time.Header)) ? exerciseResults.Statistics[StatisticId.Gear4Time.Header] : null;
                sessionEndMessage.FreeExerciseResults.GearTime5 = (exerciseResults.Statistics.ContainsKey(StatisticId.Gear5Time.Header)) ? exerciseResults.Statistics[StatisticId.Gear5Time.Header] : null;
                sessionEndMessage.FreeExerciseResults.GearTime6 = (exerciseResults.Statistics.ContainsKey(StatisticId.Gear6Time.Header)) ? exerciseResults.Statistics[StatisticId.Gear6Time.Header] : null;
                sessionEndMessage.FreeExerciseResults.GearTime7 = (exerciseResults.Statistics.ContainsKey(StatisticId.Gear7Time.Header)) ? exerciseResults.Statistics[StatisticId.Gear7Time.Header] : null;
                sessionEndMessage.FreeExerciseResults.GearTime8 = (exerciseResults.Statistics.ContainsKey(StatisticId.Gear8Time.Header)) ? exerciseResults.Statistics[StatisticId.Gear8Time.Header] : null;
                sessionEndMessage.FreeExerciseResults.GearTime9 = (exerciseResults.Statistics.ContainsKey(StatisticId.Gear9Time.Header)) ? exerciseResults.Statistics[StatisticId.Gear9Time.Header] : null;
                sessionEndMessage.FreeExerciseResults.GearTime10 = (exerciseResults.Statistics.ContainsKey(StatisticId.Gear10Time.Header)) ? exerciseResults.Statistics[StatisticId.Gear10Time.Header] : null;
                sessionEndMessage.FreeExerciseResults.GearTime11 = (exerciseResults.Statistics.ContainsKey(StatisticId.Gear11Time.Header)) ? exerciseResults.Statistics[StatisticId.Gear11Time.Header] : null;   
                sessionEndMessage.FreeExerciseResults.GearTime12 = (exerciseResults.Statistics.ContainsKey(StatisticId.Gear12Time.Header)) ? exerciseResults.Statistics[StatisticId.Gear12Time.Header] : null;      
                sessionEndMessage.FreeExerciseResults.GearTime13 = (exerciseResults.Statistics.ContainsKey(StatisticId.Gear13Time.Header)) ? exerciseResults.Statistics[StatisticId.Gear13Time.Header] : null;
                sessionEndMessage.FreeExerciseResults.GearTime14 = (exerciseResults.Statistics.ContainsKey(StatisticId.Gear14Time.Header)) ? exerciseResults.Statistics[StatisticId.Gear14Time.Header] : null;
                sessionEndMessage.FreeExerciseResults.GearTime15 = (exerciseResults.Statistics.ContainsKey(StatisticId.Gear15Time.Header)) ? exerciseResults.Statistics[StatisticId.Gear15Time.Header] : null;
                sessionEndMessage.FreeExerciseResults.GearTime16 = (exerciseResults.Statistics.ContainsKey(StatisticId.Gear16Time.Header)) ? exerciseResults.Statistics[StatisticId.Gear16Time.Header] : null;
                
                sessionEndMessage.FreeExerciseResults.FuelRate = (exerciseResults.Statistics.ContainsKey(StatisticId.FuelRate.Header)) ? exerciseResults.Statistics[StatisticId.FuelRate.Header] : null;
                sessionEndMessage.FreeExerciseResults.AccumulatedConsumption = (exerciseResults.Statistics.ContainsKey(StatisticId.AccumulatedConsumption.Header)) ? exerciseResults.Statistics[StatisticId.AccumulatedConsumption.Header] : null;
                sessionEndMessage.FreeExerciseResults.SnowVol = (exerciseResults.Statistics.ContainsKey(StatisticId.SnowVol.Header)) ? exerciseResults.Statistics[StatisticId.SnowVol.Header] : null;

                // Events and infractions
                sessionEndMessage.FreeExerciseResults.events = exerciseResults.Events;
                sessionEndMessage.FreeExerciseResults.infractions = exerciseResults.Infractions;
            }

			logger.Log(logTag, "InteropService End Exercise Request. Message --> " + sessionEndMessage.ToString());

            // These log types are passed to the conversion along with the message so the entries
            // held in events and infractions can be serialised.
            Type[] customTypes = new Type[]{typeof(DrivingErrorHistoryLog),typeof(EventHistoryLog),typeof(BreakdownHistoryLog),typeof(EnvironmentHistoryLog)};

			string requestMessage = XMLUtils.ConvertToString(sessionEndMessage,customTypes);

            if (!fakeExecution)
            {
				RegisterExecution(INTEROP_EXECUTION_TYPE.SESSION_END);
                SMKsocratesCOMDLL.socratesSOAP soap = new SMKsocratesCOMDLL.socratesSOAP();
                soap.sendSOAPMessage(requestMessage, SocratesEndSessionResponse);
				logger.Log(requestMessage);
            }
            else
            {
                try
                {
                    SessionEndResponseMessage response = XMLUtils.ParseMessageFromFile<SessionEndResponseMessage>(FileNamesPaths.GetFakesPath() + "/SessionEndResponse.xml");

                    // The fake reply is notified as an EndResult without setting ErrorCode or
                    // ErrorGroup; a failure is only logged.
                    SendNotification(new EndResult(int.Parse(response.ReturnCode), response.ReturnMessage,false));
                }
                catch (Exception ex)
                {
                    logger.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Stores the session ID before notifying, so listeners already find it in the context. No
        /// timeout check is made here, so a reply arriving after a timeout result is still
        /// notified.
        /// </summary>
        private void SocratesBeginSessionResponse(string response)
		{
			logger.Log("DLL Begin Exercise Response. Message -->  " + response);
            SessionBeginResponseMessage responseMessage = XMLUtils.ParseMessage<SessionBeginResponseMessage>(response);
			logger.Log(responseMessage);
			
			_context.SetVariableValue<string>("SessionID", responseMessage.SessionID);

			
			IInterOpResult result =new BeginExerciseInteropResult(int.Parse(responseMessage.ReturnCode),
				responseMessage.ReturnMessage, false);
				// This is a string comparison: only exactly "0" skips the error fields, while the
				// code itself is parsed with int.Parse.
				if ( responseMessage.ReturnCode != "0") {
					result.ErrorCode = int.Parse(responseMessage.ReturnCode);
					result.ErrorGroup = (int) INTEROP_CONTROLLER.ID;
					
				}
				
			SendNotification(result);	

			isOperationInProgress = false;

		}

		/// <summary>
		/// Handled like the begin callback, producing an EndResult and storing nothing in the
		/// context.
		/// </summary>
		private void SocratesEndSessionResponse(string response)
		{
			logger.Log("DLL End Exercise Response. Message --> " + response);
            SessionEndResponseMessage responseMessage = XMLUtils.ParseMessage<SessionEndResponseMessage>(response);
			logger.Log(responseMessage);
			
			IInterOpResult result =new EndResult(int.Parse(responseMessage.ReturnCode),
				responseMessage.ReturnMessage, false);
				if ( responseMessage.ReturnCode != "0") {
					result.ErrorCode = int.Parse(responseMessage.ReturnCode);
					result.ErrorGroup = (int) INTEROP_CONTROLLER.ID;
					
				}
			SendNotification(result);	

			isOperationInProgress = false;

		}


		#endregion



		#region ISERVICE
		/// <summary>
		/// Zenject calls this injected method after the fields are filled, so configuration is read
		/// once. Only the exact string "0" selects fake mode.
		/// </summary>
		[Inject]
		void OnDependenciesResolved()
		{
			fakeExecution = (_configuration.GetStrValue("Configuration_EnableWebservices") == "0");
			operationsTimeOut = _configuration.GetFloatValue("Configuration_WebserviceTimeOut");
		}
		#endregion


		#region TIMEOUT
		/// <summary>
		/// Starts tracking a real-mode request. A new request overwrites the previous one's
		/// timestamp and type, so only the latest operation can time out.
		/// </summary>
		void RegisterExecution(INTEROP_EXECUTION_TYPE type){
			isOperationInProgress = true;
			isOperationTimeout = false;
			lastOperationTimeStamp = UnityEngine.Time.time;
			lastOperationType = type;
		}


		/// <summary>
		/// Example: with a timeout of 10 and registration at Time.time 5.0, at 15.0 the elapsed
		/// 10.0 is not greater than 10; at 15.1 it is, and the timeout result is sent.
		/// </summary>
		public void Tick()
		{
			// Fires once after the deadline; isOperationTimeout stays set until the next
			// RegisterExecution, so listeners receive a single timeout result per request.
			if(isOperationInProgress && !isOperationTimeout && (UnityEngine.Time.time - lastOperationTimeStamp) > operationsTimeOut){
				isOperationTimeout = true;
			
				// The numeric value of the operation type serves as the error code for both the
				// resolver lookup and the result.
				int lct = (int) lastOperationType;
				ErrorDescriptor  ed = _errorResolver.GetErrorDescriptor((int) INTEROP_CONTROLLER.ID, 
					lct
				, "Timeout");
				
				// Every operation type, including logout and session calls, times out as a
				// LoginInteropResult with LOGIN_ERROR.
				IInterOpResult result = new LoginInteropResult(lct,
					string.Format("Error [{0}.{1}] \n {2}",  (int) INTEROP_CONTROLLER.ID, 
					lct,
					ed.ErrorMessage),
					ed.MustInterrupExecution);
					result.ErrorCode = lct;
					result.ErrorGroup = (int) INTEROP_CONTROLLER.ID;
					((LoginInteropResult)result).loginCodes = LOGIN_CODES.LOGIN_ERROR;
				SendNotification(result);
			}

		}

		#endregion


		#region IDisposable methods
		public void Dispose ()
		{

		}
		#endregion

	}


}
