/*
 * Quits the application on an Escape key press when an enabled platform toggle matches its
 * platform flag, which OnEnable sets for desktop.
 */
using UnityEngine;

public class ApplicationQuit : MonoBehaviour {

	private bool m_isDesktop;
	private bool m_isMobile;

	public bool desktop = true;
	public bool mobile = true;

	void OnEnable()
	{
		m_isDesktop = true;
	}

	void Update()
	{
		if(
			   ((desktop && m_isDesktop) || (mobile && m_isMobile))
			   && Input.GetKeyDown(KeyCode.Escape))
			{
				Application.Quit();
			}
	}
}
