using UnityEngine;

public class ApplicationCursor : MonoBehaviour
{
	public bool lockCursor;
	public bool showCursor = true;

	void OnEnable()
	{
		// trying to make worl behavior
		// for unity editor breack lock cursor
		// to debug metohds
		if(!Application.isEditor)
		{
			Cursor.visible = showCursor;
			Cursor.lockState = lockCursor ? CursorLockMode.Locked : CursorLockMode.None;
		}
	}
}
