// Stand-in for Rewired's input event data: what an input event delegate (Player.AddInputEventDelegate)
// receives when it fires in ReInput's update; GetButton/GetAxis read the player's values of the action.
namespace Rewired
{
    public enum InputActionEventType
    {
        ButtonJustPressed,
        ButtonJustReleased,
        AxisActiveOrJustInactive
    }

    public enum UpdateLoopType
    {
        Update
    }

    public struct InputActionEventData
    {
        private readonly Player m_Player;

        internal InputActionEventData(Player player, int actionId, InputActionEventType eventType, UpdateLoopType updateLoop)
        {
            m_Player = player;
            this.actionId = actionId;
            this.eventType = eventType;
            this.updateLoop = updateLoop;
        }

        public int actionId { get; }
        public InputActionEventType eventType { get; }
        public UpdateLoopType updateLoop { get; }
        public string actionName => ReInput.mapping.GetAction(actionId)?.name ?? "";

        public bool GetButton() => m_Player != null && m_Player.GetButton(actionId);
        public float GetAxis() => m_Player != null ? m_Player.GetAxis(actionId) : 0f;
    }
}
