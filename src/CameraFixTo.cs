using UnityEngine;

public class CameraFixTo : MonoBehaviour {

	public Transform target;

    // Update is called once per frame
    void LateUpdate()
	{
		// Runs in LateUpdate to copy the target after it moved this frame; with no target the
		// camera stays put.
		if(target)
		{
			transform.position = target.position;
			transform.rotation = target.rotation;
		}
	}
}
