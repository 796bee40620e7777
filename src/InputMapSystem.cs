/*
 * Switches a Rewired player's controller maps by layout name and by map category, and reports
 * layouts, categories in use and enabled state. Initialize, called through Zenject, fetches the
 * player named by the injected id, and every method that uses the player needs it first.
 * SetLayoutEnabled stores the layout name that SetMapEnabled and IsMapEnabled then filter by.
 */
using Rewired;
using TellaDor.Services;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class InputMapSystem : MonoBehaviour, IInitializable, IInputMapService
{
	[Inject(Id = "InputPlayerName")]
	string inputPlayerName;

	Player player;
	ControllerType KeyboardController = ControllerType.Keyboard;

	/// <summary>
	/// Until SetLayoutEnabled is called, map switching and checks use the layout named "default".
	/// </summary>
	private string currentLayout = "default";
	
	public void Initialize()
	{
		player = ReInput.players.GetPlayer(inputPlayerName);
	}
	
	public void SetLayoutEnabled(string layout)
	{
		currentLayout = layout;

		foreach (ControllerMap m in player.controllers.maps.GetAllMaps())
		{
			// Every map is set, not only the matching ones. A map whose layout id equals the
			// keyboard or custom controller layout id for the name is enabled, and every other map
			// is disabled.
			m.enabled = IsCurrentLayout(m);
		}
	}

	public bool IsLayoutEnabled(string layout)
	{
		// Compares the stored name only and does not read the maps' enabled flags.
		return currentLayout == layout;
	}

	public string[] GetAllLayouts()
	{
        List<string> layouts = new List<string>();
		// Custom controller layout names come first, then keyboard ones. Each name is kept once,
		// in first-seen order.
		foreach (InputLayout l in ReInput.mapping.CustomControllerLayouts)
		{
            if (layouts.Contains(l.name))
            {
                continue;
            }
            layouts.Add(l.name);
		}

        foreach (InputLayout l in ReInput.mapping.KeyboardLayouts)
        {
            if (layouts.Contains(l.name))
            {
                continue;
            }
            layouts.Add(l.name);
        }

		return layouts.ToArray();
	}

	bool IsCurrentLayout(ControllerMap m)
	{
		return ReInput.mapping.GetKeyboardLayoutId(currentLayout) == m.layoutId 
			|| ReInput.mapping.GetCustomControllerLayoutId(currentLayout) == m.layoutId;
	}

	public void SetMapEnabled(string map, bool isEnable)
	{
		player.controllers.maps.SetMapsEnabled(isEnable, map, currentLayout);
	}

	public bool IsMapEnabled(string mapName)
	{
		// Starts true, so a category with no maps in the current layout reports enabled. One
		// disabled map in that layout makes the result false.
		bool isEnabled = true;
		foreach (ControllerMap m in player.controllers.maps.GetAllMapsInCategory(mapName))
		{
			if (!IsCurrentLayout(m)) continue;
			isEnabled &= m.enabled;
		}

		return isEnabled;
	}

	public void SetKeyboardMapEnabled(bool isEnabled)
	{
		// Affects every keyboard map regardless of layout or category.
		player.controllers.maps.SetAllMapsEnabled(isEnabled, KeyboardController);
	}

	public string[] GetAllAssignedMaps()
	{
        List<string> assignedMaps = new List<string>();
		foreach (ControllerMap controllerMap in player.controllers.maps.GetAllMaps())
		{
			// Looked up against map categories by the map's category id; maps with no match are
			// skipped and duplicates are kept.
			int idAssignedCategory = controllerMap.categoryId;
			InputMapCategory category = ReInput.mapping.MapCategories.FirstOrDefault(mapIter => mapIter.id == idAssignedCategory);
			if (category == null) continue;
			assignedMaps.Add(category.name);
		}
		return assignedMaps.ToArray();
	}
}
