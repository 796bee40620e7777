using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Line graph of the telemetry panels: channels by index, each with its colour, its Y axis
    /// (the first or the second) and its points in the order added. Refresh shows what was added
    /// since the last one; nothing is drawn here.
    /// </summary>
    public class Graph : MonoBehaviour
    {
        public class Channel
        {
            public Color color;
            public bool useSecondYAxis;
            public bool isVisible = true;
            public List<Vector2> points = new List<Vector2>();
        }

        private Dictionary<int, Channel> channels = new Dictionary<int, Channel>();

        /// <summary>
        /// A channel created again under the same index starts with no points.
        /// </summary>
        public void CreateChannel(int id, Color color, bool useSecondYAxis)
        {
            channels[id] = new Channel { color = color, useSecondYAxis = useSecondYAxis };
        }

        public void SetChannelVisible(int id, bool isVisible)
        {
            Channel channel;
            if (channels.TryGetValue(id, out channel))
            {
                channel.isVisible = isVisible;
            }
        }

        public void AddPoint(int id, Vector2 point)
        {
            channels[id].points.Add(point);
        }

        public Channel GetChannel(int id)
        {
            Channel channel;
            return channels.TryGetValue(id, out channel) ? channel : null;
        }

        public void Refresh()
        {
        }
    }
}
