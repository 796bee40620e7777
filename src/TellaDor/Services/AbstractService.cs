namespace TellaDor.Services
{
	/// <summary>
	/// Base for services that are plain classes: like MonoService, but the instance registers with
	/// the helper when it is constructed instead of in Start.
	/// </summary>
	public abstract class AbstractService : IService
	{
		/// <summary>
		/// Format for the failure reported when a second instance of a service initializes; {0} is
		/// the service name.
		/// </summary>
		protected const string SERVICE_INITIALIZED_TWICE_ERRMSG = "Service {0} initialized twice: there is more than one instance of it";

		#region Necessary services

		protected Log.IExtendedLogger logger = Log.LogManager.Instance.GetLogger();

		private readonly ServiceHelper _serviceHelper;

		#endregion

		private string _serviceName;

		public abstract event ServiceReady OnServiceReady;

		public abstract event ServiceInitializationFailed OnServiceFailed;

		#region Constructor

		/// <summary>
		/// AddInstance returns the count for this type after adding; anything above one means a
		/// duplicate instance.
		/// </summary>
		protected AbstractService(ServiceHelper serviceHelper)
		{
			_serviceHelper = serviceHelper;

			if (_serviceHelper.AddInstance(this) > 1)
				logger.LogError(ServiceName, "There are more than one instance!!!! Check dependencies");
		}

		#endregion

		#region IService implementation

		/// <summary>
		/// The name is computed once from the runtime type and cached.
		/// </summary>
		public virtual string ServiceName
		{
			get
			{
				if (string.IsNullOrEmpty(_serviceName))
					_serviceName = this.GetType().ToString();
				return _serviceName;
			}
		}

		/// <summary>
		/// Returns true if the current instance of service type have already been instantiated
		/// </summary>
		protected bool CheckInstance()
		{
			return _serviceHelper.HasBeenInstancedPreviously(this);
		}

		public virtual bool IsServiceReady { get; protected set; }

		#endregion
	}
}
