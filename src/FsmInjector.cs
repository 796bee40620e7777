/*
 * When Zenject calls Inject, each action in every state of the attached PlayMakerFSM is injected
 * from that same container.
 */
using UnityEngine;
using Zenject;
using HutongGames.PlayMaker;
[RequireComponent(typeof(PlayMakerFSM))]
public class FsmInjector : MonoBehaviour {

	[Inject]
	void Inject(DiContainer container)
	{
		PlayMakerFSM fsm = GetComponent<PlayMakerFSM>();
		Fsm sm = fsm.Fsm;
		foreach(var state in sm.States)
		{
			foreach(var action in state.Actions)
			{
				container.Inject(action);
			}
		}
	}
}
