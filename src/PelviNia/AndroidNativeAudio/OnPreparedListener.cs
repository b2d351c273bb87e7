using System;
using UnityEngine;

namespace PelviNia.AndroidNativeAudio
{
    /// <summary>
    /// Callback located in ANA public methods.
    /// </summary>
    public class OnPreparedListener : AndroidJavaProxy
    {
        /// <summary>
        /// Callback returns unique MediaPlayer ID.
        /// </summary>
        public Action<int> Callback;

        public OnPreparedListener(Action<int> callback) : base("android.media.MediaPlayer$OnPreparedListener")
        {
            Callback = callback;
        }

        /// <summary>
        /// The name must stay onPrepared because AndroidJavaProxy dispatches by Java method name.
        /// The player is reported by its audio session ID.
        /// </summary>
        private void onPrepared(AndroidJavaObject mediaPlayer)
        {
            Callback(mediaPlayer.Call<int>("getAudioSessionId"));
        }
    }
}
