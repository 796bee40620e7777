/*
 * Places a camera at the first viewpoint transform and registers with MetaServer. Once a second it
 * checks whether the selected viewpoint is hidden from this object by Road or Obstacle geometry.
 * If it is, the check steps through the viewpoints in order, wrapping round, until one has a clear
 * line of sight or all have been tried. It also switches the camera's AudioListener on or off.
 */
using UnityEngine;

public class CamerasManager : MonoBehaviour
{

	public Transform[] m_CameraPositions;
	public Camera m_Camera;
	public int m_SelectedCamera;
	private int m_LastCamera;
	private float m_liftSpeed = 10f;
	TVisionMode mode;

	//Camaras de Retrovisores
	public GameObject CameraRetrovisorIzq;
	public GameObject CameraRetrovisorDer;
	public bool _retrovisores = false;

	private int[] layers;
	private int input;
	private bool inputReset = true;

	void Start()
	{
		// Needs at least one entry in m_CameraPositions.
		m_Camera.transform.position = m_CameraPositions [0].transform.position;
		m_Camera.transform.rotation = m_CameraPositions [0].transform.rotation;
		MetaServer.AddServer(typeof(CamerasManager), this);
		layers = new int[2];
		layers[0] = LayerMask.NameToLayer("Road");
		layers[1] = LayerMask.NameToLayer("Obstacle");
		InvokeRepeating("CheckCameraValid", 1f, 1f);
	}

	void OnDestroy()
	{
		MetaServer.RemoveServer(typeof(CamerasManager), this);
		CancelInvoke("CheckCameraValid");
	}

	private bool CheckCameraValid()
	{

		// Wraps an out-of-range index back to 0 before the first raycast.
		if(m_SelectedCamera >= m_CameraPositions.Length)
		{
			m_SelectedCamera = 0;
		}
		bool result = true;
		Transform t = m_CameraPositions[m_SelectedCamera];
		float distance = (t.position - transform.position).magnitude;

		result = Physics.Raycast(transform.position, t.position - transform.position, distance, MeshServer.Layer2Mask(layers));
		bool all = false;
		int ini = m_SelectedCamera;
		// A hit means the view is blocked. With three viewpoints, selected 1 blocked and 2 clear,
		// the loop stops at 2; it also stops on returning to the starting index.
		while(result && !all)
		{
			Debug.DrawRay(this.transform.position, this.transform.position - t.position, Color.white, 15f);
			m_SelectedCamera++;
			if(m_SelectedCamera >= m_CameraPositions.Length)
			{
				m_SelectedCamera = 0;
			}
			t = m_CameraPositions[m_SelectedCamera];
			distance = (transform.position - t.position).magnitude;
			result = Physics.Raycast(transform.position, t.position - transform.position, distance, MeshServer.Layer2Mask(layers));
			if(m_SelectedCamera == ini)
			{
				all = true;
			}
		}
		// True means the viewpoint left selected is still blocked.
		return result;
	}


	//manejo de audio de camara dentro o fuera del vehiculo
	public void SetAudioSource(bool b)
	{
		// Expects an AudioListener on the camera.
		m_Camera.GetComponent<AudioListener>().enabled = b;
	}

	private void ResetInput()
	{
		inputReset = true;
	}
}
