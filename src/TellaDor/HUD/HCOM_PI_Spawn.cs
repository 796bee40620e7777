/*
 * Drives a spawn-point selection panel for the instructor. InitializeComponent reads the
 * SPAWN_POINT exercise parameter, turns on the matching spawn toggle and records it as the first
 * entry of a two-entry selection history. ShowComponent and OnEnable attach OnClickPISelectable to
 * the eight spawn buttons and the optional front and back selectables, and attach OnNetError to
 * network errors; OnDisable detaches the same set. Clicks move the history forward. A SPAWN
 * network error turns the older recorded toggle back on.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HCOM_PI_Spawn : InstructorHComponent
    {
        /// <summary>
        /// Set by InitializeComponent and null before it, which is why OnEnable returns early until
        /// the component has been initialized.
        /// </summary>
        private HDES_PI_Spawn spawnDescriptor;

        /// <summary>
        /// Supplies the exercise parameters read for SPAWN_POINT.
        /// </summary>
        [Zenject.Inject] private IContextService _contextService;

        /// <summary>
        /// Raises onNetError. Subscribed in AddHandlers and unsubscribed in OnDisable.
        /// </summary>
        [Zenject.Inject] private INetworkMessageService networkMessageService;

        /// <summary>
        /// Holds at most two entries: First is the previous choice and Last is the newest. The
        /// preselected start point and OnClickPISelectable add to it.
        /// </summary>
        private LinkedList<Selectable> selectables = new LinkedList<Selectable>();
        /// <summary>
        /// Handlers are attached only after the base show has run.
        /// </summary>
        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);
            AddHandlers();
        }

        /// <summary>
        /// Each spawn button uses HCOM_PI_SpawnValue's event when that component is present, and
        /// otherwise HCOM_PI_Value's event. OnDisable makes the same choice, so every -= removes
        /// what the matching += added. Each spawn button must carry one of the two components.
        /// Front and back are wired only when assigned, and only through HCOM_PI_Value.
        /// </summary>
        private void AddHandlers()
        {
            if (ObjectUtil.IsNotNull(spawnDescriptor.Spawn1Button.GetComponent<HCOM_PI_SpawnValue>()))
                spawnDescriptor.Spawn1Button.GetComponent<HCOM_PI_SpawnValue>().OnClickPISelectable += OnClickPISelectable;
            else
                spawnDescriptor.Spawn1Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPISelectable;

            if (ObjectUtil.IsNotNull(spawnDescriptor.Spawn2Button.GetComponent<HCOM_PI_SpawnValue>()))
                spawnDescriptor.Spawn2Button.GetComponent<HCOM_PI_SpawnValue>().OnClickPISelectable += OnClickPISelectable;
            else
                spawnDescriptor.Spawn2Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPISelectable;

            if (ObjectUtil.IsNotNull(spawnDescriptor.Spawn3Button.GetComponent<HCOM_PI_SpawnValue>()))
                spawnDescriptor.Spawn3Button.GetComponent<HCOM_PI_SpawnValue>().OnClickPISelectable += OnClickPISelectable;
            else
                spawnDescriptor.Spawn3Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPISelectable;

            if (ObjectUtil.IsNotNull(spawnDescriptor.Spawn4Button.GetComponent<HCOM_PI_SpawnValue>()))
                spawnDescriptor.Spawn4Button.GetComponent<HCOM_PI_SpawnValue>().OnClickPISelectable += OnClickPISelectable;
            else
                spawnDescriptor.Spawn4Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPISelectable;

            if (ObjectUtil.IsNotNull(spawnDescriptor.Spawn5Button.GetComponent<HCOM_PI_SpawnValue>()))
                spawnDescriptor.Spawn5Button.GetComponent<HCOM_PI_SpawnValue>().OnClickPISelectable += OnClickPISelectable;
            else
                spawnDescriptor.Spawn5Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPISelectable;

            if (ObjectUtil.IsNotNull(spawnDescriptor.Spawn6Button.GetComponent<HCOM_PI_SpawnValue>()))
                spawnDescriptor.Spawn6Button.GetComponent<HCOM_PI_SpawnValue>().OnClickPISelectable += OnClickPISelectable;
            else
                spawnDescriptor.Spawn6Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPISelectable;

            if (ObjectUtil.IsNotNull(spawnDescriptor.Spawn7Button.GetComponent<HCOM_PI_SpawnValue>()))
                spawnDescriptor.Spawn7Button.GetComponent<HCOM_PI_SpawnValue>().OnClickPISelectable += OnClickPISelectable;
            else
                spawnDescriptor.Spawn7Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPISelectable;

            if (ObjectUtil.IsNotNull(spawnDescriptor.Spawn8Button.GetComponent<HCOM_PI_SpawnValue>()))
                spawnDescriptor.Spawn8Button.GetComponent<HCOM_PI_SpawnValue>().OnClickPISelectable += OnClickPISelectable;
            else
                spawnDescriptor.Spawn8Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPISelectable;

            if (ObjectUtil.IsNotNull(spawnDescriptor.SpawnFrontSelectable))
                spawnDescriptor.SpawnFrontSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPISelectable;

            if (ObjectUtil.IsNotNull(spawnDescriptor.SpawnBackSelectable))
                spawnDescriptor.SpawnBackSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPISelectable;
            // Only SPAWN errors act on the history (see OnNetError).
            networkMessageService.onNetError += OnNetError;
        }
        /// <summary>
        /// The values "1" to "8" map to Spawn1Button through Spawn8Button. Any other value, or a
        /// missing key, leaves the toggles and the history empty. Example: "3" turns on
        /// Spawn3Button's Toggle, and the history becomes [Spawn3]. That entry is then First, the
        /// state an early SPAWN error returns to.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            spawnDescriptor = (HDES_PI_Spawn)descriptor;
            string spawnPoint = string.Empty;
            if (_contextService.CurrentExerciseParameteres.TryGetValue("SPAWN_POINT", out spawnPoint))
            {
                switch (spawnPoint)
                {
                    case "1":
                        spawnDescriptor.Spawn1Button.GetComponent<Toggle>().isOn = true; selectables.AddLast(spawnDescriptor.Spawn1Button.GetComponent<Toggle>()); break;
                    case "2":
                        spawnDescriptor.Spawn2Button.GetComponent<Toggle>().isOn = true; selectables.AddLast(spawnDescriptor.Spawn2Button.GetComponent<Toggle>()); break;
                    case "3":
                        spawnDescriptor.Spawn3Button.GetComponent<Toggle>().isOn = true; selectables.AddLast(spawnDescriptor.Spawn3Button.GetComponent<Toggle>()); break;
                    case "4":
                        spawnDescriptor.Spawn4Button.GetComponent<Toggle>().isOn = true; selectables.AddLast(spawnDescriptor.Spawn4Button.GetComponent<Toggle>()); break;
                    case "5":
                        spawnDescriptor.Spawn5Button.GetComponent<Toggle>().isOn = true; selectables.AddLast(spawnDescriptor.Spawn5Button.GetComponent<Toggle>()); break;
                    case "6":
                        spawnDescriptor.Spawn6Button.GetComponent<Toggle>().isOn = true; selectables.AddLast(spawnDescriptor.Spawn6Button.GetComponent<Toggle>()); break;
                    case "7":
                        spawnDescriptor.Spawn7Button.GetComponent<Toggle>().isOn = true; selectables.AddLast(spawnDescriptor.Spawn7Button.GetComponent<Toggle>()); break;
                    case "8":
                        spawnDescriptor.Spawn8Button.GetComponent<Toggle>().isOn = true; selectables.AddLast(spawnDescriptor.Spawn8Button.GetComponent<Toggle>()); break;
                }
            }
        }

        /// <summary>
        /// With an empty history there is nothing to restore, so the error is ignored.
        /// </summary>
        private void OnNetError(NetError obj)
        {
            if (obj == NetError.SPAWN && selectables.Count > 0)
            {
                RestorePreviousState();
            }
        }




        /// <summary>
        /// Example: the history [A, B] becomes [A] because First differs from Last, and A's toggle
        /// is switched back on. With [A] alone, or [A, A], nothing is removed and A is turned on
        /// again. Turning the toggle on here does not add to the history, because only click events
        /// call OnClickPISelectable.
        /// </summary>
        private void RestorePreviousState()
        {
            Selectable previousSelectable = selectables.First();
            if (ObjectUtil.IsNotNull(selectables.Last()) && previousSelectable != selectables.Last())
                selectables.RemoveLast();
            if (previousSelectable.GetComponent<Toggle>())
                previousSelectable.GetComponent<Toggle>().isOn = true;
        }

        /// <summary>
        /// Keeps at most two entries by dropping the oldest before appending. Example: [A, B] plus
        /// a click on C gives [B, C], and [A] plus B gives [A, B]. Null selectables are ignored.
        /// </summary>
        private void OnClickPISelectable(Selectable obj)
        {
            if (obj != null)
            {
                if (selectables.Count > 1)
                    selectables.RemoveFirst();
                selectables.AddLast(obj);
                // Selectables without a Toggle, such as the front and back buttons, may be
                // recorded without any visual change.
                if (obj.GetComponent<Toggle>())
                    obj.GetComponent<Toggle>().isOn = true;
            }
        }

        /// <summary>
        /// Before InitializeComponent there are no descriptor buttons to wire, so nothing is
        /// attached.
        /// </summary>
        private void OnEnable()
        {
            if (spawnDescriptor == null) return;
            OnDisable(); // drops handlers still attached (panel set up while inactive), so none is added twice
            AddHandlers();
        }

        /// <summary>
        /// Removing a delegate that is not attached is a no-op for C# events, so calling this from
        /// OnEnable when no handlers are attached is harmless.
        /// </summary>
        private void OnDisable()
        {
            if (ObjectUtil.IsNotNull(spawnDescriptor.Spawn1Button.GetComponent<HCOM_PI_SpawnValue>()))
                spawnDescriptor.Spawn1Button.GetComponent<HCOM_PI_SpawnValue>().OnClickPISelectable -= OnClickPISelectable;
            else
                spawnDescriptor.Spawn1Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPISelectable;

            if (ObjectUtil.IsNotNull(spawnDescriptor.Spawn2Button.GetComponent<HCOM_PI_SpawnValue>()))
                spawnDescriptor.Spawn2Button.GetComponent<HCOM_PI_SpawnValue>().OnClickPISelectable -= OnClickPISelectable;
            else
                spawnDescriptor.Spawn2Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPISelectable;

            if (ObjectUtil.IsNotNull(spawnDescriptor.Spawn3Button.GetComponent<HCOM_PI_SpawnValue>()))
                spawnDescriptor.Spawn3Button.GetComponent<HCOM_PI_SpawnValue>().OnClickPISelectable -= OnClickPISelectable;
            else
                spawnDescriptor.Spawn3Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPISelectable;

            if (ObjectUtil.IsNotNull(spawnDescriptor.Spawn4Button.GetComponent<HCOM_PI_SpawnValue>()))
                spawnDescriptor.Spawn4Button.GetComponent<HCOM_PI_SpawnValue>().OnClickPISelectable -= OnClickPISelectable;
            else
                spawnDescriptor.Spawn4Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPISelectable;

            if (ObjectUtil.IsNotNull(spawnDescriptor.Spawn5Button.GetComponent<HCOM_PI_SpawnValue>()))
                spawnDescriptor.Spawn5Button.GetComponent<HCOM_PI_SpawnValue>().OnClickPISelectable -= OnClickPISelectable;
            else
                spawnDescriptor.Spawn5Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPISelectable;

            if (ObjectUtil.IsNotNull(spawnDescriptor.Spawn6Button.GetComponent<HCOM_PI_SpawnValue>()))
                spawnDescriptor.Spawn6Button.GetComponent<HCOM_PI_SpawnValue>().OnClickPISelectable -= OnClickPISelectable;
            else
                spawnDescriptor.Spawn6Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPISelectable;

            if (ObjectUtil.IsNotNull(spawnDescriptor.Spawn7Button.GetComponent<HCOM_PI_SpawnValue>()))
                spawnDescriptor.Spawn7Button.GetComponent<HCOM_PI_SpawnValue>().OnClickPISelectable -= OnClickPISelectable;
            else
                spawnDescriptor.Spawn7Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPISelectable;

            if (ObjectUtil.IsNotNull(spawnDescriptor.Spawn8Button.GetComponent<HCOM_PI_SpawnValue>()))
                spawnDescriptor.Spawn8Button.GetComponent<HCOM_PI_SpawnValue>().OnClickPISelectable -= OnClickPISelectable;
            else
                spawnDescriptor.Spawn8Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPISelectable;

            if (ObjectUtil.IsNotNull(spawnDescriptor.SpawnFrontSelectable))
                spawnDescriptor.SpawnFrontSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPISelectable;

            if (ObjectUtil.IsNotNull(spawnDescriptor.SpawnBackSelectable))
                spawnDescriptor.SpawnBackSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPISelectable;

            if (ObjectUtil.IsNotNull(networkMessageService))
                networkMessageService.onNetError -= OnNetError;

        }
    }
}
