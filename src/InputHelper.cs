/*
 * Enables or disables the input map named "Vehicle" through the injected map service.
 */
using TellaDor.Services;
using Zenject;

public class InputHelper
{
	[Inject]
	IInputMapService inputMapService;

	public void SetActiveVehicleInput(bool isActive)
	{	
		inputMapService.SetMapEnabled("Vehicle", isActive);
	}
}
