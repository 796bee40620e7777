/*
 * Shows a localized title on a button that has no value to cycle: ApplyData reads the data as a
 * string title, localizes it and renames the object from it. The ParentComponent setter records
 * whether the parent can store parameters and logs when it cannot. RefreshData ignores its input.
 */
using TellaDor.Configuration;
using TellaDor.HUD;
using UnityEngine.UI;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HWID_ExerciseParamHUnselectableButton : HSelectionButton
    {
        protected bool _canStoreParams;
        protected ICanStoreParameters _storeParams;

        [Tooltip("Nombres/ids de los parametros que debe escuchar este componente para activar el metodo de cambio en los datos a mostrar")]
        public string[] ListenParametersIDs;

        ExerciseParam currentParameter;
        ExerciseParamValue currentParameterValue;
        int currentParamIndex;

        AbstractHComponent _ParentComponent;
        public override AbstractHComponent ParentComponent
        {
            get
            {
                return _ParentComponent;
            }
            set
            {
                _ParentComponent = value;

                _storeParams = value as ICanStoreParameters;
                _canStoreParams = _storeParams != null;

                if (!_canStoreParams)
                {
                    logger.Log("HWID_ExerciseParamHUnselectableButton cannot store parameters. Parent component doesn't implement ICanStoreParameters");
                }
            }
        }

        public override void ApplyData(object data)
        {
            // Data that is not a string becomes a null title here and is handed to the localizer
            // as such.
            string title = data as string;
            ButtonTitle.text = _localization.Get(title);
            this.gameObject.name = "Param_" + ButtonTitle.text;


        }
        /// <summary>
        /// The new static method hides object.ToString only for calls made through the class name
        /// and returns the full type name, "TellaDor.HUD.HWID_ExerciseParamHUnselectableButton".
        /// </summary>
        public static new string ToString()
        {
            return typeof(HWID_ExerciseParamHUnselectableButton).ToString();
        }
        public override void RefreshData(object data)
        {

        }
    }
}
