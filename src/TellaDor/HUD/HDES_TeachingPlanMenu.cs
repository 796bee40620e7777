/*
 * Holds the teaching plan's vertical grid and the list of parameter IDs that this component reacts
 * to.
 */
using TellaDor.Configuration;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
namespace TellaDor.HUD
{
    public class HDES_TeachingPlanMenu : AbstractHComponentDescriptor
    {
        public VerticalLayoutGroup GridGameObject;

        [Tooltip("Nombres/ids de los parametros que debe escuchar este componente para activar el metodo de cambio en los datos a mostrar")]
        public string[] ListenParametersIDs;
    }
}
