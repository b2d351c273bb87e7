using UnityEngine;

public partial class MainEngine : MonoBehaviour {
	/// <summary>
	/// Puts a random trash item at a random spot of the field and pushes it in a random direction
	/// with the given force (0: no push).
	/// </summary>
	private void SpawnTrashItem(float force) {
		Vector3 pos = new Vector3(Random.Range(-interf.fieldborders.x / 1.2f, interf.fieldborders.x / 1.2f), Random.Range(-interf.fieldborders.y / 1.2f, interf.fieldborders.y / 1.2f), 0);
		GameObject item = Instantiate(ItemTemplates[Random.Range(0, ItemTemplates.Length)], pos, Quaternion.identity, MainObjectContainer.transform);
		item.name = "Item:" + MainObjectContainer.transform.childCount;
		item.tag = "game_field_object";
		item.GetComponent<CollisionScript>().MainScript = gameObject;
		if (force != 0) {
			item.GetComponent<Rigidbody>().AddForce(Quaternion.Euler(0f, 0f, Random.Range(0f, 360f)) * Vector3.up * force, ForceMode.Impulse);
		}
		item.SetActive(true);
	}
}
