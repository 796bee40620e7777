using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Video view of the cab's IP camera on the instructor panel: PlayFoscam opens the camera's
    /// stream address and shows the view, StopFoscam closes it and hides the view.
    /// </summary>
    public class PlayVLC : MonoBehaviour
    {
        public GameObject videoView;

        /// <summary>
        /// The stream being played, null while stopped.
        /// </summary>
        public string Url { get; private set; }

        public void PlayFoscam(string url)
        {
            Url = url;
            if (videoView != null)
                videoView.SetActive(true);
        }

        public void StopFoscam()
        {
            Url = null;
            if (videoView != null)
                videoView.SetActive(false);
        }
    }
}
