using UnityEngine;

public class Pausable : MonoBehaviour
{
    Vector3 velocity, rotation;
    protected internal bool paused;


    public void Pause()
    {
        if (paused)
            return;
        var rb = GetComponent<Rigidbody>();
        // Stored motion is what Unpause restores; a second Pause is ignored so the stored values
        // are not overwritten with zeros.
        velocity = rb.velocity;
        rotation = rb.angularVelocity;
        rb.velocity = new Vector3( 0.0f, 0.0f, 0.0f );
        rb.angularVelocity = new Vector3( 0.0f, 0.0f, 0.0f );
        paused = true;
    }

    /// <summary>
    /// Scales only the stored motion, so it affects the body only after Unpause.
    /// </summary>
    public void ScaleForces( float scl )
    {
        velocity.x *= scl;
        velocity.y *= scl;
        velocity.z *= scl;
        rotation.x *= scl;
        rotation.y *= scl;
        rotation.z *= scl;
    }

    public void Unpause()
    {
        if (!paused)
            return;
        var rb = GetComponent<Rigidbody>();
        rb.velocity = velocity;
        rb.angularVelocity = rotation;
        paused = false;
    }

    void Start()
    {
        paused = false;
    }
}
