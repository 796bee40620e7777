using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Use for load simulation scene. Do not erase
/// </summary>
public class LoadSimScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
		SceneManager.LoadScene("SimulationScene",LoadSceneMode.Additive);	
	}
}
