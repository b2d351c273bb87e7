/*
 * Shakes the object sideways in a coroutine that StartShake launches. Each frame it sits on the
 * other side of its starting x, and the swing shrinks linearly to zero before the start position
 * is restored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeftRightShake : MonoBehaviour
{
    // This is a simple script to shake an object left-right.

    IEnumerator Shake(float sec, float amp)
    {
        if ((sec <= 0)|(amp <= 0))
        {
            yield break;
        }

        float timeleft = sec;
        var origin = transform.position;

        do
        {
            // With sec=1 and amp=0.5, half the time left gives a shift of 0.25.
            var shift = (timeleft / sec) * amp;

            // Flipping the sign while right of origin makes the object alternate sides each frame.
            if (transform.position.x > origin.x)
            {
                shift = -shift;
            }

            transform.SetPositionAndRotation(new Vector3(origin.x + shift, origin.y, origin.z), transform.rotation);

            yield return null;

            timeleft -= Time.deltaTime;
        }
        while (timeleft > 0);

        transform.SetPositionAndRotation(origin, transform.rotation);
    }

    public void StartShake(float sec, float amp)
    {
        StartCoroutine(Shake(sec, amp));
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
