/*
 * Lets the user pick which windows to save and under what file name. The checklist is built once
 * in DoStart from WindowsID.AllIds(), with each entry pre-checked if the manager reports that
 * window open. "Save!" calls manager.Save for each checked id with the same name, and "Save
 * Layout" passes straight to the manager. The manager is looked up once, with FindObjectOfType,
 * when DoStart runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class SaveWindow : BaseWindow {

		public SaveWindow()
		{
			
		}


		private PerformanceDebuggerManager manager;
		private string fileName = "FileName";
		private Dictionary<WindowsID.Id,bool> shouldSave = new Dictionary<WindowsID.Id, bool>();

		private Vector2 size = new Vector2(250, 220);
		private Vector2 scrollPosition = Vector2.zero;
		protected override Vector2 WindowSize()
		{
			return size;
		}

		protected override void DoStart()
		{
			manager = FindObjectOfType<PerformanceDebuggerManager>();
			var ids = WindowsID.AllIds();
			foreach(var id in ids)
			{
				shouldSave[id] = manager.IsOpen(id);
			}
			// The Save id is removed after the loop, so every id is added in the same way and this
			// window never lists itself.
			shouldSave.Remove(WindowsID.Id.Save);
		}

		protected override void PrintWindow()
		{
			GUILayout.BeginHorizontal();
			fileName = GUILayout.TextArea(fileName);
			GUILayout.EndHorizontal();
			scrollPosition = GUILayout.BeginScrollView(scrollPosition);
			// The loop works on a ToList copy because assigning shouldSave[id] while enumerating
			// Keys would invalidate the enumerator and throw.
			foreach(var id in shouldSave.Keys.ToList())
			{
				GUILayout.BeginHorizontal();
				shouldSave[id] = GUILayout.Toggle(shouldSave[id], id.ToString());
				GUILayout.EndHorizontal();
			}
			GUILayout.EndScrollView();
			GUILayout.BeginHorizontal();
			if(GUILayout.Button("Save!"))
			{
				Save();
			}
			if(GUILayout.Button("Save Layout"))
			{
				SaveLayout();
			}
			GUILayout.EndHorizontal();
		}

		private void Save()
		{
			// This loop only reads the dictionary, so it can enumerate Keys directly.
			foreach(var id in shouldSave.Keys)
			{
				if(shouldSave[id])
				{
					manager.Save(id, fileName);
				}
			}
		}

		private void SaveLayout()
		{
			manager.SaveLayout();
		}
	}
}
