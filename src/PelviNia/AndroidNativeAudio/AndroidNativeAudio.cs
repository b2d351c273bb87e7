using System;
using System.IO;
using PelviNia.AndroidNativeAudio;
using UnityEngine;

/// <summary>
/// Short sounds played through Android's SoundPool.
/// </summary>
public static class AndroidNativeAudio
{
    /// <summary>
    /// The java object 'android.media.SoundPool'.
    /// </summary>
    private static AndroidJavaObject soundPool;

    /// <summary>
    /// Makes a new SoundPool for maxStreams streams on the music stream, releasing an earlier one.
    /// </summary>
    public static void makePool(int maxStreams)
    {
        releasePool();
        int streamMusic = new AndroidJavaClass("android.media.AudioManager").GetStatic<int>("STREAM_MUSIC");
        soundPool = new AndroidJavaObject("android.media.SoundPool", maxStreams, streamMusic, 0);
    }

    /// <summary>
    /// Loads a file from the app's assets, or from persistentDataPath, and returns its sound ID.
    /// A given callback gets the sound ID once it is loaded.
    /// </summary>
    public static int load(string audioFile, bool usePersistentDataPath, Action<int> callback)
    {
        if (callback != null)
            soundPool.Call("setOnLoadCompleteListener", new OnLoadCompleteListener(callback));
        if (usePersistentDataPath)
            return soundPool.Call<int>("load", Path.Combine(Application.persistentDataPath, audioFile), 1);
        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject assetFile = activity.Call<AndroidJavaObject>("getAssets").Call<AndroidJavaObject>("openFd", audioFile);
        return soundPool.Call<int>("load", assetFile, 1);
    }

    /// <summary>
    /// Plays a loaded sound and returns its stream ID. A right volume of -1 means the left one.
    /// </summary>
    public static int play(int soundID, float leftVolume, float rightVolume, int priority, int loop, float rate)
    {
        if (rightVolume == -1)
            rightVolume = leftVolume;
        return soundPool.Call<int>("play", soundID, leftVolume, rightVolume, priority, loop, rate);
    }

    public static void stop(int streamID)
    {
        soundPool.Call("stop", streamID);
    }

    public static void releasePool()
    {
        if (soundPool == null)
            return;
        soundPool.Call("release");
        soundPool.Dispose();
        soundPool = null;
    }
}
