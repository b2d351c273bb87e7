using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AlphaFadeText : MonoBehaviour
{
	float duration = 0; // in seconds
	bool refreshed;
	float timeleft;

	void RefreshToFullDuration ()
	{
		timeleft = duration;
		Color clr = GetComponent<Text> ().color;
		clr.a = 1;
		GetComponent<Text> ().color = clr;
		refreshed = false;
	}

	void HideAndSetReady ()
	{
		timeleft = -1;
		duration = -1;
		refreshed = false;
		Color clr = GetComponent<Text> ().color;
		clr.a = 0;
		GetComponent<Text> ().color = clr;
	}

	IEnumerator TimedFade ()
	{
		Color clr = GetComponent<Text> ().color;
		RefreshToFullDuration ();

		do {
			yield return null;
			timeleft -= Time.deltaTime;
			// Alpha stays 1 for the first half of duration, then falls linearly to 0; with
			// duration 4, timeleft 1 gives alpha 0.5.
			if (timeleft <= (duration / 2)) {
				clr.a = timeleft / (duration / 2);
				if (clr.a < 0) {
					clr.a = 0;
				}
				GetComponent<Text> ().color = clr;
			}
			if (refreshed) {
				RefreshToFullDuration ();
			}
		} while (timeleft >= 0);

		HideAndSetReady ();
	}

	public void Show (string txt, float scale, float duration)
	{
		GetComponent<Text> ().text = txt;
		transform.localScale = new Vector3 (scale, scale, 1);
		// Setting refreshed makes a fade already running restart at full opacity with the new
		// duration; only a hidden text starts a new fade.
		if (this.duration != -1) {
			refreshed = true;
		}
		this.duration = duration;
		if (!refreshed) {
			StartCoroutine (TimedFade ()); // this starts text fading
		}
	}

	// Start is called before the first frame update
	void Start ()
	{
		HideAndSetReady ();
	}
}
