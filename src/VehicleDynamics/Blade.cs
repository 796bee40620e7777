using System;
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// One blade of a snow plough (side -1 left, 1 right), moved by its plough. Its turn input
    /// (-1..1) turns it between minTurn and maxTurn at up to turnSpeed degrees per second. It cuts
    /// the snow above the plough's lift (AffectedHeight) over the width it clears, width times the
    /// cosine of its turn: that section (AffectedArea, m²) times the forward speed is the snow it
    /// removes (m³/s), thrown aside for throwTime seconds at the sideways share of that speed. The
    /// throwing distance counts from the plough's centre line, as its readers measure the plough's
    /// surroundings: the blade's outer end, then the throw.
    /// </summary>
    [Serializable]
    public class Blade : IBlade
    {
        public float side = 1f;
        public float turnSpeed = 15f;
        public float minTurn;
        public float maxTurn = 35f;
        public float width = 1.5f;
        public float throwTime = 0.5f;
        public Bounds localBounds = new Bounds(new Vector3(0.75f, 0.4f, 0f), new Vector3(1.5f, 0.8f, 0.3f));

        private float turnInput;
        private float turn;
        private float affectedHeight;
        private float speed;
        private float snowRemovedAccumulated;
        private Vector3 limitPosition;

        public float TurnInput { get { return turnInput; } }

        public float TurnPercentage { get { return TurnFromMinimum / Range; } }

        public float TurnSpeed { get { return turnSpeed; } }

        public float Turn { get { return turn; } }

        public float TurnFromMinimum { get { return turn - minTurn; } }

        public float Range { get { return maxTurn - minTurn; } }

        public float AffectedArea { get { return width * Mathf.Cos(turn * Mathf.Deg2Rad) * affectedHeight; } }

        public float AffectedHeight { get { return affectedHeight; } }

        public float RemovingRate { get { return AffectedArea * speed; } }

        public float SnowRemovedAccumulated { get { return snowRemovedAccumulated; } }

        public float ThrowingDistance
        {
            get
            {
                float reach = Mathf.Abs(localBounds.center.x + side * localBounds.extents.x * Mathf.Cos(turn * Mathf.Deg2Rad));
                return RemovingRate > 0f ? reach + speed * Mathf.Abs(Mathf.Sin(turn * Mathf.Deg2Rad)) * throwTime : 0f;
            }
        }

        public Bounds LocalBounds { get { return localBounds; } }

        /// <summary>
        /// The blade's outer end, turned back with the blade about its centre.
        /// </summary>
        public Vector3 LimitPosition { get { return limitPosition; } }

        public void SetTurnInput(float input)
        {
            turnInput = Mathf.Clamp(input, -1f, 1f);
        }

        /// <summary>
        /// One step: the turn moves when the blades are under control, the snow above the lift is
        /// cut at the given forward speed.
        /// </summary>
        public void Move(bool controlled, float deltaTime, float lift, float snowHeight, float forwardSpeed, Transform plough)
        {
            if (controlled)
            {
                turn = Mathf.Clamp(turn + turnInput * turnSpeed * deltaTime, minTurn, maxTurn);
            }
            affectedHeight = Mathf.Max(0f, snowHeight - lift);
            speed = Mathf.Max(0f, forwardSpeed);
            snowRemovedAccumulated += RemovingRate * deltaTime;
            Vector3 end = Quaternion.Euler(0f, side * turn, 0f) * new Vector3(side * localBounds.extents.x, 0f, 0f);
            limitPosition = plough.TransformPoint(localBounds.center + end);
        }
    }
}
