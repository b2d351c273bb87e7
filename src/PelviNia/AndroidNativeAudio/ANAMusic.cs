using System;
using System.Collections.Generic;
using UnityEngine;

namespace PelviNia.AndroidNativeAudio
{
    /// <summary>
    /// Music played through Android's MediaPlayer.
    /// </summary>
    public static class ANAMusic
    {
        /// <summary>
        /// Every loaded player by its ID.
        /// </summary>
        private static readonly Dictionary<int, AndroidMediaPlayer> players = new Dictionary<int, AndroidMediaPlayer>();

        /// <summary>
        /// Holds the ANAMusicBackgroundPause that passes app pauses on.
        /// </summary>
        private static GameObject backgroundPause;

        /// <summary>
        /// Loads and prepares a file from the app's assets; returns the music ID, the player's audio
        /// session ID. A given callback gets the ID once it is prepared.
        /// </summary>
        public static int load(string audioFile, bool playInBackground, Action<int> loadedCallback)
        {
            if (!playInBackground && backgroundPause == null)
            {
                backgroundPause = new GameObject("ANAMusicBackgroundPause");
                backgroundPause.AddComponent<ANAMusicBackgroundPause>();
            }
            AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject assetFile = activity.Call<AndroidJavaObject>("getAssets").Call<AndroidJavaObject>("openFd", audioFile);
            AndroidJavaObject mediaPlayer = new AndroidJavaObject("android.media.MediaPlayer");
            mediaPlayer.Call("setDataSource", assetFile);
            if (loadedCallback != null)
                mediaPlayer.Call("setOnPreparedListener", new OnPreparedListener(loadedCallback));
            int id = mediaPlayer.Call<int>("getAudioSessionId");
            players[id] = new AndroidMediaPlayer(mediaPlayer, id, playInBackground);
            mediaPlayer.Call("prepare");
            return id;
        }

        /// <summary>
        /// Starts a loaded player; a given callback gets its ID when it completes.
        /// </summary>
        public static void play(int musicID, Action<int> completionCallback)
        {
            AndroidJavaObject mediaPlayer = players[musicID].AndroidJavaObject;
            if (completionCallback != null)
                mediaPlayer.Call("setOnCompletionListener", new OnCompletionListener(completionCallback));
            mediaPlayer.Call("start");
        }

        /// <summary>
        /// On pause, pauses every playing player that does not play in the background and marks it
        /// to resume; on resume, starts the marked ones again.
        /// </summary>
        public static void OnApplicationPause(bool isPaused)
        {
            foreach (AndroidMediaPlayer player in players.Values)
            {
                if (isPaused)
                {
                    player.WasPlaying = !player.PlayInBackground && player.AndroidJavaObject.Call<bool>("isPlaying");
                    if (player.WasPlaying)
                        player.AndroidJavaObject.Call("pause");
                }
                else if (player.WasPlaying)
                    player.AndroidJavaObject.Call("start");
            }
        }
    }
}
