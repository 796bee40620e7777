/*
 * Handles a click on one spawn button. It asks the spawn point service to spawn at the
 * descriptor's index, then raises OnClickPISelectable with this object's Selectable.
 */
using System;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace TellaDor.HUD
{
    public class HCOM_PI_SpawnValue : AbstractHComponent, IPointerClickHandler
    {
        [Zenject.Inject] private ISpawnPointService spawnService;

        /// <summary>
        /// Null when the descriptor is not an HDES_PI_SpawnValue, because the cast uses as.
        /// </summary>
        private HDES_PI_SpawnValue piDescriptor;

        public event Action<Selectable> OnClickPISelectable;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            piDescriptor = descriptor as HDES_PI_SpawnValue;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The spawn request is sent before listeners are told of the click.
            spawnService.SpawnAt(piDescriptor.SpawnPointIndex);
            if(OnClickPISelectable != null)
                OnClickPISelectable.Invoke(GetComponent<Selectable>());
        }

        public override void ShowComponent(object screenData)
        {
        }
    }
}
