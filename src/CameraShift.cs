/*
 * Shifts a camera's perspective view sideways or vertically without moving the camera. It rebuilds
 * an off-centre projection matrix every LateUpdate, in edit mode as well, and restores the default
 * projection when disabled.
 */
using UnityEngine;


[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class CameraShift : MonoBehaviour {

	private Camera m_camera;
	/// <summary>
	/// Measured in half-widths and half-heights of the near plane: offset.x = 1 gives left = -2l
	/// and right = 0.
	/// </summary>
	public Vector2 offset = Vector2.zero;

	void OnEnable()
	{
		m_camera = GetComponent<Camera>();
	}

	void OnDisable()
	{
		// Returns the camera to deriving its projection from field of view and aspect; otherwise
		// the last custom matrix stays in place.
		m_camera.ResetProjectionMatrix();
	}

	// Update is called once per frame
	void LateUpdate()
	{
		SetPerspectiveOffset(m_camera, offset);
	}

	private static void SetPerspectiveOffset(Camera cam, Vector2 perspectiveOffset)
	{
		// t is the tangent of half the vertical field of view, so 60 degrees gives about 0.577; b
		// and l are then the half-height and half-width of the near plane.
		float t = Mathf.Tan((cam.fieldOfView * 0.5f) * Mathf.Deg2Rad);
		float r = t * cam.aspect;
		
		float n = cam.nearClipPlane;
		float b = n * t;
		float l = n * r;
		
		float x = perspectiveOffset.x * l;
		float y = perspectiveOffset.y * b;
		
		float left   = -l - x;
		float right  =  l - x;
		float bottom = -b - y;
		float top    =  b - y;
		
		cam.projectionMatrix = PerspectiveOffCenter(left, right, bottom, top, cam.nearClipPlane, cam.farClipPlane);
	}

	/// <summary>
	/// Builds the standard OpenGL-style frustum matrix from the near-plane bounds.
	/// </summary>
	private static Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far) {
		float x = 2.0f * near / (right - left);
		float y = 2.0f * near / (top - bottom);
		float a = (right + left) / (right - left);
		float b = (top + bottom) / (top - bottom);
		float c = -(far + near) / (far - near);
		float d = -(2.0f * far * near) / (far - near);
		float e = -1.0f;
		Matrix4x4 m = new Matrix4x4();
		m[0, 0] = x;  m[0, 1] = 0;  m[0, 2] = a;  m[0, 3] = 0;
		m[1, 0] = 0;  m[1, 1] = y;  m[1, 2] = b;  m[1, 3] = 0;
		m[2, 0] = 0;  m[2, 1] = 0;  m[2, 2] = c;  m[2, 3] = d;
		m[3, 0] = 0;  m[3, 1] = 0;  m[3, 2] = e;  m[3, 3] = 0;
		return m;
	}
}
