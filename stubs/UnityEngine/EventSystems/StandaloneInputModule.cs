// Stand-in for Unity's UnityEngine.EventSystems.StandaloneInputModule: keyboard/gamepad navigation and
// mouse for the UI, read through BaseInput. Each Process: update event to the selection; move events
// from the "Horizontal"/"Vertical" axes (at once, after a repeat delay, then at a repeat rate) and
// submit/cancel from the "Submit"/"Cancel" buttons; the left mouse button on the object under the
// pointer (EventSystem.RaycastAll): down, then click on release over the same handler.
using System;

namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : BaseInputModule
    {
        [SerializeField] private string m_HorizontalAxis = "Horizontal";
        [SerializeField] private string m_VerticalAxis = "Vertical";
        [SerializeField] private string m_SubmitButton = "Submit";
        [SerializeField] private string m_CancelButton = "Cancel";
        [SerializeField] private float m_InputActionsPerSecond = 10f;
        [SerializeField] private float m_RepeatDelay = 0.5f;

        [NonSerialized] private float m_PrevActionTime = float.NegativeInfinity;
        [NonSerialized] private Vector2 m_LastMoveVector;
        [NonSerialized] private int m_ConsecutiveMoveCount;
        [NonSerialized] private Vector2 m_LastMousePosition;
        [NonSerialized] private Vector2 m_MousePosition;
        [NonSerialized] private PointerEventData m_MouseData;

        public override void UpdateModule()
        {
            m_LastMousePosition = m_MousePosition;
            m_MousePosition = input.mousePosition;
        }

        public override bool ShouldActivateModule()
        {
            if (!base.ShouldActivateModule()) return false;
            return input.GetButtonDown(m_SubmitButton)
                   || input.GetButtonDown(m_CancelButton)
                   || !Mathf.Approximately(input.GetAxisRaw(m_HorizontalAxis), 0f)
                   || !Mathf.Approximately(input.GetAxisRaw(m_VerticalAxis), 0f)
                   || (m_MousePosition - m_LastMousePosition).sqrMagnitude > 0f
                   || input.GetMouseButtonDown(0);
        }

        public override void ActivateModule()
        {
            base.ActivateModule();
            m_MousePosition = input.mousePosition;
            m_LastMousePosition = m_MousePosition;
            GameObject toSelect = eventSystem.currentSelectedGameObject;
            if (toSelect == null) toSelect = eventSystem.firstSelectedGameObject;
            eventSystem.SetSelectedGameObject(toSelect, GetBaseEventData());
        }

        public override void DeactivateModule()
        {
            base.DeactivateModule();
            m_MouseData = null;
            eventSystem.SetSelectedGameObject(null, GetBaseEventData());
        }

        public override void Process()
        {
            bool usedEvent = SendUpdateEventToSelectedObject();
            if (eventSystem.sendNavigationEvents)
            {
                if (!usedEvent) usedEvent |= SendMoveEventToSelectedObject();
                if (!usedEvent) SendSubmitEventToSelectedObject();
            }
            ProcessMouseEvent();
        }

        protected bool SendUpdateEventToSelectedObject()
        {
            if (eventSystem.currentSelectedGameObject == null) return false;
            BaseEventData data = GetBaseEventData();
            ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.updateSelectedHandler);
            return data.used;
        }

        protected bool SendSubmitEventToSelectedObject()
        {
            if (eventSystem.currentSelectedGameObject == null) return false;
            BaseEventData data = GetBaseEventData();
            if (input.GetButtonDown(m_SubmitButton))
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.submitHandler);
            if (input.GetButtonDown(m_CancelButton))
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.cancelHandler);
            return data.used;
        }

        private Vector2 GetRawMoveVector()
        {
            var move = new Vector2(input.GetAxisRaw(m_HorizontalAxis), input.GetAxisRaw(m_VerticalAxis));
            if (input.GetButtonDown(m_HorizontalAxis))
            {
                if (move.x < 0f) move.x = -1f;
                if (move.x > 0f) move.x = 1f;
            }
            if (input.GetButtonDown(m_VerticalAxis))
            {
                if (move.y < 0f) move.y = -1f;
                if (move.y > 0f) move.y = 1f;
            }
            return move;
        }

        protected bool SendMoveEventToSelectedObject()
        {
            float time = Time.unscaledTime;
            Vector2 movement = GetRawMoveVector();
            if (Mathf.Approximately(movement.x, 0f) && Mathf.Approximately(movement.y, 0f))
            {
                m_ConsecutiveMoveCount = 0;
                return false;
            }

            // A fresh press of an axis moves at once; a held one waits for the repeat delay, then the rate.
            bool similarDir = Vector2.Dot(movement, m_LastMoveVector) > 0;
            bool pressed = input.GetButtonDown(m_HorizontalAxis) || input.GetButtonDown(m_VerticalAxis);
            if (!pressed)
            {
                if (similarDir && m_ConsecutiveMoveCount == 1)
                {
                    if (time <= m_PrevActionTime + m_RepeatDelay) return false;
                }
                else if (time <= m_PrevActionTime + 1f / m_InputActionsPerSecond)
                {
                    return false;
                }
            }

            AxisEventData axisEventData = GetAxisEventData(movement.x, movement.y, 0.6f);
            if (axisEventData.moveDir != MoveDirection.None)
            {
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, axisEventData, ExecuteEvents.moveHandler);
                if (!similarDir) m_ConsecutiveMoveCount = 0;
                m_ConsecutiveMoveCount++;
                m_PrevActionTime = time;
                m_LastMoveVector = movement;
            }
            else
            {
                m_ConsecutiveMoveCount = 0;
            }
            return axisEventData.used;
        }

        /// <summary>Left button: pressing selects/presses the handler under the pointer, releasing over the
        /// pressed object clicks it.</summary>
        private void ProcessMouseEvent()
        {
            if (m_MouseData == null) m_MouseData = new PointerEventData(eventSystem);
            PointerEventData data = m_MouseData;
            data.Reset();
            data.position = input.mousePosition;
            data.button = PointerEventData.InputButton.Left;
            // Only the left button is read here, and hover is not tracked. Unity's module also
            // handles the right and middle buttons and sends pointer enter/exit, drag, drop and
            // scroll events, none of which this stub sends.
            eventSystem.RaycastAll(data, m_RaycastResultCache);
            data.pointerCurrentRaycast = FindFirstRaycast(m_RaycastResultCache);
            m_RaycastResultCache.Clear();

            GameObject currentOverGo = data.pointerCurrentRaycast.gameObject;
            if (input.GetMouseButtonDown(0))
            {
                data.eligibleForClick = true;
                // Pressing outside the selection's handler deselects it.
                if (ExecuteEvents.GetEventHandler<ISelectHandler>(currentOverGo) != eventSystem.currentSelectedGameObject)
                    eventSystem.SetSelectedGameObject(null, data);
                GameObject pressed = ExecuteEvents.ExecuteHierarchy(currentOverGo, data, ExecuteEvents.pointerDownHandler);
                data.pointerPress = pressed != null ? pressed : ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo);
            }
            // Release sends no pointer-up event in this stub, unlike Unity, which sends
            // IPointerUpHandler to the pressed object before checking for a click.
            if (input.GetMouseButtonUp(0))
            {
                GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo);
                if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
                data.eligibleForClick = false;
                data.pointerPress = null;
            }
        }
    }
}
