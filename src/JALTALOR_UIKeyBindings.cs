/*
 * While enabled, each component adds itself to a shared static list. Every frame it scans its key
 * codes, but only when its own game object is the event system's current selection, and it skips
 * entries set to KeyCode.None.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class JALTALOR_UIKeyBindings : MonoBehaviour
{
	static List<JALTALOR_UIKeyBindings> mList = new List<JALTALOR_UIKeyBindings>();

    public KeyCode[] keyCodes;

    protected virtual void OnEnable () { mList.Add(this); }
	protected virtual void OnDisable () { mList.Remove(this); }

	void OnNavigate(KeyCode key)
	{
		

	}

    protected virtual void Update ()
	{
		if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != gameObject)
			return;

		for (int i = 0; i < keyCodes.Length; i++)
		{
			KeyCode key = keyCodes[i];

			if (keyCodes[i] == KeyCode.None) continue;
		}
	}

	protected virtual void OnBindingKey (KeyCode key) {}

}
