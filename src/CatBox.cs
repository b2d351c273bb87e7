using System.Collections;
using UnityEngine;

/// <summary>
/// The box is kicked at random during the prewarm, then opens and ejects cats_count cats one at a
/// time, and then starts the level timer.
/// </summary>
public class CatBox : MonoBehaviour
{
	public GameObject MainScript;
	public GameObject TempCatContainer;
	public GameObject MainContainer;
	public bool sound = false;

	// Level parameters
	int cats_count;

	bool firsteject = false;

	// Time parameters
	const float kicks_starting_interval = 0.7f; // actual interval in second half before cats come out, ~= 0.1, every meaning 7/10 seconds
	const float ejecting_interval = .5f;

	public void SetFrame (bool activated)
	{
		transform.GetChild (9).GetComponent<MeshRenderer> ().enabled = activated;
		// With the frame on, mass triples from 3.5 to 10.5 and forces are scaled by 1/3.
		if (activated) {
			GetComponent<Rigidbody> ().mass = 10.5f;
			GetComponent<Pausable> ().ScaleForces (1f / 3);
		} else {
			GetComponent<Rigidbody> ().mass = 3.5f;
		}
	}

	public void StartLevelWithEjecting (int number)
	{
		// After the Prewarm, it's Ejecting with special flag,
		firsteject = true;
		// while cats are initial set
		cats_count = number;

		// below is original, Prewarm
		StartCoroutine (PrewarmBoxKicking ());
	}

	// In original, later may allow to move-and-reuse
	public void RemoveFromPlayfield ()
	{
		// Parks the box far off the playfield and stops it, so it stays out of play until
		// MoveToPlayfield.
		transform.SetPositionAndRotation (new Vector3 (1000, 1000), Quaternion.identity);
		GetComponent<Rigidbody> ().ResetInertiaTensor ();
		GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0);
		transform.GetChild (3).GetComponent<BoxCollider> ().enabled = false;
	}

	public void MoveToPlayfield ()
	{
		// Undoes the opening done by the first Eject: closed material and the child 7 collider are
		// restored.
		GetComponent<Pausable> ().Unpause ();

		transform.SetPositionAndRotation (new Vector3 (), Quaternion.Euler (0, 0, 90));
		GetComponent<Rigidbody> ().ResetInertiaTensor ();
		GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0);
		Renderer rndr = transform.GetChild (4).GetComponent<Renderer> ();
		rndr.material = Resources.Load ("Materials/Catbox", typeof (Material)) as Material;
		transform.GetChild (7).GetComponent<BoxCollider> ().enabled = true;
	}

	void PrewarmKick ()
	{
		float ForceMax = 3.5f;
		float TorqueMax = 40 * ForceMax;

		Vector3 forcevect = new Vector3 (0f, 0f, 0f);
		forcevect.x = Random.Range (-ForceMax, ForceMax);
		// A component under 1 in magnitude is doubled so kicks are seldom near zero, e.g. 0.4
		// becomes 0.8. Torque under 10 is doubled the same way.
		if (Mathf.Abs (forcevect.x) < 1) {
			forcevect.x *= 2;
		}
		forcevect.y = Random.Range (-ForceMax, ForceMax);
		if (Mathf.Abs (forcevect.y) < 1) {
			forcevect.y *= 2;
		}
		float torquez = Random.Range (-TorqueMax, TorqueMax);
		if (Mathf.Abs (torquez) < 10) {
			torquez *= 2;
		}

		GetComponent<Rigidbody> ().AddForce (forcevect, ForceMode.Impulse);
		GetComponent<Rigidbody> ().AddTorque (new Vector3 (0, 0, torquez));
		MainScript.BroadcastMessage ("EmitBoxSound", "kick");
	}

	IEnumerator PrewarmBoxKicking ()
	{
		// The kick count grows with the cats, e.g. 5 cats give 25 kicks. The gaps after kicks run
		// 0.6, 0.5 and so on down to 0.1, then stay at 0.1.
		float kicks_at_start = 20 + cats_count;
		float kicktimer = kicks_starting_interval;
		yield return new WaitForSeconds (2.45f); // it's intro timing

		int i = 0;
		do {
			float wait_for = 0.1f;
			// While paused, it polls every 0.1 s without counting a kick.
			if (!GetComponent<Pausable> ().paused) {
				PrewarmKick ();
				i++;
				kicktimer -= 0.1f;
				if (kicktimer < 0.1f) {
					kicktimer = 0.1f;
				}
				wait_for = kicktimer;
			}

			yield return new WaitForSeconds (wait_for);
		} while (i < kicks_at_start);

		yield return new WaitForSeconds (kicks_starting_interval);

		StartCoroutine (EjectCats ());
	}

	IEnumerator EjectCats ()
	{
		int i = 0;
		do {
			float wait_for = 0.1f;
			if (!GetComponent<Pausable> ().paused) {
				Eject (i);
				i++;
				// The gap between cats is 0.4 to 0.6 s.
				wait_for = (ejecting_interval * UnityEngine.Random.Range (.8f, 1.2f));
			}
			yield return new WaitForSeconds (wait_for);
		} while (i < cats_count);

		yield return new WaitForSeconds (ejecting_interval);
		// The timer starts only after the last cat, plus 0.5 s.
		MainScript.BroadcastMessage ("StartLevelTimer", string.Empty);
	}

	/// <summary>
	/// Only the first call opens the box: it disables the child 7 collider, swaps in the open
	/// material and plays the open sound.
	/// </summary>
	void Eject (int id_num)
	{
		// if it's first one - make before ejecting, and sounds sounds as well
		if (firsteject) {
			transform.GetChild (7).GetComponent<BoxCollider> ().enabled = false;
			Renderer rndr = transform.GetChild (4).GetComponent<Renderer> ();
			rndr.material = Resources.Load ("Materials/Catbox_open", typeof (Material)) as Material;
			firsteject = false;

			MainScript.BroadcastMessage ("EmitBoxSound", "open");
		}

		// SetParent takes the cat out of TempCatContainer, so the next cat becomes index 0. The
		// container needs at least cats_count children, or GetChild throws.
		GameObject CatCopy = TempCatContainer.transform.GetChild (0).gameObject; // always takes element 0, coz
		CatCopy.transform.SetParent (MainContainer.transform); // never leaves 0th place in container

		// The force grows with cat size: scale 1 gives 4.5 to 6, and scale 2 gives about 2.38
		// times that.
		float ejectforce = Random.Range (4.5f, 6f) * Mathf.Pow (CatCopy.transform.localScale.x, 1.25f);
		CatCopy.transform.SetPositionAndRotation (transform.GetChild (5).position, Quaternion.Euler (new Vector3 (Random.Range (-180, 180), Random.Range (-180, 180), Random.Range (-180, 180))));
		CatCopy.GetComponent<Rigidbody> ().AddForce (transform.up * ejectforce, ForceMode.Impulse);
		CatCopy.GetComponent<Rigidbody> ().AddTorque (new Vector3 (Random.Range (-1.25f * ejectforce, 1.25f * ejectforce), Random.Range (-1.25f * ejectforce, 1.25f * ejectforce), Random.Range (-1.25f * ejectforce, 1.25f * ejectforce)));
		if (sound) {
			CatCopy.GetComponent<Mewer> ().BasicMeow ();
		}

		transform.GetChild (11).GetComponent<ParticleSystem> ().Emit (Mathf.FloorToInt (CatCopy.transform.localScale.x * 40));

		// Recoil of 1.5 times the eject force pushes the box against its up direction.
		GetComponent<Rigidbody> ().AddForce (transform.up * (-ejectforce * 1.5f), ForceMode.Impulse);
		GetComponent<Rigidbody> ().AddTorque (new Vector3 (0, 0, Random.Range (-45f * ejectforce, 45f * ejectforce)));
	}

	// Cat coat colours; consecutive cats never share one.
	static readonly Color[] cat_colors = new Color[] {
		new Color (1f, 0.6f, 0.2f), new Color (0.35f, 0.35f, 0.35f), new Color (0.95f, 0.95f, 0.9f),
		new Color (0.55f, 0.35f, 0.2f), new Color (0.9f, 0.8f, 0.6f), new Color (0.5f, 0.55f, 0.65f)
	};

	/// <summary>
	/// Clones the cat template at pos under the container, pushes it along dir with force (0: no
	/// push) and colours it with a palette index other than lastcolor, returned in color.
	/// </summary>
	public static void InstantiateCat (Vector3 pos, float scl, GameObject template, GameObject container, GameObject main_script, string cat_name, Vector3 dir, float force, int lastcolor, out int color)
	{
		GameObject cat = Instantiate (template, pos, Quaternion.identity, container.transform);
		cat.name = cat_name;
		cat.transform.localScale = new Vector3 (scl, scl, scl);
		cat.tag = "game_field_object";
		cat.GetComponent<CollisionScript> ().MainScript = main_script;
		if (force != 0) {
			cat.GetComponent<Rigidbody> ().AddForce (dir * force, ForceMode.Impulse);
		}
		do {
			color = Random.Range (0, cat_colors.Length);
		} while (color == lastcolor);
		cat.GetComponent<MeshRenderer> ().material.color = cat_colors [color];
		cat.SetActive (true);
	}

	// Start is called before the first frame update
	void Start ()
	{
		RemoveFromPlayfield (); // for testing, later it's instant move from previous stage
	}
}
