/*
 * Lists the names of every loaded scene inside a scroll view. The names are queried from
 * SceneManager every frame, so the window holds no scene state and DoStart does nothing.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class ScenesWindow : BaseWindow
	{

		public ScenesWindow()
		{
		}

		Vector2 scroll = new Vector2(250, 162);

		private Vector2 size = new Vector2(250, 200);

		protected override Vector2 WindowSize()
		{
			return size;
		}
	
		protected override void DoStart()
		{
		}

		protected override void PrintWindow()
		{
			scroll = GUILayout.BeginScrollView(scroll);
			GUILayout.BeginVertical();

			GUILayout.Label ("Scenes loaded:");
			int scenes = UnityEngine.SceneManagement.SceneManager.sceneCount;
			// Scenes are indexed from 0 to sceneCount - 1 through GetSceneAt, so the list follows
			// SceneManager's order.
			for(int i=0; i<scenes; i++)
			{
				GUILayout.Label ("-> " + UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name);

			}
				
			
			GUILayout.EndVertical();
			GUILayout.EndScrollView();
		}
	}
}
