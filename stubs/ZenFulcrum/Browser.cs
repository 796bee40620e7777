// Stand-in for the embedded web browser component (ZenFulcrum.EmbeddedBrowser.Browser): no page is
// fetched or rendered; the address asked for is kept and can be read back.
using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
    public class Browser : MonoBehaviour
    {
        /// <summary>The address last asked for (null before any).</summary>
        public string Url { get; private set; }

        public void LoadURL(string url, bool force)
        {
            Url = url;
        }
    }
}
