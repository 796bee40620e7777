/*
 * Imitates the interop service with canned results. GlobalInitialization builds a key-to-Param
 * lookup from the optionally injected overrides, marks the service ready and raises
 * OnServiceReady. Login builds a guest login result once, filling the context's current student
 * and an exercise configuration, caches it, and re-sends that cached result on later calls. The
 * other operations raise one shared success result. GlobalInitialization must run before Login,
 * because Login's path lookup reads the dictionary that initialization creates.
 */
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Log;
using TellaDor.Services.Interop;
using System.Collections.Generic;
using Zenject;

namespace TellaDor.Services
{
	public class FakeInteropService : IInteropService
	{
		public const string CONFIG_INITIAL_LOGIN_RESULT_FILE_PATH = "";
		public const string CONFIG_LOGIN_RESULT_FILE_PATH = "FakeLogin";
		public const string CONFIG_LOGOUT_RESULT_FILE_PATH = "";
		public const string CONFIG_BEGIN_CLASS_RESULT_FILE_PATH = "";
		public const string CONFIG_END_CLASS_RESULT_FILE_PATH = "";
		public const string CONFIG_BEGIN_EXERCISE_RESULT_FILE_PATH = "";
		public const string CONFIG_END_EXERCISE_RESULT_FILE_PATH = "";
		public const string CONFIG_SAVE_PICTURE_RESULT_FILE_PATH = "";

		private IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();
		IInterOpResult result = new InterOpResult((int)ReturnCodes.EXECUTION_SUCESSFUL, "Message OK", false);

		/// <summary>
		/// Zenject fills this only if a binding exists; otherwise it stays null, and
		/// GlobalInitialization allows for that.
		/// </summary>
		[InjectOptional]
		private List<Param> _overrideParams;
		/// <summary>
		/// Null until GlobalInitialization creates it, so GetPathForKey throws if Login comes
		/// first.
		/// </summary>
		private Dictionary<string, Param> _overrideValuesOfKeys;
		[Inject]		
		private IConfiguration _configuration;
		[Inject]		
		private IContextService _context;
        private string m_ROOT_XML_INITIAL_LOGIN_TAG;
		private bool _IsServiceReady;
		/// <summary>
		/// Built by the first Login and reused by every later one.
		/// </summary>
		private LoginInteropResult _beginSessionResult;


		public FakeInteropService([InjectOptional] List<Param> pathParams)
		{			
        }
        #region Properties

        public string ROOT_XML_INITIAL_LOGIN_TAG
        {
            get { return m_ROOT_XML_INITIAL_LOGIN_TAG; }
            set { m_ROOT_XML_INITIAL_LOGIN_TAG = value; }
        }

        #endregion

		/*
		 * IService implementation
		 * 
		 */
	
		public string ServiceName {
			get { return this.GetType().ToString(); }
		}
	
		public bool IsServiceReady { 
			get { return _IsServiceReady; } 
		}
		
		public event ServiceReady OnServiceReady;
		public event ServiceInitializationFailed OnServiceFailed;
		public event InteropOperationResult OnInteropResult;

		public void Dispose()
		{		
		}
				
		public IConnectionManager ConnectionManager
		{
			get { return null; }
		}

		public void GlobalInitialization ()
		{
			// Recreated on each call, so earlier overrides are discarded.
			_overrideValuesOfKeys = new Dictionary<string, Param>();

			logger.Log("Overriding parameters from gameobject");
			if (_overrideParams != null)
			{
				foreach (Param p in _overrideParams)
				{
					logger.Log("Set new value [" + p.key + "] = [" + p.value + "] - [" + p.values + "]");
					// The indexer overwrites, so with duplicate keys the last Param wins, where
					// Add would throw.
					_overrideValuesOfKeys[p.key] = p;
				}

			}

			// Set before raising the event, so handlers already see IsServiceReady as true.
			_IsServiceReady = true;
			
			if (OnServiceReady != null) {
				OnServiceReady(this);
			}
		}

		public void CheckSystem ()
		{
			SendNotification();
		}

		public void Login (IStudent student, IInstructor instructor)
		{
			// Only the first call writes the guest student values; later calls re-send the cached
			// result without touching the context.
			if (_beginSessionResult == null)
			{
				// The resolved path is only logged; nothing is read from it.
				var pathForBeginSession = GetPathForKey(CONFIG_LOGIN_RESULT_FILE_PATH);
				logger.Log("Loading fake file for BeginSession [" + pathForBeginSession + "]");

				_beginSessionResult = new LoginInteropResult((int)ReturnCodes.EXECUTION_SUCESSFUL, "result_ok", false);

				// The student and instructor arguments are ignored. This requires
				// _context.CurrentStudent to be non-null.
				_context.CurrentStudent.AgeCode = "35";
				_context.CurrentStudent.ID = "ID-20023112";
				_context.CurrentStudent.Name = "menu_guest";
				_context.CurrentStudent.ZIP = string.Empty;

				FreePracticeScreenData data = UnityEngine.ScriptableObject.CreateInstance<FreePracticeScreenData>();
				// Uses the first product exercise as the key into the template database. An empty
				// list or a missing key throws here, and then nothing is cached.
				data.ExerciseConfiguration = new ExerciseConfiguration(_configuration.ExerciseTemplatesDB[_configuration.ProductExercises[0]]);

				_beginSessionResult.PayLoad = data;
			}

			if (OnInteropResult != null) {
				OnInteropResult(_beginSessionResult);
			}
		}

		public void Logout ()
		{
			SendNotification();
		}

		public void BeginExercise()
		{
			SendNotification();
		}

		public void EndExercise (IExerciseResult exerciseResults)
		{
			SendNotification();
		}

		public void SendUserPhoto (IStudent student)
		{
			SendNotification();
		}
		
		public void InitialLogin (){
			SendNotification();
		}
		
		private void SendNotification()
		{
			if (OnInteropResult != null) {
				OnInteropResult (result);
			}
		}

		private string GetPathForKey(string key)
		{
			string configPath = string.Empty;

			// Example: an override Param with key "FakeLogin" and value "a.xml" makes this return
			// "a.xml"; otherwise the result is the data path plus the fixed login.xml suffix.
			if (_overrideValuesOfKeys.ContainsKey(key))
			{
				configPath = _overrideValuesOfKeys[key].value;
			}
			else
			{
				configPath = UnityEngine.Application.dataPath + "/configuration/fakes/login.xml";
			}

			return configPath;
		}

		public void Register(WS ws)
		{
		}
	}
}
