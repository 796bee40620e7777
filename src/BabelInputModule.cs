/*
 * A Unity event-system input module that drives UI navigation from buttons read through an
 * injected input service rather than Unity's own axes. Zenject calls Initialization, which lets
 * Process run once the service reports ready. Each frame Process sends an update-selected event to
 * the selected object first. If that event is not used, it tries a move event, and if the move is
 * not used either, it checks the submit and cancel buttons. Move timing is kept in fields between
 * frames.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TellaDor.Services;
using Zenject;

public class BabelInputModule : BaseInputModule
{
	[Inject] private IInputService _inputService;

	/// <summary>
	/// Set only by Map. Until then Process returns at once, so no UI events are sent before the
	/// input service is ready.
	/// </summary>
	private bool    iamInitialized = false;

	/// <summary>
	/// Number of move events sent in a row in one direction. It is reset to 0 when no direction is
	/// pressed or the direction changes.
	/// </summary>
	private int m_ConsecutiveMoveCount = 0;

	/// <summary>
	/// Direction and unscaled time of the last move event that was sent, used to judge repeats on
	/// later frames.
	/// </summary>
	private Vector2 m_LastMoveVector;
	private float m_PrevActionTime;

	private float m_RepeatDelay;
	private float m_InputActionsPerSecond;

	[Inject]
	private void Initialization()
	{
		if(_inputService.IsServiceReady)
			Map();
		else
			_inputService.OnServiceReady += HandleOnGlobalServiceInitialized;
	}

	private void HandleOnGlobalServiceInitialized(IService service)
	{
		// Unsubscribing first means a later ready notification cannot run Map a second time.
		_inputService.OnServiceReady -= HandleOnGlobalServiceInitialized;

		Map();
	}

	private void Map()
	{
		iamInitialized = true;
    }

	public override void Process()
	{
		if(!iamInitialized) return;

		// The update event goes first so the selected object can consume the frame before any
		// navigation happens.
		bool usedEvent = SendUpdateEventToSelectedObject();

		if (eventSystem.sendNavigationEvents)
		{
			if (!usedEvent)
				usedEvent |= SendMoveEventToSelectedObject();

			if (!usedEvent)
				SendSubmitEventToSelectedObject();
		}
	}

	protected bool SendUpdateEventToSelectedObject()
	{
		if (eventSystem.currentSelectedGameObject == null)
			return false;

		var data = GetBaseEventData();
		ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.updateSelectedHandler);
		return data.used;
	}

	protected bool SendSubmitEventToSelectedObject()
	{
		if (eventSystem.currentSelectedGameObject == null)
			return false;

		var data = GetBaseEventData();

		// Enter and Esc are checked separately and share one event data, so both handlers can run
		// in the same frame.
		if (_inputService.GetButtonDown((int) VJoyJoysticksAliases.Enter))
			ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.submitHandler);

		if (_inputService.GetButtonDown((int) VJoyJoysticksAliases.Esc))
			ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.cancelHandler);

		return data.used;
	}

	private bool SendMoveEventToSelectedObject()
	{
		// Unscaled time keeps move timing working even when Time.timeScale is 0.
		float time = Time.unscaledTime;

		Vector2 movement = GetRawMoveVector();
		if (Mathf.Approximately(movement.x, 0f) && Mathf.Approximately(movement.y, 0f))
		{
			m_ConsecutiveMoveCount = 0;
			return false;
		}

		// A button press that starts this frame sends the move at once and skips the timing checks
		// below.
		bool dpadPressed = IsDPadPressed();

		// A positive dot product means the angle is under 90 degrees. For example, (1,0)·(1,0) is
		// 1, which counts as similar, while (1,0)·(-1,0) is -1, which does not.
		var similarDir = (Vector2.Dot(movement, m_LastMoveVector) > 0);
		if (!dpadPressed)
		{
			if (similarDir && m_ConsecutiveMoveCount == 1)
				dpadPressed = time > m_PrevActionTime + m_RepeatDelay;
			else
				dpadPressed = time > m_PrevActionTime + 1f / m_InputActionsPerSecond;
		}
	
		if (!dpadPressed)
			return false;

		// Components here are only -1, 0 or 1, so the 0.6 dead zone keeps every pressed axis;
		// (-1,0) becomes a Left move.
		var axisEventData = GetAxisEventData(movement.x, movement.y, 0.6f);

		ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, axisEventData, ExecuteEvents.moveHandler);

		// A change of direction restarts the count, so the next event counts as the first in the
		// new direction.
		if (!similarDir)
			m_ConsecutiveMoveCount = 0;

		m_ConsecutiveMoveCount++;

		m_PrevActionTime = time;
		m_LastMoveVector = movement;

		return axisEventData.used;
	}

	private bool IsDPadPressed()
	{
		return _inputService.GetButtonDown((int) VJoyJoysticksAliases.C_Left)  || 
			   _inputService.GetButtonDown((int) VJoyJoysticksAliases.C_Right) || 
			   _inputService.GetButtonDown((int) VJoyJoysticksAliases.Enc_A_L) ||
			   _inputService.GetButtonDown((int) VJoyJoysticksAliases.Enc_A_R);
	}

	/// <summary>
	/// If both buttons of a pair go down in the same frame, the later check wins. C_Left and
	/// C_Right together give x = 1, and Enc_A_R and Enc_A_L together give y = 1.
	/// </summary>
	private Vector2 GetRawMoveVector()
	{
		Vector2 move = Vector2.zero;

		if (_inputService.GetButtonDown((int) VJoyJoysticksAliases.C_Left))
		{
			move.x = -1.0f;
		}

		if (_inputService.GetButtonDown((int) VJoyJoysticksAliases.C_Right))
		{
			move.x = 1.0f;
		}

		if (_inputService.GetButtonDown((int) VJoyJoysticksAliases.Enc_A_R))
		{
			move.y = -1.0f;
		}

		if (_inputService.GetButtonDown((int) VJoyJoysticksAliases.Enc_A_L))
		{
			move.y = 1.0f;
		}

		return move;
	}

	public override void ActivateModule()
	{
		base.ActivateModule();

		// Keeps the current selection, or falls back to the first selected object, so navigation
		// has a target once the module is active.
		var toSelect = eventSystem.currentSelectedGameObject;
		if (toSelect == null)
			toSelect = eventSystem.firstSelectedGameObject;

		eventSystem.SetSelectedGameObject(toSelect, GetBaseEventData());
	}
}
