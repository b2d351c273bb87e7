using System;
using UnityEngine;

namespace PelviNia.AndroidNativeAudio
{
    /// <summary>
    /// Used with ANA public methods.
    /// </summary>
    public class OnCompletionListener : AndroidJavaProxy
    {
        /// <summary>
        /// Callback returns the ID of the MediaPlayer.
        /// </summary>
        public Action<int> Callback;

        public OnCompletionListener(Action<int> callback) : base("android.media.MediaPlayer$OnCompletionListener")
        {
            Callback = callback;
        }

        /// <summary>
        /// The name must stay onCompletion because AndroidJavaProxy dispatches by Java method name.
        /// The player is reported by its audio session ID.
        /// </summary>
        private void onCompletion(AndroidJavaObject mediaPlayer)
        {
            Callback(mediaPlayer.Call<int>("getAudioSessionId"));
        }
    }
}
