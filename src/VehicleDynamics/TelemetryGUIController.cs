using UnityEngine;
using TellaDor.Services;

namespace VehicleDynamics
{
	public class TelemetryGUIController : MonoBehaviour
	{
		IVehicleService vehicleService;
		IInputService inputService;
		ExtendedTelemetryGUI[] telemetries;

		int count;
		int index;

		[Zenject.Inject]
		void Inject(IVehicleService vehicleService, IInputService inputService)
		{
			this.vehicleService = vehicleService;
			this.inputService = inputService;
		}

		void Start()
		{
			// -1 means no telemetry panel is shown.
			index = -1;
			vehicleService.SubscribeVehicleReady(OnVehicleReady);
		}

		void OnVehicleReady()
		{
			inputService.SubscribeButtonPressed(OnButtonPressed, (int)RacingInput.ChangeTelemetry);
			// Inactive children are included, so hidden panels can still be cycled.
			telemetries = GetComponentsInChildren<ExtendedTelemetryGUI>(true);
			count = telemetries.Length;
		}

		void OnButtonPressed(InputEventData obj)
		{
			NextVehicle();
		}
		
		void NextVehicle()
		{
			// Si esta desactivado (index -1) el resultado (index 0) lo muestra
			index++;
			// El factor limitante debe ser mayor en 1 al numero de vehiculos
			// de forma que se pueda desacivar con el indice superior
			index = index % (count + 1);

			// Desactiva todas las telemetrias
			foreach (ExtendedTelemetryGUI telemetry in telemetries)
			{
				telemetry.ShowData(false);
			}

			// Activa una si esta dentro del rango
			if (index < count)
				telemetries[index].ShowData(true);
		}

		void OnDestroy()
		{
			// The injected service may be missing if injection never ran.
			if (inputService != null)
			{
				inputService.UnsubscribeButtonPressed(OnButtonPressed, (int)RacingInput.ChangeTelemetry);
			}
		}
	}
}
