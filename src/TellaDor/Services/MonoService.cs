/*
 * Base class for services that live on a Unity GameObject. In Start each instance registers its
 * concrete type with the Zenject-injected ServiceHelper and logs an error when that type has been
 * registered more than once. ServiceName defaults to the full type name, cached on first read, and
 * subclasses supply the ready and failed events and set IsServiceReady.
 */
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{

	public abstract class MonoService : MonoBehaviour, IService 
	{

		#region Necessary services

		protected Log.IExtendedLogger logger = Log.LogManager.Instance.GetLogger();

		[Inject] 
		private ServiceHelper _serviceHelper;

		#endregion

		private string _serviceName;

		public abstract event ServiceReady OnServiceReady;

		public abstract event ServiceInitializationFailed OnServiceFailed;


		protected virtual void Start()
		{

			// Injection did not happen, so the instance is never counted and CheckInstance would
			// throw.
			if (_serviceHelper == null) 
			{
				logger.LogError(ServiceName, "ServiceHelper is null");
				return;
			}

			if ( _serviceHelper.AddInstance( this )>1 ) 
				logger.LogError( ServiceName, "There are more than one instance!!!! Check dependencies" );
			
		}

		#region IService implementation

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
		/// <returns></returns>
		protected bool CheckInstance()
		{
			// Only meaningful after Start has registered this instance; true once two or more of
			// the same type have registered.
			return _serviceHelper.HasBeenInstancedPreviously( this );
		}


		public virtual bool IsServiceReady { get; protected set; }

		#endregion
	}
}
