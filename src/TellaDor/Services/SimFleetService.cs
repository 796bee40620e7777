/*
 * Wraps a Cerberus object built from configuration and runs system validation through three
 * web-service calls: hardware ID, serial number, and sim check. Each result is forwarded to its
 * matching event. The synchronous path then stores the HWID, the check-sim serial number and the
 * IPv4 address in context variables and in a SimulatorInfo. The asynchronous path starts the same
 * calls with the Treat methods as callbacks but does not update the context. Everything backed by
 * cerberus needs GlobalInitialization to have succeeded first.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Log;
using Zenject;

namespace TellaDor.Services
{
	public class SimFleetService : ISimFleetService
	{
		private IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();
		private readonly string logTag = typeof (SimFleetService).Name;

		[Inject]
		IConfiguration Configuration;
		[Inject]
		IContextService ContextService;
		[Inject]
		ErrorResolver errorresolver;
		[Inject]
		IErrorHandler errorHandler;
		/// <summary>
		/// Null until GlobalInitialization succeeds; HWID, SerialNumber and CheckSimSerialNumber
		/// dereference it directly.
		/// </summary>
		private ICerberus cerberus;
		public event SimFleetOperationResult OnCheckSimResult;
		public event SimFleetOperationResult OnHWIdResult;
		public event SimFleetOperationResult OnSerialNumberResult;
		public string ServiceName { get; private set; } = typeof(SimFleetService).ToString();
		public bool IsServiceReady { get; private set; }
		public event ServiceReady OnServiceReady;
		public event ServiceInitializationFailed OnServiceFailed;
		public string HWID
		{
			get
			{
				return cerberus.GetHWIDfromHWID();
			}
		}
		public string SerialNumber
		{
			get
			{
				return cerberus.GetSerialNumberfromSerialNumber();
			}
		}
		public string IP {
			get {
				// Takes the host's first IPv4 address. If there is none, FirstOrDefault yields
				// null and the ToString call throws NullReferenceException.
				return Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork).ToString();
			}
		}

		public string CheckSimSerialNumber {
			get {
				// Reads the "SERIAL_NUMBER" parameter rather than using
				// GetSerialNumberfromSerialNumber; this is the value validation stores.
				return cerberus.GetStrParameter("SERIAL_NUMBER");
			}
		}

		public void GlobalInitialization()
		{
			// After a success, repeat calls do nothing; after a failure the flag stays false, so a
			// later call retries.
			if (!IsServiceReady) {
				try {
					cerberus = new Cerberus(Configuration);
                    // Reached only if the Cerberus constructor returns, so a throwing constructor
                    // leaves the service not ready.
                    IsServiceReady = true;

                    if (ObjectUtil.IsNotNull(OnServiceReady)) {
                        OnServiceReady(this);
                    }
				}
				catch (SMKException exception) {
					if ( ObjectUtil.IsNotNull(OnServiceFailed)) {
						OnServiceFailed(this, (int)ReturnCodes.SERVICE_INITIALIZATION_FAILED, (int)ObjectOfError.OBJECT_Cerberus, exception.Message);
					}
				}
			}
		}

		/// <summary>
		/// These forwarders serve both as direct calls in the synchronous path and as completion
		/// callbacks in the asynchronous one.
		/// </summary>
		protected void TreatHWIdResult(WSResult result) {
			if (ObjectUtil.IsNotNull(OnHWIdResult)) {
				OnHWIdResult(result);
			}
		}
		protected void TreatSerialNumberResult(WSResult result) {
			if (ObjectUtil.IsNotNull(OnSerialNumberResult)) {
				OnSerialNumberResult(result);
			}
		}
		protected void TreatCheckSimResult(WSResult result) {
			if (ObjectUtil.IsNotNull(OnCheckSimResult)) {
				OnCheckSimResult(result);
			}
		}

		public virtual void SynchronousValidateSystem() {
			// If the service is not ready, this returns silently, with no events and no error.
			if (IsServiceReady) {
				try {
					GetHWIDWS getHWId = new GetHWIDWS(cerberus,errorresolver,Configuration);
					WSResult resultHWId = getHWId.SynchronousExecution();
					TreatHWIdResult(resultHWId);
					GetSerialNumberWS getSerialNumber = new GetSerialNumberWS(cerberus,errorresolver,Configuration);
					WSResult resultSerialNumber = getSerialNumber.SynchronousExecution();
					TreatSerialNumberResult(resultSerialNumber);
					CheckSimWS getCheckSim = new CheckSimWS(cerberus,errorresolver,Configuration);
					WSResult resultCheckSim = getCheckSim.SynchronousExecution();
					TreatCheckSimResult(resultCheckSim);
					var ip = IP.Replace('.', '_');

					// HWID and CheckSimSerialNumber query cerberus on every access, so each is
					// read twice in this block.
					ContextService.SetVariableValue<string>("Simulator_HWID", HWID);
					ContextService.SetVariableValue<string>("Simulator_Serial_Number", CheckSimSerialNumber);
					ContextService.SetVariableValue<string>("Simulator_IP", ip);

					var simulatorInfo = UnityEngine.ScriptableObject.CreateInstance<SimulatorInfo>();
					simulatorInfo.HWID = HWID;
					simulatorInfo.SerialNumber = CheckSimSerialNumber;
					simulatorInfo.IP = ip;

					ContextService.CurrentSimulatorInfo = simulatorInfo;
				}
				catch (Exception e) {
					logger.LogError(logTag, e.ToString());
					errorHandler.RaiseError((int)ReturnCodes.SIMFLEET_VALIDATE_SYSTEM_FAILD, (int)ObjectOfError.OBJECT_SimFleetService, e.Message);
				}
			}
		}

		public virtual void AsynchronousValidateSystem() {
			// Nothing is caught here, so a failure while creating or starting a call reaches the
			// caller. The context is never updated on this path.
			if (IsServiceReady) {
				GetHWIDWS getHWId = new GetHWIDWS(cerberus,errorresolver,Configuration);
				getHWId.AsynchronousExecution(new System.Action<WSResult>(this.TreatHWIdResult));
				GetSerialNumberWS getSerialNumber = new GetSerialNumberWS(cerberus,errorresolver,Configuration);
				getSerialNumber.AsynchronousExecution(new System.Action<WSResult>(this.TreatSerialNumberResult));
				CheckSimWS getCheckSim = new CheckSimWS(cerberus,errorresolver,Configuration);
				getCheckSim.AsynchronousExecution(new System.Action<WSResult>(this.TreatCheckSimResult));
			}
		}

        public ContextParamKeys.AuthenticationType GetAuthenticationType() {
            // Requires both readiness and a non-null cerberus; otherwise it falls through to error
            // handling.
            if (IsServiceReady && ObjectUtil.IsNotNull(cerberus)) {
                return cerberus.GetAuthenticationType();
            }

            string message = "SimFleetService: GetAuthenticationType failed. Service is not initialized";
            logger.LogError(logTag, message);
            errorHandler.RaiseError((int)ReturnCodes.SIMFLEET_AUTHENTICATION_TYPE_FAILD, 1, message);
            // The error is raised, yet callers still get BIOMETRY_AND_ID as the fallback value.
            return ContextParamKeys.AuthenticationType.BIOMETRY_AND_ID;
        }
	}
}
