/*
 * Screen that, after each base show, gathers the child components able to show messages and passes
 * every ShowMessage and HideMessage call on to all of them, in the order they were gathered.
 * Before the first ShowScreen the list is empty, so these calls do nothing.
 */
using TellaDor.Services;
using TellaDor.Services.VR;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
	public abstract class AbstractHScreenWithMessagingSupport: AbstractHScreen, ICanShowMessages
	{
		/// <summary>
		/// Filled only by ShowScreen; entries are appended without duplicates and are not removed
		/// here.
		/// </summary>
		protected System.Collections.Generic.List<AbstractHComponentWithMessagingSupport> componentsThatCanShowMessages = new System.Collections.Generic.List<AbstractHComponentWithMessagingSupport>();

		public override void InitializeScreen ()
		{
			base.InitializeScreen();
		}

		/// <summary>
		/// An empty background material name is returned unless a subclass overrides it.
		/// </summary>
		public override string GetMaterialBackgroundName()
		{
			return string.Empty;
		}

		public override void ShowScreen(object screenData)
		{
			base.ShowScreen(screenData);
			// This runs after the base call, so handlers created there are found too. The list is
			// never cleared, so components already in it are skipped on repeated shows.
			var components = transform.GetComponentsInChildren<AbstractHComponentWithMessagingSupport>();
			for (int i = 0; i < components.Length; i++)
			{
				if (components[i] != null && !componentsThatCanShowMessages.Contains(components[i]))
					componentsThatCanShowMessages.Add(components[i]);
			}
		}

		public void ShowMessage()
		{
			for (int i = 0; i < componentsThatCanShowMessages.Count; i++)
			{
				componentsThatCanShowMessages[i].ShowMessage();
			}
		}

		public void ShowMessage(string message)
		{
			for (int i = 0; i < componentsThatCanShowMessages.Count; i++)
			{
				componentsThatCanShowMessages[i].ShowMessage(message);
			}
		}

		public void ShowMessage(IHUDMessage message)
		{
			for (int i = 0; i < componentsThatCanShowMessages.Count; i++)
			{
				componentsThatCanShowMessages[i].ShowMessage(message);
			}
		}

		public void HideMessage()
		{
			for (int i = 0; i < componentsThatCanShowMessages.Count; i++)
			{
                componentsThatCanShowMessages[i].HideMessage();
			}
		}
	}
}
