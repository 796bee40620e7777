using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TellaDor.HUD
{
    /// <summary>
    /// Input side of the embedded web page on the instructor panel: a press on the page enters it
    /// (EnterSocratesWeb), a press anywhere outside it leaves it (ExitSocratesWeb), so the panel can
    /// keep typing on the page away from the simulator's keyboard map.
    /// </summary>
    public class SMKBrowserUI : MonoBehaviour, IPointerDownHandler
    {
        public event Action EnterSocratesWeb;
        public event Action ExitSocratesWeb;

        private bool _inWeb;
        private bool _pressedOnWeb;

        public void OnPointerDown(PointerEventData eventData)
        {
            _pressedOnWeb = true;
            if (!_inWeb)
            {
                _inWeb = true;
                if (EnterSocratesWeb != null)
                    EnterSocratesWeb();
            }
        }

        /// <summary>
        /// The page's own press is handled before the late update, so a press seen here that did
        /// not reach the page was made outside it.
        /// </summary>
        private void LateUpdate()
        {
            if (_inWeb && !_pressedOnWeb && Input.GetMouseButtonDown(0))
            {
                _inWeb = false;
                if (ExitSocratesWeb != null)
                    ExitSocratesWeb();
            }
            _pressedOnWeb = false;
        }

        private void OnDisable()
        {
            if (_inWeb)
            {
                _inWeb = false;
                if (ExitSocratesWeb != null)
                    ExitSocratesWeb();
            }
        }
    }
}
