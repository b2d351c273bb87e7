using System;
using UnityEngine;

namespace PelviNia.AndroidNativeAudio
{
    /// <summary>
    /// Callback located in ANA public methods.
    /// </summary>
    public class OnLoadCompleteListener : AndroidJavaProxy
    {
        /// <summary>
        /// Callback returns sample ID.
        /// </summary>
        public Action<int> Callback;

        public OnLoadCompleteListener(Action<int> callback) : base("android.media.SoundPool$OnLoadCompleteListener")
        {
            Callback = callback;
        }

        /// <summary>
        /// The name must stay onLoadComplete because AndroidJavaProxy dispatches by Java method
        /// name. Only sampleId is passed on, not status.
        /// </summary>
        private void onLoadComplete(AndroidJavaObject soundPool, int sampleId, int status)
        {
            Callback(sampleId);
        }
    }
}
