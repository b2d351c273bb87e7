/*
 * Freezes and restores a Rigidbody's motion. Pause stores the linear and angular velocity and
 * zeroes them, and Unpause writes the stored values back. Calling ScaleForces between the two
 * makes motion resume scaled.
 */
using UnityEngine;

public class Pausable : MonoBehaviour
{
    Vector3 velocity, angularVelocity;
    protected internal bool paused;


    public void Pause()
    {
        // Without this guard, a second Pause would overwrite the saved velocities with the zeros
        // set by the first.
        if (paused)
            return;
        var rb = GetComponent<Rigidbody>();
        velocity = rb.velocity;
        angularVelocity = rb.angularVelocity;
        rb.velocity = new Vector3( 0.0f, 0.0f, 0.0f );
        rb.angularVelocity = new Vector3( 0.0f, 0.0f, 0.0f );
        paused = true;
    }

    public void ScaleForces( float scl )
    {
        velocity.x *= scl;
        velocity.y *= scl;
        velocity.z *= scl;
        angularVelocity.x *= scl;
        angularVelocity.y *= scl;
        angularVelocity.z *= scl;
    }

    public void Unpause()
    {
        if (!paused)
            return;
        var rb = GetComponent<Rigidbody>();
        rb.velocity = velocity;
        rb.angularVelocity = angularVelocity;
        paused = false;
    }

    void Start()
    {
        paused = false;
    }
}
