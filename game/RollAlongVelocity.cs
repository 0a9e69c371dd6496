/*
 * Spins the object about its own position around the axis perpendicular to its velocity and down,
 * at 30 degrees per second.
 */
using UnityEngine;

public class RollAlongVelocity : MonoBehaviour {

    private Rigidbody rigidBody;

    void Awake() {
        rigidBody = GetComponent<Rigidbody>();
    }

    void FixedUpdate() {
        Vector3 axis = Vector3.Cross(rigidBody.velocity, Vector3.down);
        axis.Normalize();
        transform.RotateAround(transform.position, axis, 30 * Time.deltaTime);
    }
}
