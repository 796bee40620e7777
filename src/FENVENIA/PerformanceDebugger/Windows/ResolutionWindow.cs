/*
 * Lets the user type a width and height, toggle full screen, and apply all three through
 * Screen.SetResolution. DoStart fills the fields once from the current display resolution and
 * full-screen state, and edits stay in those fields until the button is pressed.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class ResolutionWindow : BaseWindow
	{

		public ResolutionWindow()
		{
			
		}


		private Vector2 resolution;
		private bool fullScreen;

		private Vector2 size = new Vector2(200, 100);

		protected override Vector2 WindowSize()
		{
			return size;
		}
	
		protected override void DoStart()
		{
			// The starting values come from Screen.currentResolution, the display's resolution,
			// not from the window's size.
			resolution = new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);
			fullScreen = Screen.fullScreen;
		}
		protected override void PrintWindow()
		{
			GUILayout.BeginVertical();
			GUILayout.BeginHorizontal();
			GUILayout.Label("Width: ");
			// Stored in a float Vector2 but parsed as int, so a decimal typed in the box is ignored
			// rather than rounded.
			int parsedWidth;
			if (int.TryParse( GUILayout.TextArea( resolution.x.ToString()), out parsedWidth))
				resolution.x = parsedWidth;
			
			GUILayout.Label("Height: ");
			int parsedHeight;
			if (int.TryParse( GUILayout.TextArea( resolution.y.ToString()), out parsedHeight))
				resolution.y = parsedHeight;
			GUILayout.EndHorizontal();
			fullScreen = GUILayout.Toggle(fullScreen, "FullScreen");
			if(GUILayout.Button("Set Resolution"))
			{
				SetResolution();
			}
			GUILayout.EndVertical();
		}

		private void SetResolution()
		{
			// The casts cut off any fraction. The fields only ever receive int parse results or
			// the display's integer size, so nothing is lost here.
			Screen.SetResolution((int)resolution.x, (int)resolution.y, fullScreen);
		}
	}
}
