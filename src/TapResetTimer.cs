/*
 * Shows a radial countdown on a UI Image. SetUp places and scales it and starts the timer. Update
 * drains fillAmount from 1 to 0 over the given time, then broadcasts TapReset through MainScript's
 * hierarchy and clears itself. Release cancels the countdown early.
 */
using UnityEngine;

public class TapResetTimer : MonoBehaviour
{    
    /// <summary>
    /// A value of -1 marks the countdown as inactive, so Update skips it.
    /// </summary>
    float timer = -1.0f;
    float limit;
    public GameObject MainScript;

    public void SetUp( Vector3 imagepos, float scale, float time )
    {
        GetComponent<UnityEngine.UI.Image>().fillAmount = 1.0f;
        limit = time;
        timer = 0.0f;
        gameObject.transform.SetPositionAndRotation( imagepos, Quaternion.identity );
        gameObject.transform.localScale = new Vector3( scale, scale, scale );
    }

    public void Release()
    {        
        GetComponent<UnityEngine.UI.Image>().fillAmount = 0.0f;
        timer = -1.0f;
    }

    void Start()
    {        
        Release();
    }
    
    void Update()
    {
        if( timer > -1.0f )
        {
            timer += Time.deltaTime;
            // With limit 2 and 0.5 seconds elapsed, left is 0.75.
            float left = ( ( limit - timer ) / limit );
            if( left < 0.0f )
                left = 0.0f;
            GetComponent<UnityEngine.UI.Image>().fillAmount = left;

            if( left == 0.0f )
            {                
                MainScript.BroadcastMessage( "TapReset", string.Empty );
                Release();
            }
        }
    }
}
