/*
 * Shows an in-game window for tuning the motorcycle lean component on the same GameObject.
 * Injection stores the input service and registers with the orchestrator, whose initialize step
 * hooks a button and finds the lean component and whose finalize step unhooks it. Each press flips
 * isVisible and the behaviour's enabled flag together, so OnGUI runs only while the window is
 * open. Sliders and toggles write straight into the lean component's public fields, so edits apply
 * live.
 */
using UnityEngine;
using TellaDor.Services;

internal class LeanDebug : MonoBehaviour, IInitializeInScene, IFinalizeInScene
{
	private IInputService inputService;
	private VehicleDynamics.MotorcycleLeanWorkarround leanController;
	private int leanDebugInput = 274;
	public bool isVisible;

	public Rect screenRect = new Rect(100, 300, 850, 500);

	[Zenject.Inject]
	void Inject(IOrchestrator o, IInputService i)
	{
		inputService = i;
		this.SubscribeToFlow(o);
		// Starts disabled so Unity skips OnGUI until the first button press opens the window.
		this.enabled = false;
	}

	public void SubscribeToFlow(IOrchestrator orchestrator)
	{
		orchestrator.SubscribeInitializeInScene(this);
		orchestrator.SubscribeFinalizeInScene(this);
	}

	public void InitializeInScene()
	{
		inputService.SubscribeButtonPressed(OnLeanDebug, leanDebugInput);
		// OnGUI and DrawInfo dereference leanController, so the window cannot be shown before this
		// initialize step has run.
		leanController = GetComponent<VehicleDynamics.MotorcycleLeanWorkarround>();
		isVisible = false;
	}

	void OnLeanDebug(InputEventData obj)
	{
		isVisible = !isVisible;
		this.enabled = isVisible;
	}

	void OnGUI()
	{
		if (!isVisible)
			return;

		// Start a window
		GUILayout.BeginArea(screenRect, "Lean Debug", GUI.skin.GetStyle("Box"));

		GUILayout.Space(20);

		DrawTurnWheel("Front Wheel", leanController.frontWheel);
		DrawTurnWheel("Rear Wheel", leanController.rearWheel);

		// Each helper returns its result through the out argument into the lean component's field,
		// so dragging a slider changes the live value in the same frame.
		RuntimeOnGUIUtils.PrintSlider("Max Speed", leanController.maxSpeed, 0f, 50f, out leanController.maxSpeed, "0.00");
		RuntimeOnGUIUtils.PrintBool("Constraint", leanController.doConstraints, out leanController.doConstraints);
		if (leanController.doConstraints)
		{
			RuntimeOnGUIUtils.PrintSlider("Threshold", leanController.threshold, 0f, 1f, out leanController.threshold, "0.00");
		}
        RuntimeOnGUIUtils.PrintBool("Keep Vertical", leanController.doKeepVertical, out leanController.doKeepVertical);
		if (leanController.doKeepVertical)
		{
			RuntimeOnGUIUtils.PrintSlider("Keep Vertical Factor", leanController.keepVerticalFactor, 0, 100f, out leanController.keepVerticalFactor, "0.00");
		}

        RuntimeOnGUIUtils.PrintBool("Angular Speed", leanController.doAngularSpeed, out leanController.doAngularSpeed);
        if (leanController.doAngularSpeed)
        {
            RuntimeOnGUIUtils.PrintSlider("Angular Speed Factor", leanController.angularSpeedFactor, 0f, 10, out leanController.angularSpeedFactor, "0.00");
            RuntimeOnGUIUtils.PrintSlider("Side Force Factor", leanController.sideForceFactor, 0, 10f, out leanController.sideForceFactor, "0.00");
        }

        DrawInfo();

		// Get last rect height
		Rect lastRect = GUILayoutUtility.GetLastRect();
		// Layout rects only hold real values during Repaint, so the height is fitted then; a last
		// control ending at y 420 gives a window height of 460.
		if (Event.current.type == EventType.Repaint)
			screenRect.height = lastRect.yMax + 40;

		// Close the window
		GUILayout.EndArea();
	}

	private void DrawInfo()
	{
		RuntimeOnGUIUtils.PrintTitle("Info");

		float input = leanController.LeanInput;

		GUILayout.Label("Input: " + input.ToString("F2"));
		GUILayout.Label("Speed Norm: " + leanController.SpeedNorm.ToString("F2"));

		float max = leanController.frontWheel.cachedValue;
		// The shown value is the cached maximum scaled by the lean input, e.g. max 20 with input
		// 0.5 shows 10.00.
		GUILayout.Label("Front wheel. Max: " + max.ToString("F2") + " value: " + (max * input).ToString("F2"));

		max = leanController.rearWheel.cachedValue;
		GUILayout.Label("Rear wheel. Max: " + max.ToString("F2") + " value: " + (max * input).ToString("F2"));

		GUILayout.Label("Bank Angle: " + (leanController.BankAngle * Mathf.Rad2Deg).ToString("F2"));
	}

	private void DrawTurnWheel(string title, VehicleDynamics.MotorcycleLeanWorkarround.WheelTurn wheelTurn)
	{
		RuntimeOnGUIUtils.PrintTitle(title);

		RuntimeOnGUIUtils.PrintSlider("Max Angle", wheelTurn.maxAngle, 0, 50f, out wheelTurn.maxAngle, "0.00");
		RuntimeOnGUIUtils.PrintSlider("Bias", wheelTurn.bias, 0f, 1f, out wheelTurn.bias, "0.00");
	}

	public void FinalizeInScene()
	{
		// Uses the same handler and button id as InitializeInScene, so the same subscription is
		// removed.
		inputService.UnsubscribeButtonPressed(OnLeanDebug, leanDebugInput);
	}
}
