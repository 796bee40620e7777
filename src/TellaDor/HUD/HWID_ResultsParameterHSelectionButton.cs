/*
 * Shows either a results parameter or one of its values on a HUD selection button, and publishes
 * the shown item on the event hub. ApplyData picks the mode by the data's runtime type: a
 * ResultsParam selects first-level mode and is published at once, while a ResultsParamValue
 * selects second-level mode. Selecting republishes the current item, and clicking a first-level
 * button publishes that parameter's value array.
 */
using System;
using TellaDor.Configuration;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
	public class HWID_ResultsParameterHSelectionButton: HSelectionButton
	{

		[Inject]
		protected TellaDor.Services.IContextService _context;

		[Tooltip("Nombres/ids de los parametros que debe escuchar este componente para activar el metodo de cambio en los datos a mostrar")]
		public string[] ListenParametersIDs;
		ResultsParam _currentParameter;
		ResultsParamValue _currentParameterValue;
		/// <summary>
		/// False for parameter mode and true for value mode; ProcessOnSelect and ProcessOnClick
		/// branch on it.
		/// </summary>
		bool _menuLevel2;
		AbstractHComponent _ParentComponent;
		public HWID_ResultsParameterHSelectionButton ()
		{
		}


		override public AbstractHComponent ParentComponent
		{
			get{return _ParentComponent;}
			set{_ParentComponent = value;}
		}

		/// <summary>
		/// Non-null data of any other type is ignored, so the previous mode and item stay in place.
		/// </summary>
		override public void ApplyData (object data)
		{
			if (data == null)
			{
				logger.LogError (logTag, "Component HWID_ResultsParameterHSelectionButton doesn't support data type " +
				"[null]");
				return;
			}

			if (data is ResultsParam) {
					_menuLevel2 = false;
					var da = data as ResultsParam;				
					this.SetValue (da);
			} else if (data is ResultsParamValue) {
					_menuLevel2 = true;
					var da = data as ResultsParamValue;		
					this.SetValues (da);
			}
		}
			
		public override void ProcessOnSelect(){

			if (!_menuLevel2) {
				eventHUB.Publish<ResultsParam> (_currentParameter);
			} else {
				eventHUB.Publish<ResultsParamValue> (_currentParameterValue);
			}

		}
		public override void ProcessOnClick(){

			// Clicks in value mode, or on a parameter with an empty Values array, publish nothing.
			if (!_menuLevel2 && _currentParameter.Values.Length > 0) {
				eventHUB.Publish<ResultsParamValue[]> (_currentParameter.Values);
			}

		}

		protected void SetValue(ResultsParam td){
			_currentParameter = td;
			eventHUB.Publish<ResultsParam> (_currentParameter);
			this.ButtonTitle.text = _localization.Get (_currentParameter.Title);
			this.gameObject.name = "Param_" + ButtonTitle.text;
			// A null value is shown as "0".
			if (ObjectUtil.IsNotNull (_currentParameter.value)) {
				SelectionValueLabel.text = _currentParameter.value;
			} else {
				SelectionValueLabel.text = "0";
			}			

			Color _color = new Color();
			// The parsed color tints both the title and the value label.
			ColorUtility.TryParseHtmlString (_currentParameter.Color, out _color);
			ButtonTitle.color = _color;
			SelectionValueLabel.color = _color;

		}
		protected void SetValues(ResultsParamValue td){
			_currentParameterValue = td;
			this.ButtonTitle.text = _localization.Get (_currentParameterValue.Title);
			this.gameObject.name = "Param_" + ButtonTitle.text;
			// Statistics values show only the localized text; any other value gets an "x" prefix,
			// so a value localizing to "3" shows "x3".
			if (ObjectUtil.IsNotNull (_currentParameterValue.Category) &&  _currentParameterValue.Category.Equals("RESULTS_STATISTICS")) {
				SelectionValueLabel.text = _localization.Get (_currentParameterValue.Value);
			}
			else{
				SelectionValueLabel.text = "x" + _localization.Get (_currentParameterValue.Value);
			}

		}


		new public static string ToString(){
			return typeof(HWID_ResultsParameterHSelectionButton).ToString ();
		}

		/// <summary>
		/// Empty, so refreshing leaves the button as it is.
		/// </summary>
		public override void RefreshData (object data)
		{
		}

	}
}
