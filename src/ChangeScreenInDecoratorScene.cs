/*
 * Switches the GUI to the screen named in ScreenName once the injected GUI service is ready: at
 * once if already ready, otherwise on its OnServiceReady callback, which then unsubscribes itself.
 */
using UnityEngine;
using TellaDor.Services;
using Zenject;

public class ChangeScreenInDecoratorScene : MonoBehaviour
{
	[Inject]
	private IGUIService _guiService;

	public string ScreenName = "EmptyScreen";

	[Inject]
	private void Init ()
	{
		if(_guiService.IsServiceReady)
		{
			GuiServiceOnGlobalServiceInitialized(null);
		}else{
			_guiService.OnServiceReady += GuiServiceOnGlobalServiceInitialized;
		}
	}

	private void GuiServiceOnGlobalServiceInitialized(IService service)
	{
		if(service != null)
		{
			_guiService.OnServiceReady -= GuiServiceOnGlobalServiceInitialized;
		}

		_guiService.ChangeScreen(ScreenName);
	}
}
