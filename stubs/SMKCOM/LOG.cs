// Stand-in for the maker's SMKCOM remote error log (LOG.sendLog): nothing leaves the machine; every
// entry sent is recorded in memory, in order, and can be read back from LOG.Sent.
using System.Collections.Generic;

namespace SMKCOM
{
    public static class LOG
    {
        /// <summary>One entry as it was sent.</summary>
        public sealed class Entry
        {
            public string SerialNumber;
            public string Hwid;
            public string Title;
            public string Message;
            public string TimeStamp;
            public string Tag;
            public bool Flag;
        }

        private static readonly List<Entry> sent = new List<Entry>();

        /// <summary>A copy of the entries sent so far, oldest first.</summary>
        public static IReadOnlyList<Entry> Sent
        {
            get { lock (sent) { return sent.ToArray(); } }
        }

        public static void sendLog(string serialNumber, string hwid, string title, string message, string timeStamp, string tag, bool flag)
        {
            lock (sent)
            {
                sent.Add(new Entry
                {
                    SerialNumber = serialNumber, Hwid = hwid, Title = title, Message = message,
                    TimeStamp = timeStamp, Tag = tag, Flag = flag
                });
            }
        }
    }
}
