/*
 * Base for HUD buttons that routes Unity's pointer-click, submit and select events into two hooks
 * for subclasses: ProcessOnClick, which each subclass must implement, and ProcessOnSelect, which a
 * subclass may override. Awake caches the Button component, and the injected event hub is left for
 * subclasses to publish on.
 */
using TellaDor.Services;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public abstract class HButton : HWidget, ISubmitHandler, IMoveHandler, ISelectHandler, IPointerClickHandler
    {
        protected UnityEngine.UI.Button _ButtonComponent;
        protected ScrollRect _ScrollView;
        [Inject] protected IEventHUB eventHUB;

        public Text ButtonTitle;

        #region Abstract and virtual methods

        public abstract void ProcessOnClick();

        #endregion

        private void Awake()
        {
            _ButtonComponent = GetComponent<Button>();
        }

        private void onClick()
        {
            ProcessOnClick();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            ProcessOnClick();
        }

        /// <summary>
        /// Selecting this object through the EventSystem makes Unity send it a select event, which
        /// reaches OnSelect and so ProcessOnSelect; passing false leaves the current selection
        /// unchanged.
        /// </summary>
        private void OnHover(bool active)
        {
            if (active)
            {
                EventSystem.current.SetSelectedGameObject(this.gameObject);
            }
        }

        public virtual void ProcessOnSelect()
        {

        }

        protected virtual void OnNavigate(KeyCode key)
        {

        }

        #region 'ISubmitHandler Implementation'

        public void OnSubmit(BaseEventData eventData)
        {
            ProcessOnClick();
        }

        #endregion 'ISubmitHandler Implementation'

        #region 'IMoveHandler Implementation'

        public virtual void OnMove(AxisEventData eventData)
        {

        }

        #endregion 'IMoveHandler Implementation'

        #region 'ISelectHandler Implementation'

        public void OnSelect(BaseEventData eventData)
        {
            ProcessOnSelect();
        }

        #endregion 'ISelectHandler Implementation'
    }
}
