/*
 * Drives a main menu panel that polls user-level environment variables to show an update alert and
 * an updater status line. InitializeComponent sets up the buttons and then starts two endless
 * coroutines: one copies UpdaterState into the status text every 4 seconds, and the other reads
 * latestVersion and restartWhenReady every 10 seconds. When a version is present, a flashing
 * coroutine reveals the update button and rewires explicit navigation among the login,
 * configuration and update buttons. When the version clears, HideAlert stops that coroutine and
 * reapplies the initial layout, with animRoutineRunning shared between these routines.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Timers;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections;
using Zenject;
using Rewired;


namespace TellaDor.HUD
{
	public class HCOM_MainMenu : AbstractHComponent
	{
		private const string LOG_TAG = "HCOM_MainMenu";	
		////////////////////////////////////GENERAL SECTION /////////////////////////////////////////
		private HDES_MainMenu mainMenuDescriptor;
		private TellaDor.Configuration.IConfiguration _configuration;
		protected IEnumerator animRoutine;
		protected IEnumerator hideRoutine;
		protected IEnumerator generalRoutine;
		protected IEnumerator stateInfoRoutine;
		private string lastVersionID;
		/// <summary>
		/// Set true when the flashing coroutine begins and false by InitializationGUIComponentes;
		/// CheckForUpdate reads it so it starts at most one flashing routine and only calls
		/// HideAlert while one is active.
		/// </summary>
		private bool animRoutineRunning;
		private Atlas atlas;

		public HCOM_MainMenu () {}

		[Inject]
		void Initialize(TellaDor.Configuration.IConfiguration configuration)
		{
			this._configuration = configuration;
			// The atlas may be null here; InitializationGUIComponentes restyles the lone login
			// button only when it is not.
			this.atlas = _guiService.GetAtlas ("HUD_ComponentsAtlas.asset", null);
		}
		
		//Show component for data
		public override void ShowComponent(System.Object screenData)
		{
		}

		/// <summary>
		/// The descriptor must be assigned before InitializationGUIComponentes reads its buttons,
		/// and the polling coroutines start only after that layout is in place.
		/// </summary>
		public override void InitializeComponent(TellaDor.HUD.IHScreen screen, TellaDor.HUD.IHComponentDescriptor descriptor)
		{
			base.InitializeComponent(screen, descriptor);
			this.mainMenuDescriptor = (HDES_MainMenu)descriptor;
			InitializationGUIComponentes();

			generalRoutine = CheckForUpdate(10.0f);
			StartCoroutine (generalRoutine);

			stateInfoRoutine = ReloadStateInfo (4.0f);
			StartCoroutine (stateInfoRoutine);
		}

		private void ShowUpdateQuestionPopup()
		{
		}

		private void InitializationGUIComponentes()
		{
			animRoutineRunning = false;
			this.mainMenuDescriptor.updateButton.interactable = false;
			this.mainMenuDescriptor.updateButton.gameObject.SetActive(false);
			// Navigation is a struct, so assigning it to a button copies it; the same value can
			// then be edited for the next button without changing the earlier one.
			UnityEngine.UI.Navigation newNavigation = new UnityEngine.UI.Navigation();
			newNavigation.mode = UnityEngine.UI.Navigation.Mode.Explicit;
			// With configuration params, login and configuration point at each other both up and
			// down, forming a two-item loop; otherwise login navigates to itself and the
			// configuration button is hidden.
			if (ObjectUtil.IsNotNull(_configuration.ProductModel.ConfigurationParams) && _configuration.ProductModel.ConfigurationParams.Length > 0) {
				newNavigation.selectOnDown = this.mainMenuDescriptor.configurationButton.GetComponent<UnityEngine.UI.Button>();
				newNavigation.selectOnUp = this.mainMenuDescriptor.configurationButton.GetComponent<UnityEngine.UI.Button>();
				this.mainMenuDescriptor.loginButton.navigation = newNavigation;
				newNavigation.selectOnDown = this.mainMenuDescriptor.loginButton.GetComponent<UnityEngine.UI.Button>();
				newNavigation.selectOnUp = this.mainMenuDescriptor.loginButton.GetComponent<UnityEngine.UI.Button>();
				this.mainMenuDescriptor.configurationButton.navigation = newNavigation;
				this.mainMenuDescriptor.configurationButton.gameObject.SetActive(true); ;
				this.mainMenuDescriptor.configurationButton.interactable = true;
			} else {
				newNavigation.selectOnDown = this.mainMenuDescriptor.loginButton.GetComponent<UnityEngine.UI.Button>();
				newNavigation.selectOnUp = this.mainMenuDescriptor.loginButton.GetComponent<UnityEngine.UI.Button>();
				this.mainMenuDescriptor.loginButton.navigation = newNavigation;
				if (this.atlas != null) {
					HSelectionButton.ChangeSprite (this.mainMenuDescriptor.loginButton.GetComponent<UnityEngine.UI.Button>(), BUTTON_POSITION_SPRITE.ALONE, this.atlas);
				}
				this.mainMenuDescriptor.configurationButton.gameObject.SetActive(false); ;
				this.mainMenuDescriptor.configurationButton.interactable = false;
			}

			// A zero duration makes the warning title transparent immediately; only the flashing
			// routine brings it back.
			this.mainMenuDescriptor.warningTitle.CrossFadeAlpha(0.0f, 0.0f, true);
			
			// Initial focus goes to login, so keyboard or gamepad navigation starts there.
			EventSystem.current.SetSelectedGameObject (this.mainMenuDescriptor.loginButton.gameObject);
		}

		private IEnumerator ReloadStateInfo(float timeInterval)
		{
			while (true) {
				try
				{
					// Re-read on every pass so the text follows whatever the updater writes; a
					// failed read is logged and polling simply continues next interval.
					this.mainMenuDescriptor.statusInfoDownload.text = Environment.GetEnvironmentVariable("UpdaterState", EnvironmentVariableTarget.User);
				}catch{
					logger.LogError(LOG_TAG, "Environment.GetEnvironmentVariable(UpdaterState, EnvironmentVariableTarget.User)");
				}
				yield return new WaitForSeconds(timeInterval);
			}
		}

		private IEnumerator CheckForUpdate(float timeInterval)
		{
			while(true){
				try{
					lastVersionID = Environment.GetEnvironmentVariable("latestVersion", EnvironmentVariableTarget.User);
					// The value must match bool's ToString output exactly ("True"); in that case
					// UserAuthorization is written as "True" before the application quits.
					if (true.ToString().Equals(Environment.GetEnvironmentVariable("restartWhenReady", EnvironmentVariableTarget.User)))
					{
						Environment.SetEnvironmentVariable("UserAuthorization", true.ToString(), EnvironmentVariableTarget.User);
						Application.Quit();
					}
					// Both an unset variable and the literal "empty" mean no update, so e.g.
					// latestVersion changing to "empty" while flashing triggers HideAlert on the
					// next poll.
					if(lastVersionID != null && !lastVersionID.Equals("empty"))
					{
						if (!animRoutineRunning)
						{
						animRoutine = DisplayFlashingAlert(0.5f);
						StartCoroutine(animRoutine);
						}
					}
					else if (animRoutineRunning) HideAlert();
				}catch{
					logger.LogError(LOG_TAG, "Error in get/set from Environment variables");
				}
				yield return new WaitForSeconds(timeInterval);
			}
		}

		private IEnumerator DisplayFlashingAlert(float timeInterval)
		{
			animRoutineRunning = true;
			this.mainMenuDescriptor.updateButton.interactable = true;
			this.mainMenuDescriptor.updateButton.gameObject.SetActive(true);
			UnityEngine.UI.Navigation newNavigation = new UnityEngine.UI.Navigation();
			newNavigation.mode = UnityEngine.UI.Navigation.Mode.Explicit;
			// With configuration, down-navigation cycles login, configuration, update, then back
			// to login, and up-navigation runs the reverse; without it, login and update simply
			// point at each other.
			if (ObjectUtil.IsNotNull(_configuration.ProductModel.ConfigurationParams) && _configuration.ProductModel.ConfigurationParams.Length > 0) {
				newNavigation.selectOnDown = this.mainMenuDescriptor.configurationButton.GetComponent<UnityEngine.UI.Button>();
				newNavigation.selectOnUp = this.mainMenuDescriptor.updateButton.GetComponent<UnityEngine.UI.Button>();
				this.mainMenuDescriptor.loginButton.navigation = newNavigation;
				newNavigation.selectOnDown = this.mainMenuDescriptor.updateButton.GetComponent<UnityEngine.UI.Button>();
				newNavigation.selectOnUp = this.mainMenuDescriptor.loginButton.GetComponent<UnityEngine.UI.Button>();
				this.mainMenuDescriptor.configurationButton.navigation = newNavigation;
				newNavigation.selectOnDown = this.mainMenuDescriptor.loginButton.GetComponent<UnityEngine.UI.Button>();
				newNavigation.selectOnUp = this.mainMenuDescriptor.configurationButton.GetComponent<UnityEngine.UI.Button>();
				this.mainMenuDescriptor.updateButton.navigation = newNavigation;
			} else {
				newNavigation.selectOnDown = this.mainMenuDescriptor.updateButton.GetComponent<UnityEngine.UI.Button>();
				newNavigation.selectOnUp = this.mainMenuDescriptor.updateButton.GetComponent<UnityEngine.UI.Button>();
				this.mainMenuDescriptor.loginButton.navigation = newNavigation;
				newNavigation.selectOnDown = this.mainMenuDescriptor.loginButton.GetComponent<UnityEngine.UI.Button>();
				newNavigation.selectOnUp = this.mainMenuDescriptor.loginButton.GetComponent<UnityEngine.UI.Button>();
				this.mainMenuDescriptor.updateButton.navigation = newNavigation;
			}

			float alpha = 1.0f;
			EventSystem.current.SetSelectedGameObject (this.mainMenuDescriptor.loginButton.gameObject);
			// Alpha toggles 1, 0, 1, … every timeInterval, so with 0.5 seconds the title blinks on
			// a one-second cycle; the loop never exits and ends only through StopCoroutine in
			// HideAlert.
			while (true) {
				this.mainMenuDescriptor.warningTitle.CrossFadeAlpha(alpha, 0.0f, true);
				yield return new WaitForSeconds(timeInterval);
				alpha = (alpha == 1.0f) ? 0.0f : 1.0f;
			}
		}

		private void HideAlert(){
			// Reinitializing resets animRoutineRunning to false, hides the update button and
			// clears the title, so a later detected version starts a fresh flashing routine.
			if (animRoutine != null) StopCoroutine (animRoutine);
			InitializationGUIComponentes ();
		}

	}
}
