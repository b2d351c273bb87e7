/*
 * Plays a short stamp animation. The object shrinks from 5x to normal scale over 0.2 seconds while
 * turning about 25 degrees around z in a random direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stamper : MonoBehaviour
{    
    float angleshift;    


    IEnumerator Stamp()
    {
        
        float timer = 0.2f;
        do
        {
            timer -= Time.deltaTime;
            if (timer < 0.0f)
                timer = 0.0f;
            // The timer starts at 0.2, which gives scale 1 + 20 * 0.2 = 5; at timer 0 the scale
            // reaches 1.
            float sc = 1.0f + 20.0f * timer;
            transform.localScale = new Vector3( sc, sc, 1.0f );
            transform.SetPositionAndRotation( transform.position, Quaternion.Euler(0.0f, 0.0f, transform.rotation.eulerAngles.z + angleshift * Time.deltaTime / 0.2f ));

            yield return null;            
        }
        while (timer > 0.0f);
        yield return null;
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);        
    }

    public void Activate()
    {                        
        // Range(0, 2) returns 0 or 1, and 0 becomes -1 to pick one of the two turn directions.
        int k = Random.Range(0, 2);
        if (k == 0)
            k = -1;
        angleshift = 25 * k;
        StartCoroutine( Stamp() );
    }


}
