/*
 * Shows the localized id of the current external pivot on a label, for one logic camera type only.
 * Resolve stores the injected services and subscribes to the camera service's pivot-change event,
 * and OnDestroy removes that handler again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using Zenject;

public class CameraPivotListener : MonoBehaviour 
{
	public LOGIC_CAMERAS LogicCameraType;
    public Text labelCameraId;
    public GameObject camNumberPanel;

	private IAWSCameraService _cameraService;
	private ILocalizationService _localizationService;

	[Inject]
	private void Resolve(IAWSCameraService cameraService, ILocalizationService localizationService)
	{
		_cameraService = cameraService;
		_localizationService = localizationService;
		_cameraService.OnCameraPivotChanged += HandleOnCameraPivotChanged;
	}

	private void OnDestroy()
	{
		if (_cameraService != null)
		{
			_cameraService.OnCameraPivotChanged -= HandleOnCameraPivotChanged;
		}
	}

	private void HandleOnCameraPivotChanged(ILogicCamera logicCamera, Pivot pivot, PIVOT_TYPE type) 
	{
        // A null pivot clears the label whatever camera raised the change, and it leaves the
        // panel's visibility as it was.
        if (pivot == null)
        {
            labelCameraId.text = string.Empty;
            return;
        }

        // Changes from other camera types are ignored. A non-external pivot, such as a driving
        // one, clears the label and hides the panel.
        if (LogicCameraType == logicCamera.Setting.CameraType)
		{
			if (type == PIVOT_TYPE.EXTERNAL && pivot != null)
			{
				labelCameraId.text = _localizationService.Get(pivot.Id.Trim());
                camNumberPanel.SetActive(true);
			}
			else
			{
                labelCameraId.text = string.Empty;
                camNumberPanel.SetActive(false);
			}
		}
		
	}
}
