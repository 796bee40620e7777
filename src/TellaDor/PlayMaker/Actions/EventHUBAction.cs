/*
 * PlayMaker action that, on entering its state, casts the FSM object variable to a
 * ScriptableObject and publishes it through the injected event hub.
 */
namespace TellaDor.PlayMaker.Actions
{
	using HutongGames.PlayMaker;
	using TellaDor.ZMS;
	using UnityEngine;
	using Zenject;

	[ActionCategory("SMK Event HUB")]
	public class EventHUBAction : FsmStateAction
	{
		[Inject]
		IEventHUB eventHUB;

		public FsmObject message;

		public EventHUBAction ()
		{
		}

		public override void OnEnter ()
		{
			base.OnEnter ();
			eventHUB.Publish<ScriptableObject> ((ScriptableObject)message.Value);
		}
	}
}
