using UnityEngine;

namespace PelviNia.AndroidNativeAudio
{
    /// <summary>
    /// Resumes music when app focus is regained.
    /// </summary>
    public class ANAMusicBackgroundPause : MonoBehaviour
    {
        private void OnApplicationPause(bool isPaused)
        {
            // Passes every app pause and resume on to ANAMusic.
            ANAMusic.OnApplicationPause(isPaused);
        }
    }
}
