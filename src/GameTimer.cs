using UnityEngine;

// This is the countdown timer.
public class GameTimer : MonoBehaviour {

	// DO WE STOP THE CLOCK
	public bool paused;

    // Script for callbacks
    public GameObject MainScript;
    
    /// <summary>
    /// The timer stays paused after setup; TimerStart must be called before time runs down.
    /// </summary>
    public void SetAtStart(float timelimit)
	{
		// We need to set it at the start of the level.
		gameObject.GetComponent<UnityEngine.UI.Slider>().minValue = 0f;
		gameObject.GetComponent<UnityEngine.UI.Slider>().maxValue = timelimit;
		gameObject.GetComponent<UnityEngine.UI.Slider>().value = timelimit;
		paused = true;
	}

	public void TimerStart()
	{
		paused = false;
	}

	public void TimerStop()
	{
		paused = true;
	}

	// Use this for initialization
	void Start ()
    {
		paused = true;
    }

	// Update is called once per frame
	void Update ()
    {
		// Wait if we're paused
		if (paused)
		{
			return;
		}

		// It should lower the time.
		gameObject.GetComponent<UnityEngine.UI.Slider>().value -= Time.deltaTime;

		// If we're out of time, tell the game.
		if (gameObject.GetComponent<UnityEngine.UI.Slider>().value <= 0f)
		{
			// Pausing first makes the expiry message go out only once.
			paused = true;
			MainScript.BroadcastMessage("GameTimeExpired", string.Empty);
		}
	}
}
