/*
 * Plays a random cat sound loaded by name from Resources. It has three families of clips, and
 * within each family the same index never plays twice in a row. Pitch falls as the object's x
 * scale grows. Nothing plays while sound is off or a clip is still playing.
 */
using UnityEngine;

public class Mewer : MonoBehaviour
{
    const int basic_meows = 14, short_meows = 8, mew_meows = 8;
    int last_meow, last_short, last_mew;
    public bool sound;

    float MeowPitch()
    {        
        // Smaller cats sound higher: scale 0.5 gives 2^1.3, about 2.46, and scale 2 gives about
        // 0.41.
        return Mathf.Pow( 1.0f / transform.localScale.x, 1.3f );
    }
    void Meow( string meow )
    {
        if (!sound)
            return;
        var sc = transform.GetComponent<AudioSource>();
        if (sc.isPlaying)
            return;
        sc.clip = Resources.Load("Sounds/Cat/"+meow) as AudioClip;
        sc.pitch = MeowPitch();
        sc.volume = 1.0f;
        sc.loop = false;
        sc.playOnAwake = false;
        sc.Play();
    }    

    public void BasicMeow()
    {
        int k;
        do
        { k = Random.Range( 0, basic_meows ); }
        while (k == last_meow);
        Meow( "meow_" + k );
        // Recorded even when Meow dropped playback, so the next pick still avoids this index.
        last_meow = k;
    }

    public void ShortMeow()
    {
        int k;
        do
        { k = Random.Range( 0, short_meows ); }
        while (k == last_short);
        Meow( "meow_short_" + k );
        last_short = k;
    }

    public void Mew()
    {
        int k;
        do
        { k = Random.Range( 0, mew_meows ); }
        while (k == last_mew);
        Meow( "meow_mew_" + k );
        last_mew = k;
    }

    void Start()
    {
        // With -1 here, the first pick can be any index.
        last_meow = last_short = last_mew = -1;
    }
}
