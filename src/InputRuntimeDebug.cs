/*
 * Draws an in-game debug panel that lists every Rewired axis and button action of one player with
 * its live value, shown or hidden by pressing a configured action. Start looks up the player,
 * registers the toggle handler and builds the sorted axis and button lists. OnGUI then draws two
 * side-by-side windows from those lists. In set mode the panel writes values through
 * OnGUIControllerForRewired, and Update sets every action in actionsAlwaysTrue to true each frame.
 */
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;
using Zenject;

public class InputRuntimeDebug : MonoBehaviour 
{
	[Inject(Id = "InputPlayerName")]
	string inputPlayerName;

	public bool drawInputDebug; 
	public GUIStyle style;

	public Rect axisScreen = new Rect(100, 300, 500, 500);
	Rect buttonsScreen = new Rect(100, 300, 500, 500);

	Vector2 scrollPositionAxis = Vector2.zero;
	Vector2 scrollPositionButtons = Vector2.zero;

	public string showWindowActionName = "InputDebug";

	Player player;
	List<InputAction> axis;
	List<InputAction> buttons;

	/// <summary>
	/// Shared by both windows, so ticking "Use Set Mode" in either one switches both.
	/// </summary>
	bool setValues;

	[ActionIdProperty(typeof(RewiredActions))]
	public List<int> idsAlwaysTrue;
	public List<InputAction> actionsAlwaysTrue;

	string axisSearch;
	string buttonSearch;

	void Awake()
	{
		// The panel outlives scene loads, as the input manager it reads does; the boot scene loaded
		// again (a simulation's end) brings another, which goes.
		if (FindObjectsOfType<InputRuntimeDebug>().Length > 1)
			Destroy(gameObject);
		else
			DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		axisSearch = string.Empty;
		buttonSearch = string.Empty;

		player = ReInput.players.GetPlayer(inputPlayerName);
		// This handler is removed again in OnDisable.
		player.AddInputEventDelegate(ShowWindow, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, showWindowActionName);

		axis = GetActionsByType(InputActionType.Axis);
		buttons = GetActionsByType(InputActionType.Button);
	    GetButtonsToTrue();

		// Places the buttons window 20 pixels right of the axis window, with the same width and
		// top. With the default axis rect (100, 300, 500, 500) it starts at x = 620.
		buttonsScreen.x = axisScreen.x + axisScreen.width + 20;
		buttonsScreen.width = axisScreen.width;
		buttonsScreen.y = axisScreen.y;
    }

    private void GetButtonsToTrue()
    {
        actionsAlwaysTrue = new List<InputAction>();
        foreach (var id in idsAlwaysTrue)
        {
            actionsAlwaysTrue.Add(FindById(id));
        }
    }

    /// <summary>
    /// Searches only the button list, so it must run after buttons is filled in Start. List.Find
    /// gives null when no button has the id.
    /// </summary>
    private InputAction FindById(int id)
    {
            return buttons.Find(ia => ia.id == id);
    }

    void OnDisable()
	{
		player.RemoveInputEventDelegate(ShowWindow);
	}

	void ShowWindow(InputActionEventData obj)
	{
		drawInputDebug = !drawInputDebug;	
	}

	public void OnGUI()
	{
		if (!drawInputDebug) 
			return;

		DrawWindow(ref scrollPositionAxis, ref axisSearch, axis, axisScreen, "Axis");
		DrawWindow(ref scrollPositionButtons, ref buttonSearch, buttons, buttonsScreen, "Buttons");
	}

	private void DrawWindow(ref Vector2 scrollPosition, ref string stringSearch, List<InputAction> actionList, Rect screenRect, string windowName)
	{
		GUI.backgroundColor = Color.white;
		GUILayout.BeginArea(screenRect, windowName, GUI.skin.GetStyle("Box"));
		GUILayout.Space(20);
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		setValues = GUILayout.Toggle(setValues, "Use Set Mode");
		stringSearch = GUILayout.TextField(stringSearch);
		// Copied to a local because a ref parameter cannot be captured by the lambda below.
		string search = stringSearch;
		actionList.ForEach(action => DrawInput(action, search));
		screenRect.height = GUILayoutUtility.GetLastRect().yMax + 40;
		GUILayout.EndScrollView();
		GUILayout.EndArea();
	}

	private List<InputAction> GetActionsByType(InputActionType actionType)
	{
		// Sorted by category id, then by name in descending order within each category.
		return ReInput.mapping.Actions.Where(inputAccion => inputAccion.type == actionType).OrderBy(inputAction => inputAction.categoryId).ThenByDescending(inputAction => inputAction.name).ToList();
	}

	void Update()
    {
        foreach (var a in actionsAlwaysTrue)
        {
            OnGUIControllerForRewired.Instance.SetAction(a,true);
        }
    }

	private void DrawInput(InputAction inputAction, string search)
	{
		// Matches any case-insensitive substring, and an empty search shows every action.
		bool shouldShow = inputAction.name.IndexOf(search, System.StringComparison.InvariantCultureIgnoreCase) != -1 || string.IsNullOrEmpty(search);
		if (!shouldShow) return;

		if (inputAction.type == InputActionType.Axis)
		{
			float axisValue = player.GetAxis(inputAction.id);
			// Approximately treats values within a tiny margin of zero as zero, so only a moved
			// axis turns green.
			GUI.color = !Mathf.Approximately(axisValue, 0) ? Color.green : Color.white;
			GUILayout.Label(inputAction.name + ": " + axisValue.ToString("f2"), style);
			if (setValues)
			{
				// In set mode a moved slider's value, limited to -1..1, is set (the axis keeps it); the
				// read value is not written back, as the player reads the set one only at its next
				// update and the frame's later GUI passes would undo the move.
				float setValue = GUILayout.HorizontalSlider(axisValue, -1, 1);
				if (setValue != axisValue) OnGUIControllerForRewired.Instance.SetAction(inputAction, setValue);
            }
		}
		else
		{
			bool buttonValue = player.GetButton(inputAction.id);
			GUI.color = buttonValue ? Color.green : Color.white;

			if (setValues)
			{
				// A toggled button is held, with the always-true ones that Update sets each frame,
				// until toggled again.
				if (GUILayout.Toggle(buttonValue, inputAction.name) != buttonValue)
				{
					if (buttonValue) actionsAlwaysTrue.Remove(inputAction); else actionsAlwaysTrue.Add(inputAction);
				}
            }
			else
			{
				GUILayout.Label(inputAction.name + ": " + buttonValue, style);
			}
		}

		// Resets the tint so the next action and any GUI drawn afterwards start white.
		GUI.color = Color.white;
	}
}
