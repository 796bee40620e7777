/*
 * Draws a full-screen debug panel with Unity's immediate-mode GUI. It shows a button that starts
 * Babel input, the current active status, and a scrolling list of each signal's name and raw
 * value. Disabling the component closes Babel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BabelPrinter : MonoBehaviour {

	/// <summary>
	/// Scroll offset kept across frames, because OnGUI rebuilds the whole layout on every call and
	/// BeginScrollView returns the updated offset.
	/// </summary>
	Vector2 position = Vector2.zero;
	
	void OnGUI()
	{
	    GUILayout.BeginArea(RuntimeOnGUIUtils.GenerateAreaRectByScreenPercentages(0, 0, 1, 1));
        GUILayout.BeginHorizontal();
	    if (GUILayout.Button("Enable Babel"))
	    {
	        LoadBabel();
	    }
        GUILayout.Label("Babel Status: " + BabelInput.IsActive());
        position = GUILayout.BeginScrollView(position, GUI.skin.box);

        foreach (var signal in BabelSignal.GetAllSignals())
        {
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label(signal.Name + ": " + BabelInput.GetRawValue(signal));
            GUILayout.EndHorizontal();
        }

        GUILayout.EndScrollView();
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
	}

	void OnDisable()
	{
		BabelInput.CloseBabel();
	}

	void LoadBabel()
	{
			BabelInput.InitBabel();
	}
}
