/*
 * A singleton that polls its registered WS objects every half second. Each one whose CheckResponse
 * returns true is dropped from the static list, so remainingTask and ToString count only those
 * still pending. Polling starts in Start and loops for the object's lifetime.
 */
using UnityEngine;
using System.Collections.Generic;

public class WSManager : MonoSingleton<WSManager>
{
	/// <summary>
	/// Static, so registrations are shared across any instances of the manager.
	/// </summary>
	static List<WS> m_WSs = new List<WS>();
	const float m_UpdateDelay = 0.5f;
	
	#region Public Functions
	
	public override void Init ()
	{
		if(!MonoSingleton<WSManager>.Instance)
		{
			DontDestroyOnLoad (gameObject);
		}
	}
	
	void Start()
	{
		StartCoroutine(UpdateCoroutine());
	}
	
	public void Register(WS ws)
	{
		m_WSs.Add (ws);
	}
		
	public int remainingTask { get { return m_WSs.Count; } }
	
	#endregion
	
	#region Class Coroutines
	
	System.Collections.IEnumerator UpdateCoroutine()
	{
		while(true)
		{
			// Finished items are collected first and removed after the scan, so the list is not
			// changed while it is being indexed.
			List<WS> wssToDelete = new List<WS>();
			
			for( int i = 0; i < m_WSs.Count; i ++ )
			{
				if( m_WSs[i].CheckResponse() )
				{
					wssToDelete.Add (m_WSs[i]);
				}
			}
			
			for( int i = 0; i < wssToDelete.Count; i ++ )
			{
				if(m_WSs.Contains(wssToDelete[i]))
				{
					m_WSs.Remove(wssToDelete[i]);
				}
			}
			yield return new WaitForSeconds(m_UpdateDelay);
		}
	}
	
	#endregion
	
	public override string ToString ()
	{
		return "[WSManager] Pending elements:" + m_WSs.Count;
	}
}
