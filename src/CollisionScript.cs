using UnityEngine;

// This handles collisions between the unity compatible collider objects.
public class CollisionScript : MonoBehaviour
{
    public GameObject MainScript;

    /// <summary>
    /// Only objects named with "InTrigger" count as goal entry; the cat check runs first, so a name
    /// holding both "Cat:" and "Item:" reports only the cat.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name.Contains("InTrigger"))
        {
            // If this is the cat hitting the goal, say we're done
            if (name.Contains("Cat:"))
            {
                // The sender object itself is passed, so receivers can tell which cat or item
                // entered.
                MainScript.BroadcastMessage("CatEntersTheBox", gameObject);
                return;
            }

            // Or an item entering the goal
            if (name.Contains("Item:"))
            {
                MainScript.BroadcastMessage("ItemEntersTheBox", gameObject);
                return;
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        string othername = collision.transform.name.Trim();

        // Cats meow only on impacts of at least 4 units/s of relative speed, which keeps resting
        // contact from meowing.
        if (name.Contains("Cat:") & (collision.relativeVelocity.magnitude >= 4f)) // Cat collision
        {
            if (othername.Contains("Cat:") | othername.Contains("Box"))
            {
                // Cat has collided with another cat or a box, so it should meow
                GetComponent<Mewer>().Mew();
            }
            // Cat objects never fall through to the box check, even on slow hits.
            return;
        }

        if (name.Contains("Box") & (collision.relativeVelocity.magnitude >= 1f)) // Box collision
        {
            if (othername.Contains("Cat:") | othername.Contains("PB:"))
            {
                // The message carries the impact speed after a "collide:" prefix, e.g.
                // "collide:2.5", for receivers to split.
                MainScript.BroadcastMessage("EmitBoxSound", "collide:" + collision.relativeVelocity.magnitude);
            }
            return;
        }
    }
}
