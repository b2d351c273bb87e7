using UnityEngine;

namespace PelviNia.AndroidNativeAudio
{
    /// <summary>
    /// Class used with ANA public methods.
    /// </summary>
    public class AndroidMediaPlayer
    {
        /// <summary>
        /// The java object 'android.media.MediaPlayer'.
        /// </summary>
        public AndroidJavaObject AndroidJavaObject;

        /// <summary>
        /// Unique ID for all active MediaPlayers.
        /// </summary>
        public int ID;

        /// <summary>
        /// If enabled will allow sound to continue playing when the app is in the background.
        /// </summary>
        public bool PlayInBackground = false;

        /// <summary>
        /// Is all MediaPlayers currently paused?
        /// </summary>
        public bool IsAllPaused = false;

        /// <summary>
        /// Will resume when game pause is set to false and PauseAllMusic is enabled.
        /// </summary>
        public bool WasPlaying;

        /// <summary>
        /// Class constructor.
        /// </summary>
        public AndroidMediaPlayer(AndroidJavaObject androidJavaObject, int id, bool playInBackground)
        {
            // Holds the wrapped Java player and the caller-chosen ID. Both pause flags start
            // false, so a new player counts as neither paused by a pause-all nor due to resume.
            AndroidJavaObject = androidJavaObject;
            ID = id;
            PlayInBackground = playInBackground;
            IsAllPaused = false;
            WasPlaying = false;
        }
    }
}
