using UnityEngine;

// This is the combo timer / slider for combo counts.
public class ComboTimer : MonoBehaviour {

    // STOPS THE COUNTS
	private bool paused;

	// THE LEVEL OF THE COMBO  RIGHT NOW.
	public int rate;

	/// <summary>
	/// Each refresh raises the multiplier by one and refills the bar to full.
	/// </summary>
	public void Refresh(float max_time)
	{
		// The timer window has to open again in these cases: The counter gets reset, or we reach a new multiplier level.
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		GetComponent<UnityEngine.UI.Slider>().minValue = 0f;
		GetComponent<UnityEngine.UI.Slider>().maxValue = max_time;
		GetComponent<UnityEngine.UI.Slider>().value = max_time;
		rate++;

        // Show the multiplier
		if (rate > 1)
		{
			// The third child holds the label; a rate of 1 shows nothing, only 2 and above show
			// "Nx".
			transform.GetChild(2).GetComponent<UnityEngine.UI.Text>().text = rate + "x";
		}
		else
		{
			transform.GetChild(2).GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		}
	}

	public void TimerStart()
	{
		paused = false;
	}
	public void TimerStop()
	{
		paused = true;
	}

	public void ResetRate()
	{
		// Reset the counter.
		gameObject.transform.localScale = new Vector3(0f, 0f, 1f);
		// Rate 0 stops the countdown in Update and, with zero scale, hides the bar.
		rate = 0;
		transform.GetChild(2).GetComponent<UnityEngine.UI.Text>().text = string.Empty;
	}

	// Use this for initialization
	void Start ()
    {
		paused = false;
		ResetRate();
	}

	// Update is called once per frame
	void Update ()
    {
        // We should go backwards. If the slider value reaches 0, the rate counter gets reset.
        if (rate > 0 && !paused)
        {
            // The slider value counts down in seconds, so max_time is the combo window length.
            GetComponent<UnityEngine.UI.Slider>().value -= Time.deltaTime;
            if (GetComponent<UnityEngine.UI.Slider>().value <= 0)
            {
                ResetRate();
            }
        }
	}
}
